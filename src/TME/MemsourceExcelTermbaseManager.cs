using System;
using System.Collections.Generic;
using System.Threading;
using JaldeNia;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.Memsource;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Languages;
using JaldeNia.Logging;
using JaldeNia.Morphology;
using JaldeNia.Threading.Progress;

namespace TME
{
    /// <summary>
    /// Provides functionality for manipulating Excel based termbases that are exported from memsource.
    /// </summary>
    public class MemsourceExcelTermbaseManager : TermbaseManagerBase
    {
        /// <summary>
        /// Unlike the memoQ manager, cells are not split into several terms, so no index lookup is
        /// kept.
        /// </summary>
        private MemsourceExcelFlatTb _termbase;
        private TermTextReader _termTextReader;
        private Dictionary<string, string> _termAppLanguageCodeLookupTable;

        #region Processing Filter Properties

        private bool _processCustom;
        private bool _processExact;

        /// <summary>
        /// Indicates whether terms marked as 'custom' should be processed.
        /// </summary>
        public bool ProcessCustom
        {
            get { return _processCustom; }
            set { _processCustom = value; }
        }

        /// <summary>
        /// Indicates whether terms marked as 'exact' or terms that do not include any type of terminations should be processed.
        /// </summary>
        public bool ProcessExact
        {
            get { return _processExact; }
            set { _processExact = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MemsourceExcelTermbaseManager"/> class.
        /// </summary>
        public MemsourceExcelTermbaseManager()
        {
            CatTool = TermAppCatTool.Memsource;
        }

        #region Processing Methods

        /// <summary>
        /// Reads the termbase.
        /// </summary>
        /// <param name="ct">A CancellationToken instance that can be used to cancel the current operation.</param>
        /// <param name="progress">The object that provides a synchronous way to notify the caller with the progress of the current operation.</param>
        /// <returns><c>true</c> if the file was read successfully, <c>false</c> otherwise.</returns>
        public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            _termbase = new MemsourceExcelFlatTb();

            return _termbase.Read(this.FilePath);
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

            if (_uniqueTermLanguages != null) _uniqueTermLanguages.Clear();
            if (_uniqueInitialMatchingModes != null) _uniqueInitialMatchingModes.Clear();

            ct.ThrowIfCancellationRequested();
            var langLevelIndexArray = this.GetLanguageLevelIndexArray();
            if (langLevelIndexArray.Count == 0) throw new TermbaseManagerException(Properties.Resources.Error_TermbaseProcessing_NoSupportedLanguages);

            var wordBreaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            var wordSplitter = new GenericTermWordSplitter();
            // No separator is given, so each cell gives one term. Only the first text read is
            // kept.
            _termTextReader = new TermTextReader(wordBreaker, wordSplitter);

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
                        if (termTexts.Count > 0)
                        {
                            var termInfo = new TermbaseManagerTermInfo();
                            termInfo.TbTerm = termAlternative;
                            termInfo.OldTerm = termTexts[0];
                            // NewTerm is a clone so that fixing pipe positions changes only the
                            // edited copy and leaves OldTerm for comparison.
                            termInfo.NewTerm = termTexts[0].Clone();
                            AppHelpers.FixPipePositions(termInfo.NewTerm, TermAppCatTool.Memsource);

                            // The matching mode comes from the termbase entry rather than from the
                            // term text, as it does in the memoQ manager.
                            termInfo.NewMatchingMode = termInfo.OldMatchingMode = termAlternative.MatchingMode;
                            termInfo.NewTermSource = TermAppSuggestionSource.None;
                            // Index is always 0 here, so every term is written back as a whole
                            // cell.
                            termInfo.Index = 0;
                            termInfo.Language = langLevelIndexArray[i].Item1;

                            AddTerm(termInfo);
                        }
                    }
                }

                // Reports on entries 1, 11, 21 and so on, plus a final report at completion.
                if ((entryNumber % reportProgressInterval == 1) && (progress != null)) progress.Report(new SimpleProgressInfo(entryNumber, maxEntries));
            }
            if (progress != null) progress.Report(new SimpleProgressInfo(maxEntries, maxEntries));

