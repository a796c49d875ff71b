using System;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Strings;
using TME;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// A term as read from a termbase cell: its words (processable words and the runs of spaces,
    /// punctuation and numbers between them), each processable word split into components. The
    /// fuzzy symbols "|" (end of the fixed part) and "*" (any ending) stay in the texts.
    /// </summary>
    public class TermText
    {
        private const char Pipe = '|';
        private const char Star = '*';

        /// <summary>
        /// The full term text, the concatenation of the words' texts.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The words of the term in order.
        /// </summary>
        public TermTextPart[] Words { get; set; }

        /// <summary>
        /// Makes a deep copy: the words and their components are new objects, so the copy's texts
        /// can be changed without touching this term.
        /// </summary>
        public TermText Clone()
        {
            TermText result = new TermText();
            result.Text = this.Text;
            if (this.Words != null)
            {
                result.Words = new TermTextPart[this.Words.Length];
                for (int i = 0; i < this.Words.Length; i++)
                {
                    result.Words[i] = ClonePart(this.Words[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the fuzzy symbols of the CAT tool from the term, word and component texts:
        /// "|" and "*" for memoQ, "|" for Memsource.
        /// </summary>
        public void RemoveFuzzySymbols(TermAppCatTool catTool)
        {
            char[] symbols = GetFuzzySymbols(catTool);

            if (this.Text != null)
                this.Text = RemoveSymbols(this.Text, symbols);

            if (this.Words == null)
                return;

            foreach (var word in this.Words)
            {
                word.Text = RemoveSymbols(word.Text, symbols);
                if (word.Parts != null)
                {
                    foreach (var part in word.Parts)
                    {
                        part.Text = RemoveSymbols(part.Text, symbols);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of word components that can be edited, i.e. the processable components
        /// of the processable words. A term without any is not processed.
        /// </summary>
        public int GetEditableWordCount()
        {
            int count = 0;
            if (this.Words == null)
                return count;

            foreach (var word in this.Words)
            {
                if (!word.IsProcessable || word.Parts == null)
                    continue;

                foreach (var part in word.Parts)
                {
                    if (part.IsProcessable)
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Tells whether a component of a processable word is an acronym.
        /// </summary>
        public bool ContainsAcronyms()
        {
            if (this.Words == null)
                return false;

            foreach (var word in this.Words)
            {
                if (!word.IsProcessable || word.Parts == null)
                    continue;

                foreach (var part in word.Parts)
                {
                    if (part.IsProcessable && StringHelpers.IsAcronym(part.Text))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the matching mode the term's own symbols imply: <see cref="FlatTbMatchingMode.Custom"/>
        /// when it holds a fuzzy symbol of the CAT tool, otherwise <see cref="FlatTbMatchingMode.HalfPrefix"/>.
        /// </summary>
        public FlatTbMatchingMode GetMatchingMode(TermAppCatTool catTool)
        {
            char[] symbols = GetFuzzySymbols(catTool);

            if (!string.IsNullOrEmpty(this.Text) && this.Text.IndexOfAny(symbols) >= 0)
                return FlatTbMatchingMode.Custom;

            return FlatTbMatchingMode.HalfPrefix;
        }

        private static char[] GetFuzzySymbols(TermAppCatTool catTool)
        {
            if (catTool == TermAppCatTool.MemoQ)
                return new char[] { Pipe, Star };
            else if (catTool == TermAppCatTool.Memsource)
                return new char[] { Pipe };
            else
                throw new ArgumentOutOfRangeException("catTool");
        }

        private static string RemoveSymbols(string text, char[] symbols)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            foreach (char symbol in symbols)
            {
                text = text.Replace(symbol.ToString(), string.Empty);
            }
            return text;
        }

        private static TermTextPart ClonePart(TermTextPart part)
        {
            if (part == null)
                return null;

            TermTextPart result = new TermTextPart()
            {
                Text = part.Text,
                IsProcessable = part.IsProcessable,
            };
            if (part.Parts != null)
            {
                result.Parts = new TermTextPart[part.Parts.Length];
                for (int i = 0; i < part.Parts.Length; i++)
                {
                    result.Parts[i] = ClonePart(part.Parts[i]);
                }
            }
            return result;
        }
    }
}
