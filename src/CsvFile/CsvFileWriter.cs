// Stands in for CsvFileWriter of the CsvFile CSV library (only its EmptyLineBehavior is in src);
// written from its callers in MemoqCsvFlatTb.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CsvFile
{
    /// <summary>
    /// Writes rows to a CSV file (UTF-8 with a byte order mark, CRLF line ends). A value that
    /// holds the delimiter, a double quote or a line break is enclosed in double quotes, with its
    /// quotes doubled.
    /// </summary>
    public class CsvFileWriter : IDisposable
    {
        private const char Quote = '"';

        private readonly StreamWriter _writer;

        /// <summary>
        /// Opens the file at the specified path for writing.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="overwrite">True to replace the file if it exists (it is created if it
        /// does not); false to add the rows after its existing contents.</param>
        public CsvFileWriter(string path, bool overwrite)
        {
            _writer = new StreamWriter(path, !overwrite, Encoding.UTF8);
            _writer.NewLine = "\r\n";
        }

        /// <summary>
        /// Gets or sets the character that separates the fields. The default is a comma.
        /// </summary>
        public char Delimiter { get; set; } = ',';

        /// <summary>
        /// Writes one row. A null value is written as an empty field.
        /// </summary>
        /// <param name="columns">Field values of the row.</param>
        public void WriteRow(List<string> columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException(nameof(columns));
            }

            var line = new StringBuilder();
            for (int i = 0; i < columns.Count; i++)
            {
                if (i > 0)
                {
                    line.Append(Delimiter);
                }

                string value = columns[i] ?? string.Empty;
                if (value.IndexOfAny(new[] { Delimiter, Quote, '\r', '\n' }) >= 0)
                {
                    line.Append(Quote).Append(value.Replace("\"", "\"\"")).Append(Quote);
                }
                else
                {
                    line.Append(value);
                }
            }

            _writer.WriteLine(line.ToString());
        }

        /// <summary>
        /// Flushes and closes the file.
        /// </summary>
        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
