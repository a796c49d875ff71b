namespace JaldeNia.CAT.FlatTermbases;


/// <summary>
/// Implicit values from zero; reordering members renumbers them.
/// </summary>
public enum FlatTbCaseSensitivity
{
    Insensitive,
    Sensitive,
    Permissive,
    /// <summary>
    /// No case sensitivity given; memoQ writes no case token for it.
    /// </summary>
    None,
}
