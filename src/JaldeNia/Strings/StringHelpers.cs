/*
 * Supplies stateless string and character utilities for text processing: Unicode category tests on
 * single characters, whitespace compaction and normalization, needle search with overlap
 * resolution, regex chunking, word wrapping, case detection and conversion, and folding
 * mathematical alphanumeric symbols back to plain letters and digits. StringHelpers keeps no
 * mutable state, and its only fields are constants. The case methods work together:
 * TransformWordCase classifies a word with GetWordCase, then hands it to ToProperCase or
 * ToSentenceCase, and ToProperCase calls GetWordCase again to decide whether to lower inner
 * capitals. TextMatchInfo is a small record of a text span and a match flag, set once by its
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace JaldeNia.Strings
{
	/// <summary>
	/// Records a span of text by its content, start offset and length, plus whether the span
	/// matched. The private setters mean values are fixed by the four-argument constructor.
	/// </summary>
	public class TextMatchInfo
	{
		/// <summary>
		/// With no public parameterless constructor, outside code has to supply all four values.
		/// </summary>
		private TextMatchInfo() { }

		public TextMatchInfo(string text, int start, int length, bool isMatch)
		{
			Text = text;
			Start = start;
			Length = length;
			IsMatch = isMatch;
		}

		public string Text { get; private set; }
		public int Start { get; private set; }
		public int Length { get; private set; }
		public bool IsMatch { get; private set; }
	}


	public static class StringHelpers
	{
		#region Fields

		// Constants for various special characters.
		public const string SpaceCharacters = " \u00A0\u1680\u2000\u2001\u2002\u2003\u2004\u2005\u2006\u2007\u2008\u2009\u200A\u202F\u205F\u3000"; // excluding /t
		public const char NonBreakingSpace = '\u00A0';
		public const char RegularSpace = ' ';
		public const char Ellipsis = '…';

		#endregion


		#region Matching Methods

		/// <summary>
		/// Returns true when some regex matches a span of precedingContext + text +
		/// followingContext that covers every character of text, so a pattern can lean on the
		/// surrounding context while still having to include the core text. Regexes are tried in
		/// order, and the first covering match wins. Example: preceding "Mr", text ".", following "
		/// Smith", regex "Mr\." gives combined "Mr. Smith". The core spans 2..2 and the match spans
		/// 0..2, so the result is true. All four arguments must be non-null.
		/// </summary>
		public static bool IsContextualRegexMatch(string text, string precedingContext, string followingContext, IEnumerable<Regex> regexCheckers)
		{
			if (text == null)
			{
				throw new ArgumentNullException(nameof(text));
			}

			if (precedingContext == null)
			{
				throw new ArgumentNullException(nameof(precedingContext));
			}

			if (followingContext == null)
			{
				throw new ArgumentNullException(nameof(followingContext));
			}

			if (regexCheckers == null)
			{
				throw new ArgumentNullException(nameof(regexCheckers));
			}

			string combinedText = precedingContext + text + followingContext;
			int coreTextStart = precedingContext.Length;
			// The end is inclusive. For empty text it falls one below coreTextStart, so a
			// zero-length match at coreTextStart also counts as covering.
			int coreTextEnd = coreTextStart + text.Length - 1;

			foreach (var regexChecker in regexCheckers)
			{
				var match = regexChecker.Match(combinedText);
				// Matches are enumerated without overlap, because NextMatch resumes where the
				// previous match ended.
				while (match.Success)
				{
					int patternStart = match.Index;
					int patternEnd = match.Index + match.Length - 1;
					if (patternStart <= coreTextStart && patternEnd >= coreTextEnd)
					{
						return true;
					}

					match = match.NextMatch();
				}
			}

			return false;
		}

		/// <summary>
		/// Takes length characters from startIndex, or everything to the end when that range would
		/// run past it. Example: "abcdef", 4, 5 gives 9 &gt; 6, so the result is "ef". startIndex
		/// itself must lie within 0..Length, because both Substring calls require it.
		/// </summary>
		public static string SubstringOrRemainder(this string text, int startIndex, int length)
		{
			if (text == null)
			{
				throw new ArgumentNullException(nameof(text));
			}

			if (startIndex + length <= text.Length)
			{
				return text.Substring(startIndex, length);
			}

			return text.Substring(startIndex); // from startIndex to end of string
		}

		#endregion


		#region Sanitization Methods

		/// <summary>
		/// Null or empty input gives string.Empty. Each invalid character triggers one full Replace
		/// pass, so a name made only of invalid characters comes back empty.
		/// </summary>
		public static string RemoveInvalidFileNameChars(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			// The set comes from the runtime platform, so the result can differ between operating
			// systems.
			char[] invalidChars = Path.GetInvalidFileNameChars();
			foreach (var invalidChar in invalidChars)
			{
				text = text.Replace(invalidChar.ToString(), "");
			}

			return text;
		}

		#endregion


		#region Character Methods

		/// <summary>
		/// A character counts as able to begin a sentence unless it is a lowercase letter or falls
		/// in one of the mark, separator, control, connector or closing categories below. Digits,
		/// capitals, symbols, spaces and opening punctuation all pass. Example: 'a' and ')' are
		/// false, while 'A' and '(' are true.
		/// </summary>
		public static bool IsStartOfSentenceCharacter(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);

			if (unicodeCategory == UnicodeCategory.LowercaseLetter)
			{
				return false;
			}
			else
			{
				switch (unicodeCategory)
				{
					case UnicodeCategory.NonSpacingMark:
					case UnicodeCategory.SpacingCombiningMark:
					case UnicodeCategory.EnclosingMark:
					case UnicodeCategory.LineSeparator:
					case UnicodeCategory.ParagraphSeparator:
					case UnicodeCategory.Control:
					case UnicodeCategory.ConnectorPunctuation:
					case UnicodeCategory.ClosePunctuation:
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Matches a fixed set of straight, curly, angle and corner-bracket quote characters. Any
		/// other character returns false.
		/// </summary>
		public static bool IsQuotationMark(this char character)
		{
			switch (character)
			{
				case '\"':
				case '\'':
				case '«':
				case '»':
				case '‘':
				case '’':
				case '‚':
				case '‛':
				case '“':
				case '”':
				case '„':
				case '‟':
				case '‹':
				case '›':
				case '「':
				case '」':
				case '『':
				case '』':
					return true;

				default:
					return false;
			}
		}

		public static bool IsNumber(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);
			return (unicodeCategory == UnicodeCategory.DecimalDigitNumber) ||
					(unicodeCategory == UnicodeCategory.LetterNumber) ||
					(unicodeCategory == UnicodeCategory.OtherNumber);
		}

		/// <summary>
		/// Unlike char.IsLetter, this also accepts NonSpacingMark, so a combining accent counts as
		/// a letter.
		/// </summary>
		public static bool IsLetter(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);
			return (unicodeCategory == UnicodeCategory.LowercaseLetter) ||
					(unicodeCategory == UnicodeCategory.UppercaseLetter) ||
					(unicodeCategory == UnicodeCategory.TitlecaseLetter) ||
					(unicodeCategory == UnicodeCategory.ModifierLetter) ||
					(unicodeCategory == UnicodeCategory.OtherLetter) ||
					(unicodeCategory == UnicodeCategory.NonSpacingMark);   // this last one is a part of the actual letter
		}

		public static bool IsSymbol(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);
			return (unicodeCategory == UnicodeCategory.CurrencySymbol) ||
					(unicodeCategory == UnicodeCategory.MathSymbol) ||
					(unicodeCategory == UnicodeCategory.ModifierSymbol) ||
					(unicodeCategory == UnicodeCategory.OtherSymbol);
		}

		/// <summary>
		/// Combines the categories of IsLetter, IsNumber and IsSymbol in a single category lookup.
		/// </summary>
		public static bool IsLetterNumberOrSymbol(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);
			if ((unicodeCategory == UnicodeCategory.UppercaseLetter) ||
				(unicodeCategory == UnicodeCategory.LowercaseLetter) ||
				(unicodeCategory == UnicodeCategory.TitlecaseLetter) ||
				(unicodeCategory == UnicodeCategory.ModifierLetter) ||
				(unicodeCategory == UnicodeCategory.OtherLetter) ||
				(unicodeCategory == UnicodeCategory.NonSpacingMark) ||

				(unicodeCategory == UnicodeCategory.DecimalDigitNumber) ||
				(unicodeCategory == UnicodeCategory.LetterNumber) ||
				(unicodeCategory == UnicodeCategory.OtherNumber) ||

				(unicodeCategory == UnicodeCategory.CurrencySymbol) ||
				(unicodeCategory == UnicodeCategory.MathSymbol) ||
				(unicodeCategory == UnicodeCategory.ModifierSymbol) ||
				(unicodeCategory == UnicodeCategory.OtherSymbol))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The same as IsLetterNumberOrSymbol without the symbol categories. Combining marks still
		/// count.
		/// </summary>
		public static bool IsLetterOrNumber(this char character)
		{
			var unicodeCategory = char.GetUnicodeCategory(character);
			if ((unicodeCategory == UnicodeCategory.UppercaseLetter) ||
				(unicodeCategory == UnicodeCategory.LowercaseLetter) ||
				(unicodeCategory == UnicodeCategory.TitlecaseLetter) ||
				(unicodeCategory == UnicodeCategory.ModifierLetter) ||
				(unicodeCategory == UnicodeCategory.OtherLetter) ||
				(unicodeCategory == UnicodeCategory.NonSpacingMark) ||

				(unicodeCategory == UnicodeCategory.DecimalDigitNumber) ||
				(unicodeCategory == UnicodeCategory.LetterNumber) ||
				(unicodeCategory == UnicodeCategory.OtherNumber))
			{
				return true;
			}

			return false;
		}

		#endregion


		#region Space Methods

		/// <summary>
		/// Example: includeTab true returns SpaceCharacters followed by '\t'. Otherwise the
		/// constant is returned as is.
		/// </summary>
		public static string GetSpaceCharacters(bool includeTab = false)
		{
			if (includeTab)
			{
				return SpaceCharacters + '\t';
			}

			return SpaceCharacters;
		}

		/// <summary>
		/// Remove all the extra spaces from the string.
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="spaceChar">Space character to use. Default is regular space.</param>
		/// <returns>Text without extra spaces.</returns>
		public static string CompactSpaces(string text, string spaceChar = " ")
		{
			// Null or empty text returns unchanged before spaceChar is checked, so a null
			// spaceChar throws only for non-empty text.
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			if (spaceChar == null)
			{
				throw new ArgumentNullException(nameof(spaceChar));
			}

			// Every run of whitespace, tabs and line breaks included, collapses to one spaceChar.
			// Leading and trailing runs are kept as one spaceChar rather than trimmed. Example: "
			// a\t\tb " becomes " a b ". The first run is skipped to 'a', then "a" plus a space is
			// added, then "b" plus a space, and nothing is left over.
			string result = string.Empty;
			int length = text.Length;
			int sectionIndex = 0;
			int index = 0;
			while (index < length)
			{
				if (char.IsWhiteSpace(text[index]))
				{
					// Add the section we've found
					if (sectionIndex < index)
						result += text.Substring(sectionIndex, index - sectionIndex);

					// Add the one space
					result += spaceChar;

					// Skip all the extra whitespace
					index++;
					while (index < length && char.IsWhiteSpace(text[index]))
						index++;

					// sectionIndex marks where the next run of non-whitespace begins. It is copied
					// out only when the next whitespace or the end of the text is reached.
					sectionIndex = index;
				}
				else
				{
					index++;
				}
			}

			// Add the last section
			if (sectionIndex < length)
				result += text.Substring(sectionIndex);

			return result;
		}

		/// <summary>
		/// True only for whitespace that does not break a line. Tab, line feed, carriage return,
		/// vertical tab, form feed, next line and the line and paragraph separators are excluded,
		/// which leaves ordinary and Unicode space characters.
		/// </summary>
		public static bool IsSpace(this char character)
		{
			if (char.IsWhiteSpace(character))
			{
				if ((character == '\t') || (character == '\n') || (character == '\r') ||
					(character == '\u2028') || (character == '\u2029') ||
					(character == '\v') || (character == '\f') ||
					(character == '\x0085'))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// A character ends a run of letters or digits when it is any whitespace, separator,
		/// control or punctuation character. Symbols such as '+' or '$' are not boundaries.
		/// </summary>
		public static bool IsWordboundaryForLetterOrNumber(char character)
		{
			// OpenPunctuation:    " ' [ (
			// InitialQuotePunctuation:   “ ‘
			if (char.IsWhiteSpace(character))
			{
				return true;
			}

			var unicodeCategory = char.GetUnicodeCategory(character);
			if ((unicodeCategory == UnicodeCategory.SpaceSeparator) ||
				(unicodeCategory == UnicodeCategory.LineSeparator) ||
				(unicodeCategory == UnicodeCategory.ParagraphSeparator) ||
				(unicodeCategory == UnicodeCategory.Control) ||
				(unicodeCategory == UnicodeCategory.ConnectorPunctuation) ||
				(unicodeCategory == UnicodeCategory.DashPunctuation) ||
				(unicodeCategory == UnicodeCategory.OpenPunctuation) ||
				(unicodeCategory == UnicodeCategory.ClosePunctuation) ||
				(unicodeCategory == UnicodeCategory.InitialQuotePunctuation) ||
				(unicodeCategory == UnicodeCategory.FinalQuotePunctuation) ||
				(unicodeCategory == UnicodeCategory.OtherPunctuation))
			{
				return true;
			}

			return false;
		}

		#endregion


		#region Text Methods

		/// <summary>
		/// Swaps invisible characters one for one with visible marks, so the output keeps the
		/// input's length and indexes. Spaces and no-break spaces are always converted. Tab,
		/// carriage return and vertical tab are converted only when their flag is set, and line
		/// feeds are left as they are.
		/// </summary>
		public static string ConvertNonPrintingSymbols(string text, bool convertTab = false, bool convertParaBreak = false, bool convertLineBreak = false)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			var array = text.ToCharArray();
			for (int index = 0; index < text.Length; index++)
			{
				if (array[index] == ' ') // space
				{
					array[index] = '·'; // \u00B7 - Middle Dot
				}
				else if (array[index] == NonBreakingSpace) // non-breaking space
				{
					array[index] = '°';
				}
				else if (convertTab && (array[index] == '\t')) // tab
				{
					array[index] = '→';
				}
				else if (convertParaBreak && (array[index] == '\r')) // paragraph break
				{
					array[index] = '¶';
				}
				else if (convertLineBreak && (array[index] == '\v'))
				{
					array[index] = '¬';
				}
			}

			return new string(array);
		}

		/// <summary>
		/// Finds every occurrence of each non-empty needle, then keeps a non-overlapping set
		/// ordered by start. Within one needle the hits never overlap, because each search resumes
		/// after the previous hit's end. Example: "aa" in "aaa" is found only at 0.
		/// </summary>
		public static List<NeedleInfo> FindAllNeedles(string haystack, IEnumerable<string> needles, StringComparison stringComparison)
		{
			if (haystack == null)
			{
				throw new ArgumentNullException(nameof(haystack));
			}

			if (needles == null)
			{
				throw new ArgumentNullException(nameof(needles));
			}

			// First, find all of the needles
			List<NeedleInfo> needlesList = new List<NeedleInfo>();
			// Empty haystack returns before the needles are enumerated.
			if (haystack == string.Empty)
			{
				return needlesList;
			}

			foreach (var needle in needles)
			{
				// An empty needle would be found at the same index forever without advancing, so
				// it is skipped.
				int needleLength = needle.Length;
				if (needleLength == 0)
				{
					continue;
				}

				int needleIndex = haystack.IndexOf(needle, stringComparison);
				while (needleIndex >= 0)
				{
					needlesList.Add(new NeedleInfo(needleIndex, needleLength));
					needleIndex = haystack.IndexOf(needle, (needleIndex + needleLength), stringComparison);
				}
			}

			// Second, sort the list and remove the bad needles (overlaps, duplicates, etc.)
			if (needlesList.Count > 1)
			{
				// List.Sort is not stable, so needles with equal starts may come in either order.
				// The loop below settles such ties by length, not by position.
				needlesList.Sort((NeedleInfo match1, NeedleInfo match2) => match1.Start.CompareTo(match2.Start));
				bool[] good = new bool[needlesList.Count];
				int index = 0;
				good[0] = true;
				// This is a greedy sweep, and index is the last kept needle. A needle with the
				// same start replaces it only if longer. One starting at or after its end is kept
				// and becomes the new reference, and any other overlap is dropped. Example: (0,3),
				// (0,5), (2,4), (5,2): (0,5) replaces (0,3), (2,4) is dropped, and (5,2) starts at
				// 0+5 so it is kept.
				for (int i = 1; i < needlesList.Count; i++)
				{
					if (needlesList[i].Start == needlesList[index].Start)
					{
						// Overlapping matches (pick whichever is longer)
						if (needlesList[i].Length > needlesList[index].Length)
						{
							good[index] = false;
							good[i] = true;
							index = i;
						}
					}
					else if (needlesList[i].Start >= (needlesList[index].Start + needlesList[index].Length))
					{
						// Subsequent matches, so pick the latest one
						good[i] = true;
						index = i;
					}
				}

				List<NeedleInfo> bestMatches = new List<NeedleInfo>(needlesList.Count);
				for (int i = 0; i < needlesList.Count; i++)
				{
					if (good[i])
					{
						bestMatches.Add(needlesList[i]);
					}
				}

				return bestMatches;
			}

			// Zero or one occurrence needs no filtering.
			return needlesList;
		}

		/// <summary>
		/// Drops every character that char.IsWhiteSpace accepts, line breaks and no-break spaces
		/// included.
		/// </summary>
		public static string RemoveWhitespace(string text)
		{
			return new string(text.ToCharArray().Where(c => !char.IsWhiteSpace(c)).ToArray());
		}

		/// <summary>
		/// Splits text into pieces in which each regex match is its own element and each
		/// non-matching stretch between matches is an element too, so joining the list gives back
		/// the original text. Example: "a1b22c" with \d+ gives "a", "1", "b", "22", "c".
		/// Zero-length matches add empty strings.
		/// </summary>
		public static List<string> BreakIntoChunks(string text, Regex pieceRegex)
		{
			if (text == null)
			{
				throw new ArgumentNullException(nameof(text));
			}

			if (pieceRegex == null)
			{
				throw new ArgumentNullException(nameof(pieceRegex));
			}

			List<string> lines = new List<string>();

			// Empty text yields an empty list rather than one empty piece.
			if (text == string.Empty)
			{
				return lines;
			}

			int startIndex = 0;

			for (Match ma = pieceRegex.Match(text); ma.Success; ma = ma.NextMatch())
			{
				// Only non-empty gaps are added, so adjacent matches have no empty element between
				// them.
				if (ma.Index > startIndex)
				{
					lines.Add(text.Substring(startIndex, ma.Index - startIndex));
				}

				lines.Add(ma.Value);
				startIndex = ma.Index + ma.Length;
			}

			if (startIndex < text.Length)
			{
				lines.Add(text.Substring(startIndex));
			}

			return lines;
		}

		/// <summary>
		/// Splits on Environment.NewLine and wraps each line. Where possible, pieces break just
		/// after a space or punctuation character; otherwise they are cut hard. Each piece is
		/// trimmed, and pieces are joined with AppendLine. Text no longer than maxLineLength is
		/// returned unchanged.
		/// </summary>
		public static string WordWrap(string text, int maxLineLength)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			int textLength = text.Length;

			// If the string is already smaller than the maximum size per line
			// then just return it because no wordwrap is needed
			if (textLength <= maxLineLength)
			{
				return text;
			}

			// The capacity is the original length plus two characters for each expected line
			// break.
			StringBuilder wordwrapText = new StringBuilder(textLength + (textLength / maxLineLength * 2));

			// Split string in lines
			bool isLineBreak = false;

			char[] trimCharacters = { ' ', '\r', '\n', '\t' };
			char[] goodBreakCharacters = { ' ', ',', '.', '?', '!', ':', ';', '-', '\n', '\r', '\t' };
			foreach (var lineOfText in text.Split(new [] { Environment.NewLine }, StringSplitOptions.None))
			{
				textLength = lineOfText.Length;
				int wrapPos;
				int firstChar = 0;

				do
				{
					if ((firstChar + maxLineLength) > textLength)
					{
						wrapPos = textLength;
					}
					else
					{
						// Searches backward from firstChar + maxLineLength, clamped to the last
						// index, and breaks just after the break character it finds. Example:
						// "hello world foo" with max 8 finds the space at 5, so wrapPos is 6 and
						// "hello" is emitted. The next search from 14 finds the space at 11,
						// giving "world", and "foo" follows.
						wrapPos = lineOfText.LastIndexOfAny(goodBreakCharacters, System.Math.Min(textLength - 1, firstChar + maxLineLength)) + 1;
					}

					// LastIndexOfAny searches back to index 0, so a hit at or before firstChar, or
					// no hit at all (-1 + 1 = 0), leaves no usable break in this piece, and the
					// piece is cut at maxLineLength.
					if (wrapPos <= firstChar)
					{
						wrapPos = System.Math.Min(firstChar + maxLineLength, textLength);
					}

					// After the first piece, every later piece starts on a new line, including the
					// first piece of each later source line. An empty source line therefore yields
					// an empty output line.
					if (isLineBreak == true)
					{
						wordwrapText.AppendLine();
					}

					wordwrapText.Append(lineOfText.Substring(firstChar, wrapPos - firstChar).Trim(trimCharacters));

					isLineBreak = true;
					firstChar = wrapPos;
				}
				while (wrapPos < textLength);
			}

			return wordwrapText.ToString();
		}

		/// <summary>
		/// Word wrap while ignoring empty values, and split with the given value seperator.
		/// </summary>
		public static string WordWrappedJoin(IEnumerable<string> values, string valueSeparator, int maxLineLength, string newLineSeparator)
		{
			// Null values give string.Empty. Values are joined with valueSeparator while the line
			// stays within maxLineLength, and a value that would overflow starts a new line
			// prefixed by newLineSeparator. That prefix counts toward the new line's length.
			// Example: "ab", "cd", "ef" with ", ", max 6 and "\n": "ab, cd" is exactly 6, then
			// 6+2+2 > 6, so the result is "ab, cd\nef".
			if (values == null)
			{
				return string.Empty;
			}

			var result = new StringBuilder();
			var currentLine = string.Empty;

			foreach (string value in values)
			{
				if (value == string.Empty)
				{
					continue; // Ignore empty.
				}

				// The first value on a line is always taken, even if it alone exceeds
				// maxLineLength.
				if (currentLine == string.Empty)
				{
					currentLine += value;
				}
				else if (((currentLine.Length + valueSeparator.Length) + value.Length) > maxLineLength)
				{
					result.Append(currentLine);
					currentLine = (newLineSeparator + value);
				}
				else
				{
					currentLine += (valueSeparator + value);
				}
			}

			// Add the final section.
			if (currentLine != string.Empty)
			{
				result.Append(currentLine);
			}

			return result.ToString();
		}

		/// <summary>
		/// Only cased letters count. Other letters such as CJK ideographs, modifier letters and
		/// digits do not, so text made only of those returns false.
		/// </summary>
		public static bool HasLetters(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException(nameof(text));
			}

			if (text == string.Empty)
			{
				return false;
			}

			return text.Any(wordCharacter =>
			{
				var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(wordCharacter);
				return ((unicodeCategory == UnicodeCategory.UppercaseLetter) ||
						(unicodeCategory == UnicodeCategory.LowercaseLetter) ||
						(unicodeCategory == UnicodeCategory.TitlecaseLetter));
			});
		}

		/// <summary>
		/// Checks only that the text is one or more characters from the Base64 alphabet plus '='.
		/// Empty text fails, and null makes Regex.IsMatch throw.
		/// </summary>
		public static bool IsValidBase64(string text)
		{
			return Regex.IsMatch(text, "^[A-Za-z0-9+\\/=]+$");
		}


		public static string NormalizeWhitespace(string text)
		{
			// Use a regular expression to match any sequence of one or more whitespace or Unicode spaces.
			// Then replace that sequence with a single regular space character.
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			return Regex.Replace(text, @"[\p{Zs}\s]+", " ");
		}

		#endregion


		#region Word Methods

		/// <summary>
		/// After trimming, counts uppercase letters (titlecase included) and lowercase letters, and
		/// ignores everything else. A word is an acronym when it has capitals and no lowercase
		/// ("U.S." is true), or at least two capitals and no more lowercase than capitals ("PhD"
		/// has 2 vs 1, so it is true). "Paris", with 1 capital, is false. Text that is empty or
		/// whitespace-only returns false.
		/// </summary>
		public static bool IsAcronym(string word)
		{
			if (word == null)
			{
				throw new ArgumentNullException(nameof(word));
			}

			word = word.Trim();
			if (word == string.Empty)
			{
				return false;
			}

			int upperCaseCount = 0;
			int lowerCaseCount = 0;

			foreach (char c in word)
			{
				switch (CharUnicodeInfo.GetUnicodeCategory(c))
				{
					case UnicodeCategory.UppercaseLetter:
					case UnicodeCategory.TitlecaseLetter:
						upperCaseCount++;
						break;

					case UnicodeCategory.LowercaseLetter:
						lowerCaseCount++;
						break;
				}
			}

			if ((lowerCaseCount == 0) && (upperCaseCount > 0))
			{
				return true;
			}

			if ((upperCaseCount > 1) && (upperCaseCount >= lowerCaseCount))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Text must not be null. Scans the trimmed text and tracks whether each letter is the
		/// first one after a separator or at the start. Capitals in that first position raise
		/// firstLetterUpperCount, and capitals elsewhere set hasUpperCaseLetter. A lowercase letter
		/// in first position sets hasFirstLetterLower.
		/// </summary>
		public static WordCase GetWordCase(string text)
		{
			text = text.Trim();
			if (text.Length == 0)
			{
				return WordCase.None;
			}
			else
			{
				bool hasLowerCaseLetter = false;
				bool hasUpperCaseLetter = false;
				int firstLetterUpperCount = 0;
				bool hasFirstLetterLower = false;
				bool isFirstLetter = true;

				UnicodeCategory unicodeCategory;
				for (int i = 0; i < text.Length; i++)
				{
					unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(text[i]);
					if ((unicodeCategory == UnicodeCategory.UppercaseLetter) || (unicodeCategory == UnicodeCategory.TitlecaseLetter))
					{
						if (isFirstLetter)
						{
							firstLetterUpperCount++;
						}
						else
						{
							hasUpperCaseLetter = true;
						}

						isFirstLetter = false;
					}
					else if (unicodeCategory == UnicodeCategory.LowercaseLetter)
					{
						hasLowerCaseLetter = true;

						if (isFirstLetter)
						{
							hasFirstLetterLower = true;
						}

						isFirstLetter = false;
					}
					else if ((unicodeCategory == UnicodeCategory.SpaceSeparator) ||
							(unicodeCategory == UnicodeCategory.OpenPunctuation) ||
							(unicodeCategory == UnicodeCategory.ClosePunctuation) ||
							(unicodeCategory == UnicodeCategory.ConnectorPunctuation) ||
							(unicodeCategory == UnicodeCategory.DashPunctuation) ||
							(unicodeCategory == UnicodeCategory.FinalQuotePunctuation) ||
							(unicodeCategory == UnicodeCategory.InitialQuotePunctuation) ||
							(unicodeCategory == UnicodeCategory.LineSeparator) ||
							(unicodeCategory == UnicodeCategory.OtherPunctuation) ||
							(unicodeCategory == UnicodeCategory.ParagraphSeparator))
					{
						// Spaces, punctuation and line or paragraph separators make the next
						// letter a word-initial one.
						isFirstLetter = true;
					}
					else
					{
						// Digits, symbols and other characters end the word-initial position, so
						// in "3D" the D counts as a non-initial capital.
						isFirstLetter = false;
					}
				}

				WordCase result = WordCase.None;
				// Any non-initial capital alongside lowercase gives MixedCase. With only initial
				// capitals, the result is ProperCase if no word starts lowercase, SentenceCase if
				// exactly one word is capitalized, and MixedCase otherwise. Examples: "Hello
				// World" gives ProperCase, "Hello world" gives SentenceCase, "Hello World again"
				// and "iPhone" give MixedCase, and a lone "Hello" gives ProperCase.
				if (hasLowerCaseLetter)
				{
					if (hasUpperCaseLetter)
					{
						result = WordCase.MixedCase;
					}
					else if (firstLetterUpperCount > 0)
					{
						if (hasFirstLetterLower)
						{
							result = (firstLetterUpperCount == 1) ? WordCase.SentenceCase : WordCase.MixedCase;
						}
						else
						{
							result = WordCase.ProperCase;
						}
					}
					else
					{
						result = WordCase.LowerCase;
					}
				}
				else if ((firstLetterUpperCount > 0) || hasUpperCaseLetter)
				{
					result = WordCase.UpperCase;
				}
				else
				{
					result = WordCase.None;
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the word untouched when it already has the requested case or has no cased
		/// letters. A MixedCase or None target also returns it as is. Upper and lower conversion
		/// use the invariant culture. Because a lone "Hello" classifies as ProperCase, requesting
		/// SentenceCase still runs ToSentenceCase, which returns "Hello".
		/// </summary>
		public static string TransformWordCase(string word, WordCase wordCase)
		{
			if (word.Length == 0)
			{
				return word;
			}

			WordCase currentWordCase = GetWordCase(word);
			if (wordCase == WordCase.LowerCase)
			{
				if ((currentWordCase == WordCase.LowerCase) || (currentWordCase == WordCase.None))
				{
					return word;
				}

				return word.ToLowerInvariant();
			}
			else if (wordCase == WordCase.UpperCase)
			{
				if ((currentWordCase == WordCase.UpperCase) || (currentWordCase == WordCase.None))
				{
					return word;
				}

				return word.ToUpperInvariant();
			}
			else if (wordCase == WordCase.ProperCase)
			{
				if ((currentWordCase == WordCase.ProperCase) || (currentWordCase == WordCase.None))
				{
					return word;
				}

				return ToProperCase(word);
			}
			else if (wordCase == WordCase.SentenceCase)
			{
				if ((currentWordCase == WordCase.SentenceCase) || (currentWordCase == WordCase.None))
				{
					return word;
				}

				return ToSentenceCase(word);
			}

			// MixedCase is too complicated.
			return word;
		}

		// "hello world" -> "Hello World" 
		public static string ToProperCase(string word)
		{
			// Capitalizes each lowercase letter that starts the text or follows a separator.
			// Remaining capitals are lowered only when the whole text classifies as UpperCase. So
			// "HELLO WORLD" becomes "Hello World", while "iPhone case" becomes "IPhone Case" with
			// its inner capital kept. A leading digit takes the first position, so "3rd" is
			// unchanged.
			if (word.Length == 0)
			{
				return word;
			}

			char[] chars = word.ToCharArray();
			bool isFirstLetter = true;
			// Classified once for the whole text, not per word, so one lowercase word anywhere
			// stops inner capitals from being lowered.
			WordCase wordCase = StringHelpers.GetWordCase(word);

			for (int i = 0; i < chars.Length; i++)
			{
				char c = chars[i];
				UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
				if ((unicodeCategory == UnicodeCategory.SpaceSeparator) ||
					(unicodeCategory == UnicodeCategory.OpenPunctuation) ||
					(unicodeCategory == UnicodeCategory.ClosePunctuation) ||
					(unicodeCategory == UnicodeCategory.ConnectorPunctuation) ||
					(unicodeCategory == UnicodeCategory.DashPunctuation) ||
					(unicodeCategory == UnicodeCategory.FinalQuotePunctuation) ||
					(unicodeCategory == UnicodeCategory.InitialQuotePunctuation) ||
					(unicodeCategory == UnicodeCategory.LineSeparator) ||
					(unicodeCategory == UnicodeCategory.OtherPunctuation) ||
					(unicodeCategory == UnicodeCategory.ParagraphSeparator))
				{
					isFirstLetter = true;
					continue;
				}

				if (isFirstLetter)
				{
					if (unicodeCategory == UnicodeCategory.LowercaseLetter)
					{
						chars[i] = char.ToUpperInvariant(c);
					}
				}
				else if (wordCase == WordCase.UpperCase)
				{
					if (((unicodeCategory == UnicodeCategory.UppercaseLetter) || (unicodeCategory == UnicodeCategory.TitlecaseLetter)))
					{
						chars[i] = char.ToLowerInvariant(c);
					}
				}

				isFirstLetter = false;
			}

			return new string(chars);
		}

		// "hello world" -> "Hello world" 
		public static string ToSentenceCase(string word)
		{
			// Capitalizes the first letter of the text only if it is lowercase and nothing but
			// separators precede it. Every later uppercase, titlecase or other letter is lowered.
			// Examples: "hello WORLD" becomes "Hello world" and "(hello)" becomes "(Hello)". In
			// "3rd place" the digit clears isFirstChar, so the text stays lowercase.
			if (word.Length == 0)
			{
				return word;
			}

			char[] chars = word.ToCharArray();
			bool isFirstChar = true;
			bool isFirstLetter = true;

			for (int i = 0; i < chars.Length; i++)
			{
				char c = chars[i];
				UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
				if ((unicodeCategory == UnicodeCategory.SpaceSeparator) ||
					(unicodeCategory == UnicodeCategory.OpenPunctuation) ||
					(unicodeCategory == UnicodeCategory.ClosePunctuation) ||
					(unicodeCategory == UnicodeCategory.ConnectorPunctuation) ||
					(unicodeCategory == UnicodeCategory.DashPunctuation) ||
					(unicodeCategory == UnicodeCategory.FinalQuotePunctuation) ||
					(unicodeCategory == UnicodeCategory.InitialQuotePunctuation) ||
					(unicodeCategory == UnicodeCategory.LineSeparator) ||
					(unicodeCategory == UnicodeCategory.OtherPunctuation) ||
					(unicodeCategory == UnicodeCategory.ParagraphSeparator))
				{
					isFirstChar = true;
					continue;
				}

				if (unicodeCategory == UnicodeCategory.LowercaseLetter)
				{
					if (isFirstChar && isFirstLetter)
					{
						chars[i] = char.ToUpperInvariant(c);
					}

					isFirstLetter = false;
				}
				else if ((unicodeCategory == UnicodeCategory.UppercaseLetter) ||
						(unicodeCategory == UnicodeCategory.TitlecaseLetter) ||
						(unicodeCategory == UnicodeCategory.OtherLetter))
				{
					if (!isFirstLetter)
					{
						chars[i] = char.ToLowerInvariant(c);
					}

					isFirstLetter = false;
				}

				isFirstChar = false;
			}

			return new string(chars);
		}

		#endregion


		#region Other Data Methods

		/// <summary>
		/// Accepts yes/true and no/false in any case and with surrounding whitespace. Otherwise any
		/// integer other than zero means true, so "-1" is true and "0" is false. Anything else,
		/// such as "on" or "", gives false. The value must not be null.
		/// </summary>
		public static bool StringToBool(string value)
		{
			switch (value.Trim().ToLowerInvariant())
			{
				case "yes":
				case "true":
					return true;

				case "no":
				case "false":
					return false;

				default:
					int result = 0;
					// TryParse gets the untrimmed value, but its default number style allows
					// surrounding whitespace, so " 2 " still gives true.
					if (int.TryParse(value, out result))
					{
						return (result != 0);
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// Produces the same words StringToBool accepts, so "Yes" and "No" convert back to true and
		/// false.
		/// </summary>
		public static string BoolToString_English(bool value)
		{
			if (value == false)
			{
				return "No";
			}

			return "Yes";
		}

		#endregion


		#region Other Methods

		/// <summary>
		/// Repeat a string a certain number of times.
		/// </summary>
		public static string RepeatString(string input, int count)
		{
			// count must be at least 1: zero or below throws ArgumentNullException, and this is
			// checked before input. Null or empty input gives string.Empty. Example: ("ab", 3)
			// gives "ababab", with capacity preset to 6.
			if (count <= 0)
				throw new ArgumentNullException(nameof(count));

			if (string.IsNullOrEmpty(input))
				return string.Empty;

			if (count == 1)
				return input;

			var result = new StringBuilder(input.Length * count);
			for (int i = 0; i < count; i++)
			{
				result.Append(input);
			}

			return result.ToString();
		}

		/// <summary>
		/// Hops from one IndexOf hit to the next, starting each search one past the previous hit.
		/// Example: "banana" with 'a' hits 1, 3 and 5, so the count is 3.
		/// </summary>
		public static int CountChar(string text, char c)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			int count = 0;
			for (int index = text.IndexOf(c, 0); index >= 0; index = text.IndexOf(c, index + 1))
			{
				count++;
			}

			return count;
		}

		/// <summary>
		/// For each high surrogate, combines it with the next char into a code point. The result is
		/// true when that code point falls in one of the two labelled mathematical letter ranges.
		/// Mathematical digits, the third range, are stepped over without counting, and characters
		/// in the basic plane never count. A high surrogate must be followed by its low surrogate,
		/// or ConvertToUtf32 or the array access throws.
		/// </summary>
		public static bool ContainsMathSymbols(this string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			char[] chars = text.ToCharArray();
			int length = chars.Length;
			int index = 0;
			while (index < length)
			{
				int highConvC;
				Char highPair = chars[index];

				if (Char.IsHighSurrogate(highPair))
				{
					highConvC = Char.ConvertToUtf32(highPair, chars[index + 1]);
					if ((highConvC >= 0x1D434) && (highConvC <= 0x1D6A3)) // Mathematical Italic Capital A
					{
						return true;
					}
					else if ((highConvC >= 0x1D6A8) && (highConvC <= 0x1D7C9)) // Mathematical Bold Capital Alpha
					{
						return true;
					}
					else if ((highConvC >= 0x1D7CE) && (highConvC <= 0x1D7FF)) // Mathematical Bold Digit Zero
					{
						// A digit pair is skipped whole by advancing two chars.
						index = index + 2;
					}
					else
					{
						// Any other pair advances one char. The low surrogate is then not a high
						// surrogate, and the final branch steps past it.
						index++;
					}
				}
				else
				{
					index++;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps each mathematical alphanumeric code point from the listed styled alphabets back to
		/// its plain form, by offset from that style's first character. Latin capitals map from 'A'
		/// (65), small letters from 'a' (97), Greek capitals from 913, Greek small letters from
		/// 945, and digits from '0' (48). Example: 0x1D435 is one past Italic Capital A, giving 65
		/// + 1 = 'B'.
		/// </summary>
		public static string ConvertMathTextToNormalText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			char[] mathCharactersArray = text.ToCharArray();
			int length = mathCharactersArray.Length;
			// Sized to the input length, the largest possible output, since each step writes at
			// most one char. Each mapped pair consumes two input chars but writes one.
			char[] normalCharactersArray = new char[length];
			int index = 0;
			int outputIndex = 0;

			while (index < length)
			{
				int highChar;
				Char highPair = mathCharactersArray[index];
				if (Char.IsHighSurrogate(highPair))
				{
					highChar = Char.ConvertToUtf32(highPair, mathCharactersArray[index + 1]);
					if ((highChar >= 0x1D434) && (highChar <= 0x1D44D)) // Mathematical Italic Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D434) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D44E) && (highChar <= 0x1D467)) // Mathematical Italic Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D44E) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D468) && (highChar <= 0x1D481)) // Mathematical Bold Italic Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D468) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D482) && (highChar <= 0x1D49B)) // Mathematical Bold Italic Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D482) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D49C) && (highChar <= 0x1D4B5)) // Mathematical Script Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D49C) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D4B6) && (highChar <= 0x1D4CF)) // Mathematical Script Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D4B6) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D4D0) && (highChar <= 0x1D4E9)) // Mathematical Bold Script Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D4D0) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D4EA) && (highChar <= 0x1D503)) // Mathematical Bold Script Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D4EA) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D504) && (highChar <= 0x1D51C)) // Mathematical Fraktur Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D504) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D51E) && (highChar <= 0x1D537)) // Mathematical Fraktur Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D51E) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D538) && (highChar <= 0x1D550)) // Mathematical Double-Struck Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D538) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D552) && (highChar <= 0x1D56B)) // Mathematical Double-Struck Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D552) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D56C) && (highChar <= 0x1D585)) // Mathematical Bold Fraktur Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D56C) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D586) && (highChar <= 0x1D59F)) // Mathematical Bold Fraktur Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D586) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D5A0) && (highChar <= 0x1D5B9)) // Mathematical Sans-Serif Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D5A0) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D5BA) && (highChar <= 0x1D5D3)) // Mathematical Sans-Serif Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D5BA) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D5D4) && (highChar <= 0x1D5ED)) // Mathematical Sans-Serif Bold Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D5D4) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D5EE) && (highChar <= 0x1D607)) // Mathematical Sans-Serif Bold Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D5EE) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D608) && (highChar <= 0x1D621)) // Mathematical Sans-Serif Italic Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D608) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D622) && (highChar <= 0x1D63B)) // Mathematical Sans-Serif Italic Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D622) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D63C) && (highChar <= 0x1D655)) // Mathematical Sans-Serif Bold-Italic Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D63C) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D656) && (highChar <= 0x1D66F)) // Mathematical Sans-Serif Bold-Italic Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D656) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D670) && (highChar <= 0x1D689)) // Mathematical Monospace Capital A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D670) + 65);
						index = index + 2;
					}
					else if ((highChar >= 0x1D68A) && (highChar <= 0x1D6A3)) // Mathematical Monospace Small A
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D68A) + 97);
						index = index + 2;
					}
					else if ((highChar >= 0x1D6A8) && (highChar <= 0x1D6C1)) // Mathematical Bold Capital Alpha
					{
						// Greek styles subtract their Alpha start and add capital Alpha (913) or
						// small alpha (945). Example: 0x1D6A9 gives 914, capital Beta.
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D6A8) + 913);
						index = index + 2;
					}
					else if ((highChar >= 0x1D6C2) && (highChar <= 0x1D6E1)) // Mathematical Bold Small Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D6C2) + 945);
						index = index + 2;
					}
					else if ((highChar >= 0x1D6E2) && (highChar <= 0x1D6FB)) // Mathematical Italic Capital Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D6E2) + 913);
						index = index + 2;
					}
					else if ((highChar >= 0x1D6FC) && (highChar <= 0x1D71B)) // Mathematical Italic Small Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D6FC) + 945);
						index = index + 2;
					}
					else if ((highChar >= 0x1D71C) && (highChar <= 0x1D735)) // Mathematical Bold Italic Capital Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D71C) + 913);
						index = index + 2;
					}
					else if ((highChar >= 0x1D736) && (highChar <= 0x1D755)) // Mathematical Bold Italic Small Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D736) + 945);
						index = index + 2;
					}
					else if ((highChar >= 0x1D756) && (highChar <= 0x1D76F)) // Mathematical Sans-Serif Bold Capital Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D756) + 913);
						index = index + 2;
					}
					else if ((highChar >= 0x1D770) && (highChar <= 0x1D78F)) // Mathematical Sans-Serif Bold Small Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D770) + 945);
						index = index + 2;
					}
					else if ((highChar >= 0x1D790) && (highChar <= 0x1D7A9)) // Mathematical Sans-Serif Bold Italic Capital Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D790) + 913);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7AA) && (highChar <= 0x1D7C9)) // Mathematical Sans-Serif Bold Italic Small Alpha
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7AA) + 945);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7CE) && (highChar <= 0x1D7D7)) // Mathematical Bold Digit Zero
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7CE) + 48);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7D8) && (highChar <= 0x1D7E1)) // Mathematical Double-Struck Digit Zero
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7D8) + 48);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7E2) && (highChar <= 0x1D7EB)) // Mathematical Sans-Serif Digit Zero
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7E2) + 48);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7EC) && (highChar <= 0x1D7F5)) // Mathematical Sans-Serif Bold Digit Zero
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7EC) + 48);
						index = index + 2;
					}
					else if ((highChar >= 0x1D7F6) && (highChar <= 0x1D7FF)) // Mathematical Monospace Digit Zero
					{
						normalCharactersArray[outputIndex] = (char)((highChar - 0x1D7F6) + 48);
						index = index + 2;
					}
					else
					{
						// Any other supplementary character writes only its high surrogate here.
						// The low surrogate is copied on the next pass by the final branch, so the
						// pair comes through intact.
						normalCharactersArray[outputIndex] = highPair;
						index++;
					}
				}
				else if (highPair == (char)8462) // Italic Small H
				{
					normalCharactersArray[outputIndex] = (char)104;
					index++;
				}
				else
				{
					normalCharactersArray[outputIndex] = highPair;
					index++;
				}

				outputIndex++;
			}

			// Only the first outputIndex chars were written. Each collapsed pair leaves one unused
			// slot at the end, and those slots are dropped here.
			return new string(normalCharactersArray, 0, outputIndex);
		}

		#endregion
	}
}
