// Stand-in for NHunspell's Hunspell class (NHunspell is not served by NuGet and wraps a Windows-only
// native library). It keeps the members the program calls and hands the work on to the managed
// Hunspell port WeCantSpell.Hunspell.
using System;
using System.Collections.Generic;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    /// <summary>
    /// Spell checker and stemmer over one Hunspell dictionary (.aff and .dic file).
    /// </summary>
    public class Hunspell : IDisposable
    {
        private WordList _wordList;

        /// <summary>
        /// Loads the dictionary; the affix file comes first, as in NHunspell.
        /// </summary>
        public Hunspell(string affFile, string dictFile)
        {
            if (affFile == null)
                throw new ArgumentNullException(nameof(affFile));
            if (dictFile == null)
                throw new ArgumentNullException(nameof(dictFile));

            _wordList = WordList.CreateFromFiles(dictFile, affFile);
        }

        /// <summary>
        /// Returns whether the word is spelled correctly.
        /// </summary>
        public bool Spell(string word)
        {
            return GetWordList().Check(word);
        }

        /// <summary>
        /// Returns the dictionary stems of the word: the root it was derived from and the word itself
        /// when it is a dictionary root too. An unknown word has no stems.
        /// </summary>
        public List<string> Stem(string word)
        {
            WordList wordList = GetWordList();
            List<string> stems = new List<string>();

            SpellCheckResult result = wordList.CheckDetails(word);
            if (!result.Correct)
                return stems;

            if (!string.IsNullOrEmpty(result.Root))
                stems.Add(result.Root);

            string lowerWord = word.ToLowerInvariant();
            foreach (string candidate in new[] { word, lowerWord })
            {
                if (!stems.Contains(candidate) && wordList.ContainsEntriesForRootWord(candidate))
                    stems.Add(candidate);
            }

            return stems;
        }

        /// <summary>
        /// Releases the dictionary.
        /// </summary>
        public void Dispose()
        {
            _wordList = null;
        }

        private WordList GetWordList()
        {
            if (_wordList == null)
                throw new ObjectDisposedException(nameof(Hunspell));
            return _wordList;
        }
    }
}
