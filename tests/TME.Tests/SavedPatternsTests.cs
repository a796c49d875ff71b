/*
 * Tests saving and looking up morphology patterns in a SQLite file. Each test starts from its own
 * database and saves patterns for a term, language, acronym status and tool. It then checks which
 * pattern FindBestMorphologyPattern picks and whether that pattern is marked fuzzy. Save calls
 * return whether anything changed, so the tests also assert on those results.
 */
using System.IO;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Database;
using Xunit;

namespace TME.Tests
{
    public class SavedPatternsTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// randomly named database file. The file does not exist until something opens or writes
        /// it.
        /// </summary>
        private readonly SavedMorphologyPatterns _patterns = new SavedMorphologyPatterns
        {
            DatabasePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db")
        };

        /// <summary>
        /// Passes null as the first argument, as every call in these tests does.
        /// </summary>
        private SavedMorphologyPatterns.SavedMorphologyPattern Find(string term, string lang, bool acronym, TermAppCatTool tool)
        {
            return _patterns.FindBestMorphologyPattern(null, term, lang, acronym, tool);
        }

        [Fact]
        public void HasPatternsOnlyOnceAPatternIsSaved()
        {
            // No database file exists yet, so this checks the case where the path is missing.
            Assert.False(_patterns.HasMorphologyPatterns(null));
            // A database file without the table holds no patterns either.
            SqliteDatabaseHelpers.OpenConnection(_patterns.DatabasePath).Dispose();
            Assert.False(_patterns.HasMorphologyPatterns(null));

            // The first save of a term returns true, and from then on the table holds a row.
            Assert.True(_patterns.SaveMorphologyPattern(null, "house", "hous|e", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom));
            Assert.True(_patterns.HasMorphologyPatterns(null));
        }

        [Fact]
        public void SavingATermAgainReplacesItsPatternAndTheLookupIgnoresCase()
        {
            _patterns.SaveMorphologyPattern(null, "house", "hous|e", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom);
            // The pattern differs from the one saved before, so the row is replaced and the call
            // reports a change.
            Assert.True(_patterns.SaveMorphologyPattern(null, "house", "house|", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom));
            // The same pattern again changes nothing.
            Assert.False(_patterns.SaveMorphologyPattern(null, "house", "house|", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom));

            // The leading space and upper-case term and language still find the row saved as
            // "house" / "en", so the lookup trims and ignores case.
            var found = Find(" HOUSE", "EN", false, TermAppCatTool.MemoQ);
            Assert.Equal("house|", found.Pattern);
            Assert.Equal(FlatTbMatchingMode.Custom, found.MatchingMode);
            Assert.False(found.IsFuzzy);
            // A pattern belongs to one language, so another language finds nothing.
            Assert.Null(Find("house", "de", false, TermAppCatTool.MemoQ));

            // A new matching mode alone is saved as well.
            Assert.True(_patterns.SaveMorphologyPattern(null, "house", "house|", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.HalfPrefix));
            Assert.Equal(FlatTbMatchingMode.HalfPrefix, Find("house", "en", false, TermAppCatTool.MemoQ).MatchingMode);
        }

        [Fact]
        public void APatternOfTheOtherAcronymStatusIsFuzzyAndTheSameStatusWins()
        {
            // The only "NATO" row is saved as an acronym, so a lookup as a non-acronym can only
            // reach it as a fuzzy match.
            _patterns.SaveMorphologyPattern(null, "NATO", "NATO", "de", true, TermAppCatTool.MemoQ, FlatTbMatchingMode.NoPrefix);
            var fuzzy = Find("Nato", "de", false, TermAppCatTool.MemoQ);
            Assert.Equal("NATO", fuzzy.Pattern);
            Assert.True(fuzzy.IsFuzzy);

            // Now a row with the same acronym status exists, and it wins over the fuzzy one.
            _patterns.SaveMorphologyPattern(null, "Nato", "Nato|s", "de", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom);
            var exact = Find("Nato", "de", false, TermAppCatTool.MemoQ);
            Assert.Equal("Nato|s", exact.Pattern);
            Assert.False(exact.IsFuzzy);
            Assert.False(Find("NATO", "de", true, TermAppCatTool.MemoQ).IsFuzzy);
        }

        [Fact]
        public void EachToolGetsItsOwnPatternFirstAndNoMemoqPrefixPattern()
        {
            _patterns.SaveMorphologyPattern(null, "table", "tabl|e", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom);
            _patterns.SaveMorphologyPattern(null, "table", "table|", "en", false, TermAppCatTool.Memsource, FlatTbMatchingMode.HalfPrefix);
            _patterns.SaveMorphologyPattern(null, "door", "door", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.Prefix);
            _patterns.SaveMorphologyPattern(null, "tree", "tree", "en", false, TermAppCatTool.MemoQ, FlatTbMatchingMode.NoPrefix);

            // Both tools have a "table" row, and each lookup returns the row saved for its own
            // tool.
            Assert.Equal("table|", Find("table", "en", false, TermAppCatTool.Memsource).Pattern);
            Assert.Equal("tabl|e", Find("table", "en", false, TermAppCatTool.MemoQ).Pattern);
            // memoQ prefix matching has no Memsource form.
            Assert.Null(Find("door", "en", false, TermAppCatTool.Memsource));
            // No Memsource row exists for "tree", so the MemoQ NoPrefix row is returned for it
            // with its mode kept.
            var tree = Find("tree", "en", false, TermAppCatTool.Memsource);
            Assert.Equal("tree", tree.Pattern);
            Assert.Equal(FlatTbMatchingMode.NoPrefix, tree.MatchingMode);
        }
    }
}
