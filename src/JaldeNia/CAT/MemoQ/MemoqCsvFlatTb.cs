using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using CsvFile;

using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Languages;


namespace JaldeNia.CAT.MemoQ
{
    /// <summary>
    /// memoQ-specific Term Base (glossary) representation: CSV/flat file with term base entries and
    /// multiple terms at each language level.
    /// Limitation: A flat term base only supports a string type field for the subject, domain, 
    /// client, project, creator and modifier. It does not support the user/tenant-awareness of the
    /// multi-language term base.
    /// </summary>
    public class MemoqCsvFlatTb
    {
        #region Fields

        private Dictionary<string, int> _languageIndexCache = null;
        private MemoqBasicLanguageInfoProvider _langInfoProvider = null;

        // actual number of fields in Entry rows
        private int _headerColCount = 0;

        // represents the Entry_... columns in a CSV file
        private List<FlatTbEntryColumn> _entryCols = new List<FlatTbEntryColumn>();

        // optional Entry_... columns of the original file are saved here
        private OptionalOriginalColumn _originalColumns = OptionalOriginalColumn.None;

        // maps language codes to column sets
        private Dictionary<string, FlatTbLanguageColumnSet> _languages
            = new Dictionary<string, FlatTbLanguageColumnSet>(StringComparer.InvariantCultureIgnoreCase);

        private string _readSeparator = string.Empty;
        private string _writeSeparator = string.Empty;
        private List<FlatTbEntry> _entries = new List<FlatTbEntry>();
        private string _origLocation = string.Empty;

        #endregion


        public MemoqCsvFlatTb()
        {
            _langInfoProvider = new MemoqBasicLanguageInfoProvider();
        }


        public bool ForceWriteOriginalColumns { get; set; } = false;

        public MemoqBasicLanguageInfoProvider LanguageInfoProvider => _langInfoProvider;

        /// <summary>
        /// Each access builds a new dictionary from the current languages. It is not the cached
        /// index that Read and Write use.
        /// </summary>
        public Dictionary<string, int> LanguageLevelIndex => CreateLanguageIndex();

        public List<FlatTbEntry> Entries => _entries;

        /// <summary>
        /// The read separator is whatever was detected by the last Read, including an empty string
        /// when detection failed.
        /// </summary>
        public string ReadSeparator => _readSeparator ?? string.Empty;

        public string WriteSeparator
        {
            get => _writeSeparator ?? string.Empty;
            set
            {
                // Null and empty both throw ArgumentNullException. Any other string must be
                // exactly one character, since the writer takes a single char delimiter.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (value.Length != 1)
                {
                    throw new ArgumentException("The separator must be one character long.");
                }

                _writeSeparator = value;
            }
        }



        /// <summary>
        /// Read the contents of the CSV file at the specified file path. The contents of the current
        /// MemoqTb object is replaced. To concatenate CSV files or to merge them, use the FlatTbMerger class.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>True if the operation succeeds.</returns>
        public bool Read(string filePath)
        {
            // The separator comes from a separate pass over the first line, before the CSV reader
            // opens the file. An empty result means no known separator was found, and the method
            // returns false before any existing state is cleared.
            string separator = GetMemoqCsvSeparator(filePath);
            _readSeparator = separator;
            if (separator.Length == 0)
            {
                return false;
            }

            // The location is cleared before reading so that a failed read cannot leave the
            // previous file's location in place alongside half-replaced data.
            _origLocation = string.Empty;
            _entries.Clear();
            // The flags are reset because ProcessHeaderRowFields only ORs bits in. Without the
            // reset, flags from an earlier file would survive into this one.
            _originalColumns = OptionalOriginalColumn.None;
            int rowCount = 0;
            var result = new List<string>();
            using (var sr = new CsvFileReader(filePath, EmptyLineBehavior.Ignore))
            {
                // Only the first character is used as the reader delimiter. The detected
                // separators are all single characters, so nothing is lost.
                sr.Delimiter = separator[0];
                if (sr.ReadRow(result))
                {
                    // create a new list of language levels to be able to remove data in case of error:
                    if (_languageIndexCache != null)
                    {
                        _languageIndexCache.Clear();
                    }

                    // The header parse fills the instance's language map, entry columns, column
                    // count and original-column flags. Entry rows are interpreted through these,
                    // so this call must run before any call to ProcessEntryRowFields.
                    ProcessHeaderRowFields(result, _langInfoProvider, _languages, _entryCols, ref _headerColCount, ref _originalColumns);
                    rowCount++;

                    // The index is rebuilt from _languages right after the header, because
                    // ProcessEntryRowFields looks up each language's level number in this cache.
                    _languageIndexCache = CreateLanguageIndex();
                }
                else
                {
                    throw new MemoqCsvFlatTbException("The file is empty.",
                                                      MemoqCsvFlatTbErrorCode.FileEmpty);
                }

                // At least one row after the header is required. A header-only file throws
                // NoEntryRows even though the header itself was valid.
                if (sr.ReadRow(result))
                {
                    do
                    {
                        ProcessEntryRowFields(result);
                        rowCount++;
                    }
                    while (sr.ReadRow(result));
                }
                else
                {
                    throw new MemoqCsvFlatTbException("The file contains zero entry rows.",
                                                      MemoqCsvFlatTbErrorCode.NoEntryRows);
                }
            }

            // The location is only set after a full successful read, and SaveOriginalColumnsOnly
            // treats a non-empty location as proof that original columns are known. An exception
            // part-way through leaves it empty.
            _origLocation = filePath;
            return true;
        }

