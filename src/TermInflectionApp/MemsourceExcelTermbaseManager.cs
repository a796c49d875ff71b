/*
 * Loads a Memsource Excel termbase, turns the terms of the selected languages into editable term
 * records, and writes accepted edits back. ReadTb creates the MemsourceExcelFlatTb that
 * ParseTerms, GetLanguageLevelIndexArray, Write and HasCidTidColumns depend on. ParseTerms records
 * the first TermText read from each non-empty alternative. It keeps that TermText as OldTerm and
 * edits a clone whose pipe positions are adjusted for Memsource. Write copies accepted text and
 * matching modes into the termbase terms, saves the file, and then stores patterns. ProcessCustom
 * and ProcessExact decide whether Custom and NoPrefix terms are offered and processable, Exact is
 * always accepted, and there is no Prefix setting.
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
using JaldeNia.CAT.Memsource;

namespace TermInflectionApp
{
    public class MemsourceExcelTermbaseManager : TermbaseManagerBase
    {
        /// <summary>
        /// These flags gate Custom (ProcessCustom) and NoPrefix (ProcessExact) in
        /// GetTermInitialMatchingModes and IsProcessableMatchingMode.
        /// </summary>
        private bool _processCustom;
        private bool _processExact;

        /// <summary>
        /// Null until ReadTb runs; while it is null, Write and GetLanguageLevelIndexArray throw and
        /// HasCidTidColumns reports false.
        /// </summary>
        private MemsourceExcelFlatTb _termbase;
        private TermTextReader _termTextReader;
        /// <summary>
        /// Maps a selected language code to the Memsource provider's code. Keys compare
        /// case-insensitively, and the table is null until
        /// InitSelectedLanguagesToTermAppLanguagesLookupTable runs.
        /// </summary>
        private Dictionary<string, string> _termAppLanguageCodeLookupTable;
        #region properties & initialization

        public MemsourceExcelTermbaseManager()
        {
            CatTool = TermAppCatTool.Memsource;
        }

        public bool ProcessCustom
        {
            get => _processCustom;
            set => _processCustom = value;
        }

        public bool ProcessExact 
        {
            get => _processExact;
            set => _processExact = value;
        }
        #endregion

        #region implementation

        /// <summary>
        /// Replaces any earlier termbase with one read from FilePath and returns the reader's
        /// success flag; the token and progress are unused.
        /// </summary>
        public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            _termbase = new MemsourceExcelFlatTb();
            return _termbase.Read(FilePath);
        }

        public override bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            // Clears results of an earlier parse so that re-parsing does not duplicate records.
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

            // Holds (language, level index) pairs for the selected languages present in the file;
            // an empty list aborts parsing with a TermbaseManagerException.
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
            // No term separator is passed, and only the first TermText returned per alternative
            // becomes a record.
            _termTextReader = new TermTextReader(wordBreaker, termTextSplitter);

            int entryCounter = 0;
            int totalEntryCount = _termbase.Entries.Count;
            // Progress is reported after entries 1, 11, 21 and so on, then once more at
            // total/total after the loop.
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
                            if (!string.IsNullOrEmpty(alternativeTerm.Text))
                            {
                                List<TermText> termTextInfos = _termTextReader.Read(alternativeTerm.Text);
                                if (termTextInfos.Count > 0)
                                {
                                    var ti = new TermbaseManagerTermInfo();
                                    ti.TbTerm = alternativeTerm;
                                    ti.OldTerm = termTextInfos[0]; // original version
                                    ti.NewTerm = termTextInfos[0].Clone(); // to be used for editing
                                    // Pipe positions are adjusted on the clone only, so NewTerm
                                    // can differ from OldTerm before any user edit.
                                    AppHelpers.FixPipePositions(ti.NewTerm, TermAppCatTool.Memsource);
                                    // Modes come from the file, and old and new start equal.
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

            // The final report signals completion when the last entry misses the interval; 25
            // entries give 1, 11, 21, then 25.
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
        /// updateSettings maps a record Id to whether it may be written. Records that are not
        /// updated, not listed or set to false are left as read.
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

            if (_termInfos == null)
            {
                // Returns false without writing when ParseTerms has not built a record list.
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
                        // in-memory termbase changes even if the file write fails.
                        ti.TbTerm.Text = ti.NewTerm.Text;
                        ti.TbTerm.MatchingMode = ti.NewMatchingMode;
                        termbaseUpdated = true;
                    }
                }
            }

            if (termbaseUpdated)
            {
                _termbase.ForceWriteOriginalColumns = true; // safety measure
                var result = _termbase.Write(filePath, true);
                // Patterns are stored only after a successful file write; their errors are logged
                // and swallowed, so the result reflects the file write alone.
                if (result)
                {
                    // try to write patterns to the database
                    try
                    {
                        WritePatternsToDatabase(updateSettings);
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);
                    }
                }
                return result;
            }

            // No record qualified for writing, which is reported as an exception rather than as
            // false.
            throw new TermbaseManagerException("The termbase file does not need to be updated.");
        }

        /// <summary>
        /// Exact always passes, Custom only with ProcessCustom, and NoPrefix only with
        /// ProcessExact; every other mode, Prefix included, is left out. For example, with only
        /// ProcessExact set, {Exact, Custom, NoPrefix} becomes {Exact, NoPrefix}.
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
            }

            return filteredMatchingModes;
        }

        /// <summary>
        /// False before ReadTb; afterwards, the value reported by the loaded termbase.
        /// </summary>
        public bool HasCidTidColumns
        {
            get
            {
                return (_termbase != null && _termbase.HasCidTidColumns);
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Returns string.Empty when the table is missing or the code has no Memsource mapping.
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

            var memsourceLanguageProvider = new MemsourceBasicLanguageInfoProvider(new TermAppLanguageInfoProvider());
            // The table is rebuilt on each call, and languages the provider returns null for are
            // left out, so they map to an empty code.
            _termAppLanguageCodeLookupTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var lang in _languages)
            {
                var memsourceLang = memsourceLanguageProvider.GetInfo(lang);
                if (memsourceLang != null)
                {
                    _termAppLanguageCodeLookupTable[lang] = memsourceLang.Code;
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
            // Unlike GetTermInitialMatchingModes, modes not checked here, Prefix among them, are
            // treated as processable.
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

            return true;
        }

        /// <summary>
        /// corrects a terms matching mode so that it can be processed by the app
        /// </summary>
        /// <param name="matchingMode">matching mode</param>
        /// <returns>corrected matching mode</returns>
        protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
        {
            // Modes read from the file are passed through unchanged.
            return matchingMode;
        }

        /// <summary>
        /// Keeps the SelectedLanguages order and drops languages the termbase lacks. For example,
        /// selected en, de against {de: 2} gives only (de, 2).
        /// </summary>
        private IList<Tuple<string, int>> GetLanguageLevelIndexArray()
        {
            if (_termbase == null)
            {
                throw new InvalidOperationException("Termbase is NULL");
            }

            var termbaseLanguageLevelIndexDictionary = _termbase.LanguageLevelIndex;
            var langs = SelectedLanguages;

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
