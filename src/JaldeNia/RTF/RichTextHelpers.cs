using System;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace JaldeNia.RTF
{
	/// <summary>
	/// Builds the RTF that the morphology viewers show: the fixed part in plain text, the variable
	/// part underlined in bold and the frozen tail in plain text again.
	/// </summary>
	public static class RichTextHelpers
	{
		/// <summary>
		/// Generates the RTF of one word component in the given font and colour. When
		/// <paramref name="variablePartIsZero"/> is true the word has no variable part and the
		/// fixed part is the whole text; an empty variable part that does exist is shown as one
		/// underlined space.
		/// </summary>
		public static string GenerateMorphologyRtf(string fixedPart, string variablePart, string frozenPart,
			bool variablePartIsZero, string fontName, float fontSize, Color foreColor)
		{
			return GenerateMorphologyRtf(new string[] { fixedPart }, new string[] { variablePart }, new string[] { frozenPart },
				new bool[] { variablePartIsZero }, fontName, fontSize, foreColor);
		}

		/// <summary>
		/// Generates the RTF of a sequence of runs, each with a fixed, variable and frozen part,
		/// in one line. The arrays are indexed alike.
		/// </summary>
		public static string GenerateMorphologyRtf(string[] fixedParts, string[] variableParts, string[] frozenParts,
			bool[] variablePartIsZero, string fontName, float fontSize, Color foreColor)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil ");
			sb.Append(EscapeText(fontName));
			sb.Append(@";}}{\colortbl ;");
			sb.AppendFormat(CultureInfo.InvariantCulture, @"\red{0}\green{1}\blue{2};", foreColor.R, foreColor.G, foreColor.B);
			sb.Append(@"}\uc1\pard\plain\f0");
			sb.AppendFormat(CultureInfo.InvariantCulture, @"\fs{0}\cf1 ", (int)System.Math.Round(fontSize * 2));

			for (int i = 0; i < fixedParts.Length; i++)
			{
				sb.Append(EscapeText(fixedParts[i]));
				if (variablePartIsZero[i])
					continue;

				string variablePart = string.IsNullOrEmpty(variableParts[i]) ? " " : variableParts[i];
				sb.Append(@"{\b\ul ");
				sb.Append(EscapeText(variablePart));
				sb.Append("}");
				sb.Append(EscapeText(frozenParts[i]));
			}

			sb.Append("}");
			return sb.ToString();
		}

		private static string EscapeText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
					sb.Append('\\').Append(c);
				else if (c > 127)
					sb.AppendFormat(CultureInfo.InvariantCulture, @"\u{0}?", (short)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
