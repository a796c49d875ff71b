/*
 * Grammatical number values. None is 0, so a default-initialized value reads as None.
 */
namespace JaldeNia.CAT.FlatTermbases;


public enum FlatTbNumberType
{
    None = 0,
    Singular = 1,
    Plural = 2,
    Uncountable = 3,
}
