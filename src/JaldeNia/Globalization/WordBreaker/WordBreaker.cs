/*
 * Splits a string into word and non-word segments and marks where each one starts and where the
 * last one ends. GetBoundaries first maps each UTF-16 code unit to a category through GetCategory,
 * where the options can turn apostrophes, hyphens, colons, bars and asterisks into connectors and
 * spaces into number separators. It then walks every gap between two characters, asks IsBreak
 * whether the gap is a boundary, and labels each finished segment by whether it holds a letter or
 * digit. IsBreak looks at up to two categories on each side of the gap, skipping Extend and Format
 * characters. The options are set in the constructor and only read afterwards.
 */
using System;
using System.Globalization;

namespace JaldeNia.Globalization.WordBreaker;

/// <summary>
/// Finds word boundaries in a text by the word-break rules of Unicode text segmentation (UAX #29),
/// with <see cref="WordBreakOptions"/> that keep more characters inside a word.
/// </summary>
public class WordBreaker
{
    /// <summary>
    /// Bit flags tested with &amp; in GetCategory; a flag that is not set leaves its characters to
    /// the general tables there.
    /// </summary>
    private readonly WordBreakOptions _options;

    /// <summary>
    /// Creates a word breaker.
    /// </summary>
    /// <param name="options">Characters that do not break a word (intra-word characters), and
    /// whether a space between digits is a thousand separator.</param>
    public WordBreaker(WordBreakOptions options)
    {
        _options = options;
    }

