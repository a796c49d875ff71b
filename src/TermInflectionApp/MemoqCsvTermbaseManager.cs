/*
 * Loads a memoQ CSV termbase, turns the terms of the selected languages into editable term
 * records, and writes accepted edits back to a CSV file. ReadTb must run first, because it creates
 * the flat termbase that ParseTerms, GetLanguageLevelIndexArray and Write all require. ParseTerms
 * walks every entry and every selected language level. For each non-empty alternative term it
 * reads the text through a TermTextReader and registers one record through AddTerm. Write copies
 * the new text and matching mode of each accepted record back into the same term object, saves the
 * file, and then stores patterns. The three Process flags decide which matching modes are offered
 * and which count as processable.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

using JaldeNia;
using JaldeNia.Threading.Progress;
using JaldeNia.Languages;
using JaldeNia.Logging;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;

using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.MemoQ;

namespace TermInflectionApp
{
  /// <summary>
  /// Each instance holds one parsed termbase. Calling ReadTb again replaces it, and ParseTerms
  /// rebuilds the term list from scratch.
  /// </summary>
  public class MemoqCsvTermbaseManager : TermbaseManagerBase
    {
        /// <summary>
        /// These flags back the Process properties. They gate Custom (ProcessCustom), Prefix
        /// (ProcessFuzzy) and NoPrefix (ProcessExact) in both GetTermInitialMatchingModes and
        /// IsProcessableMatchingMode, while Exact is always accepted.
        /// </summary>
        private bool _processCustom;
        private bool _processFuzzy;
        private bool _processExact;

        /// <summary>
        /// Null until ReadTb runs; while it is null, Write and GetLanguageLevelIndexArray throw
        /// InvalidOperationException.
        /// </summary>
        private MemoqCsvFlatTb _termbase;
        private TermTextReader _termTextReader;
        /// <summary>
        /// Maps a selected language code to the code given by the memoQ language provider. Keys
        /// compare case-insensitively, and the table stays null until
        /// InitSelectedLanguagesToTermAppLanguagesLookupTable runs with _languages set.
        /// </summary>
        private Dictionary<string, string> _termAppLanguageCodeLookupTable;
        #region properties & initialization

        public MemoqCsvTermbaseManager()
        {
            CatTool = TermAppCatTool.MemoQ;
        }

        public bool ProcessCustom
        {
            get => _processCustom;
            set => _processCustom = value;
        }

        public bool ProcessFuzzy
        {
            get => _processFuzzy;
            set => _processFuzzy = value;
        }
        
        public bool ProcessExact 
        {
            get => _processExact;
            set => _processExact = value;
        }
        #endregion

        #region implementation

        /// <summary>
        /// Replaces any earlier termbase with a fresh one read from FilePath and returns the
        /// reader's success flag; the token and progress are not used here.
        /// </summary>
        public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            _termbase = new MemoqCsvFlatTb();
            return _termbase.Read(FilePath);
        }

        /// <summary>
        /// Rebuilds the term records from the termbase loaded by ReadTb; without a prior ReadTb,
        /// GetLanguageLevelIndexArray throws.
        /// </summary>
        public override bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            // Records, languages and matching modes from an earlier parse are cleared so that
            // parsing twice does not keep stale or duplicate data.
            if (_termInfos != null)
            {
                _termInfos.Clear();
            }
            else
            {
                _termInfos = new List<TermbaseManagerTermInfo>();
            }

            if (_uniqueTermLanguages != null)
            {
                _uniqueTermLanguages.Clear();
            }

            if (_uniqueInitialMatchingModes != null)
            {
                _uniqueInitialMatchingModes.Clear();
            }

            ct.ThrowIfCancellationRequested();

            // Holds (selected language, level index in the termbase) pairs with languages the file
            // lacks already dropped, so an empty list means none of the selected languages is in
            // this file.
            IList<Tuple<string, int>> languageLevelIndexArray = GetLanguageLevelIndexArray();
            if (languageLevelIndexArray.Count == 0 || languageLevelIndexArray.Count == 0)
            {
                throw new TermbaseManagerException(global::TermInflectionApp.Properties.Resources.Error_TermbaseProcessing_NoSupportedLanguages);
            }

            const WordBreakOptions tbWordBreakOptions = WordBreakOptions.ApostropheIsIWB |
                                                        WordBreakOptions.HyphenMinusIsIWB |
                                                        WordBreakOptions.UseFuzzySymbols |
                                                        WordBreakOptions.SpaceIsThousandSeparator;
            var wordBreaker = new WordBreaker(tbWordBreakOptions);
            var termTextSplitter = new GenericTermWordSplitter();
            // A new reader is built on each parse with no term separator, and only the first
            // TermText it returns per alternative is used below.
            _termTextReader = new TermTextReader(wordBreaker, termTextSplitter);

            int entryCounter = 0;
            int totalEntryCount = _termbase.Entries.Count;
            // Progress is reported whenever entryCounter % 10 == 1, that is after entries 1, 11,
            // 21 and so on.
            int progressReportingInterval = 10;

            foreach (var entry in _termbase.Entries)
            {
                ct.ThrowIfCancellationRequested();
                entryCounter++;

                for (int langLevelIndex = 0; langLevelIndex < languageLevelIndexArray.Count; langLevelIndex++)
                {
                    FlatTbEntryLanguageLevel langLevel = entry.GetLanguageLevel(languageLevelIndexArray[langLevelIndex].Item2);
                    if (langLevel != null)
                    {
                        foreach (var alternativeTerm in langLevel.TermAlternatives)
                        {
                            // Null or empty alternatives are skipped and produce no record.
                            if (!string.IsNullOrEmpty(alternativeTerm.Text))
                            {
                                List<TermText> termTextInfos = _termTextReader.Read(alternativeTerm.Text);
                                if (termTextInfos.Count > 0)
                                {
                                    var ti = new TermbaseManagerTermInfo();
                                    ti.TbTerm = alternativeTerm;
                                    // NewTerm and OldTerm start as the same TermText object, and
                                    // Index is always 0 in this manager.
                                    ti.NewTerm = ti.OldTerm = termTextInfos[0];
                                    // The matching mode is taken straight from the CSV term, so
                                    // old and new modes start equal.
                                    ti.NewMatchingMode = ti.OldMatchingMode = alternativeTerm.MatchingMode;
                                    ti.NewTermSource = TermAppSuggestionSource.None;
                                    ti.Index = 0;
                                    ti.Language = languageLevelIndexArray[langLevelIndex].Item1;
                                    AddTerm(ti);
                                }
                            }
                        }
                    }
                }

                if (entryCounter % progressReportingInterval == 1) 
                {
                    if (progress != null)
                    {
                        progress.Report(new SimpleProgressInfo(entryCounter, totalEntryCount));
                    }  
                }
            }

            // The final total/total report signals completion even when the last entry misses the
            // interval; for 25 entries the reports are 1, 11, 21, then 25.
            if (progress != null)
            {
                progress.Report(new SimpleProgressInfo(totalEntryCount, totalEntryCount));
            }  

            return true;
        }
        #endregion

        #region public methods

        public override bool CanStartProcessing()
        {
            return base.CanStartProcessing();
        }

        /// <summary>
        /// updateSettings maps a record Id to whether that record may be written. Records that are
        /// not updated, not listed, or set to false keep the values that were read.
        /// </summary>
        public override bool Write(string filePath, Dictionary<int, bool> updateSettings)
        {
            if (updateSettings == null)
            {
                throw new ArgumentNullException(nameof(updateSettings));
            }

            if (_termbase == null)
            {
                throw new InvalidOperationException("Attempting to save to the termbase without first reading from it.");
            }

            // Returns false without writing when ParseTerms has never built a record list.
            if (_termInfos == null)
            {
                return false;
            }

            bool termbaseUpdated = false;

            foreach (var ti in _termInfos)
            {
                if (ti.IsUpdated && updateSettings.TryGetValue(ti.Id, out bool writeToTermbase))
                {
                    if (writeToTermbase)
                    {
                        // Edits go into the FlatTbTerm objects owned by _termbase, so the
                        // in-memory termbase changes even if the file write below fails.
                        ti.TbTerm.Text = ti.NewTerm.Text;
                        ti.TbTerm.MatchingMode = ti.NewMatchingMode;
                        termbaseUpdated = true;
                    }
                }
            }

            if (termbaseUpdated)
            {
                // The output keeps the separator recorded on read; a file read with semicolons is
                // written with semicolons.
                _termbase.WriteSeparator = _termbase.ReadSeparator;
                _termbase.ForceWriteOriginalColumns = true; // safety measure
                var result = _termbase.Write(filePath);
                if (result)
                {
                    // try to write patterns to the database
                    try
                    {
                        // Pattern errors are logged and swallowed, so the returned value reflects
                        // only the file write.
                        WritePatternsToDatabase(updateSettings);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);
                    }
                }
                return result;
            }

            // Reaching this point means no record qualified, which is reported as an exception
            // rather than as false.
            throw new TermbaseManagerException("The termbase file does not need to be updated.");
        }

        /// <summary>
        /// Filters the base list: Exact always passes, and Custom, NoPrefix and Prefix pass only
        /// when ProcessCustom, ProcessExact and ProcessFuzzy are set. Any other mode is left out.
        /// For example, with only ProcessFuzzy set, {Exact, Custom, Prefix} becomes {Exact,
        /// Prefix}.
        /// </summary>
        public override IEnumerable<FlatTbMatchingMode> GetTermInitialMatchingModes()
        {
            var matchingModesRead = base.GetTermInitialMatchingModes();
            var filteredMatchingModes = new List<FlatTbMatchingMode>();

            // A null base result yields an empty list, never null.
            if (matchingModesRead == null)
            {
                return filteredMatchingModes;
            }

            foreach (var mm in matchingModesRead)
            {
                if (mm == FlatTbMatchingMode.Exact)
                {
                    filteredMatchingModes.Add(mm);
                    continue;
                }

                if (mm == FlatTbMatchingMode.Custom && ProcessCustom)
                {
                    filteredMatchingModes.Add(mm);
                    continue;
                }

                if (mm == FlatTbMatchingMode.NoPrefix && ProcessExact)
                {
                    filteredMatchingModes.Add(mm);
                    continue;
                }

                if (mm == FlatTbMatchingMode.Prefix && ProcessFuzzy)
                {
                    filteredMatchingModes.Add(mm);
                    continue;
                }
            }

            return filteredMatchingModes;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Returns string.Empty when the table is not built or the code has no memoQ mapping, so
        /// callers never get null.
        /// </summary>
        protected override string GetTermAppLanguageCode(string langCode)
        {
            if (_termAppLanguageCodeLookupTable == null)
            {
                return string.Empty;
            }
            if (_termAppLanguageCodeLookupTable.TryGetValue(langCode, out string termAppLangCode))
            {
                return termAppLangCode;
            }
            return string.Empty;
        }

        protected override void InitSelectedLanguagesToTermAppLanguagesLookupTable()
        {
            if (_languages == null)
            {
                return;
            }

            var memoqLanguageProvider = new MemoqBasicLanguageInfoProvider(new TermAppLanguageInfoProvider());
            // The table is rebuilt on each call. Languages for which the provider returns null get
            // no entry, so GetTermAppLanguageCode returns an empty code for them.
            _termAppLanguageCodeLookupTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var lang in _languages)
            {
                var memoqLang = memoqLanguageProvider.GetInfo(lang);
                if (memoqLang != null)
                {
                    _termAppLanguageCodeLookupTable[lang] = memoqLang.Code;
                }
            }
        }

        /// <summary>
        /// determines if a term with a given matching mode is processable
        /// </summary>
        /// <param name="matchingMode">the matching mode to be checked</param>
        /// <returns>TRUE if term with a given matching mode can be processable</returns>
        protected override bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode)
        {
            // Uses the same gating as GetTermInitialMatchingModes, except that any mode other than
            // these four is treated as processable.
            if (matchingMode == FlatTbMatchingMode.Exact)
            {
                return true;
            }

            if (matchingMode == FlatTbMatchingMode.Custom)
            {
                return ProcessCustom;
            }

            if (matchingMode == FlatTbMatchingMode.NoPrefix)
            {
                return ProcessExact;
            }

            if (matchingMode == FlatTbMatchingMode.Prefix)
            {
                return ProcessFuzzy;
            }
            return true;
        }

        /// <summary>
        /// corrects a terms matching mode so that it can be processed by the app
        /// </summary>
        /// <param name="matchingMode">matching mode</param>
        /// <returns>corrected matching mode</returns>
        protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
        {
            // Modes read from the CSV are passed through unchanged.
            return matchingMode;
        }

        /// <summary>
        /// Keeps the SelectedLanguages order and drops languages the termbase lacks. For example,
        /// selected en, de, fr against an index {de: 1, en: 0} gives (en, 0), (de, 1).
        /// </summary>
        private IList<Tuple<string, int>> GetLanguageLevelIndexArray()
        {
            if (_termbase == null)
            {
                throw new InvalidOperationException("Termbase is NULL");
            }

            var termbaseLanguageLevelIndexDictionary = _termbase.LanguageLevelIndex;
            var langs = SelectedLanguages;

            // No selected languages gives an empty list, which ParseTerms turns into a
            // TermbaseManagerException.
            if (langs.Count > 0)
            {
                var result = new List<Tuple<string, int>>(langs.Count);
                int index;

                foreach (var lang in langs)
                {
                    if (termbaseLanguageLevelIndexDictionary.TryGetValue(lang, out index))
                    {
                        result.Add(new Tuple<string, int>(lang, index));
                    }
                }

                return result;
            }
            return new List<Tuple<string, int>>();
        }
        #endregion
    }
}
