/*
 * Builds small termbase files in each flat format (memoQ CSV, free-format Excel, Memsource Excel),
 * reads them, edits one term and writes them back. Each round trip is then compared with the input
 * line by line or cell by cell, so only the edited cell may differ. The theory tests feed headers
 * or rows that break a format's rules and check the error code carried by that format's exception.
 * Term reaches into an entry through a non-public method to get a term whose Text can be edited.
 * SaveSheet and LoadSheet wrap ExcelData so that fixtures and results are plain arrays of cell
 * values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.MemoQ;
using JaldeNia.CAT.Memsource;
using JaldeNia.Languages;
using JaldeNia.Office.Excel;
using Xunit;

namespace TME.Tests
{
    public class TermbaseFormatTests
    {
        /// <summary>
        /// The level is found with reflection by method name, so a rename makes GetMethod return
        /// null and Invoke throw. languageLevel is the index that LanguageLevelIndex gives for a
        /// language code, and alternative picks from TermAlternatives, with 0 being the first term.
        /// </summary>
        private static FlatTbTerm Term(FlatTbEntry entry, int languageLevel, int alternative = 0)
        {
            // GetLanguageLevel is internal to the program, where the termbase managers call it.
            var level = (FlatTbEntryLanguageLevel)typeof(FlatTbEntry)
                .GetMethod("GetLanguageLevel", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(entry, new object[] { languageLevel });
            return level.TermAlternatives[alternative];
        }

        private static string TempPath(string extension)
        {
            // GetRandomFileName already carries its own dot, so the passed extension comes last,
            // as in name.ext.csv.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        }

        private static void SaveSheet(string path, string sheet, bool existing, params object[][] rows)
        {
            var data = new ExcelData();
            // The column count is taken from the first row, so rows must hold at least one row.
            // Columns and rows are numbered from 1, and column c + 1 maps to cell index c.
            for (int c = 0; c < rows[0].Length; c++)
            {
                data.AddColumn(c + 1, c);
            }
            for (int r = 0; r < rows.Length; r++)
            {
                data.AddRow(r + 1, rows[r]);
            }
            // Asserting the save makes a failed setup fail here, not later in the test. When
            // existing is true, the sheet is added to the workbook already at path; the Notes
            // sheet is written this way.
            Assert.True(data.SaveToFile(path, sheet, existing));
        }

        private static List<object[]> LoadSheet(string path, string sheet)
        {
            var data = new ExcelData();
            // The returned list starts with the header row, which is why the expected tables begin
            // with the column names.
            Assert.True(data.CreateFromFile(path, sheet, -1));
            return data.Rows.Select(r => r.CellValues).ToList();
        }

        [Fact]
        public void MemoqCsvChangedTermIsWrittenBackAndTheRestStaysAsItWas()
        {
            // Each language column is followed by its Term_Info column, and the quoted fields
            // contain the separator itself, so quoting must survive the round trip.
            string[] lines =
            {
                "Entry_ID;Entry_Note;English_United_States;Term_Info;German;Term_Info",
                "1;\"note; kept\";house;\"CaseSense;Noun;HalfPrefix\";Haus;\"CasePermissive;Neu;Noun;HalfPrefix\"",
                "2;;tree;\"CasePermissive;HalfPrefix\";Baum;\"CasePermissive;Masc;Noun;NonTerm;NoPrefix\"",
            };
            string path = TempPath(".csv");
            File.WriteAllLines(path, lines, Encoding.UTF8);

            var tb = new MemoqCsvFlatTb();
            Assert.True(tb.Read(path));
            // The reader maps header names to codes: English_United_States becomes eng-US and
            // German becomes ger.
            Assert.Equal(new[] { "eng-US", "ger" }, MemoqCsvFlatTb.GetFileLanguageCodes(path));
            Term(tb.Entries[0], tb.LanguageLevelIndex["ger"]).Text = "Häuschen";
            // With these two settings the written file must match the input exactly, including the
            // Entry_Note column and every Term_Info field.
            tb.WriteSeparator = tb.ReadSeparator;
            tb.ForceWriteOriginalColumns = true;
            string outPath = TempPath(".csv");
            Assert.True(tb.Write(outPath));

            // The semicolons around Haus make the replacement hit only the German field of entry
            // 1.
            lines[1] = lines[1].Replace(";Haus;", ";Häuschen;");
            Assert.Equal(lines, File.ReadAllLines(outPath));
        }

        /// <summary>
        /// The four cases are a header with no Entry_ID, a data row with two fields under a
        /// three-column header, a header with no rows, and a Term_Info column before any language
        /// column.
        /// </summary>
        [Theory]
        [InlineData("English;Term_Info\r\nhouse;Noun\r\n", MemoqCsvFlatTbErrorCode.EntryIdMissing)]
        [InlineData("Entry_ID;English;Term_Info\r\n1;house\r\n", MemoqCsvFlatTbErrorCode.IncorrectCsvColumnCount)]
        [InlineData("Entry_ID;English;Term_Info\r\n", MemoqCsvFlatTbErrorCode.NoEntryRows)]
        [InlineData("Entry_ID;Term_Info;English\r\n1;x;house\r\n", MemoqCsvFlatTbErrorCode.IncorrectCsvStructure)]
        public void MemoqCsvThatBreaksTheRulesGivesItsCode(string text, MemoqCsvFlatTbErrorCode code)
        {
            string path = TempPath(".csv");
            File.WriteAllText(path, text);
            // For these inputs Read throws instead of returning false; the reason is carried in
            // Code.
            var ex = Assert.Throws<MemoqCsvFlatTbException>(() => new MemoqCsvFlatTb().Read(path));
            Assert.Equal(code, ex.Code);
        }

        [Fact]
        public void FreeFormatExcelChangedTermLandsInItsCellAndOtherSheetsStay()
        {
            string path = TempPath(".xlsx");
            // The Comment column mixes text and a number, and numeric cells come back as doubles,
            // so 3.5 and the IDs must be kept as numbers.
            SaveSheet(path, "Terms", false,
                new object[] { "ID", "English", "German", "Comment" },
                new object[] { 1.0, "house", "Haus", "old" },
                new object[] { 2.0, "tree", "Baum", 3.5 });
            SaveSheet(path, "Notes", true, new object[] { "keep me" });

            // ColumnIndex is 1-based, so column 2 is English and column 3 is German. ID and
            // Comment are unmapped, and because the header row is skipped, Entries[0] is the house
            // row.
            var tb = new FreeFormatExcelFlatTb
            {
                ColumnLanguageMappings = new List<ColumnLanguageMapping>
                {
                    new ColumnLanguageMapping { ColumnIndex = 2, LanguageCode = "en" },
                    new ColumnLanguageMapping { ColumnIndex = 3, LanguageCode = "de" },
                },
                FirstRowHasColumnNames = true,
            };
            Assert.True(tb.Read(path));
            Term(tb.Entries[0], tb.LanguageLevelIndex["de"]).Text = "Häuschen";
            // The changes are written into the same file. The asserts that follow check that the
            // unmapped cells and the Notes sheet are kept.
            Assert.True(tb.Write(path, true));

            Assert.Equal(new List<object[]>
            {
                new object[] { "ID", "English", "German", "Comment" },
                new object[] { 1.0, "house", "Häuschen", "old" },
                new object[] { 2.0, "tree", "Baum", 3.5 },
            }, LoadSheet(path, "Terms"));
            Assert.Equal(new List<object[]> { new object[] { "keep me" } }, LoadSheet(path, "Notes"));
        }

        [Fact]
        public void FreeFormatExcelWithOneColumnGivesItsCode()
        {
            string path = TempPath(".xls");
            SaveSheet(path, "Terms", false, new object[] { "English" }, new object[] { "house" });
            // With only one mapped column, the read fails with TooFewColumns.
            var tb = new FreeFormatExcelFlatTb
            {
                ColumnLanguageMappings = new List<ColumnLanguageMapping> { new ColumnLanguageMapping { ColumnIndex = 1, LanguageCode = "en" } },
            };
            var ex = Assert.Throws<FreeFormatExcelFlatTbException>(() => tb.Read(path));
            Assert.Equal(FreeFormatExcelFlatTbErrorCode.TooFewColumns, ex.Code);
        }

        [Fact]
        public void MemsourceExcelChangedTermLandsInItsCellAndABlankTermShiftsNothing()
        {
            string path = TempPath(".xlsx");
            // Each language column is followed by its own exact column. Row 2 has no English term,
            // which tests that a blank term does not move the later cells.
            SaveSheet(path, "Glossary", false,
                new object[] { "cid", "en", "exact", "de", "exact" },
                new object[] { 1.0, "login", false, "An|meldung", true },
                new object[] { 2.0, null, false, "Baum", false });

            var tb = new MemsourceExcelFlatTb { ForceWriteOriginalColumns = true };
            Assert.True(tb.Read(path));
            // An exact value of false gives the English term the matching mode None.
            Assert.Equal(FlatTbMatchingMode.None, Term(tb.Entries[0], tb.LanguageLevelIndex["en"]).MatchingMode);
            Term(tb.Entries[0], tb.LanguageLevelIndex["de"]).Text = "Ein|loggen";
            // The header comes back as CID although it was written as cid.
            Assert.True(tb.Write(path, true));

            // The blank term's cells stay empty; its Exact cell is not rewritten.
            Assert.Equal(new List<object[]>
            {
                new object[] { "CID", "en", "exact", "de", "exact" },
                new object[] { 1.0, "login", false, "Ein|loggen", true },
                new object[] { 2.0, null, null, "Baum", false },
            }, LoadSheet(path, "Glossary"));
        }

        /// <summary>
        /// The cases are a single language; a header where en has no exact column after it; and a
        /// first column that is neither cid nor tid.
        /// </summary>
        [Theory]
        [InlineData(new[] { "cid", "en", "exact" }, MemsourceExcelFlatTbErrorCode.TooFewLanguages)]
        [InlineData(new[] { "tid", "en", "de", "exact" }, MemsourceExcelFlatTbErrorCode.ExactColumnMissing)]
        [InlineData(new[] { "status", "en", "de" }, MemsourceExcelFlatTbErrorCode.InvalidFileStructure)]
        public void MemsourceExcelThatBreaksTheRulesGivesItsCode(string[] header, MemsourceExcelFlatTbErrorCode code)
        {
            string path = TempPath(".xlsx");
            // One data row of "x" per column is added so that the file has an entry, and the
            // failure comes from the header alone.
            SaveSheet(path, "Glossary", false, header.Cast<object>().ToArray(), header.Select(h => (object)"x").ToArray());
            var ex = Assert.Throws<MemsourceExcelFlatTbException>(() => new MemsourceExcelFlatTb().Read(path));
            Assert.Equal(code, ex.Code);
        }
    }
}
