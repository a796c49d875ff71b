/*
 * Part-of-speech values. None is 0, and Other (5) covers anything not listed.
 */
namespace JaldeNia.CAT.FlatTermbases;


public enum FlatTbPosType
{
    None = 0,
    Noun = 1,
    Adjective = 2,
    Adverb = 3,
    Verb = 4,
    Other = 5,
}
