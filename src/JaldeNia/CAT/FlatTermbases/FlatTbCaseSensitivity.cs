namespace JaldeNia.CAT.FlatTermbases;


/// <summary>
/// Implicit values from zero; reordering members renumbers them.
/// </summary>
public enum FlatTbCaseSensitivity
{
    Insensitive,
    Sensitive,
    Permissive,
}