        /// <summary>
        /// Write the contents of the current MemoqCsvFlatTb to a file. If the file already exists,
        /// it is overwritten. If the file does not exist, it is created.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>True if the operation succeeds.</returns>
        public bool Write(string filePath)
        {
            // Write depends on the index built by a successful Read. A fresh instance, or one
            // whose header failed to parse, has no language levels and cannot produce a header.
            if (_languageIndexCache == null || _languageIndexCache.Count == 0)
            {
                throw new InvalidOperationException("Language index cache is not initialized.");
            }

            if (_langInfoProvider == null)
            {
                throw new InvalidOperationException("Language information provider is not specified.");
            }

            // get the maximum number of term alternatives at every language level
            int[] languageLevelTermCounts = GetLanguageLevelTermCounts();

            // check whether we are supposed to write only the original columns
            bool origColumnsOnly = SaveOriginalColumnsOnly();

            // check whether the file has any images that need only be written if existent
            bool needImageColumns = origColumnsOnly || NeedImageColumns();

            // The second argument is passed through to the CsvFileWriter constructor unchanged.
            using (var sw = new CsvFileWriter(filePath, true))
            {
                // An unset write separator falls back to tab. The read separator is not reused, so
                // a file read with ";" is written with tabs unless WriteSeparator is set.
                if(!string.IsNullOrEmpty(_writeSeparator) && _writeSeparator.Length == 1)
                {
                    sw.Delimiter = _writeSeparator[0];
                }
                else
                {
                    sw.Delimiter = '\t';
                }

                List<string> colValues = null;

                // write header row
                colValues = GetColumnNames(languageLevelTermCounts, needImageColumns, origColumnsOnly);
                // The header and entry rows must agree column for column. GetColumnNames and
                // GetColumnValues apply the same inclusion conditions in the same order for this
                // reason.
                sw.WriteRow(colValues);

                // write entry rows
                int langLevelCount = _languageIndexCache.Count;
                foreach (FlatTbEntry entry in _entries)
                {
                    colValues = GetColumnValues(entry, langLevelCount, languageLevelTermCounts, needImageColumns, origColumnsOnly);
                    sw.WriteRow(colValues);
                }
            }

            return true;
        }

        /// <summary>
        /// Verify whether the specified file is parsable as a memoQ-specific CSV file (ignores the
        /// flat term base data and the actual file object in memory).
        /// </summary>
        /// <param name="filePath">File to verify.</param>
        /// <returns>True if the file can be parsed as a memoQ-specific CSV file, excluding the flat
        /// term base data.</returns>
        public static bool VerifyFile(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // An empty path is reported the same way as null.
            if (filePath == string.Empty)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // parse the file until the first error is hit (exception thrown)
            _ = GetFileLanguageCodes(filePath);
            return true;
        }

        /// <summary>
        /// Get the language codes of the language levels contained in the specfified memoQ-specific
        /// flat term base file (.csv or .txt).
        /// </summary>
        /// <param name="filePath">File path to memoQ-specific flat term base file (.csv or .txt).</param>
        /// <returns>List of the language codes contained in the file. If an error occurs or the list of
        /// language codes cannot be retrieved, an empty list is returned.</returns>
        public static List<string> GetFileLanguageCodes(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (filePath == string.Empty)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            CheckFileExists(filePath);

            List<string> langCodes = new List<string>();
            // A file with no recognisable separator in its first line gives an empty list instead
            // of throwing.
            string separator = GetMemoqCsvSeparator(filePath);
            if (separator.Length == 0)
            {
                return langCodes;
            }

            var fieldValues = new List<string>();
            using (var sr = new CsvFileReader(filePath, EmptyLineBehavior.Ignore))
            {
                sr.Delimiter = separator[0];
                int colCount = 0;
                OptionalOriginalColumn origCols = OptionalOriginalColumn.None;
                if (sr.ReadRow(fieldValues))
                {
                    var entryCols = new List<FlatTbEntryColumn>();
                    var languages = new Dictionary<string, FlatTbLanguageColumnSet>(StringComparer.InvariantCultureIgnoreCase);

                    // A throwaway provider and throwaway collections are used, so checking a file
                    // leaves no trace in any instance.
                    ProcessHeaderRowFields(fieldValues, new MemoqBasicLanguageInfoProvider(),
                                           languages, entryCols, ref colCount, ref origCols);
                    if (languages.Count > 0)
                    {
                        langCodes = languages.Keys.ToList();
                    }
                }
                else
                {
                    throw new MemoqCsvFlatTbException("The file is empty.",
                                                      MemoqCsvFlatTbErrorCode.FileEmpty);
                }

                if (sr.ReadRow(fieldValues))
                {
                    do
                    {
                        // Rows are only counted, not parsed into entries, so rows without an ID or
                        // term still pass here although Read would drop them.
                        if (fieldValues.Count != colCount)
                        {
                            throw new MemoqCsvFlatTbException("Incorrect number of columns in a CSV row.",
                                                              MemoqCsvFlatTbErrorCode.IncorrectCsvColumnCount);
                        }
                    }
                    while (sr.ReadRow(fieldValues));
                }
                else
                {
                    throw new MemoqCsvFlatTbException("The file contains zero entry rows.",
                                                      MemoqCsvFlatTbErrorCode.NoEntryRows);
                }
            }

            return langCodes;
        }

