/*
 * Kinds of word boundary: main initial, final and other, plus interword initial and final.
 */
namespace JaldeNia.Globalization.WordBreaker;

public enum WordBoundary
{
    None = 0,
    MainInitial = 1,
    MainFinal = 2,
    MainOther = 3,
    InterwordInitial = 4,
    InterwordFinal = 5,
}
