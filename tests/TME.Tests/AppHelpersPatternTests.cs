/*
 * Checks how AppHelpers marks a term read by TermTextReader with its inflected forms for a CAT
 * tool: a pipe where a word's fixed beginning ends, an asterisk where the whole word is kept, and
 * the matching mode that goes with them. The marked text of the term, its words and their parts
 * must all agree. A saved pattern can also be moved to another tool or put back on a term.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using Xunit;

namespace TME.Tests
{
    public class AppHelpersPatternTests
    {
        /// <summary>
        /// Reads text as exactly one term; Single throws if the reader returns none or several.
        /// </summary>
        private static TermText Read(string text)
        {
            WordBreaker wb = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(wb, new GenericTermWordSplitter()).Read(text).Single();
        }

        private static List<string> Forms(params string[] forms)
        {
            return forms.ToList();
        }

        [Fact]
        public void MemoqSuggestionMarksEachWordAndComponent()
        {
            TermText term = Read("сетевой адаптер юла-пила");
            // The term's words include the separators, so slots 1 and 3 are the spaces and hold
            // null; the hyphenated word in slot 4 gets its forms per component instead of as a
            // whole.
            TermTextMorphologyInfo info = new TermTextMorphologyInfo()
            {
                WordForms = new List<string>[]
                {
                    Forms("сетевого", "сетевому", "сетевым"), null, Forms("адаптера", "адаптером"), null, null,
                },
                WordComponentForms = new List<string>[][]
                {
                    new List<string>[] { null }, new List<string>[0], new List<string>[] { null }, new List<string>[0],
                    new List<string>[] { Forms("юлы-", "юлу-"), Forms("пилы", "пилу") },
                },
            };

            // The marks go on the clone, and the last two asserts check that the original term and
            // its parts stay as read.
            TermText clone = term.Clone();
            AppHelpers.AddSpecialSymbols(clone, TermAppCatTool.MemoQ, info, out FlatTbMatchingMode mode);

            // Every given form of адаптер begins with the whole word, so it gets an asterisk; the
            // forms of сетевой share only сетев, so the pipe goes after those five letters, and
            // each part of юла-пила is cut the same way.
            Assert.Equal("сетев|ой адаптер* юл|а-пил|а", clone.Text);
            Assert.Equal(FlatTbMatchingMode.Custom, mode);
            Assert.Equal(new[] { "юл|а-", "пил|а" }, clone.Words[4].Parts.Select(p => p.Text));
            Assert.Equal("сетевой адаптер юла-пила", term.Text);
            Assert.Equal("пила", term.Words[4].Parts[1].Text);
        }

        [Fact]
        public void MemsourceSuggestionHasItsPipeMovedToTheMinimumFixedLength()
        {
            TermText term = Read("ребёнок");
            TermTextMorphologyInfo info = new TermTextMorphologyInfo()
            {
                WordForms = new List<string>[] { Forms("ребёнка", "ребята", "ребятам") },
            };

            TermText clone = term.Clone();
            AppHelpers.AddSpecialSymbols(clone, TermAppCatTool.Memsource, info, out FlatTbMatchingMode mode);
            // Before fixing, the pipe stands after реб, the beginning that ребёнок shares with
            // ребёнка, ребята and ребятам.
            Assert.Equal("реб|ёнок", clone.Text);

            // For Memsource the pipe moves one letter right, and the term, its word and the word's
            // part are rewritten together.
            AppHelpers.FixPipePositions(clone, TermAppCatTool.Memsource);

            Assert.Equal("ребё|нок", clone.Text);
            Assert.Equal("ребё|нок", clone.Words[0].Text);
            Assert.Equal("ребё|нок", clone.Words[0].Parts[0].Text);
            Assert.Equal(FlatTbMatchingMode.Custom, mode);
        }

        [Fact]
        public void SavedMemoqPatternIsTransformedForMemsource()
        {
            // On the way to Memsource the asterisk is dropped, while the pipe and the Custom mode
            // stay.
            Assert.True(AppHelpers.GetTransformedPattern(Read("сетев|ой адаптер*"), TermAppCatTool.MemoQ, TermAppCatTool.Memsource,
                FlatTbMatchingMode.Custom, out string pattern, out FlatTbMatchingMode mode));

            Assert.Equal("сетев|ой адаптер", pattern);
            Assert.Equal(FlatTbMatchingMode.Custom, mode);
        }

        [Fact]
        public void SavedPatternWithTwoMarksInOneWordIsPutOnTheTerm()
        {
            // One word may carry both a pipe and an asterisk, and both land on the word's single
            // part.
            TermText marked = AppHelpers.AddSpecialSymbols_FromPattern(Read("сетевой адаптер"), "сетев|ой* адаптер");

            Assert.Equal("сетев|ой* адаптер", marked.Text);
            Assert.Equal("сетев|ой*", marked.Words[0].Parts[0].Text);
        }
    }
}
