/*
 * Reads a flat Excel glossary whose first worksheet holds one header row and one concept per
 * following row, and writes such a glossary back. Read checks the sheet, then ProcessHeaderRow
 * maps header cells to concept-level columns and to term column sets for each language, and
 * ProcessEntryRow uses that map to build one entry per row. The header map, the language index
 * cache and the set of original optional columns are shared state, so Write works only after a
 * successful Read. Write sizes the output from the entry data, or from the original header, then
 * writes a header row and one row per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeNia.Office.Excel;
using System.IO;
using JaldeNia.Languages;
using ExcelLib = JaldeNia.Office.Excel;
using CAT = JaldeNia.CAT;


namespace JaldeNia.CAT.Memsource
{
    /// <summary>
    /// Represents a Memsource flat Excel glossary.
    /// </summary>
    public class MemsourceExcelFlatTb
    {
        // Field names:
        // Concept: cid (id), concept_domain (domain), concept_subdomain (subject), concept_url (url), concept_definition, concept_note
        // Term: tid (id), status, created_by, created_at, modified_by, modified_at, note, usage, pos, gender, number, short_translation, term_type
        const string FieldCid = "cid";
        /// <summary>
        /// Header texts are trimmed and lowercased with ToLowerInvariant before they are compared
        /// with these names, so a header of "TID" or " Status " still matches. The output header
        /// uses the same constants, except that CID, TID and POS are written in upper case, which
        /// reads back the same way.
        /// </summary>
        const string FieldTid = "tid";
        const string FieldStatus = "status";
        const string FieldForbidden = "forbidden";
        const string FieldPreferred = "preferred";
        const string FieldCase = "case";
        const string FieldExact = "exact";
        const string FieldNote = "note";
        const string FieldUsage = "usage";
        const string FieldCreatedBy = "created_by";
        const string FieldCreatedAt = "created_at";
        const string FieldModifiedBy = "modified_by";
        const string FieldModifiedAt = "modified_at";
        const string FieldConceptDomain = "concept_domain";
        const string FieldConceptSubdomain = "concept_subdomain";
        const string FieldConceptUrl = "concept_url";
        const string FieldConceptDefinition = "concept_definition";
        const string FieldConceptNote = "concept_note";
        const string FieldPartOfSpeech = "pos";
        const string FieldGender = "gender";
        const string FieldNumber = "number";
        const string FieldShortTranslation = "short_translation";
        const string FieldTermType = "term_type";

        /// <summary>
        /// Positions inside the innermost bool array built by GetColumnStructure, one flag per
        /// optional term column. ExtraTermColCount sizes that array, so a new optional term column
        /// needs an index below the count, a count raised by one, and matching branches in
        /// AddHeader, AddEntryData and GetColumnStructure.
        /// </summary>
        const int ExtraTermColArrayIndexTid = 0;
        const int ExtraTermColArrayIndexStatus = 1;
        const int ExtraTermColArrayIndexCreatedBy = 2;
        const int ExtraTermColArrayIndexCreationDate = 3;
        const int ExtraTermColArrayIndexModifiedBy = 4;
        const int ExtraTermColArrayIndexModificationDate = 5;
        const int ExtraTermColArrayIndexNote = 6;
        const int ExtraTermColArrayIndexUsage = 7;
        const int ExtraTermColArrayIndexPartOfSpeech = 8;
        const int ExtraTermColArrayIndexGender = 9;
        const int ExtraTermColArrayIndexNumber = 10;
        const int ExtraTermColArrayIndexShortTranslation = 11;
        const int ExtraTermColArrayIndexTermType = 12;
        const int ExtraTermColCount = 13;

        /// <summary>
        /// Positions inside the concept-level bool array from GetColumnStructure;
        /// ExtraConceptColCount sizes it, and CountWritableColumns_Basic loops over exactly these
        /// five slots.
        /// </summary>
        const int ExtraConceptColArrayIndexDomain = 0;
        const int ExtraConceptColArrayIndexSubdomain = 1;
        const int ExtraConceptColArrayIndexUrl = 2;
        const int ExtraConceptColArrayIndexDefinition = 3;
        const int ExtraConceptColArrayIndexNote = 4;
        const int ExtraConceptColCount = 5;


        /// <summary>
        /// Maps each language key of _languages to its position in that dictionary's enumeration,
        /// and entries store their language levels by this position. It is null until the first
        /// ProcessHeaderRow, and Write refuses to run while it is null or empty.
        /// </summary>
        private Dictionary<string, int> _languageIndexCache = null;  // Language name => index in _languages
        /// <summary>
        /// Concept-level columns from the header: CID, the concept_* fields, unknown headers and
        /// any TID that is not followed directly by a language column. Each one records the source
        /// column index that is used when rows are read.
        /// </summary>
        private List<CAT.FlatTermbases.FlatTbEntryColumn> _entryCols = new List<CAT.FlatTermbases.FlatTbEntryColumn>();
        /// <summary>
        /// Language code to the column sets of that language. A code repeated in the header adds
        /// another term column set under the same key, one set per term alternative. Keys are the
        /// codes returned by the language provider, compared case-insensitively.
        /// </summary>
        private Dictionary<string, CAT.FlatTermbases.FlatTbLanguageColumnSet> _languages = new Dictionary<string, CAT.FlatTermbases.FlatTbLanguageColumnSet>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entries in row order; ProcessEntryRow fills the list and Write emits it in the same
        /// order.
        /// </summary>
        private List<CAT.FlatTermbases.FlatTbEntry> _entries = new List<CAT.FlatTermbases.FlatTbEntry>();
        /// <summary>
        /// Path of the last file read to completion. It is set only at the end of Read, so an empty
        /// value means no complete read and turns off original-columns-only writing.
        /// </summary>
        private string _origLocation = string.Empty;

        /// <summary>
        /// Returns true if TID/CID columns exist in the original worksheet and therefore this worksheet can be overriden.
        /// </summary>
        private bool _hasCidTid = false;
        /// <summary>
        /// Worksheet name reported by ExcelData on the last read; Write passes it when saving into
        /// an existing workbook.
        /// </summary>
        private string _loadedWorksheetName = string.Empty;
        /// <summary>
        /// When true, and both a worksheet name and a source path are known, Write emits every
        /// optional column seen in the original header instead of only the columns that hold data.
        /// </summary>
        public bool ForceWriteOriginalColumns { get; set; }


        /// <summary>
        /// Returns the name of the XLS worksheet loaded from the last glossary, empty string if this information is currently no available.
        /// </summary>
        public string LoadedWorksheetName
        {
            get { return _loadedWorksheetName;  }
            // Assigning an empty string here also turns off original-columns-only writing, because
            // SaveOriginalColumnsOnly tests this value.
            set { _loadedWorksheetName = value; }
        }

        /// <summary>
        /// Returns true if TID/CID columns exist in the original worksheet and therefore this worksheet can be overriden.
        /// </summary>
        public bool HasCidTidColumns
        {
            get { return _hasCidTid; }
        }

        /// <summary>
        /// Returns component which can be used to get information about system (Basic) languages.
        /// </summary>
        public MemsourceBasicLanguageInfoProvider LanguageInfoProvider
        {
            // Created once by the constructor. It resolves header cells to language codes on read,
            // and codes back to language info on write.
            get { return _langInfoProvider; }
        }


        /// <summary>
        /// Builds a new dictionary from the current _languages on every access, so callers get a
        /// copy, and changing it does not touch the cached index that Write uses.
        /// </summary>
        public Dictionary<string, int> LanguageLevelIndex
        {
            get { return CreateLanguageIndex(); }
        }

        /// <summary>
        /// Returns the live list, so entries that callers add or remove are what Write emits. Each
        /// entry must lay out its language levels by the index that LanguageLevelIndex reports.
        /// </summary>
        public List<CAT.FlatTermbases.FlatTbEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// Only the language provider is set up here; the header map, language cache and entries
        /// stay empty until Read runs.
        /// </summary>
        public MemsourceExcelFlatTb()
        {
            _langInfoProvider = new MemsourceBasicLanguageInfoProvider();
        }

        /// <summary>
        /// One bit per optional column kind that ProcessHeaderRow found in the loaded header. The
        /// Exact column has no bit because it is written for every term in both modes.
        /// </summary>
        [Flags()]
        private enum OptionalOriginalColumn
        {
            None = 0,
            ConceptId = 1,
            TermId = 2,
            Status = 4,
            Forbidden = 8,
            Case = 16,
            Note = 32,
            Usage = 64,
            CreatedBy = 128,
            CreatedAt = 256,
            ModifiedBy = 512,
            ModifiedAt = 1024,
            Preferred = 2048,
            ConceptDomain = 4096,
            ConceptSubdomain = 8192,
            ConceptUrl = 16384,
            ConceptDefinition = 32768,
            ConceptNote = 65536,
            POS = 131072,
            Gender = 262144,
            Number = 524288,
            ShortTranslation = 1048576,
            TermType = 2097152,
        }

        /// <summary>
        /// Union of the optional columns seen in the last loaded header, reset to None at the start
        /// of Read. In original-columns-only mode it decides every optional header and every
        /// optional cell.
        /// </summary>
        private OptionalOriginalColumn _originalColumns = OptionalOriginalColumn.None;

        /// <summary>
        /// True only when the caller forced original columns and the last Read completed, because
        /// _origLocation and the worksheet name are empty otherwise. Write then bases the layout on
        /// _originalColumns instead of scanning the entries for data.
        /// </summary>
        private bool SaveOriginalColumnsOnly()
        {
            return (ForceWriteOriginalColumns && !string.IsNullOrEmpty(LoadedWorksheetName) && !string.IsNullOrEmpty(_origLocation));
        }


        private MemsourceBasicLanguageInfoProvider _langInfoProvider;

        /// <summary>
        /// Loads Memsource flat Excel glossary from the specified file.
        /// </summary>
        /// <param name="filePath">Filename.</param>
        /// <returns>Returns true if file is read correctly otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="filePath"/> is null or empty string.</exception>
        /// <exception cref="InvalidOperationException">Raised if <see cref="LanguageInfoProvider"/> property is null.</exception>
        /// <exception cref="MemsourceExcelFlatTbException">Raised if the file is not formatted correctly.</exception>
        public bool Read(string filePath)
        {
            // Check parameters
            if (filePath == null) throw new ArgumentNullException("filePath");
            if (filePath == string.Empty) throw new ArgumentNullException("filePath");

            // With raiseErrors set, a missing file throws MemsourceExcelFlatTbException instead of
            // returning false, so this early return is not the path taken for a missing file.
            if (!CheckFileExists(filePath, true)) return false;

            // State is reset before the file is parsed. A read that fails before ProcessHeaderRow
            // leaves no entries, no original-column flags and no source path, while the header map
            // and language cache keep their previous values until ProcessHeaderRow replaces them.
            _origLocation = string.Empty;

            _entries.Clear();
            _originalColumns = OptionalOriginalColumn.None;

            // Read file
            ExcelData data = new ExcelData();
            // A false result from ExcelData means the workbook could not be loaded, and Read then
            // reports false without raising.
            if (!data.CreateFromFile(filePath, string.Empty, -1))
            {
                return false;
            }

            // Check structure
            if (!IsValidBasicStructure(data, _langInfoProvider, true))
            {
                return false;
            }


            // Stored only after the structure check passes, and IsValidBasicStructure has already
            // required that the loaded sheet is the first one.
            _loadedWorksheetName = data.LoadedWorksheetName;

            // Check header
            ProcessHeaderRow(data.Rows[0]);

            // Process entries
            for (int i = 1; i < data.Rows.Count; i++)
            {
                // Every row after the header becomes one entry, including rows whose cells are all
                // empty. The header map must be built first, because ProcessEntryRow reads cells
                // by the indexes it stores.
                ProcessEntryRow(data.Rows[i]);
            }

            // Setting the path last marks the read as complete, which SaveOriginalColumnsOnly
            // requires.
            _origLocation = filePath;
            return true;

        }

        /// <summary>
        /// Writes current Memsource flat Excel glossary to the specified file.
        /// </summary>
        /// <param name="filePath">Filename.</param>
        /// <param name="useExistingWorkbook">Indicates if the termbase is written to an existing original workbook keeping all original worksheets unchanged.</param>
        /// <returns>Returns true if file is saved correctly otherwise false.</returns>
        /// <exception cref="InvalidOperationException">Raised if language cache is not initialized.</exception>
        public bool Write(string filePath, bool useExistingWorkbook = false)
        {
            // The cache is filled only by ProcessHeaderRow, so Write needs a successful Read
            // beforehand; on a new instance this throws.
            if (_languageIndexCache == null || _languageIndexCache.Count == 0) throw new InvalidOperationException("Language index cache is not initialized.");
            if (_langInfoProvider == null) throw new InvalidOperationException("Language information provider is not specified.");

            // Decides the whole layout. In original mode the optional columns come from the loaded
            // header flags; otherwise they come from which optional fields hold data in any entry.
            bool writeOriginalColumnsOnly = SaveOriginalColumnsOnly();
            // Returns flags per language and per alternative for the optional term columns. In
            // original mode the arrays are sized but left false, because the header flags are used
            // instead.
            GetColumnStructure(out bool[][][] extraTermColIncluded, out bool conceptIdIncluded, out bool[] extraConceptColIncluded, writeOriginalColumnsOnly);
            int colCount;

            // The count must equal the number of cells that AddHeader and AddEntryData write per
            // row, because both fill a fixed-size array of colCount cells. The two counters mirror
            // the two branch rules used there.
            if (writeOriginalColumnsOnly)
            {
                colCount = CountWritableColumns_WriteOriginalOnly(extraTermColIncluded);
            }
            else
            {
                colCount = CountWritableColumns_Basic(extraConceptColIncluded, extraTermColIncluded, conceptIdIncluded);
            }

            ExcelData data = new ExcelData();
            if (extraTermColIncluded == null) throw new InvalidOperationException("Extra columns information is not initialized.");
            if (colCount <= 0) throw new InvalidOperationException("Number of columns may not be less than or equal to 0.");
            if (_languageIndexCache == null || _languageIndexCache.Count == 0) throw new InvalidOperationException("Language index cache is not initialized.");

            // Add header
            AddHeader(data, extraTermColIncluded, extraConceptColIncluded, conceptIdIncluded, colCount, writeOriginalColumnsOnly);

            // Add entries
            int idx = 0;
            // idx starts at 1 for the first entry, and AddEntryData writes it to row idx + 1, so
            // entries fill rows 2 onward beneath the header in row 1.
            foreach (CAT.FlatTermbases.FlatTbEntry entry in _entries)
            {
                idx++;

                AddEntryData(data, entry, idx, extraTermColIncluded, extraConceptColIncluded, conceptIdIncluded, colCount, writeOriginalColumnsOnly);
            }

            // Marks the header row for bold formatting when the file is saved.
            data.FormatFirstRowBold = true;
            
            // When writing into an existing workbook, the sheet name from the last Read is passed
            // to SaveToFile; otherwise no sheet name is given.
            if (useExistingWorkbook)
            {
                return data.SaveToFile(filePath, _loadedWorksheetName, true);
            }
            return data.SaveToFile(filePath, String.Empty, false);

        }

        /// <summary>
        /// Verifies valid basic structure of the file using <see cref="IsValidBasicStructure"/> returning true if the structure is basically valid otherwise false.
        /// </summary>
        /// <param name="filePath">Filename.</param>
        /// <returns>Returns true if the basic structure is valid otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="filePath"/> is null or empty string.</exception>
        public static bool VerifyFile(string filePath)
        {
            // Check parameters
            if (filePath == null) throw new ArgumentNullException("filePath");
            if (filePath == string.Empty) throw new ArgumentNullException("filePath");

            // CheckFileExists and IsValidBasicStructure are called with raising enabled, so a
            // missing file or a malformed layout throws rather than returning false. False comes
            // back only when ExcelData cannot load the workbook.
            if (CheckFileExists(filePath, true))
            {
                // Read file
                ExcelData data = new ExcelData();
                if (data.CreateFromFile(filePath, string.Empty, 10))
                {
                    // A fresh provider is created because this method is static and cannot reach
                    // the instance provider.
                    MemsourceBasicLanguageInfoProvider langInfoProvider = new MemsourceBasicLanguageInfoProvider();
                    if (IsValidBasicStructure(data, langInfoProvider, true))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns list of unique language codes from the header of the specified file.
        /// </summary>
        /// <param name="filePath">Filename.</param>
        /// <returns>Returns list of language codes, empty list if the file could not be read.</returns>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="filePath"/> is null or empty string.</exception>
        public static List<string> GetFileLanguageCodes(string filePath)
        {
            // Check parameters
            if (filePath == null) throw new ArgumentNullException("filePath");
            if (filePath == string.Empty) throw new ArgumentNullException("filePath");

            // Loads and validates the same way as VerifyFile, so an unreadable workbook gives an
            // empty list, while a missing file or a bad layout throws.
            if (CheckFileExists(filePath, true))
            {
                // Read file
                ExcelData data = new ExcelData();
                if (data.CreateFromFile(filePath, string.Empty, 10))
                {
                    MemsourceBasicLanguageInfoProvider langInfoProvider = new MemsourceBasicLanguageInfoProvider();
                    if (IsValidBasicStructure(data, langInfoProvider, true))
                        return GetUniqueLanguageCodes(data, langInfoProvider);
                }
            }

            return new List<string>();
        }


        /// <summary>
        /// Checks if the termbase exists in <param name="filePath"/> disk location.
        /// </summary>
        private static bool CheckFileExists(string filePath, bool raiseErrors = false)
        {
            // Every caller in this class passes raiseErrors as true, so here a missing file always
            // ends in an exception.
            if (!File.Exists(filePath))
            {
                if (raiseErrors) throw new MemsourceExcelFlatTbException(string.Format("File '{0}' does not exist.", filePath), MemsourceExcelFlatTbErrorCode.FileDoesNotExist);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the data structure is valid from the structure requirements point of view.
        /// </summary>
        /// <param name="data">Data for validation.</param>
        /// <param name="langInfoProvider">Language information provider used to validate language codes. Can't be null here.</param>
        /// <param name="raiseExceptions">Indicates if exceptions with specific description might be raised in case of error.</param>
        private static bool IsValidBasicStructure(ExcelData data, MemsourceBasicLanguageInfoProvider langInfoProvider, bool raiseExceptions = false)
        {
            // A null data object returns false even when raiseExceptions is set.
            if (data == null) return false;


            // The checks run in order and stop at the first failure: worksheet present,
            // first-sheet position, at least two columns, at least two rows. A sheet with only a
            // header therefore fails as having too few rows.
            if (data.LoadedWorksheetIndex == -1)
            {
                // No worksheet was opened
                if (raiseExceptions)
                {
                    throw new MemsourceExcelFlatTbException("The glossary must contain at least one worksheet.", MemsourceExcelFlatTbErrorCode.NoWorksheets);
                }
                else
                {
                    return false;
                }
            }
            else if (data.LoadedWorksheetIndex != 0)
            {
                // The glossary is not in the first worksheet
                if (raiseExceptions)
                {
                    throw new MemsourceExcelFlatTbException("The glossary must be in the first sheet.", MemsourceExcelFlatTbErrorCode.InvalidFirstWorksheet);
                }
                else
                {
                    return false;
                }
            }
            else if (data.Columns.Count < 2)
            {
                if (raiseExceptions)
                {
                    throw new MemsourceExcelFlatTbException("The glossary must have at least two columns.", MemsourceExcelFlatTbErrorCode.TooFewColumns);
                }
                else
                {
                    return false;
                }
            }
            else if (data.Rows.Count < 2)
            {
                if (raiseExceptions)
                {
                    throw new MemsourceExcelFlatTbException("The glossary must have at least two rows.", MemsourceExcelFlatTbErrorCode.TooFewRows);
                }
                else
                {
                    return false;
                }
            }

            // Simple checks for header row
            ExcelRow headerRow = data.Rows[0];
            // This pass repeats the column grouping of ProcessHeaderRow on local variables, so a
            // file can be checked without touching instance state. It keeps only the language and
            // Exact bookkeeping, not the full column map.
            Dictionary<string, CAT.FlatTermbases.FlatTbLanguageColumnSet> languages = new Dictionary<string, CAT.FlatTermbases.FlatTbLanguageColumnSet>(StringComparer.OrdinalIgnoreCase);
            CAT.FlatTermbases.FlatTbLanguageColumnSet currentLanguage = null;
            CAT.FlatTermbases.FlatTbTermColumnSet currentTermColumnSet = null;
            // Header text of a TID column still waiting for a language column. Any non-language
            // column clears it, so a TID binds to a term only when the language column comes
            // directly after it.
            string termId = null;
            int termIdColIndex = 0;
            // Keys are the code plus the 1-based number of the term set, such as "en_2" for the
            // second English term. A key is added as false when a term gets a bound TID, and it
            // flips to true when an Exact column follows while that term is current.
            Dictionary<string, bool> termsWithExactCol = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < headerRow.CellValues.Length; i++)
            {
                // Cells are trimmed before matching. The switch compares the lowercased text,
                // while the language lookup uses the trimmed text as it stands.
                string cellText = headerRow.CellValueString(i).Trim();
                Languages.IBasicLanguageInfo langInfo = null;

                // Some well-known columns
                switch (cellText.ToLowerInvariant())
                {
                    // Metadata headers are accepted anywhere in this pass. They only drop a
                    // pending TID, which is why a TID followed by one of them is not bound to a
                    // term.
                    case FieldPartOfSpeech:
                    case FieldStatus:
                    case FieldGender:
                    case FieldForbidden:
                    case FieldPreferred:
                    case FieldNumber:
                    case FieldTermType:
                    case FieldCase:
                    case FieldNote:
                    case FieldUsage:
                    case FieldCreatedBy:
                    case FieldCreatedAt:
                    case FieldModifiedBy:
                    case FieldShortTranslation:
                    case FieldModifiedAt:
                        termId = null;
                        break;

                    // Records the TID header and its position; a second TID before any language
                    // column replaces the first.
                    case FieldTid:
                        termId = cellText;
                        termIdColIndex = i;
                        break;

                    // An Exact column before any language column is ignored in this pass, although
                    // ProcessHeaderRow throws for it later.
                    case FieldExact:
                        termId = null;
                        if (currentLanguage == null) break;
                        // TermColumnSets.Count is the number of the set last added for this
                        // language, so the key equals the one registered when that term was bound
                        // to its TID. Example: the header TID, en, exact gives the key "en_1" at
                        // the language column and again at exact.
                        string colKey = currentLanguage.Language.Code + "_" + currentLanguage.TermColumnSets.Count;
                        if (termsWithExactCol.ContainsKey(key: colKey))
                        {
                            termsWithExactCol[colKey] = true;
                        }
                        break;

                    default:
                        // Language
                        langInfo = langInfoProvider.FindSingle(cellText, false, Languages.ttBasicLanguageSearchFields.Code);
                        // Any other header is tried as a language code, and FindSingle is asked to
                        // search codes only.
                        if (langInfo != null)
                        {
                            // Try to find language column in the dictionary of already known languages based on the code
                            if (!languages.TryGetValue(langInfo.Code, out currentLanguage))
                            {
                                // The first sighting of a code creates its column set; later
                                // sightings reuse it, so every alternative of a language lands
                                // under one key.
                                currentLanguage = new CAT.FlatTermbases.FlatTbLanguageColumnSet();
                                currentLanguage.Language = new CAT.FlatTermbases.FlatTbLanguage() { Code = langInfo.Code, Name = langInfo.Name };
                                languages.Add(langInfo.Code, currentLanguage);
                            }

                            // New term added for the currently active language stored in currentLanguage
                            currentTermColumnSet = new CAT.FlatTermbases.FlatTbTermColumnSet();
                            // The language column itself carries the term text for this
                            // alternative.
                            currentTermColumnSet.AddTermColumn(CAT.FlatTermbases.FlatTbTermFieldType.Text, i, cellText);

                            // If term id exists then an "exact" column must follow for this term
                            if (termId != null)
                            {
                                // The Id column points back to the TID column's index. The key
                                // uses Count + 1 because the set is added to the language only
                                // after this block.
                                currentTermColumnSet.AddTermColumn(CAT.FlatTermbases.FlatTbTermFieldType.Id, termIdColIndex, termId);
                                termId = null;
                                string termColKey = currentLanguage.Language.Code + "_" + (currentLanguage.TermColumnSets.Count + 1);
                                termsWithExactCol[termColKey] = false;
                            }

                            currentLanguage.TermColumnSets.Add(currentTermColumnSet);

                        }
                        else
                        {
                            // An unrecognized header ends any pending TID, just as
                            // ProcessHeaderRow turns such a TID into a concept-level column.
                            termId = null;
                        }
                        break;
                }
            }

            // This check and the Exact check below throw whatever raiseExceptions says. Distinct
            // codes are counted, so a header with en and then en again still has one language and
            // fails.
            if (languages.Count <= 1)
            {
                throw new MemsourceExcelFlatTbException("The termbase must contain at least two languages. Check that the file has valid structure in accordance with Phrase TMS requirements.", MemsourceExcelFlatTbErrorCode.TooFewLanguages);
            }

            // All returns true on an empty dictionary, so a file without any bound TID always
            // passes this check.
            if (!termsWithExactCol.All(kvp => kvp.Value == true))
            {
                throw new MemsourceExcelFlatTbException("The file must contain an Exact column for each term which has TID column.", MemsourceExcelFlatTbErrorCode.ExactColumnMissing);
            }

            return true;
        }


        /// <summary>
        /// Collects language codes from the header row only; data rows are not read.
        /// </summary>
        private static List<string> GetUniqueLanguageCodes(ExcelData data, MemsourceBasicLanguageInfoProvider langInfoProvider)
        {
            if (data.Rows.Count > 0)
            {
                HashSet<string> languageCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                ExcelRow headerRow = data.Rows[0];
                for (int i = 0; i < headerRow.CellValues.Length; i++)
                {
                    // Only string-typed header cells are considered; a cell of any other type is
                    // skipped without a lookup.
                    if (headerRow.CellValueType(i) == Office.Excel.ExcelValueType.String)
                    {
                        // Language
                        string cellText = headerRow.CellValueString(i).Trim();
                        if (cellText != string.Empty)
                        {
                            Languages.IBasicLanguageInfo langInfo = langInfoProvider.FindSingle(cellText, false, Languages.ttBasicLanguageSearchFields.Code);
                            if (langInfo != null)
                            {
                                // It is a language code
                                if (!languageCodes.Contains(cellText))
                                {
                                    languageCodes.Add(cellText);
                                }
                            }
                        }
                    }
                }
                // Converts the set to a list; no ordering is applied.
                return languageCodes.ToList();
            }

            return new List<string>();
        }


        /// <summary>
        /// Fills a colCount-long array with header names, in the same order and under the same
        /// conditions that AddEntryData uses for the cells, then adds it as row 1. Any change to a
        /// condition here must be repeated there and in both column counters.
        /// </summary>
        private void AddHeader(ExcelData data, bool[][][] includedExtraTermColumns, bool[] includedExtraConceptColumns, bool includeConceptIdColumn, int colCount, bool writeOriginalColumnsOnly)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (includedExtraTermColumns == null) throw new ArgumentNullException("includedExtraTermColumns");
            if (colCount <= 0) throw new ArgumentNullException("colCount");

            // Prepare table
            foreach (int i in Enumerable.Range(1, colCount))
            {
                // Registers colCount columns with ExcelData before any row is added.
                data.AddColumn(i, i - 1);
            }

            // Header fields
            int colIndex = 0;
            // colIndex walks this fixed array, so each condition below must agree with the
            // counters. Example, basic mode with a CID, two languages with one term each and no
            // other optional data: 1 + 2 × 5 = 11 cells.
            object[] cellValues = new object[colCount];

            // Concept columns (not affected by number of languages)
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptId) == OptionalOriginalColumn.ConceptId) || (!writeOriginalColumnsOnly && includeConceptIdColumn)) cellValues[colIndex++] = "CID";
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptDomain) == OptionalOriginalColumn.ConceptDomain) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexDomain])) cellValues[colIndex++] = FieldConceptDomain;
            if (writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptSubdomain) == OptionalOriginalColumn.ConceptSubdomain || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexSubdomain])) cellValues[colIndex++] = FieldConceptSubdomain;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptUrl) == OptionalOriginalColumn.ConceptUrl) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexUrl])) cellValues[colIndex++] = FieldConceptUrl;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptDefinition) == OptionalOriginalColumn.ConceptDefinition) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexDefinition])) cellValues[colIndex++] = FieldConceptDefinition;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptNote) == OptionalOriginalColumn.ConceptNote) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexNote])) cellValues[colIndex++] = FieldConceptNote;

            // Languages are walked in dictionary order, and their level index comes from the
            // cache, which was built from the same enumeration. The header groups therefore follow
            // the index order that AddEntryData walks.
            foreach (KeyValuePair<string, CAT.FlatTermbases.FlatTbLanguageColumnSet> langKvp in _languages)
            {
                // GetInfo must recognize every stored code; otherwise the write stops with an
                // IncorrectLanguageCode exception that names the code.
                Languages.IBasicLanguageInfo langInfo = _langInfoProvider.GetInfo(langKvp.Key);
                if (langInfo == null) throw new MemsourceExcelFlatTbException(string.Format(TME.Properties.Resources.MemsourceError_IncorrectLanguageCode, langKvp.Key), MemsourceExcelFlatTbErrorCode.IncorrectLanguageCode);

                int langLevelIdx = 0;
                // A code that is missing from the cache writes no columns for that language.
                if (_languageIndexCache.TryGetValue(langKvp.Key, out langLevelIdx))
                {
                    // One group of columns per term alternative; the count is the largest number
                    // of alternatives this language has in any entry.
                    for (int idx = 0; idx < includedExtraTermColumns[langLevelIdx].Length; idx++)
                    {
                        // The TID header comes before the language column, the order
                        // ProcessHeaderRow needs to bind it to this term when the file is read
                        // again.
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.TermId) == OptionalOriginalColumn.TermId) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexTid]))
                        {
                            cellValues[colIndex++] = "TID";
                        }
                        // The language column header is the provider's code, which
                        // ProcessHeaderRow recognizes as a language on reload.
                        cellValues[colIndex++] = langInfo.Code;
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Status) == OptionalOriginalColumn.Status) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexStatus]))
                        {
                            cellValues[colIndex++] = FieldStatus;
                        }
                        // Forbidden, Preferred and Case are written for every term in basic mode,
                        // even when all values are false. They are three of the five fixed columns
                        // counted by CountWritableColumns_Basic.
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Forbidden) == OptionalOriginalColumn.Forbidden) || (!writeOriginalColumnsOnly))
                        {
                            cellValues[colIndex++] = FieldForbidden;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Preferred) == OptionalOriginalColumn.Preferred) || (!writeOriginalColumnsOnly))
                        {
                            cellValues[colIndex++] = FieldPreferred;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Case) == OptionalOriginalColumn.Case) || (!writeOriginalColumnsOnly))
                        {
                            cellValues[colIndex++] = FieldCase;
                        }
                        // Exact is written for every term in both modes, so on reload every term
                        // that has a TID column also has its Exact column.
                        cellValues[colIndex++] = FieldExact;
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Usage) == OptionalOriginalColumn.Usage) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexUsage]))
                        {
                            cellValues[colIndex++] = FieldUsage;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.POS) == OptionalOriginalColumn.POS) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexPartOfSpeech]))
                        {
                            // Written as upper-case POS; the reader lowercases headers, so it maps
                            // back to the pos field.
                            cellValues[colIndex++] = "POS";
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Gender) == OptionalOriginalColumn.Gender) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexGender]))
                        {
                            cellValues[colIndex++] = FieldGender;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Number) == OptionalOriginalColumn.Number) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexNumber]))
                        {
                            cellValues[colIndex++] = FieldNumber;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Note) == OptionalOriginalColumn.Note) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexNote]))
                        {
                            cellValues[colIndex++] = FieldNote;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ShortTranslation) == OptionalOriginalColumn.ShortTranslation) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexShortTranslation]))
                        {
                            cellValues[colIndex++] = FieldShortTranslation;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.TermType) == OptionalOriginalColumn.TermType) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexTermType]))
                        {
                            cellValues[colIndex++] = FieldTermType;
                        }
                        // The remaining metadata headers follow in a fixed order that AddEntryData
                        // must match exactly, even though it differs from the order of the index
                        // constants.
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.CreatedBy) == OptionalOriginalColumn.CreatedBy) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexCreatedBy]))
                        {
                            cellValues[colIndex++] = FieldCreatedBy;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.CreatedAt) == OptionalOriginalColumn.CreatedAt) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexCreationDate]))
                        {
                            cellValues[colIndex++] = FieldCreatedAt;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ModifiedBy) == OptionalOriginalColumn.ModifiedBy) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexModifiedBy]))
                        {
                            cellValues[colIndex++] = FieldModifiedBy;
                        }
                        if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ModifiedAt) == OptionalOriginalColumn.ModifiedAt) || (!writeOriginalColumnsOnly && includedExtraTermColumns[langLevelIdx][idx][ExtraTermColArrayIndexModificationDate]))
                        {
                            cellValues[colIndex++] = FieldModifiedAt;
                        }



                    }
                }
            }
            


            // The header goes to row 1; entry rows start at row 2.
            data.AddRow(1, cellValues);

        }

        /// <summary>
        /// Writes one entry as a row. It visits the concept fields, then, for each language index
        /// and each term alternative, the same column sequence that AddHeader emitted. Cells that
        /// are never assigned stay null.
        /// </summary>
        private void AddEntryData(ExcelData data, CAT.FlatTermbases.FlatTbEntry entry, int entryIndex, bool[][][] includedExtraTermColumns, bool[] includedExtraConceptColumns, bool includeConceptIdColumn, int colCount, bool writeOriginalColumnsOnly)
        {
            // Entry fields
            if (entry == null) throw new ArgumentNullException("entry");

            int colIndex = 0;
            // Language levels are visited by index from 0 to count - 1, the index space shared
            // with the cache and with entry.GetLanguageLevel.
            int termLevelsCount = _languageIndexCache.Count;
            object[] cellValues = new object[colCount];

            // Concept columns (not affected by number of languages)
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptId) == OptionalOriginalColumn.ConceptId) || (!writeOriginalColumnsOnly && includeConceptIdColumn)) cellValues[colIndex++] = entry.Id;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptDomain) == OptionalOriginalColumn.ConceptDomain) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexDomain])) cellValues[colIndex++] = entry.Domain;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptSubdomain) == OptionalOriginalColumn.ConceptSubdomain) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexSubdomain])) cellValues[colIndex++] = entry.Subject;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptUrl) == OptionalOriginalColumn.ConceptUrl) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexUrl])) cellValues[colIndex++] = entry.Url;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptDefinition) == OptionalOriginalColumn.ConceptDefinition) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexDefinition])) cellValues[colIndex++] = entry.Definition;
            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ConceptNote) == OptionalOriginalColumn.ConceptNote) || (!writeOriginalColumnsOnly && includedExtraConceptColumns[ExtraConceptColArrayIndexNote])) cellValues[colIndex++] = entry.Note;

          

            // The outer loop runs over language positions, and the inner loop runs over the
            // alternatives of this entry.
            for (int k = 0; k < termLevelsCount; k++)
            {
                // A missing level writes nothing for that language.
                CAT.FlatTermbases.FlatTbEntryLanguageLevel entryLevel = entry.GetLanguageLevel(k);
                if (entryLevel != null)
                {
                    // Only this entry's own alternatives are written; the optional-column flags
                    // are looked up by alternative number i.
                    int termsMaxCount = entryLevel.TermAlternatives.Count;
                    for (int i = 0; i < termsMaxCount; i++)
                    {
                        CAT.FlatTermbases.FlatTbTerm term = entryLevel.TermAlternatives[i];
                        // Blank or whitespace-only terms are skipped entirely, including their
                        // metadata cells: those cells are left empty, so the later cells stay
                        // under their own headers.
                        int termFirstCell = colIndex;
                        {
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.TermId) == OptionalOriginalColumn.TermId) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexTid]))
                            {
                                // Text-like term values go through ExcelHelpers.GetValidCellValue
                                // before they are stored in the cell.
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Id);
                            }
                            cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Text);
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Status) == OptionalOriginalColumn.Status) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexStatus]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Status);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Forbidden) == OptionalOriginalColumn.Forbidden) || (!writeOriginalColumnsOnly))
                            {
                                // Forbidden and Preferred are written as booleans, and the reader
                                // accepts them back only from boolean-typed cells.
                                cellValues[colIndex++] = term.Forbidden;
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Preferred) == OptionalOriginalColumn.Preferred) || (!writeOriginalColumnsOnly))
                            {
                                cellValues[colIndex++] = term.Preferred;
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Case) == OptionalOriginalColumn.Case) || (!writeOriginalColumnsOnly))
                            {
                                // The Case cell holds true for case-sensitive terms and false
                                // otherwise, the inverse of the reader's mapping.
                                cellValues[colIndex++] = (term.CaseSensitivity == CAT.FlatTermbases.FlatTbCaseSensitivity.Sensitive);
                            }
                            // Exact is true only for no-prefix matching. Half-prefix and None both
                            // become false, and on reload a false Exact cell lets the text decide
                            // between half-prefix and None.
                            cellValues[colIndex++] = (term.MatchingMode == CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix);
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Usage) == OptionalOriginalColumn.Usage) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexUsage]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Example);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.POS) == OptionalOriginalColumn.POS) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexPartOfSpeech]))
                            {
                                // Part of speech, gender and number are enums. Their helpers give
                                // null for None, so the cell stays empty.
                                cellValues[colIndex++] = GetPartOfSpeechCellValue(term.PartOfSpeech);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Gender) == OptionalOriginalColumn.Gender) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexGender]))
                            {
                                cellValues[colIndex++] = GetGenderCellValue(term.Gender);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Number) == OptionalOriginalColumn.Number) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexNumber]))
                            {
                                cellValues[colIndex++] = GetNumberCellValue(term.Number);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.Note) == OptionalOriginalColumn.Note) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexNote]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Note);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ShortTranslation) == OptionalOriginalColumn.ShortTranslation) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexShortTranslation]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.ShortTranslation);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.TermType) == OptionalOriginalColumn.TermType) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexTermType]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.Type);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.CreatedBy) == OptionalOriginalColumn.CreatedBy) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexCreatedBy]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.CreatedBy);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.CreatedAt) == OptionalOriginalColumn.CreatedAt) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexCreationDate]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.CreationDate);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ModifiedBy) == OptionalOriginalColumn.ModifiedBy) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexModifiedBy]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.ModifiedBy);
                            }
                            if ((writeOriginalColumnsOnly && (_originalColumns & OptionalOriginalColumn.ModifiedAt) == OptionalOriginalColumn.ModifiedAt) || (!writeOriginalColumnsOnly && includedExtraTermColumns[k][i][ExtraTermColArrayIndexModificationDate]))
                            {
                                cellValues[colIndex++] = ExcelLib.ExcelHelpers.GetValidCellValue(term.ModificationDate);
                            }
                        }
                        if (string.IsNullOrWhiteSpace(term.Text))
                        {
                            // Example: a term whose cells start at index 7 and run until colIndex
                            // reaches 11 gets cells 7 to 10 set back to null, while colIndex stays
                            // at 11.
                            Array.Clear(cellValues, termFirstCell, colIndex - termFirstCell);
                        }
                    }
                }
            }

            // entryIndex is 1-based, so the first entry goes to row 2.
            data.AddRow(entryIndex + 1, cellValues);

        }

        /// <summary>
        /// Returns null rather than the empty string that GetPosFromEnum gives, so a term without a
        /// part of speech leaves an empty cell.
        /// </summary>
        private object GetPartOfSpeechCellValue(CAT.FlatTermbases.FlatTbPosType value)
        {
            if (value == CAT.FlatTermbases.FlatTbPosType.None) return null;
            return GetPosFromEnum(value);
        }

        /// <summary>
        /// Same rule for gender: None gives null.
        /// </summary>
        private object GetGenderCellValue(CAT.FlatTermbases.FlatTbGenderType value)
        {
            if (value == CAT.FlatTermbases.FlatTbGenderType.None) return null;
            return GetGenderFromEnum(value);
        }

        /// <summary>
        /// Same rule for number: None gives null.
        /// </summary>
        private object GetNumberCellValue(CAT.FlatTermbases.FlatTbNumberType value)
        {
            if (value == CAT.FlatTermbases.FlatTbNumberType.None) return null;
            return GetNumberFromEnum(value);
        }

        /// <summary>
        /// Builds the column map that ProcessEntryRow and Write use. Concept-level columns go to
        /// _entryCols, language columns open a new term column set, and term metadata columns
        /// attach to the latest set. A TID waits for the next header: a language column binds it as
        /// that term's Id, and any other column turns it into a generic concept-level column.
        /// Optional columns seen are added to _originalColumns, and the language cache is rebuilt
        /// at the end.
        /// </summary>
        private void ProcessHeaderRow(ExcelRow headerRow)
        {
            // Check params
            if (_langInfoProvider == null) throw new InvalidOperationException("Language information provider is not specified.");
            if (headerRow == null) throw new ArgumentNullException("headerRow");

            // Earlier header state is dropped here. _originalColumns is not reset in this method;
            // Read resets it beforehand.
            _hasCidTid = false;
            bool hasCid = false;
            bool hasTid = false;
            _entryCols.Clear();
            _languages.Clear();
            // The old cache is emptied in place. If a check below throws, it stays empty and Write
            // refuses to run.
            if (_languageIndexCache != null)
            {
                _languageIndexCache.Clear();
            }
            CAT.FlatTermbases.FlatTbLanguageColumnSet currentLang = null;
            CAT.FlatTermbases.FlatTbTermColumnSet currentTermColumnSet = null;
            // Pending TID header text and its column index, kept until the next header decides its
            // role.
            string tempTermIdName = null;
            int tempTermIdColIndex = 0;
            // Uses the same code_number keys as IsValidBasicStructure, such as "de_1"; false means
            // a term has a TID and still needs its Exact column.
            Dictionary<string, bool> termWithExactCol = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < headerRow.CellValues.Length; i++)
            {
                string cellText = headerRow.CellValueString(i).Trim();
                Languages.IBasicLanguageInfo langInfo = null;

                // Some well-known columns
                switch (cellText.ToLowerInvariant())
                {
                    // CID becomes the entry Id column and also counts toward HasCidTidColumns.
                    case FieldCid:
                        hasCid = true;
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Id });
                        _originalColumns |= OptionalOriginalColumn.ConceptId;
                        break;
                    // TID is only remembered here. hasTid is set whether or not the TID ends up
                    // bound to a term.
                    case FieldTid:
                        hasTid = true;
                        tempTermIdName = cellText;
                        tempTermIdColIndex = i;
                        break;
                    // Each term metadata header first flushes a pending TID to a concept-level
                    // column, then attaches to the current term set. Before any language column,
                    // AddTermColumn throws for bad column order. Example: TID, pos, en makes the
                    // TID an Other entry column, then throws at pos.
                    case FieldPartOfSpeech:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Pos);
                        _originalColumns |= OptionalOriginalColumn.POS;
                        break;


                    // Concept-level headers may appear anywhere in the row; each entry row is read
                    // at their stored column index.
                    case FieldConceptSubdomain:
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Subject });
                        _originalColumns |= OptionalOriginalColumn.ConceptSubdomain;
                        break;
                    case FieldShortTranslation:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.ShortTranslation);
                        _originalColumns |= OptionalOriginalColumn.ShortTranslation;
                        break;
                    case FieldConceptUrl:
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Url });
                        _originalColumns |= OptionalOriginalColumn.ConceptUrl;
                        break;
                    case FieldModifiedBy:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.ModifiedBy);
                        _originalColumns |= OptionalOriginalColumn.ModifiedBy;
                        break;
                    case FieldModifiedAt:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.ModificationDate);
                        _originalColumns |= OptionalOriginalColumn.ModifiedAt;
                        break;
                    case FieldStatus:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Status);
                        _originalColumns |= OptionalOriginalColumn.Status;
                        break;
                    case FieldGender:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Gender);
                        _originalColumns |= OptionalOriginalColumn.Gender;
                        break;
                    case FieldNumber:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Number);
                        _originalColumns |= OptionalOriginalColumn.Number;
                        break;
                    case FieldForbidden:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Forbidden);
                        _originalColumns |= OptionalOriginalColumn.Forbidden;
                        break;
                    case FieldPreferred:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Preferred);
                        _originalColumns |= OptionalOriginalColumn.Preferred;
                        break;
                    case FieldTermType:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Type);
                        _originalColumns |= OptionalOriginalColumn.TermType;
                        break;
                    case FieldCase:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Case);
                        _originalColumns |= OptionalOriginalColumn.Case;
                        break;
                    case FieldNote:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Note);
                        _originalColumns |= OptionalOriginalColumn.Note;
                        break;
                    // Exact maps to the matching mode and marks the current term as closed in
                    // termWithExactCol. It sets no bit in _originalColumns because it is always
                    // written.
                    case FieldExact:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.MatchingMode);

                        // currentLang is non-null here, because AddTermColumn above throws
                        // otherwise. Count is the number of this language's current term, so the
                        // key matches the one stored at its TID.
                        string colKey = currentLang.Language.Code + "_" + currentLang.TermColumnSets.Count;
                        if (termWithExactCol.ContainsKey(key: colKey))
                        {
                            termWithExactCol[key:colKey] = true;
                        }
                        break;
                    case FieldUsage:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.Example);
                        _originalColumns |= OptionalOriginalColumn.Usage;
                        break;
                    case FieldCreatedBy:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.CreatedBy);
                        _originalColumns |= OptionalOriginalColumn.CreatedBy;
                        break;
                    case FieldCreatedAt:
                        AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already done
                        AddTermColumn(currentLang, currentTermColumnSet, cellText, i, CAT.FlatTermbases.FlatTbTermFieldType.CreationDate);
                        _originalColumns |= OptionalOriginalColumn.CreatedAt;
                        break;
                    case FieldConceptDomain:
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Domain });
                        _originalColumns |= OptionalOriginalColumn.ConceptDomain;
                        break;
                    case FieldConceptDefinition:
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Definition });
                        _originalColumns |= OptionalOriginalColumn.ConceptDefinition;
                        break;
                    case FieldConceptNote:
                        _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Note });
                        _originalColumns |= OptionalOriginalColumn.ConceptNote;
                        break;

                    // Any header not listed above is tried as a language code.
                    default:
                        // Language
                        langInfo = _langInfoProvider.FindSingle(cellText, false, Languages.ttBasicLanguageSearchFields.Code);
                        if (langInfo != null)
                        {
                            // Try to find language column in the dictionary of already known languages based on the code
                            if (!_languages.TryGetValue(langInfo.Code, out currentLang))
                            {
                                currentLang = new CAT.FlatTermbases.FlatTbLanguageColumnSet();
                                currentLang.Language = new CAT.FlatTermbases.FlatTbLanguage() { Code = langInfo.Code, Name = langInfo.Name };
                                _languages.Add(langInfo.Code, currentLang);
                            }

                            // New term added for the currently active language stored in currentLanguage
                            currentTermColumnSet = new CAT.FlatTermbases.FlatTbTermColumnSet();
                            // Text column for this alternative; metadata headers that follow
                            // attach to this set until the next language column.
                            currentTermColumnSet.AddTermColumn(CAT.FlatTermbases.FlatTbTermFieldType.Text, i, cellText);

                            // If term id exists then an "exact" column must follow for this term
                            if (tempTermIdName != null)
                            {
                                // TermId is flagged only for a TID that binds to a term; a TID
                                // flushed as a concept-level column sets no bit.
                                _originalColumns |= OptionalOriginalColumn.TermId;
                                currentTermColumnSet.AddTermColumn(CAT.FlatTermbases.FlatTbTermFieldType.Id, tempTermIdColIndex, tempTermIdName);
                                tempTermIdName = null;
                                // Count + 1 because the set is added to the language after this
                                // block; for the first English term the key is "en_1".
                                string termColKey = currentLang.Language.Code + "_" + (currentLang.TermColumnSets.Count + 1);
 
                                termWithExactCol[termColKey] = false;
                            }

                            // Sets are appended in header order, which becomes the order of the
                            // term alternatives in every entry.
                            currentLang.TermColumnSets.Add(currentTermColumnSet);

                        }
                        else
                        {
                            // Headers that are not listed and do not resolve to a language are
                            // kept as Other concept-level columns, so their values travel with the
                            // entry as extra data.
                            AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex); // Put TID into a separate virtual column if not already set
 
                            // If this type of the column is not listed in the specification and it is not recognized as valid Memsource native column type
                            // it is considered by Memsource as a custom column (metadata) so add it as generic column into the internal structures.
                            _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = i, Name = cellText, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Other });
                        }
                    break;

                }
                
            }

            // Add virtual column for unclosed TID column
            AddTermIdColumn(ref tempTermIdName, tempTermIdColIndex);

            // Checked after the whole header, so a column-order error is reported before a missing
            // second language.
            if (_languages.Count <= 1)
            {
                throw new MemsourceExcelFlatTbException("The termbase must contain at least two languages. Check that the file has valid structure in accordance with Phrase TMS requirements.", MemsourceExcelFlatTbErrorCode.TooFewLanguages);
            }

            // Fails when a term bound to a TID saw no Exact header while it was the current term
            // of its language.
            if (!termWithExactCol.All(kvp => kvp.Value == true))
            {
                throw new MemsourceExcelFlatTbException("The file must contain an Exact column for each term which has TID column.", MemsourceExcelFlatTbErrorCode.ExactColumnMissing);
            }

            // Built last, so a new index exists only after both checks pass; its positions follow
            // the enumeration of _languages.
            _languageIndexCache = CreateLanguageIndex();
            // True only when the header had both a CID and a TID column.
            _hasCidTid = hasCid && hasTid;
        }

        /// <summary>
        /// Attaches a metadata column to the current term. A null language or set means no language
        /// column came before this header, which is reported as an invalid structure with the
        /// column's header text.
        /// </summary>
        private void AddTermColumn(CAT.FlatTermbases.FlatTbLanguageColumnSet currentLanguage, CAT.FlatTermbases.FlatTbTermColumnSet currentTermColumnSet, string fieldValue, int index, CAT.FlatTermbases.FlatTbTermFieldType columnType)
        {
            if (currentTermColumnSet != null && currentLanguage != null)
            {
                currentTermColumnSet.AddTermColumn(columnType, index, fieldValue);
                return;
            }
            throw new MemsourceExcelFlatTbException(string.Format(TME.Properties.Resources.MemsourceError_IncorrectColumnOrder, fieldValue), MemsourceExcelFlatTbErrorCode.InvalidFileStructure);
        }

        /// <summary>
        /// Turns a pending TID into a generic concept-level column at its own index and clears the
        /// pending name through the ref parameter, so a repeated call does nothing.
        /// </summary>
        private void AddTermIdColumn(ref string termId, int termColIndex)
        {
            if (termId != null)
            {
                _entryCols.Add(new CAT.FlatTermbases.FlatTbEntryColumn() { Index = termColIndex, Name = termId, Type = CAT.FlatTermbases.FlatTbEntryFieldType.Other });
                termId = null;
            }
        }

        /// <summary>
        /// Turns one data row into an entry: concept fields by the indexes in _entryCols, then, for
        /// each language and each term column set, one term whose defaults are overridden by the
        /// cells present.
        /// </summary>
        private void ProcessEntryRow(ExcelRow entryRow)
        {
            if (entryRow == null) throw new ArgumentNullException("entryRow");

            // These are all entries, the first one is not a title row
            object[] cellValues = entryRow.CellValues;
            // Rows can be shorter than the header, so every read below compares the column index
            // with this length first.
            int colCount = entryRow.CellValues.Length;

            // Read entry level data
            CAT.FlatTermbases.FlatTbEntry entry = new CAT.FlatTermbases.FlatTbEntry();
            foreach (CAT.FlatTermbases.FlatTbEntryColumn entryCol in _entryCols)
            {
                switch (entryCol.Type)
                {
                    // Missing cells give null at concept level, while missing term cells below
                    // give an empty string.
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Id: entry.Id = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Domain: entry.Domain = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Subject: entry.Subject = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Url: entry.Url = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Definition: entry.Definition = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Note: entry.Note = colCount > entryCol.Index ? cellValues[entryCol.Index] : null; break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Other:
                        // Extra data is keyed by the column index as a string, such as "4", not by
                        // the header text.
                        entry.SetExtraData(entryCol.Index.ToString(), colCount > entryCol.Index ? cellValues[entryCol.Index] : null);
                        break;
                    // Image and image-caption columns carry no value into the entry.
                    case CAT.FlatTermbases.FlatTbEntryFieldType.Image: break;
                    case CAT.FlatTermbases.FlatTbEntryFieldType.ImageCaption: break;

                }
            }

            // Initialize structure
            entry.InitLanguageInfos(_languages.Count);

            // Read language information
            foreach (KeyValuePair<string, CAT.FlatTermbases.FlatTbLanguageColumnSet> langKvp in _languages)
            {
                // Each language's level is found by its cached index, the same index that Write
                // uses.
                int langLevelIdx = 0;
                if (_languageIndexCache.TryGetValue(langKvp.Key, out langLevelIdx))
                {
                    // A null level skips this language's columns for the row.
                    CAT.FlatTermbases.FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(langLevelIdx);
                    if (langLevel != null)
                    {
                        foreach (CAT.FlatTermbases.FlatTbTermColumnSet termColumnSet in langKvp.Value.TermColumnSets)
                        {
                            // Create new term
                            CAT.FlatTermbases.FlatTbTerm term = new CAT.FlatTermbases.FlatTbTerm();
                            // Defaults for a term whose row lacks the matching cells: not
                            // forbidden, not preferred, case-insensitive, half-prefix.
                            term.CaseSensitivity = CAT.FlatTermbases.FlatTbCaseSensitivity.Insensitive;
                            term.Forbidden = false;
                            term.Preferred = false;
                            term.MatchingMode = CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;

                            // Get term attributes
                            foreach (CAT.FlatTermbases.FlatTbTermColumn column in termColumnSet.TermColumns)
                            {
                                // A cell past the end of the row reads as an empty string, so a
                                // short row yields a term with empty text rather than null.
                                object cellValue = colCount > column.Index ? cellValues[column.Index] : string.Empty;
                                switch (column.Type)
                                {
                                    // Text is trimmed, and a null cell gives an empty string.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Text: term.Text = cellValue == null ? string.Empty : cellValue.ToString().Trim(); break;
                                    // Id and the other text-like fields keep the raw cell object,
                                    // which can be of any cell type.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Id: term.Id = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Status: term.Status = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Note: term.Note = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Example: term.Example = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.CreatedBy: term.CreatedBy = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.CreationDate: term.CreationDate = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.ModifiedBy: term.ModifiedBy = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.ModificationDate: term.ModificationDate = cellValue; break;
                                    // Only boolean-typed cells count; any other value, including
                                    // text, leaves the flag false.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Forbidden: term.Forbidden = ExcelLib.ExcelHelpers.GetCellValueType(cellValue) == Office.Excel.ExcelValueType.Boolean ? (bool)cellValue : false; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Preferred: term.Preferred = ExcelLib.ExcelHelpers.GetCellValueType(cellValue) == Office.Excel.ExcelValueType.Boolean ? (bool)cellValue : false; break;
                                    // A boolean true makes the term case-sensitive; false, a value
                                    // of another type or an empty cell keeps it insensitive.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Case: term.CaseSensitivity = ExcelLib.ExcelHelpers.GetCellValueType(cellValue) == Office.Excel.ExcelValueType.Boolean ? (((bool)cellValue) == true ? CAT.FlatTermbases.FlatTbCaseSensitivity.Sensitive : CAT.FlatTermbases.FlatTbCaseSensitivity.Insensitive) : CAT.FlatTermbases.FlatTbCaseSensitivity.Insensitive; break;
                                    // A boolean true sets no-prefix; everything else gives
                                    // half-prefix, which the text-based rule below can still
                                    // change.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.MatchingMode: term.MatchingMode = ExcelLib.ExcelHelpers.GetCellValueType(cellValue) == Office.Excel.ExcelValueType.Boolean ? (((bool)cellValue) == true ? CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix : CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix) : CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix; break;
                                    // Part of speech, gender and number are parsed from the cell's
                                    // string form; unknown values become None.
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Pos: term.PartOfSpeech = GetPartOfSpeechFromCellValue(cellValue); break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Gender: term.Gender = GetGenderFromCellValue(cellValue); break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Number: term.Number = GetNumberFromCellValue(cellValue); break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.ShortTranslation: term.ShortTranslation = cellValue; break;
                                    case CAT.FlatTermbases.FlatTbTermFieldType.Type: term.Type = cellValue; break;
                                }
                            }

                            // Unless the Exact cell set no-prefix matching, the matching mode
                            // comes from the text: "log|in" becomes half-prefix and "login"
                            // becomes None. A term with empty text keeps the half-prefix default.
                            if (!string.IsNullOrEmpty(term.Text) && term.MatchingMode != CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix)
                            {
                                // Unless no-prefix matching is set explicitly, terms containing '|' use half-prefix matching and other terms no matching mode (None)
                                term.MatchingMode = ((term.Text.IndexOf('|') >= 0) ? CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix : CAT.FlatTermbases.FlatTbMatchingMode.None);
                            }

                            // Terms are added even when their text is empty, so alternative
                            // positions match column set positions in every entry.
                            langLevel.TermAlternatives.Add(term);

                        }
                    }
                }
            }

            // Add entry
            _entries.Add(entry);
        }

        #region convert terminology type enums

        /// <summary>
        /// Null cells map to None. Other values go through their string form, so a numeric cell
        /// fails to match and also gives None.
        /// </summary>
        private CAT.FlatTermbases.FlatTbPosType GetPartOfSpeechFromCellValue(object cellValue)
        {
            if (cellValue == null) return CAT.FlatTermbases.FlatTbPosType.None;
            return GetPosFromString(cellValue.ToString());
        }

        private CAT.FlatTermbases.FlatTbNumberType GetNumberFromCellValue(object cellValue)
        {
            if (cellValue == null) return CAT.FlatTermbases.FlatTbNumberType.None;
            return GetNumberFromString(cellValue.ToString());
        }

        private CAT.FlatTermbases.FlatTbGenderType GetGenderFromCellValue(object cellValue)
        {
            if (cellValue == null) return CAT.FlatTermbases.FlatTbGenderType.None;
            return GetGenderFromString(cellValue.ToString());
        }

        #endregion


        /// <summary>
        /// Assigns positions 0, 1, 2 and so on in the enumeration order of _languages. Example:
        /// languages en then de give en → 0 and de → 1. An empty dictionary yields an empty index,
        /// which Write rejects.
        /// </summary>
        private Dictionary<string, int> CreateLanguageIndex()
        {
            if (_languages == null) throw new InvalidOperationException();

            // Reuses the case-insensitive comparer of _languages, so lookups by code behave the
            // same in both dictionaries.
            Dictionary<string, int> idx = new Dictionary<string, int>(_languages.Comparer);
            if (_languages.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, CAT.FlatTermbases.FlatTbLanguageColumnSet> kvp in _languages)
                {
                    idx.Add(kvp.Key, i);
                    i++;
                }
            }
            return idx;
        }


        /// <summary>
        /// Counts cells per row for original-columns-only mode: each set concept bit once, plus,
        /// for every term slot, the language and Exact columns and each set term bit. Example: bits
        /// ConceptId, TermId and Status with two languages of one term each give 1 + 2 × (2 + 2) =
        /// 9.
        /// </summary>
        private int CountWritableColumns_WriteOriginalOnly(bool[][][] includedExtraTermColumns)
        {
            int colCount = 0;

            // Ties this counter to the forced mode; Write calls it only when
            // SaveOriginalColumnsOnly is true, which already requires ForceWriteOriginalColumns.
            if (!ForceWriteOriginalColumns)
            {
                throw new InvalidOperationException();
            }

            // Concept bits are counted once, because concept columns are not repeated per
            // language.
            int shouldIncludeCount = 0;
            if ((_originalColumns & OptionalOriginalColumn.ConceptId) == OptionalOriginalColumn.ConceptId) shouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ConceptDomain) == OptionalOriginalColumn.ConceptDomain) shouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ConceptSubdomain) == OptionalOriginalColumn.ConceptSubdomain) shouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ConceptUrl) == OptionalOriginalColumn.ConceptUrl) shouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ConceptDefinition) == OptionalOriginalColumn.ConceptDefinition) shouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ConceptNote) == OptionalOriginalColumn.ConceptNote) shouldIncludeCount += 1;




            // Term bits apply to every term slot of every language, even if the original header
            // had the column after only one term.
            int textColShouldIncludeCount = 0;
            if ((_originalColumns & OptionalOriginalColumn.TermId) == OptionalOriginalColumn.TermId) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Status) == OptionalOriginalColumn.Status) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Forbidden) == OptionalOriginalColumn.Forbidden) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Preferred) == OptionalOriginalColumn.Preferred) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Case) == OptionalOriginalColumn.Case) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Note) == OptionalOriginalColumn.Note) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Usage) == OptionalOriginalColumn.Usage) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.CreatedBy) == OptionalOriginalColumn.CreatedBy) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.CreatedAt) == OptionalOriginalColumn.CreatedAt) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ModifiedBy) == OptionalOriginalColumn.ModifiedBy) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ModifiedAt) == OptionalOriginalColumn.ModifiedAt) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.POS) == OptionalOriginalColumn.POS) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Gender) == OptionalOriginalColumn.Gender) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.Number) == OptionalOriginalColumn.Number) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.ShortTranslation) == OptionalOriginalColumn.ShortTranslation) textColShouldIncludeCount += 1;
            if ((_originalColumns & OptionalOriginalColumn.TermType) == OptionalOriginalColumn.TermType) textColShouldIncludeCount += 1;

            colCount += shouldIncludeCount;

            // Slots come from the array shape that GetColumnStructure derived from the entries,
            // not from the term count of the loaded header.
            for (int langIndex = 0; langIndex < includedExtraTermColumns.Length; langIndex++)
            {
                for (int termIdx = 0; termIdx < includedExtraTermColumns[langIndex].Length; termIdx++)
                {

                    colCount += 2;  // language column and exact column
                    colCount += textColShouldIncludeCount;
                }
            }

            return colCount;
        }

        /// <summary>
        /// Counts cells per row in basic mode from the data flags. Example: CID present, English
        /// with two alternatives and German with one, and only the first English term has a TID: 1
        /// + 3 × 5 + 1 = 17.
        /// </summary>
        private int CountWritableColumns_Basic(bool[] includedExtraConceptColumns, bool[][][] includedExtraTermColumns, bool includeConceptIdColumn)
        {
            // Calculate total number of columns
            int colCount = 0;

            // Concept columns (not affected by number of languages)
            if (includeConceptIdColumn) colCount++;
            // Each concept flag set by GetColumnStructure adds one column.
            for (int i = 0; i < ExtraConceptColCount; i++)
            {
                if (includedExtraConceptColumns[i]) colCount++;
            }

            for (int langLevelIdx = 0; langLevelIdx < includedExtraTermColumns.Length; langLevelIdx++)
            {

                for (int termIdx = 0; termIdx < includedExtraTermColumns[langLevelIdx].Length; termIdx++)
                {
                    colCount += 5;   // language, forbidden, preferred, case and exact columns
                    // Each set flag adds one optional column, for this term slot only.
                    for (int i = 0; i < ExtraTermColCount; i++)
                    {
                        if (includedExtraTermColumns[langLevelIdx][termIdx][i]) colCount++;
                    }
                }
            }

            return colCount;
        }

        /// <summary>
        /// Derives the output shape from the entries: for each language, the largest number of term
        /// alternatives any entry has. Unless doNotCheckEntryData is set, it also finds which
        /// optional concept and term columns hold a non-empty value in at least one entry.
        /// </summary>
        private void GetColumnStructure(out bool[][][] includedTermColumns, out bool includeConceptId, out bool[] includedExtraConceptColumns, bool doNotCheckEntryData)
        {
            if (_languageIndexCache == null || _languageIndexCache.Count == 0) throw new InvalidOperationException("Language index cache is not initialized.");

            includeConceptId = false;
            // Language positions 0 to langCount - 1 match the language levels of the entries.
            int langCount = _languageIndexCache.Count;

            // For each language count maximum number of termbase entries
            int[] languagesTerms = new int[langCount];  // Index stored in _languageIndexCache (langCode => index)
            // Example: if one entry has two English terms and another has one, the English slot
            // count is 2.
            foreach (CAT.FlatTermbases.FlatTbEntry entry in _entries)
            {
                for (int langCt = 0; langCt < langCount; langCt++)
                {
                    CAT.FlatTermbases.FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(langCt);
                    if (langLevel != null)
                    {
                        int termCount = langLevel.TermAlternatives.Count;
                        if (languagesTerms[langCt] < termCount)
                        {
                            languagesTerms[langCt] = termCount;
                        }
                    }
                }
            }

            // Check
            for (int i = 0; i < languagesTerms.Length; i++)
            {
                // A language with no term in any entry stops the write with
                // IncorrectLanguageLevelStructure and the language index in the message; an empty
                // entry list makes the first language fail.
                if (languagesTerms[i] == 0)
                    throw new MemsourceExcelFlatTbException(String.Format(TME.Properties.Resources.MemsourceError_IncorrectLanguageLevelStructure, i), MemsourceExcelFlatTbErrorCode.IncorrectLanguageLevelStructure);
            }

            // Prepare structures
            includedExtraConceptColumns = new bool[ExtraConceptColCount];
            // Jagged array indexed by language, then alternative, then optional-column index, all
            // false at first.
            includedTermColumns = new bool[langCount][][];
            for (int i = 0; i < langCount; i++)
            {
                includedTermColumns[i] = new bool[languagesTerms[i]][];
                for (int j = 0; j < languagesTerms[i]; j++)
                {
                    includedTermColumns[i][j] = new bool[ExtraTermColCount];
                }
            }

            // In original-columns-only mode every flag stays false; only the array shape is needed
            // there.
            if (doNotCheckEntryData)
            {
                return;
            }

            // Determine which optional columns contain data
            foreach (CAT.FlatTermbases.FlatTbEntry entry in _entries)
            {
                // A value counts as present when it is non-null and its string form is not empty,
                // so whitespace alone counts as present.
                if (entry.Id != null && entry.Id.ToString() != string.Empty)
                {
                    if (!includeConceptId)
                    {
                        includeConceptId = true;
                    }
                }

                if (!includedExtraConceptColumns[ExtraConceptColArrayIndexDomain])
                {
                    if (entry.Domain != null && entry.Domain.ToString() != string.Empty)
                    {
                        includedExtraConceptColumns[ExtraConceptColArrayIndexDomain] = true;
                    }
                }
                if (!includedExtraConceptColumns[ExtraConceptColArrayIndexSubdomain])
                {
                    if (entry.Subject != null && entry.Subject.ToString() != string.Empty)
                    {
                        includedExtraConceptColumns[ExtraConceptColArrayIndexSubdomain] = true;
                    }
                }
                if (!includedExtraConceptColumns[ExtraConceptColArrayIndexUrl])
                {
                    if (entry.Url != null && entry.Url.ToString() != string.Empty)
                    {
                        includedExtraConceptColumns[ExtraConceptColArrayIndexUrl] = true;
                    }
                }
                if (!includedExtraConceptColumns[ExtraConceptColArrayIndexDefinition])
                {
                    if (entry.Definition != null && entry.Definition.ToString() != string.Empty)
                    {
                        includedExtraConceptColumns[ExtraConceptColArrayIndexDefinition] = true;
                    }
                }
                if (!includedExtraConceptColumns[ExtraConceptColArrayIndexNote])
                {
                    if (entry.Note != null && entry.Note.ToString() != string.Empty)
                    {
                        includedExtraConceptColumns[ExtraConceptColArrayIndexNote] = true;
                    }
                }

                for (int k = 0; k < langCount; k++)
                {
                    // Iterate for each language
                    CAT.FlatTermbases.FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(k);

                    if (langLevel != null)
                    {
                        int termCount = langLevel.TermAlternatives.Count;
                        for (int i = 0; i < termCount; i++)
                        {
                            CAT.FlatTermbases.FlatTbTerm term = langLevel.TermAlternatives[i];
                            // The same presence test for each term field; enum fields count when
                            // they are not None.
                            bool hasId = (term.Id != null && term.Id.ToString() != string.Empty);
                            bool hasStatus = (term.Status != null && term.Status.ToString() != string.Empty);
                            bool hasCreatedBy = (term.CreatedBy != null && term.CreatedBy.ToString() != string.Empty);
                            bool hasCreationDate = (term.CreationDate != null && term.CreationDate.ToString() != string.Empty);
                            bool hasModifiedBy = (term.ModifiedBy != null && term.ModifiedBy.ToString() != string.Empty);
                            bool hasModificationDate = (term.ModificationDate != null && term.ModificationDate.ToString() != string.Empty);
                            bool hasNote = (term.Note != null && term.Note.ToString() != string.Empty);
                            bool hasExample = (term.Example != null && term.Example.ToString() != string.Empty);
                            bool hasPartOfSpeech = (term.PartOfSpeech != CAT.FlatTermbases.FlatTbPosType.None);
                            bool hasGender = (term.Gender != CAT.FlatTermbases.FlatTbGenderType.None);
                            bool hasNumber = (term.Number != CAT.FlatTermbases.FlatTbNumberType.None);
                            bool hasShortTranslation = (term.ShortTranslation != null && term.ShortTranslation.ToString() != string.Empty);
                            bool hasTermType = (term.Type != null && term.Type.ToString() != string.Empty);

                            // Flags are kept per alternative position, so a TID on the second
                            // English term adds a TID column only to the second English slot.
                            if (hasId && !includedTermColumns[k][i][ExtraTermColArrayIndexTid]) includedTermColumns[k][i][ExtraTermColArrayIndexTid] = true;
                            if (hasStatus && !includedTermColumns[k][i][ExtraTermColArrayIndexStatus]) includedTermColumns[k][i][ExtraTermColArrayIndexStatus] = true;
                            if (hasCreatedBy && !includedTermColumns[k][i][ExtraTermColArrayIndexCreatedBy]) includedTermColumns[k][i][ExtraTermColArrayIndexCreatedBy] = true;
                            if (hasCreationDate && !includedTermColumns[k][i][ExtraTermColArrayIndexCreationDate]) includedTermColumns[k][i][ExtraTermColArrayIndexCreationDate] = true;
                            if (hasModifiedBy && !includedTermColumns[k][i][ExtraTermColArrayIndexModifiedBy]) includedTermColumns[k][i][ExtraTermColArrayIndexModifiedBy] = true;
                            if (hasModificationDate && !includedTermColumns[k][i][ExtraTermColArrayIndexModificationDate]) includedTermColumns[k][i][ExtraTermColArrayIndexModificationDate] = true;
                            if (hasNote && !includedTermColumns[k][i][ExtraTermColArrayIndexNote]) includedTermColumns[k][i][ExtraTermColArrayIndexNote] = true;
                            if (hasExample && !includedTermColumns[k][i][ExtraTermColArrayIndexUsage]) includedTermColumns[k][i][ExtraTermColArrayIndexUsage] = true;
                            if (hasPartOfSpeech && !includedTermColumns[k][i][ExtraTermColArrayIndexPartOfSpeech]) includedTermColumns[k][i][ExtraTermColArrayIndexPartOfSpeech] = true;
                            if (hasGender && !includedTermColumns[k][i][ExtraTermColArrayIndexGender]) includedTermColumns[k][i][ExtraTermColArrayIndexGender] = true;
                            if (hasNumber && !includedTermColumns[k][i][ExtraTermColArrayIndexNumber]) includedTermColumns[k][i][ExtraTermColArrayIndexNumber] = true;
                            if (hasShortTranslation && !includedTermColumns[k][i][ExtraTermColArrayIndexShortTranslation]) includedTermColumns[k][i][ExtraTermColArrayIndexShortTranslation] = true;
                            if (hasTermType && !includedTermColumns[k][i][ExtraTermColArrayIndexTermType]) includedTermColumns[k][i][ExtraTermColArrayIndexTermType] = true;

                        }

                    }
                }
            }

        }

        #region Element conversion

        /// <summary>
        /// Matches trimmed text case-insensitively; anything unrecognized, including empty text,
        /// gives None.
        /// </summary>
        private CAT.FlatTermbases.FlatTbGenderType GetGenderFromString(string text)
        {
            if (string.IsNullOrEmpty(text)) return CAT.FlatTermbases.FlatTbGenderType.None;
            switch (text.Trim().ToLowerInvariant())
            {
                case "masculine": return CAT.FlatTermbases.FlatTbGenderType.Masculine;
                case "feminine": return CAT.FlatTermbases.FlatTbGenderType.Feminine;
                case "neutral": return CAT.FlatTermbases.FlatTbGenderType.Neutral;
                default: return CAT.FlatTermbases.FlatTbGenderType.None;
            }
        }
        /// <summary>
        /// Writes upper-case names, which GetGenderFromString reads back because it lowercases
        /// first.
        /// </summary>
        private string GetGenderFromEnum(CAT.FlatTermbases.FlatTbGenderType type)
        {
            switch (type)
            {
                case CAT.FlatTermbases.FlatTbGenderType.Masculine: return "MASCULINE";
                case CAT.FlatTermbases.FlatTbGenderType.Feminine: return "FEMININE";
                case CAT.FlatTermbases.FlatTbGenderType.Neutral: return "NEUTRAL";
                default: return "";
            }
        }

        /// <summary>
        /// Same parsing rule for number values: trimmed, case-insensitive, unknown gives None.
        /// </summary>
        private CAT.FlatTermbases.FlatTbNumberType GetNumberFromString(string text)
        {
            if (string.IsNullOrEmpty(text)) return CAT.FlatTermbases.FlatTbNumberType.None;
            switch (text.Trim().ToLowerInvariant())
            {
                case "singular": return CAT.FlatTermbases.FlatTbNumberType.Singular;
                case "plural": return CAT.FlatTermbases.FlatTbNumberType.Plural;
                case "uncountable": return CAT.FlatTermbases.FlatTbNumberType.Uncountable;
                default: return CAT.FlatTermbases.FlatTbNumberType.None;
            }
        }
        /// <summary>
        /// Upper-case output that reads back through GetNumberFromString.
        /// </summary>
        private string GetNumberFromEnum(CAT.FlatTermbases.FlatTbNumberType type)
        {
            switch (type)
            {
                case CAT.FlatTermbases.FlatTbNumberType.Singular: return "SINGULAR";
                case CAT.FlatTermbases.FlatTbNumberType.Plural: return "PLURAL";
                case CAT.FlatTermbases.FlatTbNumberType.Uncountable: return "UNCOUNTABLE";
                default: return "";
            }
        }

        /// <summary>
        /// Recognizes four parts of speech; anything else becomes None and is then left out on
        /// write.
        /// </summary>
        private CAT.FlatTermbases.FlatTbPosType GetPosFromString(string text)
        {
            if (string.IsNullOrEmpty(text)) return CAT.FlatTermbases.FlatTbPosType.None;
            switch (text.Trim().ToLowerInvariant())
            {
                case "adjective": return CAT.FlatTermbases.FlatTbPosType.Adjective;
                case "noun": return CAT.FlatTermbases.FlatTbPosType.Noun;
                case "verb": return CAT.FlatTermbases.FlatTbPosType.Verb;
                case "adverb": return CAT.FlatTermbases.FlatTbPosType.Adverb;
                default: return CAT.FlatTermbases.FlatTbPosType.None;
            }
        }
        /// <summary>
        /// Upper-case output. None and unknown values give an empty string, though
        /// GetPartOfSpeechCellValue handles None before calling this.
        /// </summary>
        private string GetPosFromEnum(CAT.FlatTermbases.FlatTbPosType type)
        {
            switch (type)
            {
                case CAT.FlatTermbases.FlatTbPosType.Adjective: return "ADJECTIVE";
                case CAT.FlatTermbases.FlatTbPosType.Noun: return "NOUN";
                case CAT.FlatTermbases.FlatTbPosType.Verb: return "VERB";
                case CAT.FlatTermbases.FlatTbPosType.Adverb: return "ADVERB";
                default: return "";
            }
        }

        #endregion

    }
}
