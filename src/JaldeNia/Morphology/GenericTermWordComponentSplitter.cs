using System.Collections.Generic;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// Splits a word component into the text a dictionary can look up and what surrounds it:
    /// "юла-" gives "юла" (processable) and "-" (not processable).
    /// </summary>
    public class GenericTermWordComponentSplitter : ITermTextSplitter
    {
        /// <summary>
        /// Splits a word component into parts whose texts make up the component: leading
        /// characters that are not letters, the text from the first to the last letter, and
        /// trailing characters that are not letters.
        /// </summary>
        public virtual IList<TermTextPart> Split(string text)
        {
            List<TermTextPart> result = new List<TermTextPart>();
            if (string.IsNullOrEmpty(text))
                return result;

            int first = 0;
            while (first < text.Length && !char.IsLetter(text[first]))
                first++;

            if (first == text.Length)
            {
                result.Add(new TermTextPart() { Text = text, IsProcessable = false });
                return result;
            }

            int last = text.Length - 1;
            while (!char.IsLetter(text[last]))
                last--;

            if (first > 0)
                result.Add(new TermTextPart() { Text = text.Substring(0, first), IsProcessable = false });
            result.Add(new TermTextPart() { Text = text.Substring(first, last - first + 1), IsProcessable = true });
            if (last < text.Length - 1)
                result.Add(new TermTextPart() { Text = text.Substring(last + 1), IsProcessable = false });

            return result;
        }
    }
}
