/*
 * Character categories for word breaking. Most names follow Unicode word-break property values;
 * None is 0 and Other is last, at 17.
 */
namespace JaldeNia.Globalization.WordBreaker;


public enum WordBreakCategory
{
    None = 0,
    CarriageReturn = 1,
    Double_Quote = 2,
    ExtendNumLet = 3,
    Extend = 4,
    Format = 5,
    Hebrew_Letter = 6,
    Katakana = 7,
    Letter = 8,
    LineFeed = 9,
    MidNumLet = 10,
    MidLetter = 11,
    MidNum = 12,
    Newline = 13,
    Numeric = 14,
    Regional_Indicator = 15,
    Single_Quote = 16,
    Other = 17,
}
