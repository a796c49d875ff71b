/*
 * Tests the Hunspell morphology code end to end. Each test writes a small .aff/.dic pair into its
 * own temporary folder and loads it through HunspellReader into a HunspellMorphingEngine. It then
 * either asks the engine for a word's forms, or wraps the engine with an NHunspell instance over
 * the same files in a HunspellTermTextMorphologyInfoGenerator, which gives forms per word and per
 * component of a term read by TermTextReader. The affix rules are written inline, so each expected
 * form can be traced by hand. The last test instead uses a Russian dictionary taken from the build
 * output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Hunspell;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own GUID-named folder,
    /// which Dispose deletes with everything in it.
    /// </summary>
    public class HunspellTests : IDisposable
    {
        private readonly string _dir;

        public HunspellTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "tme-hunspell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>Writes name.aff and name.dic and returns the .dic path.</summary>
        private string WriteDictionary(string name, string aff, string dic, Encoding encoding = null)
        {
            // The default is UTF-8 without a byte-order mark, so each file starts with the text of
            // its first line. Tests whose SET names another encoding pass the matching Encoding.
            encoding = encoding ?? new UTF8Encoding(false);
            File.WriteAllText(Path.Combine(_dir, name + ".aff"), aff, encoding);
            string dicPath = Path.Combine(_dir, name + ".dic");
            File.WriteAllText(dicPath, dic, encoding);
            return dicPath;
        }

        private HunspellMorphingEngine ReadEngine(string dicPath)
        {
            // The .aff path comes from the .dic path by changing the extension, which matches the
            // names WriteDictionary gives the pair.
            return new HunspellReader(dicPath, Path.ChangeExtension(dicPath, ".aff")).Read();
        }

        private static List<string> Forms(HunspellMorphingEngine engine, string word)
        {
            List<List<string>> homonyms;
            // The homonym output is ignored. Duplicates are removed and the forms are sorted
            // ordinally, so asserts can compare them with fixed sorted arrays whatever order the
            // engine uses.
            return engine.GetWordForms(word, word, out homonyms).Distinct().OrderBy(f => f, StringComparer.Ordinal).ToList();
        }


        /// <summary>
        /// Without an explicit normalizer a plain HunspellNormalizer is used, and the filter may
        /// stay null.
        /// </summary>
        private HunspellTermTextMorphologyInfoGenerator CreateGenerator(string dicPath, HunspellNormalizer normalizer = null, IHunspellWordFormFilter filter = null)
        {
            string affPath = Path.ChangeExtension(dicPath, ".aff");
            return new HunspellTermTextMorphologyInfoGenerator(
                new HunspellReader(dicPath, affPath).Read(),
                new GenericTermWordSplitter(),
                new GenericTermWordComponentSplitter(),
                new NHunspell.Hunspell(affPath, dicPath),
                normalizer ?? new HunspellNormalizer(),
                filter);
        }

        private static TermText ReadTerm(string text)
        {
            WordBreaker breaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(breaker, new GenericTermWordSplitter()).Read(text)[0];
        }

        private static int WordIndex(TermText term, string wordText)
        {
            // Compares text exactly and returns the first match, or -1 if no word has this text.
            return Array.FindIndex(term.Words, w => w.Text == wordText);
        }

        /// <summary>
        /// Suffix S adds "s" to words not ending in y and turns a final y into "ies", so walk gives
        /// walks and fly gives flies. Suffix D adds "ed" to any word, so walk gives walked.
        /// </summary>
        private const string EnglishAff =
            "SET UTF-8\n" +
            "SFX S Y 2\n" +
            "SFX S 0 s [^y]\n" +
            "SFX S y ies y\n" +
            "SFX D Y 1\n" +
            "SFX D 0 ed .\n";

        [Fact]
        public void ReaderLoadsTheDictionaryAndTheEngineGivesTheFormsOfAWord()
        {
            string dic = WriteDictionary("en_test", EnglishAff, "2\nwalk/SD\nfly/S\n");

            HunspellMorphingEngine engine = ReadEngine(dic);

            Assert.Equal(new[] { "walk", "walked", "walks" }, Forms(engine, "walk"));
            Assert.Equal(new[] { "flies", "fly" }, Forms(engine, "fly"));
        }

        /// <summary>
        /// The same two suffixes are named in three ways: two-character flags written together as
        /// "AaBb", numeric flags separated by a comma as "101,202", and an AF alias whose entry 1
        /// stands for AaBb, so the word's flag field is just "1". The tab-separated "po:verb" field
        /// after the flags must not change the result.
        /// </summary>
        [Theory]
        [InlineData("FLAG long\n", "Aa", "Bb", "AaBb")]
        [InlineData("FLAG num\n", "101", "202", "101,202")]
        [InlineData("FLAG long\nAF 1\nAF AaBb # 1\n", "Aa", "Bb", "1")]
        public void ReaderUnderstandsLongNumericAndAliasedFlags(string header, string pluralFlag, string pastFlag, string wordFlags)
        {
            string aff = "SET UTF-8\n" + header +
                "SFX " + pluralFlag + " Y 1\n" +
                "SFX " + pluralFlag + " 0 s .\n" +
                "SFX " + pastFlag + " Y 1\n" +
                "SFX " + pastFlag + " 0 ed .\n";
            string dic = WriteDictionary("flags", aff, "1\nwalk/" + wordFlags + "\tpo:verb\n");

            HunspellMorphingEngine engine = ReadEngine(dic);

            Assert.Equal(new[] { "walk", "walked", "walks" }, Forms(engine, "walk"));
        }

        /// <summary>
        /// The files are written as ISO-8859-2, which is code page 28592, so the Polish letters
        /// only read correctly if the reader honours SET. The rule strips a final ź and adds "zia",
        /// turning gałąź into gałązia.
        /// </summary>
        [Fact]
        public void ReaderDecodesTheFilesInTheEncodingNamedBySet()
        {
            string aff = "SET ISO8859-2\nSFX A Y 1\nSFX A ź zia ź\n";
            string dic = WriteDictionary("pl_test", aff, "1\ngałąź/A\n", Encoding.GetEncoding(28592));

            HunspellReader reader = new HunspellReader(dic, Path.ChangeExtension(dic, ".aff"));
            HunspellMorphingEngine engine = reader.Read();

            Assert.Equal(28592, reader.EncodingCode);
            Assert.Equal(new[] { "gałązia", "gałąź" }, Forms(engine, "gałąź"));
        }
        /// <summary>
        /// The term reads as three words: "Flies", the space and "walked". The forms of "Flies"
        /// keep its capital, the space gets no forms, and no term-level forms are produced.
        /// </summary>
        [Fact]
        public void GeneratorGivesTheFormsOfEachWordOfATwoWordTerm()
        {
            string dic = WriteDictionary("en_test", EnglishAff, "2\nwalk/SD\nfly/S\n");
            TermText term = ReadTerm("Flies walked");

            TermTextMorphologyInfo info = CreateGenerator(dic).GetInfo(term);

            Assert.Null(info.TermForms);
            int flies = WordIndex(term, "Flies"), walked = WordIndex(term, "walked");
            Assert.Equal(new[] { "Flies", "Fly" }, info.WordForms[flies].OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(new[] { "walk", "walked", "walks" }, info.WordForms[walked].OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(MorphologyTermWordProblemFlags.NoProblems, info.WordComponentProblemFlags[walked][0]);
            Assert.Null(info.WordForms[WordIndex(term, " ")]);
        }

        /// <summary>
        /// The forms walk, walked and walks share "walk", so AddSpecialSymbols rewrites "walks" as
        /// "walk|s" and switches the matching mode to Custom.
        /// </summary>
        [Fact]
        public void GeneratorFormsGiveThePatternOfAOneWordTerm()
        {
            string dic = WriteDictionary("en_test", EnglishAff, "2\nwalk/SD\nfly/S\n");
            TermText term = ReadTerm("walks");

            TermTextMorphologyInfo info = CreateGenerator(dic).GetInfo(term);
            FlatTbMatchingMode mode;
            AppHelpers.AddSpecialSymbols(term, TermAppCatTool.MemoQ, info, out mode);

            Assert.Equal("walk|s", term.Text);
            Assert.Equal(FlatTbMatchingMode.Custom, mode);
        }

        /// <summary>
        /// "fly-walk" is one word with two components. The first component keeps its hyphen on
        /// every form. The second is listed twice in the dictionary, so it is flagged
        /// MultipleBaseWords, and the whole word gets no forms of its own. The unknown "zzz" gets
        /// no forms and no problem flag.
        /// </summary>
        [Fact]
        public void GeneratorKeepsHyphensOfComponentsAndFlagsHomonymsAndUnknownWords()
        {
            // "walk" is listed twice (two homonyms), "zzz" is not in the dictionary
            string dic = WriteDictionary("en_test", EnglishAff, "3\nwalk/S\nwalk/D\nfly/S\n");
            TermText term = ReadTerm("fly-walk zzz");

            TermTextMorphologyInfo info = CreateGenerator(dic).GetInfo(term);

            int compound = WordIndex(term, "fly-walk");
            Assert.Equal(new[] { "flies-", "fly-" }, info.WordComponentForms[compound][0].OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(MorphologyTermWordProblemFlags.MultipleBaseWords, info.WordComponentProblemFlags[compound][1]);
            Assert.Null(info.WordForms[compound]);

            int unknown = WordIndex(term, "zzz");
            Assert.Null(info.WordForms[unknown]);
            Assert.Equal(MorphologyTermWordProblemFlags.NoProblems, info.WordComponentProblemFlags[unknown][0]);
        }

        [Fact]
        public void EnglishWordFormFilterKeepsFormsOfTheSuffixedWordAndFunctionWordsAsTheyAre()
        {
            // Rule R adds "er" and lets the result take S, so walk also gives walker and walkers.
            // Unfiltered forms of "walker" include walked. The English filter keeps only the forms
            // of the suffixed word, and it accepts a case variant of the flagless "of" but not
            // "offs".
            string aff = EnglishAff + "SFX R Y 1\nSFX R 0 er/S .\n";
            string dic = WriteDictionary("en_test", aff, "2\nwalk/SDR\nof\n");
            TermText term = ReadTerm("walker");

            TermTextMorphologyInfo unfiltered = CreateGenerator(dic).GetInfo(term);
            TermTextMorphologyInfo filtered = CreateGenerator(dic, filter: new EnHunspellWordFormFilter()).GetInfo(term);

            Assert.Contains("walked", unfiltered.WordForms[0]);
            Assert.Equal(new[] { "walker", "walkers" }, filtered.WordForms[0].OrderBy(f => f, StringComparer.Ordinal));
            EnHunspellWordFormFilter filter = new EnHunspellWordFormFilter();
            Assert.True(filter.IsValidWordForm("Of", "of"));
            Assert.False(filter.IsValidWordForm("offs", "of"));
        }

        [Fact]
        public void RussianNormalizerLooksUpYoWordsWithYeAndGivesTheirFormsBackWithYo()
        {
            // Lookups use the е spelling, and Denormalize turns a form found for it back into the
            // ё spelling.
            HunspellNormalizationResult result = new RussianHunspellNormalizer().Normalize("ёлка");
            Assert.Equal("елка", result.NormalizedString);
            Assert.Equal("ёлкой", result.Denormalize("елкой"));

            string aff = "SET UTF-8\nSFX I Y 2\nSFX I а и а\nSFX I а ой а\n";
            string dic = WriteDictionary("ru_test", aff, "1\nелка/I\n");
            TermText term = ReadTerm("ёлка");

            TermTextMorphologyInfo info = CreateGenerator(dic, new RussianHunspellNormalizer()).GetInfo(term);

            Assert.Equal(new[] { "ёлка", "ёлки", "ёлкой" }, info.WordForms[0].OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void InstalledRussianDictionaryGivesTheFormsOfANoun()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dictionaries");
            string dic = Path.Combine(dir, "ru_RU.dic");
            Assert.True(File.Exists(dic), "ru_RU is copied into Dictionaries at build");

            TermText term = ReadTerm("книгами");
            TermTextMorphologyInfo info = CreateGenerator(dic, new RussianHunspellNormalizer()).GetInfo(term);

            // The check passes if the four listed forms are among the generated ones; the
            // generator may give more.
            Assert.Subset(new HashSet<string>(info.WordForms[0]), new HashSet<string> { "книга", "книги", "книгой", "книгами" });
        }
    }
}
