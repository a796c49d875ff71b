using System;
using System.Collections.Generic;
using System.Linq;
using JaldeNia.Globalization.WordBreaker;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// Reads term texts (termbase cells, patterns, inflected forms) into <see cref="TermText"/> objects.
    /// </summary>
    public class TermTextReader
    {
        private readonly WordBreaker _wordBreaker;
        private readonly GenericTermWordSplitter _wordSplitter;
        private readonly string _termSeparator;

        /// <summary>
        /// Creates a reader that reads the whole text as one term.
        /// </summary>
        /// <param name="wordBreaker">Breaks the text into words.</param>
        /// <param name="wordSplitter">Splits each processable word into its components.</param>
        public TermTextReader(WordBreaker wordBreaker, GenericTermWordSplitter wordSplitter)
            : this(wordBreaker, wordSplitter, string.Empty)
        {
        }

        /// <summary>
        /// Creates a reader.
        /// </summary>
        /// <param name="wordBreaker">Breaks the text into words.</param>
        /// <param name="wordSplitter">Splits each processable word into its components.</param>
        /// <param name="termSeparator">Separates several terms in one text; empty: the whole text is one term.</param>
        public TermTextReader(WordBreaker wordBreaker, GenericTermWordSplitter wordSplitter, string termSeparator)
        {
            if (wordBreaker == null)
                throw new ArgumentNullException(nameof(wordBreaker));
            if (wordSplitter == null)
                throw new ArgumentNullException(nameof(wordSplitter));

            _wordBreaker = wordBreaker;
            _wordSplitter = wordSplitter;
            _termSeparator = termSeparator ?? string.Empty;
        }

        /// <summary>
        /// Reads the terms of a text.
        /// </summary>
        /// <returns>One <see cref="TermText"/> for each non-empty piece between separators, whose
        /// <see cref="TermText.Text"/> is exactly that piece; empty for an empty text.</returns>
        public List<TermText> Read(string text)
        {
            List<TermText> result = new List<TermText>();
            if (string.IsNullOrEmpty(text))
                return result;

            string[] pieces;
            if (_termSeparator == string.Empty)
                pieces = new string[] { text };
            else
                pieces = text.Split(new string[] { _termSeparator }, StringSplitOptions.None);

            foreach (string piece in pieces)
            {
                if (piece == string.Empty)
                    continue;

                result.Add(ReadTerm(piece));
            }

            return result;
        }

        private TermText ReadTerm(string text)
        {
            WordBoundary[] boundaries = _wordBreaker.GetBoundaries(text);
            List<TermTextPart> words = new List<TermTextPart>();

            int start = 0;
            for (int i = 1; i < boundaries.Length; i++)
            {
                if (boundaries[i] == WordBoundary.None)
                    continue;

                string segment = text.Substring(start, i - start);
                bool isProcessable = boundaries[start] == WordBoundary.MainInitial && segment.Any(char.IsLetter);
                TermTextPart last = words.Count > 0 ? words[words.Count - 1] : null;

                if (isProcessable)
                {
                    words.Add(new TermTextPart()
                    {
                        Text = segment,
                        IsProcessable = true,
                        Parts = _wordSplitter.Split(segment).ToArray(),
                    });
                }
                else if (last != null && !last.IsProcessable)
                {
                    // Spaces, punctuation and numbers next to each other make one run.
                    last.Text += segment;
                }
                else
                {
                    words.Add(new TermTextPart()
                    {
                        Text = segment,
                        IsProcessable = false,
                    });
                }
                start = i;
            }

            return new TermText()
            {
                Text = text,
                Words = words.ToArray(),
            };
        }
    }
}
