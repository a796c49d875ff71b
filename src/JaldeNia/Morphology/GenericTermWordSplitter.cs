using System.Collections.Generic;
using System.Linq;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// Splits a term word into its components after hyphens and en dashes: "юл|а-пил|а" gives
    /// "юл|а-" and "пил|а". The hyphen stays at the end of the component before it; a component
    /// is processable when it has letters.
    /// </summary>
    public class GenericTermWordSplitter : ITermTextSplitter
    {
        /// <summary>
        /// Splits a word into components whose texts make up the word.
        /// </summary>
        public IList<TermTextPart> Split(string text)
        {
            List<TermTextPart> result = new List<TermTextPart>();
            if (string.IsNullOrEmpty(text))
                return result;

            int start = 0;
            int i = 0;
            while (i < text.Length)
            {
                if (!IsHyphen(text[i]))
                {
                    i++;
                    continue;
                }

                while (i < text.Length && IsHyphen(text[i]))
                    i++;

                // A component needs a letter or digit on both sides of the split.
                if (HasLetterOrDigit(text, start, i) && HasLetterOrDigit(text, i, text.Length))
                {
                    result.Add(CreatePart(text.Substring(start, i - start)));
                    start = i;
                }
            }
            result.Add(CreatePart(text.Substring(start)));

            return result;
        }

        private static bool IsHyphen(char c)
        {
            return c == '-' || c == '\u2010' || c == '\u2011' || c == '\u2013';
        }

        private static bool HasLetterOrDigit(string text, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                if (char.IsLetterOrDigit(text[i]))
                    return true;
            }
            return false;
        }

        private static TermTextPart CreatePart(string text)
        {
            return new TermTextPart()
            {
                Text = text,
                IsProcessable = text.Any(char.IsLetter),
            };
        }
    }
}