            return true;
        }

        public override bool CanStartProcessing()
        {
            return base.CanStartProcessing();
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
                if (termInfo.IsUpdated && updateSettings.TryGetValue(termInfo.Id, out doUpdate) && doUpdate)
                {
                    termInfo.TbTerm.Text = termInfo.NewTerm.Text;
                    termInfo.TbTerm.MatchingMode = termInfo.NewMatchingMode;
                    isUpdated = true;
                }
            }

            if (isUpdated)
            {
                // Presumably makes the original columns be written even when unchanged.
                _termbase.ForceWriteOriginalColumns = true;
                var result = _termbase.Write(filePath, true);
                if (result)
                {
                    try
                    {
                        WritePatternsToDatabase(updateSettings);
                    }
                    catch (Exception e)
                    {
                        LogWriter.Instance.WriteToLog(e.ToString(), LogLevel.Error);
                    }
                }

                return result;
            }

            throw new TermbaseManagerException("The termbase file does not need to be updated.");
        }

        #endregion

        /// <summary>
        /// Filters the base list so that Custom and NoPrefix appear only when their filter flags
        /// are on. None is always kept, and any other mode is dropped.
        /// </summary>
        public override IEnumerable<FlatTbMatchingMode> GetTermInitialMatchingModes()
        {
            var matchingModes = base.GetTermInitialMatchingModes();
            var result = new List<FlatTbMatchingMode>();

            if (matchingModes == null) return result;

            foreach (var mm in matchingModes)
            {
                if (mm == FlatTbMatchingMode.None)
                {
                    result.Add(mm);
                    continue;
                }

                if ((mm == FlatTbMatchingMode.Custom) && (ProcessCustom))
                {
                    result.Add(mm);
                    continue;
                }

                if ((mm == FlatTbMatchingMode.NoPrefix) && (ProcessExact))
                {
                    result.Add(mm);
                    continue;
                }
            }

            return result;
        }

        public bool HasCidTidColumns
        {
            get { return _termbase != null && _termbase.HasCidTidColumns; }
        }

        #region Matching Mode Related Methods

        protected override string GetTermAppLanguageCode(string langCode)
        {
            // An empty code is returned until the lookup table has been built, and also for
            // languages the provider does not know.
            if (_termAppLanguageCodeLookupTable == null) return string.Empty;

            string appLangCode;
            if (_termAppLanguageCodeLookupTable.TryGetValue(langCode, out appLangCode)) return appLangCode;

            return string.Empty;
        }

        protected override void InitSelectedLanguagesToTermAppLanguagesLookupTable()
        {
            if(_languages == null) return;

            var memsourceLangInfoProvider = new MemsourceBasicLanguageInfoProvider(new TermAppLanguageInfoProvider());

            // Language keys are matched without regard to case.
            _termAppLanguageCodeLookupTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var language in _languages)
            {
                var langInfo = memsourceLangInfoProvider.GetInfo(language);
                if(langInfo == null) continue;

                _termAppLanguageCodeLookupTable[language] = langInfo.Code;
            }
        }

        protected override bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode)
        {
            if (matchingMode == FlatTbMatchingMode.None) return true;
            if (matchingMode == FlatTbMatchingMode.Custom) return ProcessCustom;
            if (matchingMode == FlatTbMatchingMode.NoPrefix) return ProcessExact;
            // Modes other than Custom and NoPrefix are always processable, even though
            // GetTermInitialMatchingModes lists only None among them.
            return true;
        }

        protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
        {
            return matchingMode;
        }

        #endregion

        /// <summary>
        /// Builds an array of tuples that represent the language code and the index of the language-level in the language-level collection for all available and supported language-levels.
        /// </summary>
        /// <returns>A <see cref="T:IList`1"/> object, with each element being a tuple where Item1 property is <see cref="T:System.String"/> and represents a language code, and Item2 property is <see cref="T:System.Int32"/> and represents the language-level index in the termbase language collection.</returns>
        private IList<Tuple<string, int>> GetLanguageLevelIndexArray()
        {
            if (_termbase == null) throw new InvalidOperationException("Termbase is NULL");

            var langLevelIndex = _termbase.LanguageLevelIndex;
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
