
/*
 * Casing styles a word or text can have, and None is the default 0.
 */
namespace JaldeNia.Strings
{
    public enum WordCase
    {
        None,
        LowerCase,
        UpperCase,
        ProperCase,
        MixedCase,
        SentenceCase,
        TitleCase
    }
}