        /// <summary>
        /// Get string representation for matching mode used in memoQ CSV files.
        /// </summary>
        /// <param name="matchingMode">Matching mode.</param>
        /// <returns>String representation for matching mode.</returns>
        public static string MatchingModeToString(FlatTbMatchingMode matchingMode)
        {
            switch (matchingMode)
            {
                case FlatTbMatchingMode.HalfPrefix:
                    return "HalfPrefix";
                case FlatTbMatchingMode.Prefix:
                    return "Prefix";
                case FlatTbMatchingMode.Custom:
                    return "Custom";
                case FlatTbMatchingMode.NoPrefix:
                    return "NoPrefix";
                case FlatTbMatchingMode.None:
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get string representation for case sensitivity used in memoQ CSV files.
        /// </summary>
        /// <param name="caseSensitivity">Case sensitivity.</param>
        /// <returns>String representation for case sensitivity.</returns>
        public static string CaseSensitivityToString(FlatTbCaseSensitivity caseSensitivity)
        {
            switch (caseSensitivity)
            {
                case FlatTbCaseSensitivity.Permissive:
                    return "CasePermissive";
                case FlatTbCaseSensitivity.Insensitive:
                    return "CaseInsense";
                case FlatTbCaseSensitivity.Sensitive:
                    return "CaseSense";
                case FlatTbCaseSensitivity.None:
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get string representation for gender used in memoQ CSV files.
        /// </summary>
        /// <param name="gender">Gender.</param>
        /// <returns>String representation for gender.</returns>
        public static string GenderToString(FlatTbGenderType gender)
        {
            switch (gender)
            {
                case FlatTbGenderType.None:
                    return string.Empty;
                case FlatTbGenderType.Masculine:
                    return "Masc";
                case FlatTbGenderType.Feminine:
                    return "Fem";
                case FlatTbGenderType.Neutral:
                    return "Neu";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get string representation for number used in memoQ CSV files.
        /// </summary>
        /// <param name="number">Number.</param>
        /// <returns>String representation for number.</returns>
        public static string NumberToString(FlatTbNumberType number)
        {
            switch (number)
            {
                case FlatTbNumberType.None:
                    return string.Empty;
                case FlatTbNumberType.Singular:
                    return "Sg";
                case FlatTbNumberType.Plural:
                    return "Pl";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get string representation for part of speech used in memoQ CSV files.
        /// </summary>
        /// <param name="posType">Part of speech.</param>
        /// <returns>String representation for part of speech.</returns>
        public static string PartOfSpeechToString(FlatTbPosType posType)
        {
            switch (posType)
            {
                case FlatTbPosType.None:
                    return string.Empty;
                case FlatTbPosType.Noun:
                    return "Noun";
                case FlatTbPosType.Adjective:
                    return "Adj";
                case FlatTbPosType.Adverb:
                    return "Adv";
                case FlatTbPosType.Verb:
                    return "Verb";
                case FlatTbPosType.Other:
                    return "PoSOther";
                default:
                    return string.Empty;
            }
        }



        /// <summary>
        /// Checks whether the CSV file is to be saved with the original columns only, no additional
        /// columns for images (as used in memoQ server-hosted term bases).
        /// </summary>
        /// <returns>
        /// True if the original columns only are to be exported with the CSV file.
        /// </returns>
        private bool SaveOriginalColumnsOnly()
        {
            // Original-only output needs both the flag and a file that was actually read.
            // Otherwise _originalColumns holds no meaningful record of which columns existed, and
            // the full set is written.
            bool origFileExists = !string.IsNullOrEmpty(_origLocation);
            return ForceWriteOriginalColumns && origFileExists;
        }

        private static void CheckFileExists(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new MemoqCsvFlatTbException(string.Format("File '{0}' does not exist.", filePath),
                                                      MemoqCsvFlatTbErrorCode.FileDoesNotExist);
            }
        }

        /// <summary>
        /// Gets the CSV column names.
        /// </summary>
        /// <param name="languageLevelTermCounts">Language level term counts.</param>
        /// <param name="writeOriginalColumnsOnly">True if optional columns of the original CSV file
        /// should be included while all added columns excluded.</param>
        /// <returns>CSV column names.</returns>
        private List<string> GetColumnNames(int[] languageLevelTermCounts, bool needImageColumns, bool writeOriginalColumnsOnly)
        {
            // these are in the right order
            List<string> columnNames = new List<string>();

            // Entry_# is optional on import in term base with one language
            columnNames.Add("Entry_ID");

            //
            // I. Standard part of the term base header row
            //
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Subject) == OptionalOriginalColumn.Subject)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Subject");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Domain) == OptionalOriginalColumn.Domain)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Domain");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ClientId) == OptionalOriginalColumn.ClientId)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_ClientID");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ProjectId) == OptionalOriginalColumn.ProjectId)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_ProjectID");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Created) == OptionalOriginalColumn.Created)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Created");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Creator) == OptionalOriginalColumn.Creator)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Creator");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.LastModified) == OptionalOriginalColumn.LastModified)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_LastModified");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Modifier) == OptionalOriginalColumn.Modifier)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Modifier");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Note) == OptionalOriginalColumn.Note)) || (!writeOriginalColumnsOnly))
            {
                columnNames.Add("Entry_Note");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Image) == OptionalOriginalColumn.Image)) || (!writeOriginalColumnsOnly && needImageColumns))
            {
                columnNames.Add("Entry_Image");
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ImageCaption) == OptionalOriginalColumn.ImageCaption)) || (!writeOriginalColumnsOnly && needImageColumns))
            {
                columnNames.Add("Entry_ImageCaption");
            }

            //
            // II. Language-dependent columns of the term base header row
            //
            // delete brackets, parentheses and single quotes; replace hyphens, whitespace,
            // underscores and commas with a single underscore:
            Regex languageNameFilter1 = new Regex(@"[]'[()]", RegexOptions.Compiled | RegexOptions.Singleline);
            Regex languageNameFilter2 = new Regex(@"[-\s_,]+", RegexOptions.Compiled | RegexOptions.Singleline);

            foreach (KeyValuePair<string, FlatTbLanguageColumnSet> entry in _languages)
            {
                // A language key with no info from the provider throws. The header cannot be
                // written without a language name.
                IBasicLanguageInfo inf = _langInfoProvider.GetInfo(entry.Key);
                if (inf == null)
                {
                    throw new MemoqCsvFlatTbException(string.Format(TME.Properties.Resources.MemoqError_IncorrectLanguageCode, entry.Key), 
                                                      MemoqCsvFlatTbErrorCode.IncorrectLanguageCode);
                }

                string languageName = inf.Name;
                languageName = languageNameFilter1.Replace(languageName, string.Empty);
                languageName = languageNameFilter2.Replace(languageName, "_");

                // zero-based
                int langLevelNr = 0;

                // Levels are ordered by the cache index, and the foreach over _languages visits
                // keys in the same order the cache was built from, so header and value columns
                // line up.
                if (_languageIndexCache.TryGetValue(entry.Key, out langLevelNr))
                {
                    int termCount = languageLevelTermCounts[langLevelNr];
                    // Languages with no terms in any entry produce no columns, not even a
                    // definition column, and GetColumnValues skips them the same way.
                    if (termCount != 0)
                    {
                        // add Def column if the language has termbase language levels
                        if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Definition) == OptionalOriginalColumn.Definition)) || (!writeOriginalColumnsOnly))
                        {
                            columnNames.Add(languageName + "_Def");
                        }

                        // Each term alternative takes a text column and a Term_Info column, plus
                        // Term_Example when included. The text column repeats the plain language
                        // name, which ProcessHeaderRowFields treats as the start of a new
                        // alternative.
                        for (int termNr = 0; termNr < termCount; termNr++)
                        {
                            columnNames.Add(languageName);
                            columnNames.Add("Term_Info");

                            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.TermExample) == OptionalOriginalColumn.TermExample)) || (!writeOriginalColumnsOnly))
                            {
                                columnNames.Add("Term_Example");
                            }
                        }
                    }
                }
            }

            return columnNames;
        }

        /// <summary>
        /// Get column values for the specified term base entry.
        /// </summary>
        /// <param name="entry">Term base entry.</param>
        /// <param name="langLevelCount">Number of language levels in the term base: this is the
        /// beginning of the column list after which the language-dependent fields (terms+info) follow.</param>
        /// <param name="languageLevelTermCounts">Language level term numbers. A number greater than
        /// zero at a language level signifies that a language-dependent set of columns (def/term/info)
        /// is written for the entry, otherwise no data is written at the language level.</param>
        /// <param name="writeOriginalColumnsOnly">True if optional columns of the original CSV file
        /// should be included while all added columns excluded.</param>
        /// <returns>CSV column values for the specified entry.</returns>
        private List<string> GetColumnValues(FlatTbEntry entry, int langLevelCount, int[] languageLevelTermCounts, bool needImageColumns, bool writeOriginalColumnsOnly)
        {
            // these are in the right order
            List<string> colValues = new List<string>();

            // Entry_ID is always the first value, matching the unconditional first header column.
            colValues.Add(entry.Id == null ? string.Empty : entry.Id.ToString());

            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Subject) == OptionalOriginalColumn.Subject)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.Subject == null ? string.Empty : entry.Subject.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Domain) == OptionalOriginalColumn.Domain)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.Domain == null ? string.Empty : entry.Domain.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ClientId) == OptionalOriginalColumn.ClientId)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.Client == null ? string.Empty : entry.Client.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ProjectId) == OptionalOriginalColumn.ProjectId)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.Project == null ? string.Empty : entry.Project.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Created) == OptionalOriginalColumn.Created)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.CreationDate == null ? string.Empty : entry.CreationDate.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Creator) == OptionalOriginalColumn.Creator)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.CreatedBy == null ? string.Empty : entry.CreatedBy.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.LastModified) == OptionalOriginalColumn.LastModified)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.ModificationDate == null ? string.Empty : entry.ModificationDate.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Modifier) == OptionalOriginalColumn.Modifier)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.ModifiedBy == null ? string.Empty : entry.ModifiedBy.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Note) == OptionalOriginalColumn.Note)) || (!writeOriginalColumnsOnly))
            {
                colValues.Add(entry.Note == null ? string.Empty : entry.Note.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Image) == OptionalOriginalColumn.Image)) || (!writeOriginalColumnsOnly && needImageColumns))
            {
                colValues.Add(entry.Image == null ? string.Empty : entry.Image.ToString());
            }
            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.ImageCaption) == OptionalOriginalColumn.ImageCaption)) || (!writeOriginalColumnsOnly && needImageColumns))
            {
                colValues.Add(entry.ImageCaption == null ? string.Empty : entry.ImageCaption.ToString());
            }

            // Levels are walked by index 0..count-1. This assumes the entry's levels are laid out
            // in cache index order, which ProcessEntryRowFields ensures by using the same index.
            for (int i = 0; i < langLevelCount; i++)
            {
                // GetLanguageLevel can return null, as the checks elsewhere show; a null level is
                // written as empty columns.
                FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(i);
                int altCount = langLevel?.TermAlternatives.Count ?? 0;

                // is there any data to write for the i'th language level? if not, do not write the
                // fields (there can be Def without Term, etc)
                if (languageLevelTermCounts[i] != 0)
                {
                    if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.Definition) == OptionalOriginalColumn.Definition)) || (!writeOriginalColumnsOnly))
                    {
                        colValues.Add(langLevel?.Definition == null ? string.Empty : langLevel.Definition.ToString());
                    }

                    // non-exceeding number of term alternatives
                    foreach (FlatTbTerm term in langLevel?.TermAlternatives ?? Enumerable.Empty<FlatTbTerm>())
                    {
                        colValues.Add(term.Text);
                        colValues.Add(GetTermInfoString(term));
                        if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.TermExample) == OptionalOriginalColumn.TermExample)) || (!writeOriginalColumnsOnly))
                        {
                            colValues.Add(term.Example == null ? string.Empty : term.Example.ToString());
                        }
                    }

                    // pad with empty columns if needed
                    if (languageLevelTermCounts[i] > altCount)
                    {
                        for(int j = 0; j < languageLevelTermCounts[i] - altCount; j++)
                        {
                            colValues.Add(string.Empty);
                            colValues.Add(string.Empty);
                            if ((writeOriginalColumnsOnly && ((_originalColumns & OptionalOriginalColumn.TermExample) == OptionalOriginalColumn.TermExample)) || (!writeOriginalColumnsOnly))
                            {
                                colValues.Add(string.Empty);
                            }
                        }
                    }
                }
            }

            return colValues;
        }

        /// <summary>
        /// Checks whether the file has any images that need only be written if existent.
        /// </summary>
        /// <returns>True if any image column is existing, false if none can be saved.</returns>
        private bool NeedImageColumns()
        {
            // A value whose ToString is empty counts as no image.
            return _entries.Any(entry => (entry.Image != null && entry.Image.ToString() != string.Empty) ||
                                         (entry.ImageCaption != null && entry.ImageCaption.ToString() != string.Empty));
        }

        /// <summary>
        /// Set term info properties of the specified term using the CSV file field
        /// attribute-containing value.
        /// </summary>
        /// <param name="term">Destination object.</param>
        /// <param name="csvFieldValue">Term options from the CSV file.</param>
        private void SetTermInfo(FlatTbTerm term, string csvFieldValue)
        {
            if (term == null)
            {
                throw new ArgumentNullException(nameof(term));
            }

            if (csvFieldValue == null)
            {
                throw new ArgumentNullException(nameof(csvFieldValue));
            }

            // memoQ defaults
            term.CaseSensitivity = FlatTbCaseSensitivity.Permissive;
            term.Gender = FlatTbGenderType.None;
            term.MatchingMode = FlatTbMatchingMode.HalfPrefix;
            term.PartOfSpeech = FlatTbPosType.None;
            term.Number = FlatTbNumberType.None;
            term.Forbidden = false;

            // split by semicolon an examine each
            string[] attributes = csvFieldValue.Split(';');
            foreach (string frag in attributes)
            {
                // 2020.09.11: The "strcmp" native function used by memoQ (for .csv files) ignores
                // whitespace at the start and end of strings that are compared. This means, for example,
                // that when importing a flat file having a term attribute semicolon list with whitespace, 
                // the case sensitivity setting is still imported correctly, which wouldn't be the case
                // if memoQ used the string.CompareTo() function in C#. So we must also ignore whitespace
                // at string ends in our code to prevent import failures.
                switch (frag.Trim().ToLowerInvariant())
                {
                    case "casepermissive":
                        term.CaseSensitivity = FlatTbCaseSensitivity.Permissive;
                        break;
                    case "casesense":
                        term.CaseSensitivity = FlatTbCaseSensitivity.Sensitive;
                        break;
                    case "caseinsense":
                        term.CaseSensitivity = FlatTbCaseSensitivity.Insensitive;
                        break;
                    case "masc":
                        term.Gender = FlatTbGenderType.Masculine;
                        break;
                    case "fem":
                        term.Gender = FlatTbGenderType.Feminine;
                        break;
                    case "neu":
                        term.Gender = FlatTbGenderType.Neutral;
                        break;
                    case "sg":
                        term.Number = FlatTbNumberType.Singular;
                        break;
                    case "pl":
                        term.Number = FlatTbNumberType.Plural;
                        break;
                    case "noun":
                        term.PartOfSpeech = FlatTbPosType.Noun;
                        break;
                    case "adj":
                        term.PartOfSpeech = FlatTbPosType.Adjective;
                        break;
                    case "adv":
                        term.PartOfSpeech = FlatTbPosType.Adverb;
                        break;
                    case "verb":
                        term.PartOfSpeech = FlatTbPosType.Verb;
                        break;
                    case "posother":
                        term.PartOfSpeech = FlatTbPosType.Other;
                        break;
                    case "nonterm":
                        term.Forbidden = true;
                        break;
                    case "halfprefix":
                        term.MatchingMode = FlatTbMatchingMode.HalfPrefix;
                        break;
                    case "prefix":
                        term.MatchingMode = FlatTbMatchingMode.Prefix;
                        break;
                    case "custom":
                        term.MatchingMode = FlatTbMatchingMode.Custom;
                        break;
                    case "noprefix":
                        term.MatchingMode = FlatTbMatchingMode.NoPrefix;
                        break;
                }
            }
        }

        /// <summary>
        /// Get term info displayed on the term base creation page as a string, using
        /// memoQ-specific composite string notation.
        /// </summary>
        /// <param name="term">Term.</param>
        /// <returns>Term info as a string, using memoQ-specific composite string notation.</returns>
        private string GetTermInfoString(FlatTbTerm term)
        {
            if (term == null)
            {
                throw new ArgumentNullException(nameof(term));
            }

            // Builds a ";"-joined list in a fixed order: case, gender, number, part of speech,
            // NonTerm, then matching mode. Empty attributes are left out, so no stray separators
            // appear. For example, Sensitive, Fem, Noun with HalfPrefix gives
            // "CaseSense;Fem;Noun;HalfPrefix".
            string term_info = string.Empty;
            string valueOfAttribute;
            bool wasAnyFieldWritten = false;

            // case
            valueOfAttribute = CaseSensitivityToString(term.CaseSensitivity);
            if (valueOfAttribute != string.Empty)
            {
                term_info += valueOfAttribute;
                wasAnyFieldWritten = true;
            }

            // gender
            valueOfAttribute = GenderToString(term.Gender);
            if (valueOfAttribute != string.Empty)
            {
                if (wasAnyFieldWritten) { term_info += ";"; }
                else wasAnyFieldWritten = true;
                term_info += valueOfAttribute;
            }

            // number
            valueOfAttribute = NumberToString(term.Number);
            if (valueOfAttribute != string.Empty)
            {
                if (wasAnyFieldWritten) term_info += ";";
                else wasAnyFieldWritten = true;
                term_info += valueOfAttribute;
            }

            // part of speech
            valueOfAttribute = PartOfSpeechToString(term.PartOfSpeech);
            if (valueOfAttribute != string.Empty)
            {
                if (wasAnyFieldWritten) term_info += ";";
                else wasAnyFieldWritten = true;
                term_info += valueOfAttribute;
            }

            // forbidden
            if (term.Forbidden)
            {
                if (wasAnyFieldWritten) term_info += ";";
                else wasAnyFieldWritten = true;
                term_info += "NonTerm";
            }

            // match type
            valueOfAttribute = MatchingModeToString(term.MatchingMode);
            if (valueOfAttribute != string.Empty)
            {
                // Matching mode is last, so wasAnyFieldWritten does not need updating after it.
                if (wasAnyFieldWritten) term_info += ";";
                term_info += valueOfAttribute;
            }
            return term_info;
        }

        /// <summary>
        /// Process the header row (title row, row 1, with column names) to acquire column
        /// information.
        /// </summary>
        private static void ProcessHeaderRowFields(List<string> fieldValues,
                                                   MemoqBasicLanguageInfoProvider langInfoProvider,
                                                   Dictionary<string, FlatTbLanguageColumnSet> languageLevels,
                                                   List<FlatTbEntryColumn> entryColumns, ref int columnCount,
                                                   ref OptionalOriginalColumn originalColumns)
        {
            if (langInfoProvider == null)
            {
                throw new InvalidOperationException("Language information provider is not specified.");
            }

            if (fieldValues == null)
            {
                throw new ArgumentNullException(nameof(fieldValues));
            }

            // The header's field count becomes the required count for every entry row. Rows with
            // more or fewer fields are rejected.
            columnCount = fieldValues.Count;

            // The caller's collections are cleared, so a header parse always replaces earlier
            // column layout. originalColumns is only ORed, so the caller must reset it.
            entryColumns.Clear();
            languageLevels.Clear();

            // this will hold the column positions of "current" language level columns, i.e. those
            // that follow a given language column in certain positions (term count)
            FlatTbLanguageColumnSet currentLangLevel = null;
            FlatTbTermColumnSet currentTermRowCols = null;

            bool hasIdColumn = false;
            bool hasTermInfo = false;

            for (int i = 0; i < fieldValues.Count; i++)
            {
                // The trimmed name is also what is stored as the column Name.
                string fieldValue = fieldValues[i].Trim();

                // 2020.09.11: The "strcmp" native function used by memoQ (for .csv files) ignores
                // whitespace at the start and end of strings that are compared and is not case
                // sensitive, so a header such as " Entry_id " is still recognized as the entry
                // identifier column. That is why the field value is trimmed and ToLowerInvariant()
                // is called below to prevent import failures.

                switch (fieldValue.ToLowerInvariant())
                {
                    // standard attributes of an entry have their own columns
                    
                    case "entry_id":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Id
                        });
                        hasIdColumn = true;
                        break;

                    case "entry_subject":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Subject
                        });
                        originalColumns |= OptionalOriginalColumn.Subject;
                        break;

                    case "entry_domain":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Domain
                        });
                        originalColumns |= OptionalOriginalColumn.Domain;
                        break;

                    case "entry_clientid":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Client
                        });
                        originalColumns |= OptionalOriginalColumn.ClientId;
                        break;

                    case "entry_projectid":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Project
                        });
                        originalColumns |= OptionalOriginalColumn.ProjectId;
                        break;

                    case "entry_created":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.CreationDate
                        });
                        originalColumns |= OptionalOriginalColumn.Created;
                        break;

                    case "entry_creator":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.CreatedBy
                        });
                        originalColumns |= OptionalOriginalColumn.Creator;
                        break;

                    case "entry_lastmodified":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.ModificationDate
                        });
                        originalColumns |= OptionalOriginalColumn.LastModified;
                        break;

                    case "entry_modifier":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.ModifiedBy
                        });
                        originalColumns |= OptionalOriginalColumn.Modifier;
                        break;

                    case "entry_note":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Note
                        });
                        originalColumns |= OptionalOriginalColumn.Note;
                        break;

                    case "entry_image":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.Image
                        });
                        originalColumns |= OptionalOriginalColumn.Image;
                        break;

                    case "entry_imagecaption":
                        entryColumns.Add(new FlatTbEntryColumn()
                        {
                            Index = i,
                            Name = fieldValue,
                            Type = FlatTbEntryFieldType.ImageCaption
                        });
                        originalColumns |= OptionalOriginalColumn.ImageCaption;
                        break;

                    // term alternatives after this column
                    case "term_info":
                        // Term_Info and Term_Example attach to the most recent language text
                        // column, so they are only valid after one. A language "_Def" column sets
                        // currentLangLevel but not currentTermRowCols, so a Def before any term
                        // column still fails this check.
                        if (currentTermRowCols != null && currentLangLevel != null)
                        {
                            currentTermRowCols.AddTermColumn(FlatTbTermFieldType.CompositeOptions, i, fieldValue);
                        }
                        else
                        {
                            throw new MemoqCsvFlatTbException("Term_Info column must follow a term text column.",
                                                              MemoqCsvFlatTbErrorCode.IncorrectCsvStructure);
                        }
                        // At least one Term_Info column must exist anywhere in the header, checked
                        // after the loop.
                        hasTermInfo = true;
                        break;

                    // term alternatives after this column
                    case "term_example":
                        if (currentTermRowCols != null && currentLangLevel != null)
                        {
                            currentTermRowCols.AddTermColumn(FlatTbTermFieldType.Example, i, fieldValue);
                        }
                        else
                        {
                            throw new MemoqCsvFlatTbException("Term_Example column must follow a term text column.",
                                                              MemoqCsvFlatTbErrorCode.IncorrectCsvStructure);
                        }
                        originalColumns |= OptionalOriginalColumn.TermExample;
                        break;

                    default:
                        // language def
                        if (fieldValue.EndsWith("_Def", StringComparison.InvariantCultureIgnoreCase))
                        {
                            string langNameToSearch = fieldValue.Substring(0, fieldValue.Length - 4);

                            IBasicLanguageInfo inf = langInfoProvider.FindSingle(langNameToSearch, true, ttBasicLanguageSearchFields.Name);
                            if (inf != null)
                            {
                                // A Def column can come before or after its language's term
                                // columns. Both branches share the same language entry by looking
                                // it up before creating one.
                                if (!languageLevels.TryGetValue(inf.Code, out currentLangLevel))
                                {
                                    currentLangLevel = new FlatTbLanguageColumnSet();
                                    currentLangLevel.Language = new FlatTbLanguage()
                                    {
                                        Code = inf.Code,
                                        Name = inf.Name
                                    };
                                    // Dictionary keys use the case-insensitive comparer, so codes
                                    // differing only in case fall into one level.
                                    languageLevels.Add(inf.Code, currentLangLevel);
                                }

                                // Several Def columns for one language are all recorded, but
                                // ProcessEntryRowFields reads only the first.
                                currentLangLevel.LanguageLevelColumns.Add(new FlatTbLanguageColumn()
                                {
                                    Index = i,
                                    Name = fieldValue,
                                    Type = FlatTbLanguageFieldType.Definition
                                });
                                originalColumns |= OptionalOriginalColumn.Definition;
                            }
                        }

                        // language
                        else
                        {
                            // Any other header that resolves to a language name starts a new term
                            // alternative. Unrecognised headers are ignored, and their values are
                            // never read.
                            IBasicLanguageInfo inf = langInfoProvider.FindSingle(fieldValue, true, ttBasicLanguageSearchFields.Name);
                            if (inf != null)
                            {
                                // language should be referenced (there might already be some stuff in
                                // there, e.g. a description): add new if not
                                if (!languageLevels.TryGetValue(inf.Code, out currentLangLevel))
                                {
                                    currentLangLevel = new FlatTbLanguageColumnSet();
                                    currentLangLevel.Language = new FlatTbLanguage()
                                    {
                                        Code = inf.Code,
                                        Name = inf.Name
                                    };
                                    languageLevels.Add(inf.Code, currentLangLevel);
                                }

                                // Each repeated language column opens a fresh term column set.
                                // Following Term_Info or Term_Example columns belong to this
                                // alternative until the next language column.
                                currentTermRowCols = new FlatTbTermColumnSet();
                                currentTermRowCols.AddTermColumn(FlatTbTermFieldType.Text, i, fieldValue);

                                currentLangLevel.TermColumnSets.Add(currentTermRowCols);
                            }
                        }
                        break;
                }
            }

            // Structural checks run after the whole header has been scanned. An Entry_ID check
            // comes first, so a header lacking several parts reports the missing ID.
            if (!hasIdColumn)
            {
                throw new MemoqCsvFlatTbException("Entry_ID field is missing.",
                                                  MemoqCsvFlatTbErrorCode.EntryIdMissing);
            }

            if (!hasTermInfo)
            {
                throw new MemoqCsvFlatTbException("Term_Info fields are missing.",
                                                  MemoqCsvFlatTbErrorCode.IncorrectCsvStructure);
            }

            if (languageLevels.Count == 0)
            {
                throw new MemoqCsvFlatTbException("No term text columns found.",
                                                  MemoqCsvFlatTbErrorCode.TermMissing);
            }
        }

        /// <summary>
        /// Processes a row with entry data (non-header rows).
        /// </summary>
        /// <param name="fieldValues">List of field values in the row.</param>
        private void ProcessEntryRowFields(List<string> fieldValues)
        {
            if (fieldValues == null)
            {
                throw new ArgumentNullException(nameof(fieldValues));
            }

            // The row must have exactly the header's field count. A short or long row aborts the
            // whole read, and entries added so far remain in _entries.
            if (fieldValues.Count != _headerColCount)
            {
                throw new MemoqCsvFlatTbException("Incorrect number of columns in a CSV row.",
                                                  MemoqCsvFlatTbErrorCode.IncorrectCsvColumnCount);
            }

            FlatTbEntry newEntry = new FlatTbEntry();

            // standard fields
            foreach (FlatTbEntryColumn col in _entryCols)
            {
                switch (col.Type)
                {
                    case FlatTbEntryFieldType.Id:
                        newEntry.Id = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Subject:
                        newEntry.Subject = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Domain:
                        newEntry.Domain = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Client:
                        newEntry.Client = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Project:
                        newEntry.Project = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.CreationDate:
                        newEntry.CreationDate = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.CreatedBy:
                        newEntry.CreatedBy = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.ModificationDate:
                        newEntry.ModificationDate = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.ModifiedBy:
                        newEntry.ModifiedBy = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Note:
                        newEntry.Note = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.Image:
                        newEntry.Image = fieldValues[col.Index];
                        break;
                    case FlatTbEntryFieldType.ImageCaption:
                        newEntry.ImageCaption = fieldValues[col.Index];
                        break;
                }
            }

            // One level is created per language, indexed the same way as _languageIndexCache.
            newEntry.InitLanguageInfos(_languages.Count);

            // language-dependent fields (term alternatives)
            int termCount = 0;

            foreach (KeyValuePair<string, FlatTbLanguageColumnSet> entry in _languages)
            {
                // zero-based
                int langLevelNr = 0;

                if (_languageIndexCache.TryGetValue(entry.Key, out langLevelNr))
                {
                    FlatTbEntryLanguageLevel entryLangLevel = newEntry.GetLanguageLevel(langLevelNr);
                    if (entryLangLevel != null)
                    {
                        FlatTbLanguageColumnSet langColSet = entry.Value;
                        List<FlatTbLanguageColumn> langLevelCols = langColSet.LanguageLevelColumns;

                        // language level columns
                        if (langLevelCols.Count > 0)
                        {
                            // may not be present
                            entryLangLevel.Definition = fieldValues[langLevelCols[0].Index];
                        }

                        foreach (FlatTbTermColumnSet terms in langColSet.TermColumnSets)
                        {
                            FlatTbTerm curTerm = new FlatTbTerm();

                            // term row columns
                            foreach (FlatTbTermColumn termCol in terms.TermColumns)
                            {
                                switch (termCol.Type)
                                {
                                    case FlatTbTermFieldType.Text:
                                        // Term text is trimmed, so a text of only whitespace
                                        // becomes empty and the alternative is dropped below.
                                        curTerm.Text = fieldValues[termCol.Index].Trim();
                                        break;
                                    case FlatTbTermFieldType.Example:
                                        curTerm.Example = fieldValues[termCol.Index];
                                        break;
                                    case FlatTbTermFieldType.CompositeOptions:
                                        // SetTermInfo resets attributes to defaults. A Term_Info
                                        // column therefore sets every attribute, while an
                                        // alternative without one keeps FlatTbTerm's own initial
                                        // values.
                                        SetTermInfo(curTerm, fieldValues[termCol.Index]);
                                        break;
                                }
                            }

                            // must have term, otherwise ignore the column set
                            if (curTerm.Text != string.Empty)
                            {
                                entryLangLevel.TermAlternatives.Add(curTerm);
                                termCount++;
                            }
                        }
                    }
                }
            }

            // important: the entry must contain at least a term and an entry ID
            if (newEntry.Id != null && newEntry.Id.ToString() != string.Empty && termCount > 0)
            {
                _entries.Add(newEntry);
            }
        }

        /// <summary>
        /// Create a dictionary with language code keys and (zero-based) language level index values.
        /// </summary>
        /// <returns>Dictionary with language code keys and language level index values.</returns>
        private Dictionary<string, int> CreateLanguageIndex()
        {
            if (_languages == null)
            {
                throw new InvalidOperationException();
            }

            // The index uses the same comparer as _languages, so a lookup by code is
            // case-insensitive in both places.
            Dictionary<string, int> result
                = new Dictionary<string, int>(_languages.Comparer);

            if (_languages.Count > 0)
            {
                int index = 0;
                // Indices follow the map's enumeration order, 0, 1, 2 and so on. Reading, padding
                // and writing all rely on this same order.
                foreach (KeyValuePair<string, FlatTbLanguageColumnSet> entry in _languages)
                {
                    result.Add(entry.Key, index);
                    index++;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the count of term alternative columns at each language level. The count depends on
        /// the term alternative with the highest count at each language level.
        /// </summary>
        /// <returns>Array of term alternative columns (signed 32-bit integers) corresponding to
        /// each language level. The array index signifies the language level, i.e. term alternative
        /// columns for the nth language level are found at Array[n].</returns>
        private int[] GetLanguageLevelTermCounts()
        {
            // Term counts are sized by the cache's language count, so entries must have been built
            // with InitLanguageInfos for the same number of languages.
            if (_languageIndexCache == null || _languageIndexCache.Count == 0)
            {
                throw new InvalidOperationException("Language index cache is not initialized.");
            }

            int langCount = _languageIndexCache.Count;
            int[] result = new int[langCount];

            // The result holds the maximum number of term alternatives per level across all
            // entries. For example, if one entry has 2 English terms and another has 3, English
            // gets 3 column triplets and shorter entries are padded. A level with 0 everywhere
            // gets no columns at all.
            foreach (FlatTbEntry entry in _entries)
            {
                for (int i = 0; i < langCount; i++)
                {
                    FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(i);
                    // A null level is skipped and leaves the maximum unchanged.
                    if (langLevel != null)
                    {
                        int termAlternativesCount = langLevel.TermAlternatives.Count;
                        if (result[i] < termAlternativesCount)
                        {
                            result[i] = termAlternativesCount;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the separator by counting ";", "," and "\t" in the first line only and taking the
        /// one with the most hits. Ties go to the earlier candidate, because the count must
        /// strictly exceed the best so far. For example, "Entry_ID;English,UK;Term_Info" has 2
        /// semicolons and 1 comma, so ";" wins. A first line with none of the three, or an empty
        /// file, returns an empty string.
        /// </summary>
        private static string GetMemoqCsvSeparator(string filePath)
        {
            int bestCount = 0;
            string separator = string.Empty;
            using (TextReader sr = File.OpenText(filePath))
            {
                string line = sr.ReadLine();
                if (line != null)
                {
                    string[] prospects = new string[] { ";", ",", "\t" };
                    for (int p = 0; p < prospects.Length; p++)
                    {
                        int i = 0;
                        int hitCount = 0;
                        // Occurrences are counted without overlap: the search restarts just after
                        // each hit. For single-character candidates this is a plain character
                        // count.
                        while ((i = line.IndexOf(prospects[p],
                                                 i, StringComparison.InvariantCulture)) >= 0)
                        {
                            hitCount++;
                            i += prospects[p].Length;
                        }
                        // The comparison is strict so that a later candidate must beat the earlier
                        // one. With three commas and three tabs, "," is kept.
                        if (hitCount > bestCount)
                        {
                            bestCount = hitCount;
                            separator = prospects[p];
                        }
                    }
                }
            }

            return separator;
        }


        #region Helper types

        /// <summary>
        /// Optional types of entries in memoQ-specific CSV term base.
        /// </summary>
        [Flags]
        private enum OptionalOriginalColumn
        {
            /// <summary>
            /// No optional subject type.
            /// </summary>
            None = 0x0,
            
            /// <summary>
            /// Subject optional type.
            /// </summary>
            Subject = 0x01,

            /// <summary>
            /// Domain optional type.
            /// </summary>
            Domain = 0x02,

            /// <summary>
            /// Client ID optional type.
            /// </summary>
            ClientId = 0x04,

            /// <summary>
            /// Project ID optional type.
            /// </summary>
            ProjectId = 0x08,

            /// <summary>
            /// Created optional type.
            /// </summary>
            Created = 0x10,

            /// <summary>
            /// Creator optional type.
            /// </summary>
            Creator = 0x20,

            /// <summary>
            /// Last modified optional type.
            /// </summary>
            LastModified = 0x40,

            /// <summary>
            /// Modifier optional type.
            /// </summary>
            Modifier = 0x80,

            /// <summary>
            /// Note optional type.
            /// </summary>
            Note = 0x100,

            /// <summary>
            /// Image optional type.
            /// </summary>
            Image = 0x200,

            /// <summary>
            /// Image caption type.
            /// </summary>
            ImageCaption = 0x400,

            /// <summary>
            /// Term example type.
            /// </summary>
            TermExample = 0x800,

            /// <summary>
            /// Definition type.
            /// </summary>
            Definition = 0x1000
        }

        #endregion
    }
}
