/*
 * Tests TermTextReader and the TermText it produces. A cell splits into terms at a separator, each
 * term into processable words and runs that are not processable, and each word into parts at
 * hyphens, with the fuzzy symbols | and * kept in the text. Further tests cover deep cloning,
 * removing a tool's symbols, choosing a matching mode from them, counting editable words,
 * detecting acronyms and the component splitters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using Xunit;

namespace TME.Tests
{
    public class TermTextTests
    {
        // The reader as every termbase manager builds it.
        private static TermTextReader CreateReader(string separator = "")
        {
            // These options keep hyphenated and apostrophe words such as rock-'n'-roll and l'homme
            // together, keep | and * inside words, and read "1 000" as a single number run.
            WordBreaker wb = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(wb, new GenericTermWordSplitter(), separator);
        }

        private static TermText Read(string text)
        {
            // Relies on a cell giving exactly one term when no separator is set; Single throws
            // otherwise.
            return CreateReader().Read(text).Single();
        }

        // Processable words as their parts joined by "+", other runs in brackets, words joined by "/".
        private static string Describe(TermText term)
        {
            return string.Join("/", term.Words.Select(w => w.IsProcessable
                ? string.Join("+", w.Parts.Select(p => p.Text))
                : "(" + w.Text + ")"));
        }

        [Fact]
        public void CellWithSeparatorIsReadIntoTermsWordsAndParts()
        {
            // Contains a space after a separator, an empty term between two separators, fuzzy
            // symbols and a hyphenated word.
            string cell = "rock-'n'-roll; сетев|ой адаптер*, тип 2;;юл|а-пил|а";
            List<TermText> terms = CreateReader(";").Read(cell);

            // The empty piece between ";;" yields no term, while the space after the first
            // separator stays in the second term's text.
            Assert.Equal(new[] { "rock-'n'-roll", " сетев|ой адаптер*, тип 2", "юл|а-пил|а" }, terms.Select(t => t.Text));
            Assert.Equal("rock-+'n'-+roll", Describe(terms[0]));
            // Spaces, the comma and " 2" become runs that are not processable; the number is
            // joined to its leading space instead of being read as a word.
            Assert.Equal("( )/сетев|ой/( )/адаптер*/(, )/тип/( 2)", Describe(terms[1]));
            Assert.Equal("юл|а-+пил|а", Describe(terms[2]));
            // Checks that no character is lost: the words concatenate back to the term, and the
            // parts back to their word.
            foreach (TermText term in terms)
            {
                Assert.Equal(term.Text, string.Concat(term.Words.Select(w => w.Text)));
                foreach (TermTextPart word in term.Words.Where(w => w.IsProcessable))
                    Assert.Equal(word.Text, string.Concat(word.Parts.Select(p => p.Text)));
            }
            // An empty cell yields an empty list rather than one empty term.
            Assert.Empty(CreateReader(";").Read(string.Empty));
        }

        /// <summary>
        /// Each part keeps its trailing hyphens (pre-, Ab--), an apostrophe does not break l'homme,
        /// and a dash, brackets and digit runs without letters stay outside the words.
        /// </summary>
        [Theory]
        [InlineData("1 000 kg", "(1 000 )/kg")]
        [InlineData("3-D model", "3-+D/( )/model")]
        [InlineData("pre- and post-war", "pre-/( )/and/( )/post-+war")]
        [InlineData("Москва – Петербург", "Москва/( – )/Петербург")]
        [InlineData("tax (VAT)", "tax/( ()/VAT/())")]
        [InlineData("l'homme", "l'homme")]
        [InlineData("Ab--cd", "Ab--+cd")]
        [InlineData("10:30", "(10:30)")]
        public void WordsBreakAtSpacesAndPunctuationButNotInsideHyphenatedWords(string text, string expected)
        {
            Assert.Equal(expected, Describe(Read(text)));
        }

        [Fact]
        public void CloneIsDeep()
        {
            // Three words: the hyphenated one, the space run and дом, so Words[2] is дом.
            TermText term = Read("юл|а-пил|а дом");
            TermText clone = term.Clone();

            // Every level of the clone is changed, and the asserts check that none of these
            // changes reaches the original.
            clone.Words[0].Parts[0].Text = "ю|ла-";
            clone.Words[0].Text = "ю|ла-пил|а";
            clone.Words[2].IsProcessable = false;
            clone.Text = "ю|ла-пил|а дом";

            Assert.Equal("юл|а-пил|а дом", term.Text);
            Assert.Equal("юл|а-пил|а", term.Words[0].Text);
            Assert.Equal("юл|а-", term.Words[0].Parts[0].Text);
            Assert.True(term.Words[2].IsProcessable);
            Assert.NotSame(term.Words, clone.Words);
            Assert.NotSame(term.Words[0].Parts, clone.Words[0].Parts);
        }

        [Fact]
        public void RemoveFuzzySymbolsRemovesTheToolsSymbolsFromTermWordsAndParts()
        {
            TermText memoq = Read("юл|а-пил* дом");
            // With TermAppCatTool.MemoQ both | and * are removed, from the term, its words and
            // their parts alike.
            memoq.RemoveFuzzySymbols(TermAppCatTool.MemoQ);
            Assert.Equal("юла-пил дом", memoq.Text);
            Assert.Equal("юла-пил", memoq.Words[0].Text);
            Assert.Equal(new[] { "юла-", "пил" }, memoq.Words[0].Parts.Select(p => p.Text));

            TermText memsource = Read("юл|а-пил* дом");
            // With TermAppCatTool.Memsource only | is removed and * stays.
            memsource.RemoveFuzzySymbols(TermAppCatTool.Memsource);
            Assert.Equal("юла-пил* дом", memsource.Text);
            Assert.Equal(new[] { "юла-", "пил*" }, memsource.Words[0].Parts.Select(p => p.Text));

            // TermAppCatTool.None is rejected with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Read("дом").RemoveFuzzySymbols(TermAppCatTool.None));
        }

        /// <summary>
        /// Under MemoQ any | or * gives Custom; under Memsource * gives HalfPrefix and | gives
        /// Custom; a plain term under MemoQ gives HalfPrefix.
        /// </summary>
        [Theory]
        [InlineData("дом*", TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom)]
        [InlineData("дом*", TermAppCatTool.Memsource, FlatTbMatchingMode.HalfPrefix)]
        [InlineData("до|м", TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom)]
        [InlineData("до|м", TermAppCatTool.Memsource, FlatTbMatchingMode.Custom)]
        [InlineData("дом", TermAppCatTool.MemoQ, FlatTbMatchingMode.HalfPrefix)]
        public void GetMatchingModeFollowsTheToolsSymbols(string text, TermAppCatTool tool, FlatTbMatchingMode expected)
        {
            Assert.Equal(expected, Read(text).GetMatchingMode(tool));
        }

        /// <summary>
        /// Counts hyphen parts that contain letters: "3-D model" gives D and model, so 2;
        /// "юл|а-пил|а дом" gives 3; "10, 20" gives none.
        /// </summary>
        [Theory]
        [InlineData("10, 20", 0)]
        [InlineData("3-D model", 2)]
        [InlineData("юл|а-пил|а дом", 3)]
        public void GetEditableWordCountCountsComponentsWithLetters(string text, int expected)
        {
            Assert.Equal(expected, Read(text).GetEditableWordCount());
        }

        /// <summary>
        /// An acronym inside a hyphenated word counts (NATO-Gipfel), but a capital only at the
        /// start of a word, as in "Das Haus", does not.
        /// </summary>
        [Theory]
        [InlineData("Gipfel der NATO", true)]
        [InlineData("NATO-Gipfel", true)]
        [InlineData("Das Haus 10", false)]
        public void ContainsAcronymsLooksAtEveryComponent(string text, bool expected)
        {
            Assert.Equal(expected, Read(text).ContainsAcronyms());
        }

        /// <summary>
        /// The generic splitter moves apostrophes and hyphens at the edges of a component out into
        /// runs that are not processable. The French splitter separates an elided prefix such as l'
        /// or Qu’, with a straight or curly apostrophe, but keeps aujourd'hui whole.
        /// </summary>
        [Theory]
        [InlineData("юла-", false, "юла/(-)")]
        [InlineData("'n'-", false, "(')/n/('-)")]
        [InlineData("l'homme", true, "(l')/homme")]
        [InlineData("Qu’il", true, "(Qu’)/il")]
        [InlineData("aujourd'hui", true, "aujourd'hui")]
        public void ComponentSplittersSeparateWhatADictionaryCannotLookUp(string component, bool french, string expected)
        {
            ITermTextSplitter splitter = french ? new FrenchTermWordComponentSplitter() : new GenericTermWordComponentSplitter();
            Assert.Equal(expected, string.Join("/", splitter.Split(component).Select(p => p.IsProcessable ? p.Text : "(" + p.Text + ")")));
        }
    }
}
