/*
 * Grammatical gender values. None is 0, so a default-initialized value reads as None.
 */
namespace JaldeNia.CAT.FlatTermbases;


public enum FlatTbGenderType
{
    None = 0,
    Masculine = 1,
    Feminine = 2,
    Neutral = 3,
}
