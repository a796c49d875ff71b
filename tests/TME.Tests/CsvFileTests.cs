/*
 * Exercises CsvFileReader and CsvFileWriter on temporary files: quoted fields, blank-line handling
 * under several EmptyLineBehavior values, and a writer that replaces existing content, whose
 * output is then read back through the reader.
 */
using System.Collections.Generic;
using System.IO;
using CsvFile;
using Xunit;

namespace TME.Tests
{
    public class CsvFileTests
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file, which the text then overwrites.
        /// </summary>
        private static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void QuotedFieldsKeepDelimitersQuotesAndLineBreaks()
        {
            // Row one reads as "a", then "b;c" kept whole because it is quoted, then say "hi" with
            // the doubled quotes collapsed. Ignore skips the blank line. Row two's first field
            // spans a CRLF inside quotes, followed by an empty field and x.
            string path = TempFile("a;\"b;c\";\"say \"\"hi\"\"\"\r\n\r\n\"line1\r\nline2\";;x\r\n");
            // The stale entry shows that ReadRow clears the list before filling it.
            var row = new List<string> { "stale" };
            using (var reader = new CsvFileReader(path, EmptyLineBehavior.Ignore) { Delimiter = ';' })
            {
                Assert.True(reader.ReadRow(row));
                Assert.Equal(new[] { "a", "b;c", "say \"hi\"" }, row);
                Assert.True(reader.ReadRow(row));
                Assert.Equal(new[] { "line1\r\nline2", "", "x" }, row);
                Assert.False(reader.ReadRow(row));
            }
        }

        [Theory]
        [InlineData(EmptyLineBehavior.NoColumns, true, 0)]
        [InlineData(EmptyLineBehavior.EmptyColumn, true, 1)]
        [InlineData(EmptyLineBehavior.EndOfFile, false, 0)]
        public void EmptyLineGivesWhatTheBehaviorSays(EmptyLineBehavior behavior, bool rowRead, int columnCount)
        {
            // The first ReadRow consumes a,b, so the blank line decides the second result.
            // NoColumns gives a row with zero fields, EmptyColumn gives one empty field, and
            // EndOfFile returns false with the list left empty.
            string path = TempFile("a,b\n\nc,d\n");
            var row = new List<string>();
            using (var reader = new CsvFileReader(path, behavior))
            {
                reader.ReadRow(row);
                Assert.Equal(rowRead, reader.ReadRow(row));
                Assert.Equal(columnCount, row.Count);
            }
        }

        [Fact]
        public void WriterWithTrueReplacesTheFileAndQuotesWhatNeedsIt()
        {
            // Passing true must truncate: only one row reads back, so the old two lines are gone.
            string path = TempFile("old;content\r\nmore\r\n");
            // The null value comes back as an empty string.
            var values = new List<string> { "plain", "with;delimiter", "with \"quote\"", "two\nlines", null };
            using (var writer = new CsvFileWriter(path, true) { Delimiter = ';' })
            {
                writer.WriteRow(values);
            }

            var row = new List<string>();
            using (var reader = new CsvFileReader(path, EmptyLineBehavior.Ignore) { Delimiter = ';' })
            {
                Assert.True(reader.ReadRow(row));
                Assert.Equal(new[] { "plain", "with;delimiter", "with \"quote\"", "two\nlines", "" }, row);
                Assert.False(reader.ReadRow(row));
            }
        }
    }
}
