/*
 * Combinable word-break flags. Each is a distinct bit, so ColonIsIWB | HyphenMinusIsIWB equals 5.
 */
using System;

namespace JaldeNia.Globalization.WordBreaker;

[Flags]
public enum WordBreakOptions
{
    None = 0,
    ColonIsIWB = 1,
    ApostropheIsIWB = 2,
    HyphenMinusIsIWB = 4,
    UseFuzzySymbols = 8,
    SpaceIsThousandSeparator = 16,
}
