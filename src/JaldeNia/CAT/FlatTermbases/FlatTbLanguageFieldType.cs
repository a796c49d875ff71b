/*
 * Language-level field kinds. Only Definition exists besides None, which is 0.
 */
namespace JaldeNia.CAT.FlatTermbases;


public enum FlatTbLanguageFieldType
{
    None = 0,
    Definition = 1,
}
