using JaldeNia.Strings;

namespace JaldeNia.Languages
{
    /// <summary>
    /// Members after None take consecutive values, so inserting one shifts all later values and any
    /// stored numbers.
    /// </summary>
    public enum ttQuoteStyle
    {
        None = 0,

        /// <summary>
        /// 34 0022 - "COMMON - NOT RECOMMENDED"
        /// </summary>
        StraightD_StraightD,

        /// <summary>
        /// 39 0027 - 'COMMON - NOT RECOMMENDED'
        /// </summary>
        StraightS_StraightS,

        /// <summary>
        /// 8222 201E - „COMMON - RUSSIAN, CYRILLIC - International French and Russian, Canada - Currently not common but recommended in Unicode
        /// 8220 201C - “
        /// </summary>
        HighDouble6_HighDouble9,

        /// <summary>
        /// 8218 201A - ‚COMMON - RUSSIAN, CYRILLIC
        /// 8219 201B - ‛
        /// </summary>
        HighSingle6_HighSingle9,

        /// <summary>
        /// 171 00AB - «COMMON - Second-level LA & Europe, Europe, Some in Russia, Old Western Europe, Bulgaria, Archaic French
        /// 187 00BB - »
        /// </summary>
        LeftAngleD_RightAngleD,

        /// <summary>
        /// 171 00AB - « COMMON - Second level Any, France, Italy, Portugal, Ukraine, Archaic Russian, Near Eastern Europe 
        /// 8239 202F - NARROW NO-BREAK SPACE
        /// 8239 202F - NARROW NO-BREAK SPACE
        /// 187 00BB - » 
        /// </summary>
        LeftAngleD_Space_Space_RightAngleD,

        /// <summary>
        /// 185AA - „Ruscho(first level)]
        /// </summary>
        LowDouble9_HighDouble6,

        /// <summary>
        /// 187AA - ‚Ruscho(first level)]
        /// </summary>
        LowSingle9_HighSingle6,

        /// <summary>
        /// 8222 201E - COMMON - Germany, Netherlands, Belarussian, Austrian language
        /// 8221 201D - ”
        /// </summary>
        LowDouble9_HighDouble9,

        /// <summary>
        /// 8218 201A - ‚, RECOMMENDED IN UNICODE (preferably for German), WIDELY USED FOR GERMAN AS ASCII GRAVE AND APOSTROPHE
        /// 8217 2019 - ’
        /// </summary>
        LowSingle9_HighSingle9,

        /// <summary>
        /// 8249 2039 - ‹COMMON - German
        /// 8250 203A - ›
        /// </summary>
        LeftAngleS_RightAngleS,

        /// <summary>
        /// 8249 2039 - ‹COMMON - German
        /// 8239 202F - NARROW NO-BREAK SPACE
        /// 8239 202F - NARROW NO-BREAK SPACE
        /// 8250 203A - ›
        /// </summary>
        LeftAngleS_Space_Space_RightAngleS,

        /// <summary>
        /// 187 00BB - »COMMON - Ruscho(first level)
        /// 171 00AB - «
        /// </summary>
        RightAngleD_LeftAngleD,

        /// <summary>
        /// 8250 203A - ›COMMON - Ruscho(first level)
        /// 8249 2039 - ‹
        /// </summary>
        RightAngleS_LeftAngleS,

        /// <summary>
        /// 8221 201D - ”COMMON - English UNITED STATES, United Kingdom, Czech languages exept those usingthe first level above
        /// 8221 201D - ”
        /// </summary>
        HighDouble9_HighDouble9,

        /// <summary>
        /// 8217 2019 - ’COMMON - English UNITED STATES, United Kingdom, Hungarian, RECOMMENDED IN UNICODE
        /// 8217 2019 - ’COMMON - English UNITED STATES, United Kingdom, Hungarian
        /// </summary>
        HighSingle9_HighSingle9,

        /// <summary>
        /// 187 00BBCOMMON - RUSSIAN, CZECH, HUNGARIAN, CROATIAN, Old Russian, Chech, Hungarian, Croation
        /// 187 00BB
        /// </summary>
        RightAngleD_RightAngleD,

        /// <summary>
        /// 8217 2019 - ’COMMON - Lithuanian, Welsh
        /// 8217 2019 - ’
        /// </summary>
        HighSingle9_HighSingle6,

        /// <summary>
        /// COMMON - Arab, Iran for Numbers, Hebroew
        /// </summary>
        LeftBracketH_RightBracketH,

        /// <summary>
        /// COMMON - Arab
        /// </summary>
        LeftWhiteBracketH_RightWhiteBracketH,

        /// <summary>
        /// First and Last mark the range of real styles for iteration; a style added after the
        /// current last one must also update Last.
        /// </summary>
        First = StraightD_StraightD,
        Last = LeftWhiteBracketH_RightWhiteBracketH
    }
}
