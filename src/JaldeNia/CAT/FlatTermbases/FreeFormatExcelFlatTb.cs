using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaldeNia.CAT.FlatTermbases
{
    /// <summary>
    /// Handling Excel-based flat terminology databases which don't have a predefined structure and are only marked up for each term,
    /// with header names not predefined either. The columns must not necessarily be contiguous or ordered: the cells to read
    /// as part of a term set must be indexed for all entries, but other cells(terms or notes) may be included in between.
    ///
    /// CN | TERM_CN | TERM_CN_REMARKS | PN | TERM_PN | TERM_PN_REMARKS | EDITOR | RECORDER |
    /// 0  | 1       | 2               | 3  | 4       | 5               | 6      | 7        |
    /// </summary>
    public class FreeFormatExcelFlatTb
    {

        #region Private instance fields

        /// <summary>
        /// Set of term entry columns that contain non-term data.
        /// </summary>
        private List<FlatTbEntryColumn> _entryCols = new List<FlatTbEntryColumn>();

        /// <summary>
        /// List of individual language column descriptors.
        /// </summary>
        private Dictionary<string, FlatTbLanguageColumnSet> _languages = new Dictionary<string, FlatTbLanguageColumnSet>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The actual entries read from the file.
        /// </summary>
        private List<FlatTbEntry> _entries = new List<FlatTbEntry>();

        /// <summary>
        /// The path to the original file that data was read from.
        /// </summary>
        private string _origLocation = string.Empty;

        /// <summary>
        /// The 1-based index of the first row in the Excel workbook.
        /// </summary>
        private int _firstRowIndex = 1;

        /// <summary>
        /// The 1-based index of the first column in the Excel workbook.
        /// </summary>
        private int _firstColIndex = 1;

        /// <summary>
        /// Worksheet name of the last file that this instance of FreeFormatExcelFlatTb read data from.
        /// This property stores nothing if no file have been read into this instance.
        /// </summary>
        private string _loadedWorksheetName = string.Empty;

        /// <summary>
        /// Flat terminologies always have the first row being the header row.
        /// </summary>
        private bool _firstRowHasColumnNames = true;

        /// <summary>
        /// A dictionary that stores mappings between language codes and their values as used for indexed access.
        /// This only serves as caching and must be re-created by calling <see cref="CreateLanguageIndex"/>, or
        /// as part of <see cref="ProcessHeaderRow">the header row parsing process</see> whenever the column set is modified.
        /// </summary>
        private Dictionary<string, int> _languageIndexCache;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the name of the worksheet loaded from the original excel source file.
        /// This has meaning only if this instance is configured to load an existing excel workbook.
        /// </summary>
        public string LoadedWorksheetName
        {
            get => _loadedWorksheetName;
            set => _loadedWorksheetName = value;
        }

        /// <summary>
        /// 1-based index of the first column in the excel file to read. The default value is 1, indicating the first column.
        /// </summary>
        public int FirstColumnIndex
        {
            get => _firstColIndex;
            set { if (value > 0) _firstColIndex = value; else throw new ArgumentOutOfRangeException(nameof(value), "The property must be higher than zero."); }
        }

        /// <summary>
        /// 1-based index of the first row in the excel file to read. The default value is 1, indicating the first row.
        /// </summary>
        public int FirstRowIndex
        {
            get => _firstRowIndex;
            set { if (value > 0) _firstRowIndex = value; else throw new ArgumentOutOfRangeException(nameof(value), "The property must be higher than zero."); }
        }

        /// <summary>
        /// Determines if the first row in the excel work sheet will be read as a set of column names or 
        /// read as data.
        /// </summary>
        public bool FirstRowHasColumnNames
        {
            get => _firstRowHasColumnNames;
            set => _firstRowHasColumnNames = value;
        }

        /// <summary>
        /// Returns a newly created language index built from the current language column sets.
        /// </summary>
        public Dictionary<string, int> LanguageLevelIndex => CreateLanguageIndex();

        /// <summary>
        /// Gets or sets the column-language mapping objects that file is based on .
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public List<Languages.ColumnLanguageMapping> ColumnLanguageMappings
        {
            get => _columnLanguageMappings;
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                _columnLanguageMappings = value;
            }
        }

        /// <summary>
        /// Gets the term entries read from the file or held in memory by this instance.
        /// </summary>
        public List<FlatTbEntry> Entries => _entries;

        /// <summary>
        /// The column-to-language mappings that govern the whole file.
        /// </summary>
        private List<Languages.ColumnLanguageMapping> _columnLanguageMappings;

        #endregion

        #region Public methods

        /// <summary>
        /// Loads the file into the entries of this instance.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>True if the file was loaded, false otherwise.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Read(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));
            if (filePath == string.Empty)
                throw new ArgumentNullException(nameof(filePath));

            if (_columnLanguageMappings == null || _columnLanguageMappings.Count == 0)
                throw new InvalidOperationException("Column-language mappings are not defined.");

            CheckFileExists(filePath);

            // The location and entries are cleared before loading. If a later check returns false,
            // the instance keeps no stale data from a previous file.
            _origLocation = string.Empty;
            _entries.Clear();

            var ed = new Office.Excel.ExcelData();
            // An empty worksheet name and -1 are passed straight to ExcelData. Which sheet gets
            // loaded is then checked by IsValidBasicStructure, which requires sheet index 0.
            if (!ed.CreateFromFile(filePath, "", -1))
                return false;

            if (!IsValidBasicStructure(ed, true))
                return false;

            if (!IsValidColumnLanguageMappings(ed))
                return false;

            var colToLangLookup = CreateColumnIndexToColumnLanguageDictionary();

            // Read keeps the start position of the loaded sheet so that Write puts the header and
            // entries back at the same row and column offsets.
            _firstColIndex = ed.Columns[0].Index;
            _firstRowIndex = ed.Rows[0].Index;
            _loadedWorksheetName = ed.LoadedWorksheetName;

            // The header row is skipped only when it holds column names. Otherwise row 0 is read
            // as the first entry.
            var firstRowIsHeaderRow = _firstRowHasColumnNames ? true : false;

            if (_firstRowHasColumnNames)
                ProcessHeaderRow(ed.Rows[0], ed, colToLangLookup);
            else
            {
                // We still need to process the columns (we may need to know them even if they contain no data) but
                // since we don't have a header row, pass in a null for the row.
                ProcessHeaderRow(null, ed, colToLangLookup);
            }

            // Rows are read in sheet order, so entry N in Entries comes from data row N after the
            // optional header row.
            for (var r = firstRowIsHeaderRow ? 1 : 0; r < ed.Rows.Count; r++)
            {
                ProcessEntryRow(ed.Rows[r]);
            }

            _origLocation = filePath;
            return true;
        }

        /// <summary>
        /// Writes the data to a file.
        /// </summary>
        /// <param name="filePath">Path to the file.</param>
        /// <param name="useExistingWorkbook">Pass true to keep in the output file any worksheets that already exist, pass false (the default) for creating a file with a single new worksheet.
        /// </param>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Write(string filePath, bool useExistingWorkbook = false)
        {
            // The cache exists only after ProcessHeaderRow has run, so Write is valid only after a
            // successful Read with at least one language.
            if (_languageIndexCache == null || _languageIndexCache.Count == 0)
                throw new InvalidOperationException("Language index cache is not initialized.");

            var data = new Office.Excel.ExcelData();

            if (_languageIndexCache == null || _languageIndexCache.Count == 0)
                throw new InvalidOperationException("Language index cache is not initialized.");

            // This step must run before AddTermColumns. It counts the existing term columns, and
            // AddTermColumns then places the extra ones after them.
            GetNewColumnStructure(out var extraTermColCounts, out var totalColCount, out var totalExtraTermColCount);
            // Here the last existing index is totalColCount - extra - 1. For example, with 3 entry
            // columns, 4 term columns and 2 extra columns, totalColCount is 9, so the new columns
            // get indices 7 and 8. This holds only when the existing columns are zero-based and
            // contiguous.
            AddTermColumns(extraTermColCounts, totalColCount - totalExtraTermColCount - 1);
            // The header is built after AddTermColumns so that the newly added term columns are
            // named in the header row.
            AddHeader(data, totalColCount);

            // This lookup is built after the extra term sets are added. That way each term
            // alternative beyond the original layout has a target column.
            var langTermIndToCellDataMap = GetLanguageTermIndexToCellDataLookupDictionary();

            int entryIndex = 0;
            var hasEntryLevelData = _entryCols.Count > 0;

            // The entry index is pre-incremented, so it starts at 1. AddEntryData relies on this
            // to write below the start row.
            foreach (var entry in _entries)
                AddEntryData(data, entry, ++entryIndex, totalColCount, hasEntryLevelData, langTermIndToCellDataMap);

            // Writing into the existing workbook targets the worksheet name that was read.
            // Otherwise a single new sheet is created.
            if (useExistingWorkbook)
                return data.SaveToFile(filePath, _loadedWorksheetName, true);
            return data.SaveToFile(filePath, string.Empty, false);
        }

        #endregion

        #region Private methods

        private void ProcessHeaderRow(Office.Excel.ExcelRow headerRow, Office.Excel.ExcelData data, Dictionary<int, string> columnIndexToLanguageLookup)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (columnIndexToLanguageLookup == null)
                throw new ArgumentNullException(nameof(columnIndexToLanguageLookup));

            // Header processing rebuilds the whole column model. Any earlier language or entry
            // columns from a previous file are dropped.
            _entryCols.Clear();
            _languages.Clear();

            if (_languageIndexCache != null)
                _languageIndexCache.Clear();

            FlatTbLanguageColumnSet langSet = null;
            FlatTbTermColumnSet termSet = null;

            string langCode = null;

            foreach(var col in data.Columns)
            {
                // A column mapped to a language becomes a term column. Every other column is kept
                // as entry-level data.
                if (columnIndexToLanguageLookup.TryGetValue(col.Index, out langCode))
                {
                    // Term columns
                    if (!_languages.TryGetValue(langCode, out langSet))
                    {
                        langSet = new FlatTbLanguageColumnSet();
                        langSet.Language = new FlatTbLanguage() { Code = langCode, Name = string.Empty };
                        _languages.Add(langCode, langSet);
                    }

                    // Each mapped column becomes its own term set. Several columns mapped to the
                    // same language become ordered term alternatives of that language.
                    termSet = new FlatTbTermColumnSet();

                    // When there is no header row, headerRow is null, so it must not be used. The
                    // column's own name is taken instead.
                    var colName = _firstRowHasColumnNames ? headerRow.CellValueString(col.ArrayIndex) : col.Name;

                    // Note: index doesn't point to the type of the column, but to its index, therefore add index explicitly.
                    termSet.AddTermColumn(FlatTbTermFieldType.Text, col.ArrayIndex, colName);

                    langSet.TermColumnSets.Add(termSet);
                }
                else
                {
                    // It's an entry-level column.
                    var colName = _firstRowHasColumnNames ? headerRow.CellValueString(col.ArrayIndex) : col.Name;
                    // ArrayIndex is stored here rather than the sheet index, because entry cells
                    // are read from zero-based row arrays.
                    _entryCols.Add(new FlatTbEntryColumn() { Index = col.ArrayIndex, Name = colName, Type = FlatTbEntryFieldType.Other });
                }
            }

            // An Empty _languages dictionary is confusing and will spawn a Non-Indexed exception in
            // Write. Check for it here.
            if (_languages.Count == 0)
                throw new FreeFormatExcelFlatTbException("No term text columns found.", FreeFormatExcelFlatTbErrorCode.TermMissing);

            // Also update the language index cache so the entry rows are parsed correctly.
            _languageIndexCache = CreateLanguageIndex();
        }


        /// <summary>
        /// Processes the entry row and adds its data to the dataset.
        /// </summary>
        /// <param name="entryRow">Entry row.</param>
        private void ProcessEntryRow(Office.Excel.ExcelRow entryRow)
        {
            if (entryRow == null)
                throw new ArgumentNullException(nameof(entryRow));

            var rd = entryRow.CellValues;
            var rdColCount = entryRow.CellValues.Length;
            var entry = new FlatTbEntry();

            // Extra data is keyed by the column array index as a string. AddEntryData parses that
            // key back to decide which cell to write. Cells past the end of a short row are stored
            // as null.
            foreach (var enCol in _entryCols)
                entry.SetExtraData(enCol.Index.ToString(), rdColCount > enCol.Index ? rd[enCol.Index] : null);

            // Language levels are created by position, and the cache maps each language code to
            // its position. This relies on _languages keeping the same enumeration order as when
            // the cache was built.
            entry.InitLanguageInfos(_languages.Count);

            foreach (var langSetKvp in _languages)
            {
                var langInd = default(int);
                if (_languageIndexCache.TryGetValue(langSetKvp.Key, out langInd))
                {
                    var langLevel = entry.GetLanguageLevel(langInd);
                    if (langLevel != null)
                    {
                        foreach (var trmSet in langSetKvp.Value.TermColumnSets)
                        {
                            var term = new FlatTbTerm();
                            // A term set with no columns adds no alternative, so alternative N may
                            // not match term set N for that language.
                            if (trmSet.TermColumns.Count > 0)
                            {
                                var trmInd = trmSet.TermColumns[0].Index;
                                // A missing cell gives an empty term rather than being skipped.
                                // This keeps each alternative aligned with its column.
                                var val = rdColCount > trmInd ? rd[trmInd] : string.Empty;
                                term.Text = val == null ? string.Empty : val.ToString().Trim();

                                langLevel.TermAlternatives.Add(term);
                            }
                        }
                    }
                }
            }

            _entries.Add(entry);
        }

        /// <summary>
        /// Adds the header to the dataset.
        /// </summary>
        /// <param name="data">Data.</param>
        private void AddHeader(Office.Excel.ExcelData data, int colCount)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (colCount <= 0)
                throw new ArgumentNullException(nameof(colCount));

            // Values of zero or less fall back to 1. The property setters already reject them, but
            // Read assigns the fields directly.
            var startColInd = _firstColIndex <= 0 ? 1 : _firstColIndex;
            var endColInd = startColInd + colCount - 1;
            var startRowInd = _firstRowIndex <= 0 ? 1 : _firstRowIndex;

            // Setup column contents.
            var colCounter = 0;
            foreach (var c in Enumerable.Range(startColInd, endColInd - startColInd + 1))
                data.AddColumn(c, colCounter++);

            if (_firstRowHasColumnNames)
            {
                // Columns that have no name stay null in the header row. Entry columns and term
                // columns share one zero-based index space.
                object[] fillerRow = new object[colCount];
                foreach (var en in _entryCols)
                {
                    if (en.Index >= 0 && en.Index < colCount)
                        fillerRow[en.Index] = Office.Excel.ExcelHelpers.GetValidCellValue(en.Name);
                }

                foreach (var stp in _languages)
                {
                    foreach (var tp in stp.Value.TermColumnSets)
                    {
                        if (tp.TermColumns.Count > 0)
                        {
                            // Only the first column of each term set is written. The header name
                            // comes from that column.
                            var tc = tp.TermColumns[0];
                            if (tc.Index >= 0 && tc.Index < colCount)
                                fillerRow[tc.Index] = Office.Excel.ExcelHelpers.GetValidCellValue(tc.Name);
                        }
                    }
                }

                data.AddRow(startRowInd, fillerRow);
            }
        }


        /// <summary>
        /// Adds the entry data.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="entry">Entry.</param>
        /// <param name="entryIndex">Entry index.</param>
        /// <param name="colCount">Col count.</param>
        /// <param name="hasEntryLevelData">Has entry level data.</param>
        /// <param name="langTermToCellDataLookupDictionary">Language term to cell data lookup dictionary.</param>
        private void AddEntryData(Office.Excel.ExcelData data, FlatTbEntry entry, int entryIndex, int colCount, bool hasEntryLevelData, int[][] langTermToCellDataLookupDictionary)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            var langSetCount = _languageIndexCache.Count;
            object[] rowValues = new object[colCount];

            if (hasEntryLevelData)
            {
                // Fill all entry cells in the row first, so they don't overwrite the term values.
                var extraData = entry.ExtraData;
                if (extraData != null)
                {
                    foreach (var d in extraData)
                    {
                        // Skip anything that is not a valid column index.
                        var ind = 0;
                        // Keys that are not numbers, or that fall outside the output width, are
                        // dropped silently.
                        if (int.TryParse(d.Key, out ind) && ind >= 0 && ind < colCount)
                            rowValues[ind] = Office.Excel.ExcelHelpers.GetValidCellValue(d.Value);
                    }
                }
            }

            for (var i = 0; i < langTermToCellDataLookupDictionary.Length; i++)
            {
                var level = entry.GetLanguageLevel(i);
                if (level != null)
                {
                    var termCount = level.TermAlternatives.Count;
                    if(langTermToCellDataLookupDictionary[i] != null)
                    {
                        // Writing stops at whichever is shorter, the mapped columns or the entry's
                        // alternatives. Extra alternatives with no column are not written.
                        for (var n = 0; n < langTermToCellDataLookupDictionary[i].Length && n < termCount; n++)
                        {
                            var ind = langTermToCellDataLookupDictionary[i][n];
                            if (ind != -1)
                            {
                                var term = level.TermAlternatives[n];
                                rowValues[ind] = Office.Excel.ExcelHelpers.GetValidCellValue(term.Text);
                            }
                        }
                    }
                }
            }

            // The first entry goes to row _firstRowIndex + 1 when there is a header. For example,
            // with a first row of 3 and a header, entry 1 is written to row 4.
            var writeIndex = entryIndex;
            if (_firstRowIndex > 1)
                writeIndex += _firstRowIndex - 1;

            if (_firstRowHasColumnNames)
                writeIndex++;

            data.AddRow(writeIndex, rowValues);
        }

        /// <summary>
        /// Adds <see cref="FlatTbTermColumnSet"/>s N times. The N is specific to each language.
        /// </summary>
        /// <param name="extraTermColCounts"></param>
        /// <param name="lastExistingColIndex"></param>
        /// <remarks>This is possible because indices are not assumed to be contiguous, we may add as many columns of any type as required,
        /// regardless of existing ones.
        /// Note that you must call this in pair with <see cref="GetNewColumnStructure"/>.
        /// </remarks>
        private void AddTermColumns(Dictionary<string, int> extraTermColCounts, int lastExistingColIndex)
        {
            if (extraTermColCounts == null)
                return;

            foreach (var kvp in extraTermColCounts)
            {
                if (kvp.Value > 0)
                {
                    var langCol = default(FlatTbLanguageColumnSet);
                    if (_languages.TryGetValue(kvp.Key, out langCol))
                    {
                        // For each count of extra columns of this language, add a column set to the language column set.
                        foreach (var _ in Enumerable.Range(1, kvp.Value))
                        {
                            var trmSet = new FlatTbTermColumnSet();

                            // The new column is named after the language code.
                            trmSet.AddTermColumn(FlatTbTermFieldType.Text, lastExistingColIndex + 1, langCol.Language.Code);

                            langCol.TermColumnSets.Add(trmSet);

                            // For the next loop.
                            lastExistingColIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This fills a two-dimensional array such that the first index is the language lookup index(consult <see cref="_languageIndexCache"/> for this, and it's 
        /// a simple lookup, language code to a zero-based index). The second index is a zero-based entry term index within the language.
        /// Each item is an Excel column index, that will be assigned to that term during data export.
        /// </summary>
        private int[][] GetLanguageTermIndexToCellDataLookupDictionary()
        {
            // The array is sized by language count and indexed by cache position. A language
            // missing from the cache leaves a null slot, which AddEntryData skips.
            var ret = new int[_languages.Count][];
            foreach(var kvp in _languages)
            {
                var ind = default(int);
                if(_languageIndexCache.TryGetValue(kvp.Key, out ind))
                {
                    // The primary term field is always first in list.
                    var termColumnSets = kvp.Value.TermColumnSets;
                    var termSetIndexToColMap = new int[termColumnSets.Count];
                    for (int i = 0; i < termColumnSets.Count; i++)
                    {
                        var trmSet = termColumnSets[i];
                        if (trmSet.TermColumns.Count > 0)
                            termSetIndexToColMap[i] = trmSet.TermColumns[0].Index;
                        else
                            termSetIndexToColMap[i] = -1;
                    }

                    // Map language index to its lookup table.
                    ret[ind] = termSetIndexToColMap;
                }
            }

            return ret;
        }

        private void CheckFileExists(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FreeFormatExcelFlatTbException($"File '{filePath}' does not exist.", FreeFormatExcelFlatTbErrorCode.FileDoesNotExist);
        }

        /// <summary>
        /// Ascertains the full column count required by the entry table and number of extra columns needed to export the object
        /// to Excel.
        /// </summary>
        /// <param name="extraTermColCounts">Additional Term column counts per language that will be missing on export.</param>
        /// <param name="totalColumnCount">Total number of columns after export. This includes entry level columns, existing term columns and extra term columns.</param>
        /// <param name="extraTermColCount">The sum of extra columns that will be added per language as to fit all entry data.</param>
        /// <exception cref="InvalidOperationException">Language index cache is not initialized.</exception>
        private void GetNewColumnStructure(out Dictionary<string, int> extraTermColCounts, out int totalColumnCount, out int extraTermColCount)
        {
            if (_languageIndexCache == null || _languageIndexCache.Count == 0)
                throw new InvalidOperationException("Language index cache is not initialized.");

            // The total starts from the number of entry columns. Only term sets that have a column
            // add to it.
            totalColumnCount = _entryCols.Count;
            extraTermColCount = 0;

            var termColumnCounts = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            
            var colCounts = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

            // This gets us the number of columns and zeroed maximum entry count of each <see cref="FlatTbLanguageColumnSet"/>.
            var langKeys = new string[_languages.Count];
            var i = 0;
            foreach (var kvp in _languages)
            {
                var cols = 0;

                foreach (var t in kvp.Value.TermColumnSets)
                    if (t.TermColumns.Count > 0)
                        cols++;

                termColumnCounts.Add(kvp.Key, cols);
                colCounts.Add(kvp.Key, 0);
                totalColumnCount += cols;

                // langKeys records the enumeration order of _languages, so that entry language
                // level i2 matches language key i2.
                langKeys[i] = kvp.Key;
                ++i;
            }

            var langCountInSet = _languageIndexCache.Count;

            for (var i1 = 0; i1 < _entries.Count; i1++)
            {
                var entry = _entries[i1];

                for (var i2 = 0; i2 < langCountInSet; i2++)
                {
                    var languageLevel = entry.GetLanguageLevel(i2);
                    if (languageLevel != null)
                    {
                        var maxTermCount = default(int);
                        if (colCounts.TryGetValue(langKeys[i2], out maxTermCount))
                        {
                            var termCnt = languageLevel.TermAlternatives.Count;
                            // colCounts keeps, per language, the largest number of alternatives
                            // found in any entry.
                            if (maxTermCount < termCnt)
                                colCounts[langKeys[i2]] = termCnt;
                        }
                    }
                }
            }

            // Count the additional columns.
            extraTermColCounts = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var kv in termColumnCounts)
            {
                var maxTermCount = default(int);
                var extraColCount = 0;
                if (colCounts.TryGetValue(kv.Key, out maxTermCount))
                    if (maxTermCount > kv.Value)
                        // We have more terms in the entry than in the current term set.
                        extraColCount = maxTermCount - kv.Value;

                extraTermColCounts.Add(kv.Key, extraColCount);
                totalColumnCount += extraColCount;
                extraTermColCount += extraColCount;
            }
        }

        /// <summary>
        /// Creates a mapping which is a subset of <see cref="_columnLanguageMappings"/>, where the column indices map directly to a language code.
        /// </summary>
        /// <returns>A <see cref="Dictionary{TKey, TValue}"/> where the key is the column index as it will be read in <see cref="Read(string)"/> and value is the language code.</returns>
        private Dictionary<int, string> CreateColumnIndexToColumnLanguageDictionary()
        {
            var ret = new Dictionary<int, string>();
            foreach (var mapping in _columnLanguageMappings)
            {
                // Mappings with no language code are ignored. When a column is mapped twice, the
                // first mapping wins.
                if (!string.IsNullOrEmpty(mapping.LanguageCode) && !ret.ContainsKey(mapping.ColumnIndex))
                    ret.Add(mapping.ColumnIndex, mapping.LanguageCode);
            }

            return ret;
        }

        /// <summary>
        /// Ensures that all columns that were mapped to a language are present in the loaded sheet.
        /// </summary>
        /// <param name="data">The <see cref="Office.Excel.ExcelData"/> that was loaded from the work book.</param>
        private bool IsValidColumnLanguageMappings(Office.Excel.ExcelData data)
        {
            if (data.Columns.Count == 0 || data.Rows.Count == 0)
                return false;

            if (_columnLanguageMappings.Count == 0)
                return false;

            foreach (var mapping in _columnLanguageMappings)
            {
                var matchFound = false;
                // Mappings are matched against the sheet column index, not ArrayIndex. A mapping
                // to a column outside the loaded range fails the whole load.
                for (var c = 0; c < data.Columns.Count; c++)
                {
                    if (data.Columns[c].Index == mapping.ColumnIndex)
                    {
                        matchFound = true;
                        break;
                    }
                }

                if (!matchFound)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Simple check for a bunch of formal validation criteria.
        /// </summary>
        /// <param name="data">The spreadheet data loaded from the file.</param>
        /// <param name="raiseExceptions"><see cref="FreeFormatExcelFlatTbException"/>s are raised in case of a failed criteria 
        /// rather than the evaluation response being just false.</param>
        private bool IsValidBasicStructure(Office.Excel.ExcelData data, bool raiseExceptions = false)
        {
            if (data == null)
                return false;

            if (data.LoadedWorksheetIndex != 0)
            {
                if (raiseExceptions)
                    throw new FreeFormatExcelFlatTbException("The glossary must be in the first sheet.", FreeFormatExcelFlatTbErrorCode.InvalidFirstWorksheet);
                return false;
            }

            if (data.Columns.Count < 2)
            {
                if (raiseExceptions)
                    throw new FreeFormatExcelFlatTbException("The glossary must have at least two columns.", FreeFormatExcelFlatTbErrorCode.TooFewColumns);
                return false;
            }

            // At least two rows are required, so a header row always has at least one data row
            // under it.
            if (data.Rows.Count < 2)
            {
                if (raiseExceptions)
                    throw new FreeFormatExcelFlatTbException("The glossary must have at least two rows.", FreeFormatExcelFlatTbErrorCode.TooFewRows);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Creates, from <see cref="_languages"/> a key dictionary that contains the language code and its index. All indexing
        /// into entry level language sets will use this dictionary to access language levels.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, int> CreateLanguageIndex()
        {
            if (_languages == null)
                throw new InvalidOperationException();

            // The cache reuses the case-insensitive comparer of _languages, so lookups by code
            // behave the same way in both.
            var ret = new Dictionary<string, int>(_languages.Comparer);

            if (_languages.Count > 0)
            {
                var ind = 0;
                foreach (var lngKvp in _languages)
                {
                    ret.Add(lngKvp.Key, ind);
                    ++ind;
                }
            }

            return ret;
        }

        #endregion

    }
}
