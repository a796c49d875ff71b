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
}