    /// <summary>
    /// Finds the boundaries of the words in a text.
    /// </summary>
    /// <returns>One entry for each position from 0 to the text length: <see cref="WordBoundary.None"/>
    /// inside a segment; where a segment starts, <see cref="WordBoundary.MainInitial"/> for a word
    /// (letters or numbers) and <see cref="WordBoundary.InterwordInitial"/> for other text (spaces,
    /// punctuation); at the end of a non-empty text, <see cref="WordBoundary.MainFinal"/> or
    /// <see cref="WordBoundary.InterwordFinal"/> after the last segment.</returns>
    public WordBoundary[] GetBoundaries(string text)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));

        int length = text.Length;
        // One slot per gap including both ends, so a text of length n gives n + 1 entries; slots
        // that are neither a segment start nor the end keep the enum's default value.
        WordBoundary[] result = new WordBoundary[length + 1];
        // An empty text yields a single default entry and no Final mark.
        if (length == 0)
            return result;

        // Computed once up front because IsBreak reads categories behind and ahead of the gap it
        // tests.
        WordBreakCategory[] categories = new WordBreakCategory[length];
        for (int i = 0; i < length; i++)
        {
            categories[i] = GetCategory(text, i);
        }

        int segmentStart = 0;
        // i runs up to length inclusive so the last segment is closed and labelled without testing
        // a break there. Example "ab c": breaks at 2 and 3 give MainInitial at 0, InterwordInitial
        // at 2, MainInitial at 3 and MainFinal at 4, with 1 left at the default.
        for (int i = 1; i <= length; i++)
        {
            if (i < length && !IsBreak(text, categories, i))
                continue;

            bool isWord = false;
            // A segment is a word if any character in it is a letter, Hebrew letter, Katakana or
            // digit; a lone "_" or a run of punctuation is interword.
            for (int j = segmentStart; j < i; j++)
            {
                if (IsWordCategory(categories[j]))
                {
                    isWord = true;
                    break;
                }
            }
            result[segmentStart] = isWord ? WordBoundary.MainInitial : WordBoundary.InterwordInitial;
            // Only the last segment gets a Final mark, at index length; every other segment ends
            // where the next one's Initial mark stands.
            if (i == length)
                result[i] = isWord ? WordBoundary.MainFinal : WordBoundary.InterwordFinal;
            segmentStart = i;
        }

        return result;
    }

    private static bool IsWordCategory(WordBreakCategory category)
    {
        // Katakana and Numeric count for the word test but not for IsAHLetter, so Katakana next to
        // a Latin letter still breaks.
        return category == WordBreakCategory.Letter || category == WordBreakCategory.Hebrew_Letter ||
            category == WordBreakCategory.Katakana || category == WordBreakCategory.Numeric;
    }

    private static bool IsAHLetter(WordBreakCategory category)
    {
        return category == WordBreakCategory.Letter || category == WordBreakCategory.Hebrew_Letter;
    }

    private static bool IsMidNumLetQ(WordBreakCategory category)
    {
        // Single_Quote acts like MidNumLet in the letter and number middle rules below.
        return category == WordBreakCategory.MidNumLet || category == WordBreakCategory.Single_Quote;
    }

    private static bool IsNewline(WordBreakCategory category)
    {
        return category == WordBreakCategory.CarriageReturn || category == WordBreakCategory.LineFeed || category == WordBreakCategory.Newline;
    }

    private static bool IsIgnorable(WordBreakCategory category)
    {
        return category == WordBreakCategory.Extend || category == WordBreakCategory.Format;
    }

    /// <summary>
    /// Tells whether there is a word boundary between text[i - 1] and text[i].
    /// </summary>
    private static bool IsBreak(string text, WordBreakCategory[] categories, int i)
    {
        WordBreakCategory left = categories[i - 1];
        WordBreakCategory right = categories[i];

        // WB3-WB3b: CR LF stays together; otherwise line breaks stand alone.
        if (left == WordBreakCategory.CarriageReturn && right == WordBreakCategory.LineFeed)
            return false;
        // Tested before the Extend/Format rule, so a combining mark right after a line break still
        // starts a new segment.
        if (IsNewline(left) || IsNewline(right))
            return true;

        // WB3d: horizontal white space stays together.
        if (IsHorizontalSpace(text[i - 1]) && IsHorizontalSpace(text[i]))
            return false;

        // WB4: extending and format characters belong to the character before them.
        if (IsIgnorable(right))
            return false;

        // From here left and the outer neighbours skip over Extend/Format characters, so "e", a
        // combining accent, then "x" is compared as letter against letter.
        int l = i - 1;
        // Stops at index 0, so an ignorable character at the very start stands as left itself.
        while (l > 0 && IsIgnorable(categories[l]))
            l--;
        left = categories[l];
        int ll = l - 1;
        while (ll >= 0 && IsIgnorable(categories[ll]))
            ll--;
        // None matches none of the joining rules, so a missing neighbour never lets a
        // three-character rule apply.
        WordBreakCategory leftLeft = ll >= 0 ? categories[ll] : WordBreakCategory.None;
        int r = i + 1;
        while (r < categories.Length && IsIgnorable(categories[r]))
            r++;
        WordBreakCategory rightRight = r < categories.Length ? categories[r] : WordBreakCategory.None;

        // WB5-WB7c: letters, and letters joined by a middle character.
        if (IsAHLetter(left) && IsAHLetter(right))
            return false;
        // Example "don't" without ApostropheIsIWB: at the quote, left n, right Single_Quote and
        // rightRight t keep the gap joined, and the next rule joins the quote to t, so the word
        // stays whole.
        if (IsAHLetter(left) && (right == WordBreakCategory.MidLetter || IsMidNumLetQ(right)) && IsAHLetter(rightRight))
            return false;
        if (IsAHLetter(leftLeft) && (left == WordBreakCategory.MidLetter || IsMidNumLetQ(left)) && IsAHLetter(right))
            return false;
        if (left == WordBreakCategory.Hebrew_Letter && right == WordBreakCategory.Single_Quote)
            return false;
        if (left == WordBreakCategory.Hebrew_Letter && right == WordBreakCategory.Double_Quote && rightRight == WordBreakCategory.Hebrew_Letter)
            return false;
        if (leftLeft == WordBreakCategory.Hebrew_Letter && left == WordBreakCategory.Double_Quote && right == WordBreakCategory.Hebrew_Letter)
            return false;

        // WB8-WB12: numbers, letters next to numbers, and numbers joined by a separator.
        if (left == WordBreakCategory.Numeric && right == WordBreakCategory.Numeric)
            return false;
        if (IsAHLetter(left) && right == WordBreakCategory.Numeric)
            return false;
        if (left == WordBreakCategory.Numeric && IsAHLetter(right))
            return false;
        // Example "1,000": the comma is MidNum; the rule after this joins 1 to the comma, and this
        // one joins the comma to the first 0.
        if (leftLeft == WordBreakCategory.Numeric && (left == WordBreakCategory.MidNum || IsMidNumLetQ(left)) && right == WordBreakCategory.Numeric)
            return false;
        if (left == WordBreakCategory.Numeric && (right == WordBreakCategory.MidNum || IsMidNumLetQ(right)) && rightRight == WordBreakCategory.Numeric)
            return false;

        // WB13-WB13b: Katakana, and connectors (with the options: intra-word characters).
        if (left == WordBreakCategory.Katakana && right == WordBreakCategory.Katakana)
            return false;
        // The options turn intra-word characters into ExtendNumLet, so this rule and the next are
        // where they take effect; two connectors in a row also join, as in "a--b".
        if ((IsAHLetter(left) || left == WordBreakCategory.Numeric || left == WordBreakCategory.Katakana || left == WordBreakCategory.ExtendNumLet) &&
            right == WordBreakCategory.ExtendNumLet)
            return false;
        if (left == WordBreakCategory.ExtendNumLet &&
            (IsAHLetter(right) || right == WordBreakCategory.Numeric || right == WordBreakCategory.Katakana))
            return false;

        // WB999
        return true;
    }

    /// <summary>
    /// Takes the character, not its category, so with SpaceIsThousandSeparator two adjacent spaces
    /// still stay together even though each is MidNum.
    /// </summary>
    private static bool IsHorizontalSpace(char c)
    {
        return c != '\r' && c != '\n' && c != '\u000B' && c != '\u000C' && c != '\u0085' && c != '\u2028' && c != '\u2029' &&
            char.IsWhiteSpace(c);
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins: line breaks, option recasts, fixed
    /// punctuation tables, Katakana and Hebrew ranges, then the general Unicode category; each
    /// UTF-16 code unit is classified on its own.
    /// </summary>
    private WordBreakCategory GetCategory(string text, int index)
    {
        char c = text[index];

        // Handled first so no option can turn a line break into a joining character.
        switch (c)
        {
            case '\r':
                return WordBreakCategory.CarriageReturn;
            case '\n':
                return WordBreakCategory.LineFeed;
            case '\u000B':
            case '\u000C':
            case '\u0085':
            case '\u2028':
            case '\u2029':
                return WordBreakCategory.Newline;
        }

        // Characters the options keep inside a word join like connectors ("rock-'n'-roll").
        if ((_options & WordBreakOptions.ApostropheIsIWB) != 0 && (c == '\'' || c == '\u2019' || c == '\u02BC'))
            return WordBreakCategory.ExtendNumLet;
        if ((_options & WordBreakOptions.HyphenMinusIsIWB) != 0 && (c == '-' || c == '\u2010' || c == '\u2011' || c == '\u2013'))
            return WordBreakCategory.ExtendNumLet;
        if ((_options & WordBreakOptions.ColonIsIWB) != 0 && c == ':')
            return WordBreakCategory.ExtendNumLet;
        if ((_options & WordBreakOptions.UseFuzzySymbols) != 0 && (c == '|' || c == '*'))
            return WordBreakCategory.ExtendNumLet;
        // Regular, no-break and narrow no-break spaces become MidNum, so "1 000" stays one number,
        // while a space between letters still breaks because the letter rules do not accept
        // MidNum.
        if ((_options & WordBreakOptions.SpaceIsThousandSeparator) != 0 && (c == ' ' || c == '\u00A0' || c == '\u202F'))
            return WordBreakCategory.MidNum;

        // Reached only when no option claimed the character, so with ApostropheIsIWB set the
        // apostrophe and U+2019 never get Single_Quote or MidNumLet here.
        switch (c)
        {
            case '\'':
                return WordBreakCategory.Single_Quote;
            case '"':
                return WordBreakCategory.Double_Quote;
            case '.':
            case '\u2018':
            case '\u2019':
            case '\u2024':
            case '\uFE52':
            case '\uFF07':
            case '\uFF0E':
                return WordBreakCategory.MidNumLet;
            case ':':
            case '\u00B7':
            case '\u0387':
            case '\u05F4':
            case '\u2027':
            case '\uFE13':
            case '\uFE55':
            case '\uFF1A':
                return WordBreakCategory.MidLetter;
            case ',':
            case ';':
            case '\u037E':
            case '\u0589':
            case '\u060C':
            case '\u060D':
            case '\u066C':
            case '\u2044':
            case '\uFE10':
            case '\uFE14':
            case '\uFE50':
            case '\uFE54':
            case '\uFF0C':
            case '\uFF1B':
                return WordBreakCategory.MidNum;
        }

        // Checked before the Unicode category so these ranges get their own category whatever that
        // category says.
        if ((c >= '\u30A0' && c <= '\u30FF') || (c >= '\u31F0' && c <= '\u31FF') || (c >= '\uFF66' && c <= '\uFF9F'))
            return WordBreakCategory.Katakana;
        if (c >= '\u05D0' && c <= '\u05F2')
            return WordBreakCategory.Hebrew_Letter;

        // Space separators, symbols, surrogate halves and punctuation not listed above fall
        // through to Other, which no joining rule accepts.
        switch (CharUnicodeInfo.GetUnicodeCategory(c))
        {
            case UnicodeCategory.NonSpacingMark:
            case UnicodeCategory.SpacingCombiningMark:
            case UnicodeCategory.EnclosingMark:
                return WordBreakCategory.Extend;
            case UnicodeCategory.Format:
                return WordBreakCategory.Format;
            case UnicodeCategory.DecimalDigitNumber:
                return WordBreakCategory.Numeric;
            case UnicodeCategory.ConnectorPunctuation:
                return WordBreakCategory.ExtendNumLet;
            case UnicodeCategory.UppercaseLetter:
            case UnicodeCategory.LowercaseLetter:
            case UnicodeCategory.TitlecaseLetter:
            case UnicodeCategory.ModifierLetter:
            case UnicodeCategory.OtherLetter:
                return WordBreakCategory.Letter;
        }

        return WordBreakCategory.Other;
    }
}
