/*
 * Affix kinds in single-letter, double-letter or numerical form, numbered 0 to 2.
 */
namespace JaldeNia.Morphology.Hunspell
{
    public enum HunspellAffixType
    {
        SingleLetterSuffix = 0,
        DoubleLetterSuffix = 1,
        NumericalSuffix = 2
    }
}
