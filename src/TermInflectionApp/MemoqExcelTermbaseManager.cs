/*
 * Loads a free-format Excel termbase through caller-supplied column-to-language mappings, splits
 * each cell into one or more terms on an optional separator, and writes accepted edits back.
 * ReadTb copies the mappings and the header flag into a new FreeFormatExcelFlatTb, so both must be
 * set beforehand. ParseTerms creates one record per part returned by the TermTextReader. A
 * single-part cell gets Index -1, while parts of a multi-part cell get 0, 1 and so on and are
 * grouped by their FlatTbTerm in _termIndexLookupDictionary. Write replaces single-part cells
 * directly and rebuilds multi-part cells by joining all their parts with the separator. Matching
 * modes are derived from '|' or '*' in the term text.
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

namespace TermInflectionApp
{
    public class MemoqExcelTermbaseManager : TermbaseManagerBase
    {
        /// <summary>
        /// Required for processing: CanStartProcessing returns false while this is null, and the
        /// setter rejects null.
        /// </summary>
        private List<ColumnLanguageMapping> _columnLanguageMappings;
        private bool _firstRowHasColumnNames;
        /// <summary>
        /// An empty value means no splitting. ParseTerms passes the raw field to the reader, and
        /// Write rebuilds multi-part cells only when it is non-empty.
        /// </summary>
        private string _termSeparator = string.Empty;

        private FreeFormatExcelFlatTb _termbase;
        private TermTextReader _termTextReader;
        /// <summary>
        /// Any of these characters in a term makes GetTermMatchingMode return Custom.
        /// </summary>
        private readonly char[] _memoqFuzzySymbols = new char[] { '|', '*' };
        /// <summary>
        /// Groups the records of each multi-part cell under the FlatTbTerm they came from, in parse
        /// order. Single-part terms are never added, and the dictionary is reset to null on each
        /// parse.
        /// </summary>
        private Dictionary<FlatTbTerm, List<TermbaseManagerTermInfo>> _termIndexLookupDictionary;

        #region properties & initialization

        public MemoqExcelTermbaseManager()
        {
            CatTool = TermAppCatTool.MemoQ;
        }

        public List<ColumnLanguageMapping> ColumnLanguageMappings
        {
            get => _columnLanguageMappings;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                _columnLanguageMappings = value;
            }
        }

        public bool FirstRowHasColumnNames
        {
            get => _firstRowHasColumnNames;
            set => _firstRowHasColumnNames = value;
        }

        public string TermSeparator
        {
            // The getter maps null to empty, but ParseTerms and Write read the field itself.
            get => _termSeparator ?? string.Empty;
            set => _termSeparator = value;
        }

        public override bool UseBasicMatchingModes => true;
        #endregion

        #region implementation

        public override bool CanStartProcessing()
        {
            if (base.CanStartProcessing() == false)
            {
                return false;
            }

            // The field starts null and the constructor does not set it, so processing cannot
            // start until mappings are assigned.
            if (ColumnLanguageMappings == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mappings and the header flag are copied at read time, so changing them later needs
        /// another ReadTb.
        /// </summary>
        public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
        {
            _termbase = new FreeFormatExcelFlatTb();
            _termbase.ColumnLanguageMappings = _columnLanguageMappings;
            _termbase.FirstRowHasColumnNames = _firstRowHasColumnNames;
            return _termbase.Read(FilePath);
        }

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

            // Dropped so that groups from an earlier parse cannot point at records that were just
            // cleared.
            _termIndexLookupDictionary = null;

            if (_uniqueTermLanguages != null)
            {
                _uniqueTermLanguages.Clear();
            }

            if (_uniqueInitialMatchingModes != null)
            {
                _uniqueInitialMatchingModes.Clear();
            }

            ct.ThrowIfCancellationRequested();

            IList<Tuple<string, int>> languageLevelIndexArray = GetLanguageLevelIndexArray();
            if (languageLevelIndexArray.Count == 0 || languageLevelIndexArray.Count == 0)
            {
                throw new TermbaseManagerException(global::TermInflectionApp.Properties.Resources.Error_TermbaseProcessing_NoSupportedLanguages);
            }

            const WordBreakOptions tbWordBreakOptions = 
                WordBreakOptions.ApostropheIsIWB |
                WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols |
                WordBreakOptions.SpaceIsThousandSeparator;

            var wordBreaker = new WordBreaker(tbWordBreakOptions);
            var termTextSplitter = new GenericTermWordSplitter();
            // Unlike the other managers, this one passes the separator, so one cell may yield
            // several TermText parts.
            _termTextReader = new TermTextReader(wordBreaker, termTextSplitter, _termSeparator);

            int entryCounter = 0;
            int totalEntryCount = _termbase.Entries.Count;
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
                                // Every part becomes its own record, whereas the CSV and Memsource
                                // managers keep only the first.
                                for (int j = 0; j < termTextInfos.Count; j++)
                                {
                                    var ti = new TermbaseManagerTermInfo();
                                    ti.TbTerm = alternativeTerm;
                                    ti.NewTerm = ti.OldTerm = termTextInfos[j];
                                    // The mode is derived from each part's own text: "hous*" gives
                                    // Custom, "house" gives HalfPrefix.
                                    ti.NewMatchingMode = ti.OldMatchingMode = GetTermMatchingMode(ti.OldTerm.Text);
                                    ti.NewTermSource = TermAppSuggestionSource.None;
                                    // Index -1 marks a cell read as a single part. With several
                                    // parts, Index is the part's position, so three parts get 0, 1
                                    // and 2.
                                    ti.Index = termTextInfos.Count == 1 ? -1 : j;
                                    ti.Language = languageLevelIndexArray[langLevelIndex].Item1;
                                    AddTerm(ti);

                                    // Only multi-part records are grouped, so Write can reach all
                                    // siblings from the record with Index 0.
                                    if (ti.Index >= 0)
                                    {
                                        AddToTermIndexLookupDictionary(alternativeTerm, ti);
                                    }
                                }
                            }
                        }
                    }
                }

                // Reports after entries 1, 11, 21 and so on, followed by one final total/total
                // report below.
                if (entryCounter % progressReportingInterval == 1)
                {
                    if (progress != null)
                    {
                        progress.Report(new SimpleProgressInfo(entryCounter, totalEntryCount));
                    }
                }
            }

            if (progress != null)
            {
                progress.Report(new SimpleProgressInfo(totalEntryCount, totalEntryCount));
            }

            return true;
        }
        #endregion

        #region Write

        /// <summary>
        /// updateSettings maps a record Id to whether it may be written. Single-part and multi-part
        /// cells are handled in separate branches below.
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
                return false;
            }

            bool tbIsUpdated = false;

            foreach (var ti in _termInfos)
            {
                // Single-part cell: the accepted record's text and mode replace the cell term
                // directly.
                if (ti.Index == -1)
                {
                    if (ti.IsUpdated && updateSettings.TryGetValue(ti.Id, out bool writeToTermbase))
                    {
                        if (writeToTermbase)
                        {
                            ti.TbTerm.Text = ti.NewTerm.Text;
                            ti.TbTerm.MatchingMode = ti.NewMatchingMode;
                            tbIsUpdated = true;
                        }
                    }
                }

                else if (ti.Index == 0 && _termIndexLookupDictionary != null && !string.IsNullOrEmpty(_termSeparator))
                {
                    // Multi-part cell, handled once through its Index 0 record. Records with Index
                    // above 0 match neither branch and are written only as part of this rebuild.
                    // This path is skipped when the separator is empty or no group was built.
                    if (_termIndexLookupDictionary.TryGetValue(ti.TbTerm, out List<TermbaseManagerTermInfo> termInfos))
                    {
                        bool tbTermIsUpdated = false;
                        string tbTermValue = string.Empty;
                        // Parts are joined in parse order using each part's NewTerm text, whether
                        // or not its own setting is on, and parts with empty text are skipped. For
                        // example, "a", "b", "c" with ";" and "b" changed to "x" give "a;x;c"; if
                        // "b" became empty the result is "a;c".
                        foreach (var eti in termInfos)
                        {
                            if (eti.IsUpdated && updateSettings.TryGetValue(eti.Id, out bool writeToTermbase))
                            {
                                if (writeToTermbase)
                                {
                                    tbTermIsUpdated = true;
                                }
                            }

                            if (!string.IsNullOrEmpty(eti.NewTerm.Text))
                            {
                                if (tbTermValue != string.Empty)
                                {
                                    tbTermValue += _termSeparator;
                                }
                                tbTermValue += eti.NewTerm.Text;
                            }
                        }

                        // The cell is rewritten only if at least one part is updated and switched
                        // on, and its matching mode is left unchanged on this path.
                        if (tbTermIsUpdated)
                        {
                            ti.TbTerm.Text = tbTermValue;
                            tbIsUpdated = true;
                        }
                    }
                }
            }

            if (tbIsUpdated)
            {
                // Pattern write errors are logged and swallowed, so the returned value reflects
                // only the file write.
                var result = _termbase.Write(filePath, true);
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

            // No cell qualified for writing, which is reported as an exception rather than as
            // false.
            throw new TermbaseManagerException("The termbase file does not need to be updated.");
        }
        #endregion

        #region private methods

        /// <summary>
        /// Language codes are used as given; no lookup table is involved.
        /// </summary>
        protected override string GetTermAppLanguageCode(string langCode)
        {
            return langCode;
        }

        /// <summary>
        /// Nothing to build, because GetTermAppLanguageCode returns codes unchanged.
        /// </summary>
        protected override void InitSelectedLanguagesToTermAppLanguagesLookupTable()
        {
        }

        /// <summary>
        /// determines if a term with a given matching mode is processable
        /// </summary>
        /// <param name="matchingMode">the matching mode to be checked</param>
        /// <returns>TRUE if term with a given matching mode can be processable</returns>
        protected override bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode)
        {
            return true; // no matching mode condition for this termbase, because the MemoQ termbase EXCEL export format does not save matching modes
        }

        /// <summary>
        /// corrects a terms matching mode so that it can be processed by the app
        /// </summary>
        /// <param name="matchingMode">matching mode</param>
        /// <returns>corrected matching mode</returns>
        protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
        {
            // Custom stays Custom, while any other mode such as Exact or Prefix becomes
            // HalfPrefix. This matches what GetTermMatchingMode yields for text without '|' or
            // '*'.
            if (matchingMode == FlatTbMatchingMode.Custom)
            {
                return matchingMode;
            }

            // because the MemoQ termbase EXCEL export format does not save matching modes
            return FlatTbMatchingMode.HalfPrefix;
        }

        private FlatTbMatchingMode GetTermMatchingMode(string term)
        {
            // Null or empty text falls through to HalfPrefix.
            if (!string.IsNullOrEmpty(term))
            {
                if (term.IndexOfAny(_memoqFuzzySymbols) >= 0)
                {
                    return FlatTbMatchingMode.Custom;
                }
            }
            return FlatTbMatchingMode.HalfPrefix;
        }

        /// <summary>
        /// Null arguments are ignored. The dictionary is created on first use, and each FlatTbTerm
        /// key collects its parts in the order they are added.
        /// </summary>
        private void AddToTermIndexLookupDictionary(FlatTbTerm tbTerm, TermbaseManagerTermInfo termInfo)
        {
            if (tbTerm == null)
            {
                return;
            }
            if (termInfo == null)
            {
                return;
            }

            if (_termIndexLookupDictionary == null)
            {
                _termIndexLookupDictionary = new Dictionary<FlatTbTerm, List<TermbaseManagerTermInfo>>();
            }

            if (_termIndexLookupDictionary.TryGetValue(tbTerm, out List<TermbaseManagerTermInfo> list))
            {
                list.Add(termInfo);
            }
            else
            {
                list = new List<TermbaseManagerTermInfo>() { termInfo };
                _termIndexLookupDictionary.Add(tbTerm, list);
            }
        }

        /// <summary>
        /// Keeps the SelectedLanguages order and drops languages missing from the column mappings'
        /// index; an empty result makes ParseTerms throw.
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
