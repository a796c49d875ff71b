using System;
using System.Collections.Generic;
using System.Threading;
using JaldeNia;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Languages;
using JaldeNia.Logging;
using JaldeNia.Morphology;
using JaldeNia.Threading.Progress;

namespace TME
{
    /// <summary>
    /// Provides functionality for manipulating Excel based termbases that are exported from the <b>memoQ XLIFF Textbase Converter</b> command line utility.
    /// </summary>
    public class MemoqExcelTermbaseManager : TermbaseManagerBase
    {
        /// <summary>
        /// Either symbol in a term text marks it as carrying memoQ fuzzy markup, so it starts in
        /// Custom matching mode instead of HalfPrefix.
        /// </summary>
        private readonly char[] _memoqFuzzySymbols = new char[] {'|', '*'};

        private List<ColumnLanguageMapping> _columnLanguageMappings;
        private bool _firstRowHasColumnNames;

        private string _termSeparator = string.Empty;

        private FreeFormatExcelFlatTb _termbase;
        private TermTextReader _termTextReader;
        /// <summary>
        /// Maps each termbase term that was split into several texts to its split parts, in read
        /// order, so Write can rejoin them with the separator.
        /// </summary>
        private Dictionary<FlatTbTerm, List<TermbaseManagerTermInfo>> _termIndexLookupDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoqExcelTermbaseManager"/> class.
        /// </summary>
        public MemoqExcelTermbaseManager()
        {
            CatTool = TermAppCatTool.MemoQ;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the list of column-language mappings that should be used when reading the Excel termbase.
        /// </summary>
        /// <value>The column language mappings.</value>
        /// <exception cref="System.ArgumentNullException">value is <c>null</c>.</exception>
        public List<ColumnLanguageMapping> ColumnLanguageMappings
        {
            get { return _columnLanguageMappings; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");

                _columnLanguageMappings = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Excel termbase has a row at the beginning that contains the column names.
        /// </summary>
        /// <value><c>true</c> if the first row of the sheet contains the column names; otherwise, <c>false</c>.</value>
        public bool FirstRowHasColumnNames
        {
            get { return _firstRowHasColumnNames; }
            set { _firstRowHasColumnNames = value; }
        }

        /// <summary>
        /// Gets or sets the terms separator.
        /// </summary>
        /// <remarks>
        /// The value of this property is used similarly to the "Use the following separator when joining multiple lookup results" option from the Preferences section of memoQ.
        /// <para/>
        /// If the value is else than an empty or null string, every time multiple terms are used for the same search text, a compound term is created at runtime that
        /// includes all terms joined in the order they are displayed in the termbase results list and separated by the specific value.
        /// <para/>
        /// Empty or null strings for this property value mean that the functionality of modifying the terms based on their separator is not used.
        /// </remarks>
        /// <value>The terms separator.</value>
        public string TermSeparator
        {
            // Never returns null, so callers can test the separator with string.IsNullOrEmpty or
            // compare it directly.
            get { return _termSeparator ?? string.Empty; }
            set { _termSeparator = value; }
        }

        public override bool UseBasicMatchingModes
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Determines whether processing could be started, according to the currently set options.
        /// </summary>
        /// <returns><c>true</c> if processing could be started, <c>false</c> otherwise.</returns>
        public override bool CanStartProcessing()
        {
            if (!base.CanStartProcessing()) return false;
            if (ColumnLanguageMappings == null) return false;

            return true;
        }

        /// <summary>
        /// Reads the termbase.
        /// </summary>
        /// <param name="ct">A CancellationToken instance that can be used to cancel the current operation.</param>
        /// <param name="progress">The object that provides a synchronous way to notify the caller with the progress of the current operation.</param>
        /// <returns><c>true</c> if the file was read successfully, <c>false</c> otherwise.</returns>
        public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            // A new termbase object is built on every read, so mappings and the header-row flag
            // must be set before ReadTb to take effect.
            _termbase = new FreeFormatExcelFlatTb();
            _termbase.ColumnLanguageMappings = _columnLanguageMappings;
            _termbase.FirstRowHasColumnNames = _firstRowHasColumnNames;

            return _termbase.Read(FilePath);
        }

        /// <summary>
        /// Parses the terms.
        /// </summary>
        /// <param name="ct">A CancellationToken instance that can be used to cancel the current operation.</param>
        /// <param name="progress">The object that provides a synchronous way to notify the caller with the progress of the current operation.</param>
        /// <returns><c>true</c> if the processing could be started successfully, <c>false</c> otherwise.</returns>
        public override bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            if (_termInfos != null)
            {
                _termInfos.Clear();
            }
            else
            {
                _termInfos = new List<TermbaseManagerTermInfo>();
            }

            // Cleared before parsing because it is created lazily and only holds terms that were
            // split, so stale parts from an earlier parse must not survive.
            _termIndexLookupDictionary = null;

            if (_uniqueTermLanguages != null) _uniqueTermLanguages.Clear();
            if (_uniqueInitialMatchingModes != null) _uniqueInitialMatchingModes.Clear();

            ct.ThrowIfCancellationRequested();
            var langLevelIndexArray = this.GetLanguageLevelIndexArray();
            // Parsing is refused when none of the selected languages exists in the sheet, rather
            // than producing an empty term list.
            if (langLevelIndexArray.Count == 0) throw new TermbaseManagerException(Properties.Resources.Error_TermbaseProcessing_NoSupportedLanguages);

            var wordBreaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            var wordSplitter = new GenericTermWordSplitter();
            // The separator is passed to the reader so that a cell holding several separated terms
            // yields one text per term.
            _termTextReader = new TermTextReader(wordBreaker, wordSplitter, _termSeparator);

            var entryNumber = 0;
            var maxEntries = _termbase.Entries.Count;
            var reportProgressInterval = 10;
            foreach (var entry in _termbase.Entries)
            {
                ct.ThrowIfCancellationRequested();
                entryNumber++;

                for (var i = 0; i < langLevelIndexArray.Count; i++)
                {
                    var langLevel = entry.GetLanguageLevel(langLevelIndexArray[i].Item2);
                    if (langLevel == null) continue;
                    
                    foreach (var termAlternative in langLevel.TermAlternatives)
                    {
                        if (string.IsNullOrEmpty(termAlternative.Text)) continue;

                        var termTexts = _termTextReader.Read(termAlternative.Text);
                        for (var j = 0; j < termTexts.Count; j++)
                        {
                            var termInfo = new TermbaseManagerTermInfo();
                            termInfo.TbTerm = termAlternative;
                            // OldTerm and NewTerm start as the same object, so IsUpdated
                            // presumably depends on NewTerm being replaced rather than edited in
                            // place.
                            termInfo.NewTerm = termInfo.OldTerm = termTexts[j];
                            termInfo.NewMatchingMode = termInfo.OldMatchingMode = GetTermMatchingMode(termInfo.OldTerm.Text);
                            termInfo.NewTermSource = TermAppSuggestionSource.None;
                            // An Index of -1 marks a cell holding a single term, written back as
                            // is. Indexes 0..n-1 mark parts of a split cell, rejoined in Write.
                            termInfo.Index = (termTexts.Count == 1 ? -1 : j);
                            termInfo.Language = langLevelIndexArray[i].Item1;

                            AddTerm(termInfo);
                            // Only split parts go into the lookup, in loop order, which matches
                            // their order in the original cell.
                            if (termInfo.Index >= 0) AddToTermIndexLookupDictionary(termAlternative, termInfo);
                        }
                    }
                }

                // Reports on entries 1, 11, 21 and so on, then once more at the end so the caller
                // always sees completion.
                if ((entryNumber % reportProgressInterval == 1) && (progress != null)) progress.Report(new SimpleProgressInfo(entryNumber, maxEntries));
            }
            if (progress != null) progress.Report(new SimpleProgressInfo(maxEntries, maxEntries));

            return true;
        }

        /// <summary>
        /// Writes the termbase to the specified file.
        /// </summary>
        /// <param name="filePath">The output file path.</param>
        /// <param name="updateSettings">A dictionary with keys the term ids and values indicating whether the term should be updated.</param>
        /// <returns><c>true</c> if the file was written successfully, <c>false</c> otherwise.</returns>
        public override bool Write(string filePath, Dictionary<int, bool> updateSettings)
        {
            if (updateSettings == null) throw new ArgumentNullException("updateSettings");
            if (_termbase == null) throw new InvalidOperationException("Attempting to save to the termbase without first reading from it.");
            if (_termInfos == null) return false;


            var isUpdated = false;
            bool doUpdate;
            foreach (var termInfo in _termInfos)
            {
                // A single-term cell takes both the new text and the new matching mode directly.
                if (termInfo.Index == -1)
                {
                    if ((termInfo.IsUpdated) && (updateSettings.TryGetValue(termInfo.Id, out doUpdate)) && (doUpdate == true))
                    {
                        termInfo.TbTerm.Text = termInfo.NewTerm.Text;
                        termInfo.TbTerm.MatchingMode = termInfo.NewMatchingMode;
                        isUpdated = true;
                    }
                    continue;
                }

                List<TermbaseManagerTermInfo> indexTermInfos;
                // Only the part with Index 0 rebuilds the cell, so each split cell is rewritten
                // once. The other parts are skipped by the loop. Without a separator, split cells
                // are left untouched.
                if ((termInfo.Index == 0) && (_termIndexLookupDictionary != null) && (!string.IsNullOrEmpty(_termSeparator)) && (_termIndexLookupDictionary.TryGetValue(termInfo.TbTerm, out indexTermInfos)))
                {
                    var updateTerm = false;
                    var updatedText = string.Empty;
                    foreach (var indexTermInfo in indexTermInfos)
                    {
                        // If any part of the cell was accepted, the whole cell is rewritten,
                        // because the text is rebuilt from every part's current NewTerm.
                        if ((indexTermInfo.IsUpdated) && (updateSettings.TryGetValue(indexTermInfo.Id, out doUpdate)) && (doUpdate == true)) updateTerm = true;
                        // Parts whose new text is empty are dropped, so no empty item or doubled
                        // separator appears. For example, "a", "", "c" with "; " give "a; c".
                        if (!string.IsNullOrEmpty(indexTermInfo.NewTerm.Text))
                        {
                            if (updatedText != string.Empty) updatedText += _termSeparator;
                            updatedText += indexTermInfo.NewTerm.Text;
                        }
                    }

                    if (updateTerm)
                    {
                        // Only the text is rewritten for a split cell. Its matching mode stays as
                        // read, since the parts can differ in mode.
                        termInfo.TbTerm.Text = updatedText;
                        isUpdated = true;
                    }
                }
            }

            if (isUpdated)
            {
                var result = _termbase.Write(filePath, true);
                if (result)
                {
                    try
                    {
                        // Failing to store patterns is only logged, so a file that was written
                        // successfully is still reported as written.
                        WritePatternsToDatabase(updateSettings);
                    }
                    catch (Exception e)
                    {
                        LogWriter.Instance.WriteToLog(e.ToString(), LogLevel.Error);
                    }
                }

                return result;
            }

            // Having nothing to save is reported as an exception rather than false, which callers
            // use for write failure.
            throw new TermbaseManagerException("The termbase file does not need to be updated.");
        }

        protected override string GetTermAppLanguageCode(string langCode)
        {
            // memoQ language codes are used as they are, with no lookup table.
            return langCode;
        }

        protected override void InitSelectedLanguagesToTermAppLanguagesLookupTable()
        {
        }

        protected override bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode)
        {
            return true;
        }

        protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
        {
            // Only Custom survives a correction. Every other mode becomes HalfPrefix.
            if (matchingMode == FlatTbMatchingMode.Custom) return matchingMode;
            return FlatTbMatchingMode.HalfPrefix;
        }

        /// <summary>
        /// Determines the correct initial matching mode to use, based on the the given term text. 
        /// </summary>
        /// <param name="term">A <see cref="System.String"/> that represents the term text to check for fuzzy symbols.</param>
        /// <returns>A <see cref="JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode"/> enumeration value.</returns>
        /// <remarks>If one of the memoQ fuzzy symbols is present in the term text, a custom matching mode is returned, otherwise <see cref="JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix"/> is returned.</remarks>
        private FlatTbMatchingMode GetTermMatchingMode(string term)
        {
            if ((!string.IsNullOrEmpty(term)) && (term.IndexOfAny(_memoqFuzzySymbols) >= 0)) return FlatTbMatchingMode.Custom;
            return FlatTbMatchingMode.HalfPrefix;
        }

        private void AddToTermIndexLookupDictionary(FlatTbTerm tbTerm, TermbaseManagerTermInfo termInfo)
        {
            if (tbTerm == null) return;
            if (termInfo == null) return;

            if (_termIndexLookupDictionary == null) _termIndexLookupDictionary = new Dictionary<FlatTbTerm, List<TermbaseManagerTermInfo>>();

            List<TermbaseManagerTermInfo> termList;
            if (_termIndexLookupDictionary.TryGetValue(tbTerm, out termList))
            {
                termList.Add(termInfo);
                return;
            }

            termList = new List<TermbaseManagerTermInfo> {termInfo};
            _termIndexLookupDictionary.Add(tbTerm, termList);
        }

        /// <summary>
        /// Builds an array of tuples that represent the language code and the index of the language-level in the language-level collection for all available and supported language-levels.
        /// </summary>
        /// <returns>A <see cref="T:IList`1"/> object, with each element being a tuple where Item1 property is <see cref="T:System.String"/> and represents a language code, and Item2 property is <see cref="T:System.Int32"/> and represents the language-level index in the termbase language collection.</returns>
        private IList<Tuple<string, int>> GetLanguageLevelIndexArray()
        {
            if (_termbase == null) throw new InvalidOperationException("Termbase is NULL");

            var langLevelIndex = _termbase.LanguageLevelIndex;
            // Selected languages missing from the termbase are skipped silently, so the result may
            // be shorter than the selection or empty.
            var languages = this.SelectedLanguages;
            if (languages.Count > 0)
            {
                var result = new List<Tuple<string, int>>(languages.Count);
                foreach (var language in languages)
                {
                    int langLevel;
                    if (langLevelIndex.TryGetValue(language, out langLevel)) result.Add(new Tuple<string, int>(language, langLevel));
                }

                return result;
            }

            return new List<Tuple<string, int>>();
        }
    }
}
