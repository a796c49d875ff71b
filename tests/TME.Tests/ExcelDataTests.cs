/*
 * Round-trips an ExcelData table through both .xls and .xlsx files. Columns and rows must keep
 * their sheet positions and cell types. Saving again with true must replace the earlier sheet
 * contents instead of merging with them.
 */
using System;
using System.IO;
using System.Linq;
using JaldeNia.Office.Excel;
using Xunit;

namespace TME.Tests
{
    public class ExcelDataTests
    {
        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void UsedRangeKeepsItsSheetPositionTypesAndIsReplacedOnSave(string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
            var date = new DateTime(2024, 5, 6, 7, 8, 9);
            var data = new ExcelData();
            // The first argument is the sheet column number and the second the index into each
            // row's values. The data therefore sits in columns B and D, rows 3 to 5.
            data.AddColumn(2, 0);
            data.AddColumn(4, 1);
            data.AddRow(3, new object[] { "text", true });
            data.AddRow(4, new object[] { date, null });
            data.AddRow(5, new object[] { 2.5, "last" });
            Assert.True(data.SaveToFile(path, "Data", false));

            var read = new ExcelData();
            // With 2 as the last argument only rows 3 and 4 come back. The range runs B to D, so
            // the unused column C yields null cells between the stored values.
            Assert.True(read.CreateFromFile(path, "", 2));
            Assert.Equal(new[] { "B", "C", "D" }, read.Columns.Select(c => c.Name));
            Assert.Equal(new[] { 3, 4 }, read.Rows.Select(r => r.Index));
            Assert.Equal(new object[] { "text", null, true }, read.Rows[0].CellValues);
            Assert.Equal(new object[] { date, null, null }, read.Rows[1].CellValues);
            Assert.Equal(ExcelValueType.DateTime, read.Rows[1].CellValueType(0));
            Assert.Equal(string.Empty, read.Rows[1].CellValueString(1));
            // Within the two rows read, only C holds nothing, which leaves B and D as the two
            // non-empty columns.
            read.CheckEmptyColumns();
            Assert.Equal(2, read.GetNonEmptyColumnCount());

            var smaller = new ExcelData();
            smaller.AddColumn(1, 0);
            smaller.AddRow(1, new object[] { "only" });
            // Because true replaces the sheet, reading with -1 finds just the single new cell and
            // none of the earlier range.
            Assert.True(smaller.SaveToFile(path, "Data", true));
            Assert.True(read.CreateFromFile(path, "Data", -1));
            Assert.Equal("only", read.Rows.Single().CellValues.Single());
        }
    }
}
