using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JaldeNia.Morphology.Hunspell;
using Xunit;

namespace TME.Tests
{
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
            encoding = encoding ?? new UTF8Encoding(false);
            File.WriteAllText(Path.Combine(_dir, name + ".aff"), aff, encoding);
            string dicPath = Path.Combine(_dir, name + ".dic");
            File.WriteAllText(dicPath, dic, encoding);
            return dicPath;
        }

        private HunspellMorphingEngine ReadEngine(string dicPath)
        {
            return new HunspellReader(dicPath, Path.ChangeExtension(dicPath, ".aff")).Read();
        }

        private static List<string> Forms(HunspellMorphingEngine engine, string word)
        {
            List<List<string>> homonyms;
            return engine.GetWordForms(word, word, out homonyms).Distinct().OrderBy(f => f, StringComparer.Ordinal).ToList();
        }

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
    }
}
