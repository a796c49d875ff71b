// Stands in for CsvFileReader of the CsvFile CSV library (only its EmptyLineBehavior is in src);
// written from its callers in MemoqCsvFlatTb.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CsvFile
{
    /// <summary>
    /// Reads rows from a CSV file. A field may be enclosed in double quotes; inside quotes the
    /// delimiter, line breaks and doubled quotes ("") are part of the value.
    /// </summary>
    public class CsvFileReader : IDisposable
    {
        private const char Quote = '"';

        private readonly StreamReader _reader;
        private readonly EmptyLineBehavior _emptyLineBehavior;

        /// <summary>
        /// Opens the file at the specified path. The encoding is taken from the byte order mark;
        /// without one the file is read as UTF-8.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="emptyLineBehavior">What an empty line yields.</param>
        public CsvFileReader(string path, EmptyLineBehavior emptyLineBehavior = EmptyLineBehavior.NoColumns)
        {
            _reader = new StreamReader(path, Encoding.UTF8, true);
            _emptyLineBehavior = emptyLineBehavior;
        }

        /// <summary>
        /// Gets or sets the character that separates the fields. The default is a comma.
        /// </summary>
        public char Delimiter { get; set; } = ',';

        /// <summary>
        /// Reads the next row into the specified list, replacing its contents.
        /// </summary>
        /// <param name="columns">Receives the field values of the row.</param>
        /// <returns>True if a row was read, false at the end of the file.</returns>
        public bool ReadRow(List<string> columns)
        {
            if (columns == null)
            {
                throw new ArgumentNullException(nameof(columns));
            }

            columns.Clear();
            while (true)
            {
                int next = _reader.Peek();
                if (next == -1)
                {
                    return false;
                }

                if (next != '\r' && next != '\n')
                {
                    break;
                }

                // An empty line.
                ReadLineBreak();
                switch (_emptyLineBehavior)
                {
                    case EmptyLineBehavior.NoColumns:
                        return true;
                    case EmptyLineBehavior.EmptyColumn:
                        columns.Add(string.Empty);
                        return true;
                    case EmptyLineBehavior.EndOfFile:
                        return false;
                }
            }

            var value = new StringBuilder();
            bool inQuotes = false;
            bool wasQuoted = false;
            while (true)
            {
                int c = _reader.Read();
                if (c == -1)
                {
                    columns.Add(value.ToString());
                    return true;
                }

                char ch = (char)c;
                if (inQuotes)
                {
                    if (ch != Quote)
                    {
                        value.Append(ch);
                    }
                    else if (_reader.Peek() == Quote)
                    {
                        _reader.Read();
                        value.Append(Quote);
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else if (ch == Quote && value.Length == 0 && !wasQuoted)
                {
                    inQuotes = true;
                    wasQuoted = true;
                }
                else if (ch == Delimiter)
                {
                    columns.Add(value.ToString());
                    value.Clear();
                    wasQuoted = false;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && _reader.Peek() == '\n')
                    {
                        _reader.Read();
                    }
                    columns.Add(value.ToString());
                    return true;
                }
                else
                {
                    value.Append(ch);
                }
            }
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            _reader.Dispose();
        }

        private void ReadLineBreak()
        {
            if (_reader.Read() == '\r' && _reader.Peek() == '\n')
            {
                _reader.Read();
            }
        }
    }
}
