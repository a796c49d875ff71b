namespace JaldeNia.CAT.FlatTermbases;


/// <summary>
/// Implicit values: HalfPrefix is zero and therefore the default.
/// </summary>
public enum FlatTbMatchingMode
{
    HalfPrefix,
    Prefix,
    Custom,
    NoPrefix,
    /// <summary>
    /// No particular matching mode: memoQ writes no mode token for it, and a Memsource term
    /// without '|' and without Exact (whole-term match) reads as it.
    /// </summary>
    None,
}
