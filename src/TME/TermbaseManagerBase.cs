/*
 * Proposes morphology patterns for the terms of a termbase and saves approved ones to a SQLite
 * pattern database; derived classes supply reading, parsing, writing and CAT-tool rules, and fill
 * the term list through AddTerm. LoadSuggestions walks that list and asks GetTermSuggestions, per
 * term, for candidates from saved patterns, OpenAI, Hunspell and Morpher, with an acronym fallback
 * when none answers. Per-language engine records are built once from SelectedLanguages and
 * SelectedLanguageOptions, and one OpenAI and one Morpher generator serve all languages. Most
 * engine failures go to the progress callback; Morpher quota or token failures with no user left
 * end the run.
 */
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Hunspell;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Morphology.OpenAi;
using JaldeNia.Threading.Progress;
using Microsoft.Data.Sqlite;
using NHunspell;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using TME.Properties;

namespace TME
{
    /// <summary>
    /// Derived classes must keep GetTermAppLanguageCode consistent with the lookup table they build
    /// in InitSelectedLanguagesToTermAppLanguagesLookupTable, since every engine lookup, pattern
    /// save and Morpher check goes through that mapping and treats an empty result as an
    /// unsupported language.
    /// </summary>
    public abstract class TermbaseManagerBase
    {
        /// <summary>
        /// Null is tolerated here because the FilePath getter turns it into an empty string.
        /// </summary>
        protected string _filePath = String.Empty;
        /// <summary>
        /// Keyed by app language code, the result of GetTermAppLanguageCode, not the termbase's own
        /// code; CanStartProcessing and InitializeMorphologyEngines look options up with the mapped
        /// code.
        /// </summary>
        protected Dictionary<string, LanguageOptions> _languageOptions;
        protected List<string> _languages;
        /// <summary>
        /// Term records in the order AddTerm received them; each record's Id equals its index here,
        /// which GetTermById, UpdateTerm and the updateSettings maps rely on.
        /// </summary>
        protected List<TermbaseManagerTermInfo> _termInfos = new List<TermbaseManagerTermInfo>();
        /// <summary>
        /// Index of the last term LoadSuggestions finished; -1 means none, so a resumed run starts
        /// at 0. Terms skipped as not processable do not move it.
        /// </summary>
        protected int _lastTermInfoIndex = -1;
        protected TermAppCatTool _catTool;

        /// <summary>
        /// Filled by AddTerm and null until the first term arrives; the language set ignores case.
        /// </summary>
        protected HashSet<string> _uniqueTermLanguages;
        protected HashSet<FlatTbMatchingMode> _uniqueInitialMatchingModes;

        /// <summary>
        /// Counts Morpher request timeouts within one LoadSuggestions call; it is reset to 0 at the
        /// start of each call, and reaching 3 turns UseMorpher off.
        /// </summary>
        protected int _morpherTimeoutCount;
        protected MorpherService _morpherService;
        protected MorpherUser _morpherUser;
        protected MorpherUserSelectionManager _morpherUserSelectionManager;
        /// <summary>
        /// Cleared by GetTermSuggestions after the third timeout, after which later terms only
        /// query the Morpher cache.
        /// </summary>
        protected bool _useMorpher = true;
        /// <summary>
        /// These three are kept so a Morpher service created later by InitializeMorpherService
        /// receives the values passed to SetMorpherOptions.
        /// </summary>
        protected string _morpherDatabasePath;
        protected bool _morpherUseCache;
        protected bool _morpherUseIgnoreList;
        protected MorpherTermTextMorphologyInfoGenerator _morpherInfoGenerator;

        protected OpenAiTermTextMorphologyInfoGenerator _openAiInfoGenerator;

        /// <summary>
        /// One engine record per app language code, compared ignoring case; created by
        /// InitializeMorphologyEngines and never rebuilt for a language already present.
        /// </summary>
        protected Dictionary<string, LanguageMorphologyEngines> _morphologyEngines;

        protected SavedMorphologyPatterns _savedPatternManager;
        protected string _savedPatternDatabasePath;
        /// <summary>
        /// Set at the start of each LoadSuggestions run; when false, GetTermSuggestions skips the
        /// database lookup.
        /// </summary>
        protected bool _savedPatternDatabaseHasRecords;

        protected OpenAiService _openAiService;
        /// <summary>
        /// Set when OpenAI settings fail validation or a critical OpenAI error occurs; nothing in
        /// this class sets it back to false, so OpenAI stays off for the rest of this instance's
        /// life.
        /// </summary>
        protected bool _openAiServiceDisabled;

        /// <summary>
        /// LoadSuggestions and the query methods only see terms present in the term list, which
        /// AddTerm fills; Write takes the same updateSettings map as CountUpdatedTerms.
        /// </summary>
        public abstract bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress);
        public abstract bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress);
        public abstract bool Write(string filePath, Dictionary<int, bool> updateSettings);

        /// <summary>
        /// Maps a termbase language code to the app language code used for options, engines and
        /// pattern storage; a null or empty result makes callers skip the language.
        /// </summary>
        protected abstract string GetTermAppLanguageCode(string langCode);
        protected abstract void InitSelectedLanguagesToTermAppLanguagesLookupTable();

        /// <summary>
        /// IsProcessableMatchingMode decides which terms LoadSuggestions sends to the engines;
        /// CorrectMatchingMode adjusts each engine's computed matching mode before it is stored in
        /// a suggestion.
        /// </summary>
        protected abstract bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode);
        protected abstract FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode);

        public MorpherUser MorpherUser
        {
            get
            {
                return _morpherUser;
            }
            // The new user is also pushed to an existing Morpher service, so a user switch during
            // auto-retry takes effect on the very next request.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _morpherUser = value;
                if (_morpherService != null)
                {
                    _morpherService.User = value;
                }
            }
        }

        public bool UseMorpher
        {
            get
            {
                return _useMorpher;
            }
            set
            {
                _useMorpher = value;
            }
        }

        public MorpherUserSelectionManager MorpherUserSelectionManager
        {
            get
            {
                return _morpherUserSelectionManager;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _morpherUserSelectionManager = value;
            }
        }

        /// <summary>
        /// The path is applied only while the manager's DatabasePath is null or empty, so a
        /// non-empty path already set is kept by later calls; passing null or empty first drops the
        /// current manager so a fresh one is created.
        /// </summary>
        public void SetMorphologyPatternDatabaseOptions(string databasePath)
        {
            if (String.IsNullOrEmpty(databasePath))
            {
                _savedPatternDatabasePath = String.Empty;
                _savedPatternManager = null;
            }

            if (_savedPatternManager == null)
            {
                _savedPatternManager = new SavedMorphologyPatterns();
            }

            if (String.IsNullOrEmpty(_savedPatternManager.DatabasePath))
            {
                _savedPatternDatabasePath = databasePath;
                _savedPatternManager.DatabasePath = databasePath;
            }
        }

        public bool OpenAiServiceDisabled
        {
            get
            {
                return _openAiServiceDisabled;
            }
        }

        /// <summary>
        /// Read by WritePatternsToDatabase; when false nothing is written there and that method
        /// reports success.
        /// </summary>
        public bool SavePatternsToDatabase { get; set; }

        /// <summary>
        /// Options are stored for a service not yet created and also copied onto an existing
        /// service, so this works whether it is called before or after the service exists.
        /// </summary>
        public void SetMorpherOptions(string databasePath, bool useCache, bool useIgnoreList)
        {
            _morpherDatabasePath = databasePath;
            _morpherUseCache = useCache;
            _morpherUseIgnoreList = useIgnoreList;

            if (_morpherService != null)
            {
                _morpherService.DatabasePath = databasePath;
                _morpherService.UseCache = useCache;
                _morpherService.UseIgnoreList = useIgnoreList;
            }
        }

        public TermAppCatTool CatTool
        {
            get
            {
                return _catTool;
            }
            // Only defined enum members are accepted; any other cast value throws.
            protected set
            {
                if (!Enum.IsDefined(typeof(TermAppCatTool), value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _catTool = value;
            }
        }

        public string FilePath
        {
            // Never returns null, so callers can pass the result to String.IsNullOrEmpty or
            // File.Exists without a null check.
            get { return _filePath ?? String.Empty; }
            set { _filePath = value; }
        }

        public Dictionary<string, LanguageOptions> SelectedLanguageOptions
        {
            get
            {
                // Created on first read with a case-insensitive comparer; a dictionary given to
                // the setter keeps whatever comparer it was built with.
                if (_languageOptions == null)
                {
                    _languageOptions = new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase);
                }

                return _languageOptions;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _languageOptions = value;
            }
        }

        public List<string> SelectedLanguages
        {
            get
            {
                if (_languages == null)
                {
                    _languages = new List<string>();
                }

                return _languages;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Assigning the list rebuilds the derived class's code lookup table; changing the
                // returned list in place, or the empty list the getter creates, does not.
                _languages = value;
                InitSelectedLanguagesToTermAppLanguagesLookupTable();
            }
        }

        /// <summary>
        /// Returns false rather than throwing when setup is incomplete: no languages, no options,
        /// or a path that is empty or not an existing file.
        /// </summary>
        public virtual bool CanStartProcessing()
        {
            if (SelectedLanguages == null || SelectedLanguages.Count == 0)
            {
                return false;
            }

            if (SelectedLanguageOptions.Count == 0)
            {
                return false;
            }

            if (String.IsNullOrEmpty(FilePath) || !System.IO.File.Exists(FilePath))
            {
                return false;
            }

            // Morpher requirements apply only if UseMorpher is on and at least one selected
            // language maps to options carrying the Morpher flag. Example: languages de and ru
            // where only ru's options include Morpher gives true here, so a user, a selection
            // manager with configured users and an initial user are all then required.
            bool useMorpher = UseMorpher;
            if (useMorpher)
            {
                useMorpher = false;
                foreach (string langCode in SelectedLanguages)
                {
                    string tool_langCode = GetTermAppLanguageCode(langCode);
                    LanguageOptions options;
                    if (!String.IsNullOrEmpty(tool_langCode) &&
                        SelectedLanguageOptions.TryGetValue(tool_langCode, out options) &&
                        (options.MorphologyEngines & MorphologyEngine.Morpher) == MorphologyEngine.Morpher)
                    {
                        useMorpher = true;
                        break;
                    }
                }
            }

            if (useMorpher)
            {
                if (MorpherUser == null)
                {
                    return false;
                }

                if (this.MorpherUserSelectionManager == null)
                {
                    return false;
                }

                if (this.MorpherUserSelectionManager.ConfiguredUsers == null || this.MorpherUserSelectionManager.ConfiguredUsers.Count == 0)
                {
                    return false;
                }

                if (this.MorpherUserSelectionManager.InitialUser == null)
                {
                    return false;
                }
            }

            return true;
        }

        public virtual LoadMorphologySuggestionsResult LoadSuggestions(CancellationToken ct, IProgress<LoadMorphologyProgressInfo> progress, bool resume = false)
        {
            // Resume continues after the last finished term; a fresh call starts at 0. Example:
            // with _lastTermInfoIndex 41 and resume true the loop starts at 42; if 42 is past the
            // end, the call returns Success at once.
            int firstIndex = resume ? _lastTermInfoIndex + 1: 0;
            if (_termInfos == null || firstIndex >= _termInfos.Count)
            {
                return LoadMorphologySuggestionsResult.Success;
            }

            // The timeout count and the database flag are reset per call, so each run gets three
            // Morpher timeouts again.
            _morpherTimeoutCount = 0;
            SqliteConnection sqliteConnection = null;
            _savedPatternDatabaseHasRecords = false;
            try
            {
                // The pattern connection stays open for the whole loop only if the database file
                // exists and holds patterns; otherwise it is closed here and null is passed on,
                // which makes GetTermSuggestions skip the lookup.
                if (_savedPatternManager != null && !String.IsNullOrEmpty(_savedPatternManager.DatabasePath))
                {
                    if (System.IO.File.Exists(_savedPatternManager.DatabasePath))
                    {
                        sqliteConnection = _savedPatternManager.CreateDbConnection();
                        _savedPatternDatabaseHasRecords = _savedPatternManager.HasMorphologyPatterns(sqliteConnection);
                        if (!_savedPatternDatabaseHasRecords)
                        {
                            sqliteConnection.Close();
                            sqliteConnection.Dispose();
                            sqliteConnection = null;
                        }
                    }
                }

                // Set by an IpBlocked error; from then on every term in this run queries Morpher
                // in cache-only mode.
                bool anyWebExceptionTimeout = false;

                // Must run before the loop: GetTermSuggestions reads the engine records built here
                // and does not create them itself.
                InitializeMorphologyEngines();

                // total is the full list size, not the remaining count, so a resumed run reports
                // positions such as term 43 of 100.
                int total = _termInfos.Count;
                for (int i = firstIndex; i < _termInfos.Count; i++)
                {
                    // Cancellation throws out of the loop; the finally block still closes the
                    // pattern connection, and _lastTermInfoIndex keeps the last finished term for
                    // a resumed call.
                    ct.ThrowIfCancellationRequested();

                    TermbaseManagerTermInfo t = _termInfos[i];
                    // Terms are skipped without progress events when null, without an old term, in
                    // a mode the derived class does not process, or with no editable words.
                    if (t != null && t.OldTerm != null && IsProcessableMatchingMode(t.OldMatchingMode) && t.OldTerm.GetEditableWordCount() != 0)
                    {
                        // Engines get a copy stripped of fuzzy symbols; OldTerm keeps its symbols
                        // and remains the fallback NewTerm.
                        TermText termText = t.OldTerm.Clone();
                        termText.RemoveFuzzySymbols(_catTool);

                        ReportLoadSuggestionsNewTerm(progress, t.OldTerm.Text, (i + 1), total);

                        Exception morpherException;
                        Exception openAiException;
                        LanguageMorphologyEngines engineOptions;
                        // Morpher is requested live only while UseMorpher is on and no IpBlocked
                        // error occurred in this run; otherwise only its cache is used.
                        List<TermbaseManagerSuggestion> suggestions = GetTermSuggestions(termText, t.Language, out morpherException, out openAiException, out engineOptions, sqliteConnection, progress, UseMorpher && !anyWebExceptionTimeout);

                        if (suggestions == null)
                        {
                            suggestions = new List<TermbaseManagerSuggestion>();
                        }

                        // GetTermSuggestions catches Morpher errors and they are classified here;
                        // quota, payment and token errors end the whole run before
                        // _lastTermInfoIndex moves, so a resumed call retries this term. Other
                        // codes only report, and the term keeps whatever suggestions the other
                        // engines produced.
                        if (morpherException != null)
                        {
                            MorpherException me = morpherException as MorpherException;
                            if (me != null)
                            {
                                switch (me.Code)
                                {
                                    case MorpherErrorCode.NoTermSpecified:
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        ReportLoadSuggestionsTermSkipped(progress, t.OldTerm.Text);
                                        break;
                                    case MorpherErrorCode.NoNativeWords:
                                        ReportLoadSuggestionsTermSkipped(progress, t.OldTerm.Text);
                                        break;
                                    case MorpherErrorCode.IpBlocked:
                                        anyWebExceptionTimeout = true;
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        break;
                                    case MorpherErrorCode.NumeralNotSupported:
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        ReportLoadSuggestionsTermSkipped(progress, t.OldTerm.Text);
                                        break;
                                    case MorpherErrorCode.RequestLimitExceeded:
                                    case MorpherErrorCode.PaymentExpected:
                                        SetCurrentMorpherUserFailureReason(MorpherFailureReason.QuotaExceeded);
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        return LoadMorphologySuggestionsResult.MorpherQuotaExceeded;
                                    case MorpherErrorCode.WrongUserToken:
                                    case MorpherErrorCode.WrongUserTokenFormat:
                                        SetCurrentMorpherUserFailureReason(MorpherFailureReason.InvalidUser);
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        return LoadMorphologySuggestionsResult.MorpherInvalidUser;
                                    case MorpherErrorCode.IdenticalRequestLimitExceeded:
                                    case MorpherErrorCode.ServerError:
                                        ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                                        break;
                                    case MorpherErrorCode.InIgnoreList:
                                        ReportLoadSuggestionsTermInIgnoreList(progress, t.OldTerm.Text);
                                        break;
                                }
                            }
                            else
                            {
                                // Any non-Morpher exception, including the
                                // TermbaseManagerException raised after the third timeout, is
                                // reported as non-critical and the run goes on.
                                ReportNonCriticalLoadSuggestionsError(progress, morpherException, t.OldTerm.Text);
                            }
                        }

                        // An ignore-list hit is reported as such; other OpenAI errors pass through
                        // OpenAiHelpers.RewriteOpenAiException before being reported.
                        if (openAiException != null)
                        {
                            if (openAiException is OpenAiInIgnoreListException)
                            {
                                ReportLoadSuggestionsTermInIgnoreList(progress, t.OldTerm.Text);
                            }
                            else
                            {
                                Exception rewritten = OpenAiHelpers.RewriteOpenAiException(openAiException);
                                ReportNonCriticalLoadSuggestionsError(progress, rewritten, t.OldTerm.Text);
                            }
                        }

                        // Each index ends up at the last suggestion of its source; -1 means that
                        // source produced none.
                        int morpherSuggestionIndex = -1;
                        int hunspellSuggestionIndex = -1;
                        int acronymSuggestionIndex = -1;
                        int databaseSuggestionIndex = -1;
                        int databaseFuzzySuggestionIndex = -1;
                        int openAiSuggestionIndex = -1;

                        for (int j = 0; j < suggestions.Count; j++)
                        {
                            TermbaseManagerSuggestion s = suggestions[j];
                            // Every suggestion is handed to the term record, whichever one is
                            // applied below.
                            t.SetSuggestion(s);
                            if (s.Source == TermAppSuggestionSource.OpenAI)
                            {
                                openAiSuggestionIndex = j;
                            }
                            else if (s.Source == TermAppSuggestionSource.Hunspell)
                            {
                                hunspellSuggestionIndex = j;
                            }
                            else if (s.Source == TermAppSuggestionSource.Morpher)
                            {
                                morpherSuggestionIndex = j;
                            }
                            else if (s.Source == TermAppSuggestionSource.Database)
                            {
                                databaseSuggestionIndex = j;
                            }
                            else if (s.Source == TermAppSuggestionSource.DatabaseFuzzy)
                            {
                                databaseFuzzySuggestionIndex = j;
                            }
                            else if (s.Source == TermAppSuggestionSource.Acronym)
                            {
                                acronymSuggestionIndex = j;
                            }
                        }

                        // A term seen for the first time gets its old term and mode as the new
                        // ones, with source None; an existing NewTerm, from an earlier run or
                        // UpdateTerm, is left as is here.
                        if (t.NewTerm == null)
                        {
                            t.NewTerm = t.OldTerm;
                            t.NewMatchingMode = t.OldMatchingMode;
                            t.NewTermSource = TermAppSuggestionSource.None;
                        }

                        // Suggestions are applied automatically only to terms whose old mode is
                        // HalfPrefix, in this order: exact database pattern, fuzzy database
                        // pattern, then, unless the language has NoApplySuggestions, OpenAI,
                        // Morpher, Hunspell and acronym. Example: Hunspell at 0 and Morpher at 1
                        // applies the Morpher pattern; with NoApplySuggestions the term keeps its
                        // current NewTerm.
                        if (engineOptions != null && t.OldMatchingMode == FlatTbMatchingMode.HalfPrefix && suggestions.Count > 0)
                        {
                            //if suggestion from database is found use it instead of the rest
                            if (databaseSuggestionIndex >= 0)
                            {
                                t.NewTerm = suggestions[databaseSuggestionIndex].Pattern;
                                t.NewMatchingMode = suggestions[databaseSuggestionIndex].MatchingMode;
                                t.NewTermSource = TermAppSuggestionSource.Database;
                            }
                            else if (databaseFuzzySuggestionIndex >= 0)
                            {
                                t.NewTerm = suggestions[databaseFuzzySuggestionIndex].Pattern;
                                t.NewMatchingMode = suggestions[databaseFuzzySuggestionIndex].MatchingMode;
                                t.NewTermSource = TermAppSuggestionSource.DatabaseFuzzy;
                            }
                            else if (!engineOptions.NoApplySuggestions)
                            {
                                if (openAiSuggestionIndex >= 0)
                                {
                                    t.NewTerm = suggestions[openAiSuggestionIndex].Pattern;
                                    t.NewMatchingMode = suggestions[openAiSuggestionIndex].MatchingMode;
                                    t.NewTermSource = TermAppSuggestionSource.OpenAI;
                                }
                                else if (morpherSuggestionIndex >= 0)
                                {
                                    t.NewTerm = suggestions[morpherSuggestionIndex].Pattern;
                                    t.NewMatchingMode = suggestions[morpherSuggestionIndex].MatchingMode;
                                    t.NewTermSource = TermAppSuggestionSource.Morpher;
                                }
                                else if (hunspellSuggestionIndex >= 0)
                                {
                                    t.NewTerm = suggestions[hunspellSuggestionIndex].Pattern;
                                    t.NewMatchingMode = suggestions[hunspellSuggestionIndex].MatchingMode;
                                    t.NewTermSource = TermAppSuggestionSource.Hunspell;
                                }
                                else if (acronymSuggestionIndex >= 0)
                                {
                                    t.NewTerm = suggestions[acronymSuggestionIndex].Pattern;
                                    t.NewMatchingMode = suggestions[acronymSuggestionIndex].MatchingMode;
                                    t.NewTermSource = TermAppSuggestionSource.Acronym;
                                }
                            }
                        }

                        // Recorded only after the term's suggestions are applied, so a resumed
                        // call never repeats a finished term.
                        _lastTermInfoIndex = i;

                        ReportLoadSuggestionsProgress(progress, (i + 1), total);

                        // A non-null Morpher generator implies the service exists, because
                        // InitializeMorpherInfoGenerator creates the service first. Caches are
                        // flushed after every processed term, not once at the end, so an early
                        // return or exception later in the run does not skip the flush for terms
                        // already done.
                        if (_morpherInfoGenerator != null)
                        {
                            _morpherService.FlushCachesToDatabase();
                        }

                        // The OpenAI cache is flushed only while the service is still enabled;
                        // after a critical error disables it, later terms skip this.
                        if (_openAiService != null && !_openAiServiceDisabled && _openAiInfoGenerator != null)
                        {
                            _openAiService.FlushCachesToDatabase();
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the quota and token returns and cancellation.
                if (sqliteConnection != null && sqliteConnection.State != System.Data.ConnectionState.Closed)
                {
                    sqliteConnection.Close();
                    sqliteConnection.Dispose();
                }
            }

            return LoadMorphologySuggestionsResult.Success;
        }
        /// <summary>
        /// An iterator: nothing runs, not even the null check, until the result is enumerated, and
        /// the list is read live, so adding terms during enumeration makes the List enumerator
        /// throw.
        /// </summary>
        public IEnumerable<TermbaseManagerTermInfo> GetTerms(List<FlatTbMatchingMode> matchingModeFilter, string langCode = "")
        {
            if (_termInfos == null)
            {
                yield break;
            }
            
            bool filterByLanguage = !String.IsNullOrWhiteSpace(langCode);
            // Each of the four handled modes sets one bit; other modes add nothing. Example: a
            // filter of HalfPrefix and Prefix gives 1 | 8 = 9, so a NoPrefix term (9 & 2 = 0) is
            // skipped.
            int filterBits = 0;

            if (matchingModeFilter != null)
            {
                foreach (FlatTbMatchingMode mode in matchingModeFilter)
                {
                    switch (mode)
                    {
                        case FlatTbMatchingMode.HalfPrefix:
                            filterBits |= 1; // 0001;
                            break;
                        case FlatTbMatchingMode.NoPrefix:
                            filterBits |= 2; // 0010;
                            break;
                        case FlatTbMatchingMode.Custom:
                            filterBits |= 4; // 0100;
                            break;
                        case FlatTbMatchingMode.Prefix:
                            filterBits |= 8; // 1000;
                            break;
                    }
                }
            }

            // A null or empty filter, or one holding only unhandled modes, leaves filterBits at 0
            // and yields every term, limited only by language.
            if (filterBits == 0)
            {
                foreach (TermbaseManagerTermInfo info in _termInfos)
                {
                    // The language test is an exact, case-sensitive string comparison.
                    if (!filterByLanguage || (info.Language == langCode))
                    {
                        yield return info;
                    }
                }
            }
            else
            {
                foreach (TermbaseManagerTermInfo info in _termInfos)
                {
                    bool skip;
                    switch (info.OldMatchingMode)
                    {
                        case FlatTbMatchingMode.HalfPrefix:
                            skip = (filterBits & 1) != 1; //0001
                            break;
                        case FlatTbMatchingMode.NoPrefix:
                            skip = (filterBits & 2) != 2; // 0010
                            break;
                        case FlatTbMatchingMode.Custom:
                            skip = (filterBits & 4) != 4; // 0100
                            break;
                        case FlatTbMatchingMode.Prefix:
                            skip = (filterBits & 8) != 8; //1000
                            break;
                        // With a filter active, a term whose old mode is none of the four handled
                        // modes is never returned.
                        default:
                            skip = true;
                            break;
                    }
                    if (!skip)
                    {
                        if (!filterByLanguage || (info.Language == langCode))
                        {
                            yield return info;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the new term and mode change; NewTermSource is left as it was. A null newTerm or an
        /// id outside the list throws before anything is changed.
        /// </summary>
        public void UpdateTerm(int id, TermText newTerm, FlatTbMatchingMode newMatchingMode)
        {
            if (_termInfos != null && id >= 0 && id < _termInfos.Count)
            {
                TermbaseManagerTermInfo termInfo = _termInfos[id];
                termInfo.NewTerm = newTerm ?? throw new ArgumentNullException(nameof(newTerm));
                termInfo.NewMatchingMode = newMatchingMode;
            }
            else
            {
                throw new ArgumentNullException(nameof(id));
            }
        }

        public int GetTermCount()
        {
            if (_termInfos == null)
            {
                return 0;
            }

            return _termInfos.Count;
        }

        /// <summary>
        /// Ids equal list positions because AddTerm assigns them that way; an id outside the list
        /// throws.
        /// </summary>
        public TermbaseManagerTermInfo GetTermById(int id)
        {
            if (_termInfos != null && id >= 0 && id < _termInfos.Count)
            {
                return _termInfos[id];
            }

            throw new ArgumentNullException(nameof(id));
        }

        /// <summary>
        /// True as soon as one updated term has an entry set to true in updateSettings, keyed by
        /// term Id; an updated term missing from the map counts as not to be written.
        /// </summary>
        public bool HasUpdatedTerms(Dictionary<int, bool> updateSettings)
        {
            if (updateSettings == null)
            {
                throw new ArgumentNullException(nameof(updateSettings));
            }

            if (_termInfos == null)
            {
                return false;
            }
            
            foreach (TermbaseManagerTermInfo info in _termInfos)
            {
                if (info.IsUpdated)
                {
                    bool write;
                    if (updateSettings.TryGetValue(info.Id, out write))
                    {
                        if (write)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Derived classes may override this; the base reports false.
        /// </summary>
        public virtual bool UseBasicMatchingModes
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the live set itself, not a copy, so callers see terms added later; before any
        /// term with a language is added, an empty list is returned.
        /// </summary>
        public IEnumerable<string> GetTermLanguages()
        {
            if (_uniqueTermLanguages == null)
            {
                return new List<string>();
            }

            return _uniqueTermLanguages;
        }

        public virtual IEnumerable<FlatTbMatchingMode> GetTermInitialMatchingModes()
        {
            if (_uniqueInitialMatchingModes == null)
            {
                return new List<FlatTbMatchingMode>();
            }

            return _uniqueInitialMatchingModes;
        }

        /// <summary>
        /// Counts by the same rule as HasUpdatedTerms: updated and mapped to true. Example: three
        /// updated terms with settings {0: true, 1: false} and the third Id absent give 1.
        /// </summary>
        public int CountUpdatedTerms(Dictionary<int, bool> updateSettings)
        {
            if (updateSettings == null)
            {
                throw new ArgumentNullException(nameof(updateSettings));
            }

            if (_termInfos == null)
            {
                return 0;
            }

            int result = 0;
            foreach (TermbaseManagerTermInfo info in _termInfos)
            {
                if (info.IsUpdated)
                {
                    bool write;
                    if (updateSettings.TryGetValue(info.Id, out write))
                    {
                        if (write)
                        {
                            result++;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when saving is off, false when no database path is configured, the term
        /// list is null or the connection cannot be created; a null updateSettings throws only
        /// after the first two checks pass.
        /// </summary>
        protected bool WritePatternsToDatabase(Dictionary<int, bool> updateSettings)
        {
            if (!SavePatternsToDatabase)
            {
                return true;
            }

            if (_savedPatternManager == null || String.IsNullOrEmpty(_savedPatternManager.DatabasePath))
            {
                return false;
            }

            if (updateSettings == null)
            {
                throw new ArgumentNullException(nameof(updateSettings));
            }

            if (_termInfos == null)
            {
                return false;
            }

            SqliteConnection sqliteConnection = null;
            try
            {
                foreach (TermbaseManagerTermInfo info in _termInfos)
                {
                    if (info.IsUpdated)
                    {
                        bool write;
                        if (updateSettings.TryGetValue(info.Id, out write))
                        {
                            if (write)
                            {
                                // The connection is opened on the first term to save, so none is
                                // created when nothing qualifies; a failure to create it ends the
                                // method with false.
                                if (sqliteConnection == null)
                                {
                                    try { sqliteConnection = _savedPatternManager.CreateDbConnection(); }
                                    catch (Exception) { return false; }
                                }

                                // The lookup text is the new term with fuzzy symbols removed,
                                // matching the cleaned text GetTermSuggestions passes to
                                // FindBestMorphologyPattern, while the stored pattern is the new
                                // term's full text with its symbols.
                                TermText termText = info.NewTerm.Clone();
                                termText.RemoveFuzzySymbols(this.CatTool);

                                // Terms whose language has no app code are not saved; an exception
                                // from SaveMorphologyPattern still closes the connection in
                                // finally and then propagates.
                                string langCode = GetTermAppLanguageCode(info.Language);
                                if (!String.IsNullOrEmpty(langCode))
                                {
                                    _savedPatternManager.SaveMorphologyPattern(sqliteConnection, termText.Text, info.NewTerm.Text, langCode, termText.ContainsAcronyms(), this.CatTool, info.NewMatchingMode);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (sqliteConnection != null)
                {
                    sqliteConnection.Close();
                    sqliteConnection.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Repeated calls only add records for languages not yet present; an existing record keeps
        /// the settings it was built with even if the options changed since.
        /// </summary>
        protected void InitializeMorphologyEngines()
        {
            if (_morphologyEngines == null)
            {
                _morphologyEngines = new Dictionary<string, LanguageMorphologyEngines>(StringComparer.OrdinalIgnoreCase);
            }

            List<string> langCodes = this.SelectedLanguages;
            Dictionary<string, LanguageOptions> options = this.SelectedLanguageOptions;

            LanguageOptions lo;
            foreach (string langCode in langCodes)
            {
                string appLanguageCode = GetTermAppLanguageCode(langCode);
                if (!String.IsNullOrEmpty(appLanguageCode))
                {
                    if (!_morphologyEngines.ContainsKey(appLanguageCode))
                    {
                        LanguageMorphologyEngines item = new LanguageMorphologyEngines();
                        item.LanguageCode = appLanguageCode;

                        // Engine flags come from the language's options when present. A selected
                        // language with no options gets Hunspell on, Morpher off, acronym morphing
                        // off and an attempt to set up OpenAI.
                        if (options != null && options.TryGetValue(appLanguageCode, out lo))
                        {
                            item.UseHunspell = (lo.MorphologyEngines & MorphologyEngine.Hunspell) == MorphologyEngine.Hunspell;
                            item.UseMorpher = (lo.MorphologyEngines & MorphologyEngine.Morpher) == MorphologyEngine.Morpher;
                            item.NoExactHunspell = lo.NoExactHunspell;
                            item.NoApplySuggestions = lo.NoApplySuggestions;
                            item.AcronymMorphing = lo.AcronymMorphing;

                            if ((lo.MorphologyEngines & MorphologyEngine.OpenAI) == MorphologyEngine.OpenAI)
                            {
                                InitializeOpenAiInfoGenerator();
                            }
                        }
                        else
                        {
                            item.UseHunspell = true;
                            item.UseMorpher = false;
                            item.NoExactHunspell = false;
                            item.AcronymMorphing = false;
                            InitializeOpenAiInfoGenerator();
                        }

                        // UseOpenAI follows whether the shared OpenAI generator exists and the
                        // service is enabled at this moment.
                        if (_openAiInfoGenerator != null && !_openAiServiceDisabled)
                        {
                            item.UseOpenAI = true;
                        }

                        // A language without a morphology-enabled code or without installed
                        // dictionary files gets a null generator, and Hunspell is switched off for
                        // it.
                        if (item.UseHunspell)
                        {
                            item.HunspellInfoGenerator = CreateHunspellInfoGenerator(appLanguageCode);
                            if (item.HunspellInfoGenerator == null)
                            {
                                item.UseHunspell = false;
                            }
                        }

                        // All Morpher languages share one generator and one service.
                        if (item.UseMorpher)
                        {
                            InitializeMorpherInfoGenerator();
                            item.MorpherInfoGenerator = _morpherInfoGenerator;
                        }

                        _morphologyEngines.Add(item.LanguageCode, item);
                    }
                }
            }
        }

        /// <summary>
        /// Runs its setup at most once per instance: it returns early when disabled or already
        /// created. A key, model or prompt that fails validation disables OpenAI for good, and no
        /// service is created.
        /// </summary>
        private void InitializeOpenAiService()
        {
            if (_openAiServiceDisabled)
            {
                return;
            }

            if (_openAiService != null)
            {
                return;
            }

            string key = AppProperties.Instance.OpenAiApiKey;
            string model = AppProperties.Instance.OpenAiModel;
            string prompt = AppProperties.Instance.OpenAiPromptTemplate;

            if (OpenAiHelpers.CheckValidApiKey(key) != OpenAiApiKeyCheckStatus.Success)
            {
                _openAiServiceDisabled = true;
                return;
            }

            if (!OpenAiHelpers.CheckValidModel(model))
            {
                _openAiServiceDisabled = true;
                return;
            }

            if (!OpenAiHelpers.IsValidPrompt(prompt, false))
            {
                _openAiServiceDisabled = true;
                return;
            }

            // The service caches at the path from AppHelpers.GetOpenAiDbPath; LoadSuggestions
            // flushes that cache after each term.
            _openAiService = new OpenAiService(key, model, prompt);
            _openAiService.DatabasePath = AppHelpers.GetOpenAiDbPath();
            _openAiService.UseCache = true;
        }

        /// <summary>
        /// Builds the shared OpenAI generator once; it stays null if the service could not be
        /// created.
        /// </summary>
        protected void InitializeOpenAiInfoGenerator()
        {
            if (_openAiInfoGenerator != null)
            {
                return;
            }

            InitializeOpenAiService();

            if (_openAiServiceDisabled)
            {
                return;
            }

            // Uses the same word-breaker options as the Morpher generator's reader.
            WordBreaker breaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);

            GenericTermWordSplitter sentenceSplitter = new GenericTermWordSplitter();
            TermTextReader reader = new TermTextReader(breaker, sentenceSplitter, ""); 

            _openAiInfoGenerator = new OpenAiTermTextMorphologyInfoGenerator(reader, _openAiService);
        }

        /// <summary>
        /// Returns null when the language is not morphology-enabled or its .dic or .aff file is
        /// missing; the files are the base name from AppHelpers.GetHunspellDictionaryBaseName plus
        /// .dic and .aff, inside the folder from GetHunspellPath.
        /// </summary>
        protected HunspellTermTextMorphologyInfoGenerator CreateHunspellInfoGenerator(string appLanguageCode)
        {
            if (appLanguageCode == null)
            {
                throw new ArgumentNullException(nameof(appLanguageCode));
            }

            if (!AppHelpers.IsMorphologyEnabledLanguageCode(appLanguageCode))
            {
                return null;
            }

            string baseName = AppHelpers.GetHunspellDictionaryBaseName(appLanguageCode);
            string hunspellPath = AppHelpers.GetHunspellPath();

            string dicPath = System.IO.Path.Combine(hunspellPath, baseName + ".dic");
            string affPath = System.IO.Path.Combine(hunspellPath, baseName + ".aff");

            // A language whose dictionary is not installed gets no Hunspell suggestions.
            if (!System.IO.File.Exists(dicPath) || !System.IO.File.Exists(affPath))
            {
                return null;
            }

            // If anything after creating the Hunspell instance throws, the instance is disposed
            // before rethrowing; on success it is handed to the generator and not disposed here.
            HunspellTermTextMorphologyInfoGenerator result = null;
            Hunspell hunspell = null;
            try
            {
                hunspell = new Hunspell(affPath, dicPath);
                HunspellReader hunspellReader = new HunspellReader(dicPath, affPath);
                HunspellMorphingEngine morphingEngine = hunspellReader.Read();

                GenericTermWordSplitter splitter = new GenericTermWordSplitter();

                // fr gets its own word-component splitter, ru its own normalizer and en a
                // word-form filter; other languages use the generic splitter and normalizer with
                // no filter. Codes are compared ignoring case.
                ITermTextSplitter termSplitter;
                if (String.Equals(appLanguageCode, "fr", StringComparison.OrdinalIgnoreCase))
                {
                    termSplitter = new FrenchTermWordComponentSplitter();
                }
                else
                {
                    termSplitter = new GenericTermWordComponentSplitter();
                }

                HunspellNormalizer normalizer;
                if (String.Equals(appLanguageCode, "ru", StringComparison.OrdinalIgnoreCase))
                {
                    normalizer = new RussianHunspellNormalizer();
                }
                else
                {
                    normalizer = new HunspellNormalizer();
                }

                IHunspellWordFormFilter wordFormFilter;
                if (String.Equals(appLanguageCode, "en", StringComparison.OrdinalIgnoreCase))
                {
                    wordFormFilter = new EnHunspellWordFormFilter();
                }
                else
                {
                    wordFormFilter = null;
                }

                result = new HunspellTermTextMorphologyInfoGenerator(morphingEngine, splitter, termSplitter, hunspell, normalizer, wordFormFilter);
            }
            catch (Exception)
            {
                if (hunspell != null)
                {
                    hunspell.Dispose();
                }
                throw;
            }

            return result;
        }

        /// <summary>
        /// Does nothing while no Morpher user is set.
        /// </summary>
        protected void SetCurrentMorpherUserFailureReason(MorpherFailureReason reason)
        {
            if (_morpherUser != null)
            {
                _morpherUser.LastFailureReason = reason;
            }
        }

        /// <summary>
        /// Created once; later option and user changes reach it through SetMorpherOptions and the
        /// MorpherUser setter.
        /// </summary>
        protected void InitializeMorpherService()
        {
            if (_morpherService != null)
            {
                return;
            }

            _morpherService = new MorpherService();
            _morpherService.User = _morpherUser;
            _morpherService.DatabasePath = _morpherDatabasePath;
            _morpherService.UseCache = _morpherUseCache;
            _morpherService.UseIgnoreList = _morpherUseIgnoreList;
        }

        /// <summary>
        /// Creates the service before the generator, so a non-null generator always has a service
        /// for LoadSuggestions to flush.
        /// </summary>
        protected void InitializeMorpherInfoGenerator()
        {
            if (_morpherInfoGenerator != null)
            {
                return;
            }

            InitializeMorpherService();

            WordBreaker breaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);

            GenericTermWordSplitter sentenceSplitter = new GenericTermWordSplitter();
            TermTextReader reader = new TermTextReader(breaker, sentenceSplitter, ""); 

            _morpherInfoGenerator = new MorpherTermTextMorphologyInfoGenerator(reader, _morpherService);
        }

        /// <summary>
        /// Collects candidate patterns for one term, each engine working on its own clone so
        /// symbols added by one engine never reach another. Returns null when the language has no
        /// app code or no engine record; InitializeMorphologyEngines must have run first, since
        /// _morphologyEngines is used without a null check. OpenAI and Morpher errors come back
        /// through the out parameters; database and Hunspell errors propagate.
        /// </summary>
        protected List<TermbaseManagerSuggestion> GetTermSuggestions(TermText termText, string langCode, out Exception morpherException, out Exception openAiException, out LanguageMorphologyEngines languageEngineOptions, SqliteConnection sqliteConnection, IProgress<LoadMorphologyProgressInfo> progress, bool useMorpher = true)
        {
            if (termText == null)
            {
                throw new ArgumentNullException(nameof(termText));
            }

            if (String.IsNullOrEmpty(langCode))
            {
                throw new ArgumentNullException(nameof(langCode));
            }

            morpherException = null;
            openAiException = null;
            languageEngineOptions = null;

            string appLanguageCode = GetTermAppLanguageCode(langCode);
            if (String.IsNullOrEmpty(appLanguageCode))
            {
                return null;
            }

            LanguageMorphologyEngines lo;
            if (!_morphologyEngines.TryGetValue(appLanguageCode, out lo))
            {
                return null;
            }

            languageEngineOptions = lo;

            List<TermbaseManagerSuggestion> suggestions = new List<TermbaseManagerSuggestion>();

            // Database patterns come first. A stored pattern's symbols are applied to this term's
            // text by AddSpecialSymbols_FromPattern, and a null result adds nothing; IsFuzzy
            // decides between the Database and DatabaseFuzzy sources.
            if (_savedPatternDatabaseHasRecords && sqliteConnection != null)
            {
                SavedMorphologyPatterns.SavedMorphologyPattern info = _savedPatternManager.FindBestMorphologyPattern(sqliteConnection, termText.Text, appLanguageCode, termText.ContainsAcronyms(), this.CatTool);
                if (info != null)
                {
                    TermText tt = AppHelpers.AddSpecialSymbols_FromPattern(termText, info.Pattern);
                    if (tt != null)
                    {
                        TermbaseManagerSuggestion s = new TermbaseManagerSuggestion()
                        {
                            MatchingMode = info.MatchingMode,
                            Pattern = tt,
                            Source = info.IsFuzzy ? TermAppSuggestionSource.DatabaseFuzzy : TermAppSuggestionSource.Database
                        };
                        suggestions.Add(s);
                    }
                }
            }

            // OpenAI runs with CancellationToken.None, so cancelling LoadSuggestions does not
            // interrupt a request in progress; cancellation is noticed at the next term.
            if (lo.UseOpenAI && _openAiInfoGenerator != null && !_openAiServiceDisabled)
            {
                try
                {
                    TermText clone = termText.Clone();
                    TermTextMorphologyInfo info = _openAiInfoGenerator.GetInfo(clone, appLanguageCode, CancellationToken.None);

                    FlatTbMatchingMode matchingMode;
                    // Turns the morphology info into special symbols on the clone and computes a
                    // matching mode; acronym morphing and the no-exact option are passed as false
                    // for OpenAI and Morpher and taken from the language options only for
                    // Hunspell.
                    AppHelpers.AddSpecialSymbols(clone, this.CatTool, info, out matchingMode, false, false);
                    // For this one CAT tool value, pipe positions are fixed afterwards; the same
                    // step follows each engine.
                    if (CatTool == TermAppCatTool.Memsource)
                    {
                        AppHelpers.FixPipePositions(clone, CatTool);
                    }

                    matchingMode = CorrectMatchingMode(matchingMode);

                    TermbaseManagerSuggestion s = new TermbaseManagerSuggestion()
                    {
                        MatchingMode = matchingMode,
                        Pattern = clone,
                        Source = TermAppSuggestionSource.OpenAI,
                        MorphologyInfo = info
                    };
                    suggestions.Add(s);
                }
                catch (Exception e)
                {
                    // Any OpenAI failure is returned in openAiException; only errors OpenAiHelpers
                    // rates critical also disable OpenAI for the remaining terms.
                    openAiException = e;
                    if (OpenAiHelpers.IsCriticalOpenAiException(e))
                    {
                        _openAiServiceDisabled = true;
                    }
                }
            }

            // Hunspell has no try block here, so its exceptions leave this method and
            // LoadSuggestions.
            if (lo.UseHunspell && lo.HunspellInfoGenerator != null)
            {
                TermText clone = termText.Clone();
                TermTextMorphologyInfo info = lo.HunspellInfoGenerator.GetInfo(clone);

                FlatTbMatchingMode matchingMode;
                AppHelpers.AddSpecialSymbols(clone, this.CatTool, info, out matchingMode, lo.AcronymMorphing, lo.NoExactHunspell);
                if (CatTool == TermAppCatTool.Memsource)
                {
                    AppHelpers.FixPipePositions(clone, CatTool);
                }

                matchingMode = CorrectMatchingMode(matchingMode);

                TermbaseManagerSuggestion s = new TermbaseManagerSuggestion();
                s.MatchingMode = matchingMode;
                s.Pattern = clone;
                s.Source = TermAppSuggestionSource.Hunspell;
                s.MorphologyInfo = info;
                suggestions.Add(s);
            }

            // Morpher runs only for languages AppHelpers accepts; uk and kk pick Ukrainian and
            // Kazakh, and any other accepted code is sent as Russian.
            if (lo.UseMorpher && lo.MorpherInfoGenerator != null && AppHelpers.IsMorpherLanguage(appLanguageCode))
            {
                TermText clone = termText.Clone();
                MorpherLanguage language;
                if (String.Equals(appLanguageCode, "uk", StringComparison.OrdinalIgnoreCase))
                {
                    language = MorpherLanguage.Ukrainian;
                }
                else if (String.Equals(appLanguageCode, "kk", StringComparison.OrdinalIgnoreCase))
                {
                    language = MorpherLanguage.Kazakh;
                }
                else
                {
                    language = MorpherLanguage.Russian;
                }

                try
                {
                    TermTextMorphologyInfo info = null;
                    // With useMorpher false, only the Morpher cache is consulted.
                    if (useMorpher)
                    {
                        // With auto-retry, quota, payment and token errors mark the current user
                        // and switch to the next configured one, repeating the request; the loop
                        // ends when a request succeeds, because nextUser then stays null. When no
                        // user is left, the original error is rethrown.
                        if (_morpherUserSelectionManager != null && _morpherUserSelectionManager.AutoRetry)
                        {
                            MorpherUser nextUser;
                            do
                            {
                                nextUser = null;
                                try
                                {
                                    lo.MorpherInfoGenerator.UseMorpherCacheOnly = false;
                                    info = lo.MorpherInfoGenerator.GetInfo(clone, language);
                                }
                                catch (MorpherException me)
                                {
                                    switch (me.Code)
                                    {
                                        case MorpherErrorCode.RequestLimitExceeded:
                                        case MorpherErrorCode.PaymentExpected:
                                        case MorpherErrorCode.WrongUserToken:
                                        case MorpherErrorCode.WrongUserTokenFormat:
                                            {
                                                MorpherFailureReason fr = (me.Code == MorpherErrorCode.RequestLimitExceeded || me.Code == MorpherErrorCode.PaymentExpected)
                                                    ? MorpherFailureReason.QuotaExceeded : MorpherFailureReason.InvalidUser;
                                                SetCurrentMorpherUserFailureReason(fr);
                                                nextUser = _morpherUserSelectionManager.GetNextUser();
                                                if (nextUser != null)
                                                {
                                                    // The property setter also hands the new user to the
                                                    // Morpher service.
                                                    this.MorpherUser = nextUser;
                                                }
                                                else
                                                {
                                                    throw;
                                                }
                                            }
                                            break;
                                        default: throw;
                                    }
                                }
                                catch (WebException we)
                                {
                                    // Timeouts retry with the same user. Example: the first and
                                    // second timeouts raise the count to 1 and 2, report a
                                    // non-critical error and retry; the third turns UseMorpher off
                                    // and throws, so later terms in the run use cache-only mode.
                                    if (we.Status == WebExceptionStatus.Timeout)
                                    {                                       
                                        _morpherTimeoutCount++;
                                        if (_morpherTimeoutCount >= 3)
                                        {
                                            UseMorpher = false;
                                            throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final, we);
                                        }
                                        else
                                        {
                                            ReportNonCriticalLoadSuggestionsError(progress, new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout), termText.Text);
                                            nextUser = this.MorpherUser;
                                        }
                                    }
                                    else
                                    {
                                        throw;
                                    }
                                }
                            }
                            while (nextUser != null);
                        }
                        else
                        {
                            // Without auto-retry, Morpher errors other than timeouts leave this
                            // block at once, and timeouts are retried until the run's count
                            // reaches 3; arriving here with the count already at 3 throws without
                            // sending a request.
                            if (_morpherTimeoutCount < 3)
                            {
                                do
                                {
                                    try
                                    {
                                        lo.MorpherInfoGenerator.UseMorpherCacheOnly = false;
                                        info = lo.MorpherInfoGenerator.GetInfo(clone, language);
                                        // Leaves the retry loop on success.
                                        break;
                                    }
                                    catch (WebException we)
                                    {
                                        if (we.Status == WebExceptionStatus.Timeout)
                                        {
                                            _morpherTimeoutCount++;
                                            if (_morpherTimeoutCount >= 3)
                                            {
                                                UseMorpher = false;
                                                throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final, we);
                                            }
                                            else
                                            {
                                                ReportNonCriticalLoadSuggestionsError(progress, new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout), termText.Text);
                                            }
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                }
                                while (_morpherTimeoutCount < 3);
                            }
                            else
                            {
                                UseMorpher = false;
                                throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final);
                            }
                        }
                    }
                    else
                    {
                        lo.MorpherInfoGenerator.UseMorpherCacheOnly = true;
                        info = lo.MorpherInfoGenerator.GetInfo(clone, language);
                    }

                    if (info != null)
                    {
                        FlatTbMatchingMode matchingMode;
                        AppHelpers.AddSpecialSymbols(clone, this.CatTool, info, out matchingMode, false, false);
                        if (CatTool == TermAppCatTool.Memsource)
                        {
                            AppHelpers.FixPipePositions(clone, CatTool);
                        }

                        matchingMode = CorrectMatchingMode(matchingMode);

                        TermbaseManagerSuggestion s = new TermbaseManagerSuggestion();
                        s.MatchingMode = matchingMode;
                        s.Pattern = clone;
                        s.Source = TermAppSuggestionSource.Morpher;
                        s.MorphologyInfo = info;
                        suggestions.Add(s);
                    }
                }
                catch (Exception e)
                {
                    // Caught here so the term keeps suggestions from the other engines;
                    // LoadSuggestions decides whether the error ends the run.
                    morpherException = e;
                }
            }

            // The acronym engine is a fallback, used only when no other source produced anything
            // and the term contains acronyms. Its result is kept only for one specific CatTool
            // value or when the computed mode is NoPrefix; otherwise the list stays empty.
            if (suggestions.Count == 0)
            {
                if (termText.ContainsAcronyms())
                {
                    TermText clone = termText.Clone();
                    FlatTbMatchingMode matchingMode;
                    AppHelpers.AddSpecialSymbols_AcronymEngine(clone, this.CatTool, out matchingMode, lo.AcronymMorphing);
                    if (CatTool == TermAppCatTool.MemoQ || matchingMode == FlatTbMatchingMode.NoPrefix)
                    {
                        matchingMode = CorrectMatchingMode(matchingMode);

                        TermbaseManagerSuggestion s = new TermbaseManagerSuggestion();
                        s.MatchingMode = matchingMode;
                        s.Pattern = clone;
                        s.Source = TermAppSuggestionSource.Acronym;
                        suggestions.Add(s);
                    }
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Each Report helper builds one progress record with its event type and does nothing when
        /// progress is null.
        /// </summary>
        protected void ReportLoadSuggestionsTermInIgnoreList(IProgress<LoadMorphologyProgressInfo> progress, string term)
        {
            if (progress != null)
            {
                LoadMorphologyProgressInfo p = new LoadMorphologyProgressInfo();
                p.Event = LoadMorphologyProgressEvent.TermInIgnoreList;
                p.Term = term;
                progress.Report(p);
            }
        }

        protected void ReportLoadSuggestionsTermSkipped(IProgress<LoadMorphologyProgressInfo> progress, string term)
        {
            if (progress != null)
            {
                LoadMorphologyProgressInfo p = new LoadMorphologyProgressInfo();
                p.Event = LoadMorphologyProgressEvent.TermSkipped;
                p.Term = term;
                progress.Report(p);
            }
        }

        /// <summary>
        /// value is 1-based: LoadSuggestions passes i + 1.
        /// </summary>
        protected void ReportLoadSuggestionsNewTerm(IProgress<LoadMorphologyProgressInfo> progress, string term, int value, int total)
        {
            if (progress != null)
            {
                LoadMorphologyProgressInfo p = new LoadMorphologyProgressInfo();
                p.Event = LoadMorphologyProgressEvent.ProcessingTerm;
                p.Term = term;
                p.Value = value;
                p.Total = total;
                progress.Report(p);
            }
        }

        protected void ReportLoadSuggestionsProgress(IProgress<LoadMorphologyProgressInfo> progress, int value, int total)
        {
            if (progress != null)
            {
                LoadMorphologyProgressInfo p = new LoadMorphologyProgressInfo();
                p.Event = LoadMorphologyProgressEvent.Progress;
                p.Value = value;
                p.Total = total;
                progress.Report(p);
            }
        }

        /// <summary>
        /// A null exception is ignored, so a rewritten exception can be passed without a check.
        /// </summary>
        protected void ReportNonCriticalLoadSuggestionsError(IProgress<LoadMorphologyProgressInfo> progress, Exception ex, string term)
        {
            if (ex == null)
            {
                return;
            }

            if (progress != null)
            {
                LoadMorphologyProgressInfo p = new LoadMorphologyProgressInfo();
                p.Event = LoadMorphologyProgressEvent.NonCriticalException;
                p.Error = ex;
                p.Term = term;
                progress.Report(p);
            }
        }

        /// <summary>
        /// Assigns Id as the current count before appending, so Id equals the term's index; adding
        /// to _termInfos any other way would break the Id-to-index match that GetTermById and
        /// UpdateTerm rely on.
        /// </summary>
        protected void AddTerm(TermbaseManagerTermInfo termInfo)
        {
            if (termInfo == null)
            {
                throw new ArgumentNullException(nameof(termInfo));
            }

            // Empty languages are not recorded; the initial-mode set records OldMatchingMode for
            // every term.
            if (!String.IsNullOrEmpty(termInfo.Language))
            {
                if (_uniqueTermLanguages == null)
                {
                    _uniqueTermLanguages = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                }

                _uniqueTermLanguages.Add(termInfo.Language);
            }

            if (_uniqueInitialMatchingModes == null)
            {
                _uniqueInitialMatchingModes = new HashSet<FlatTbMatchingMode>();
            }

            _uniqueInitialMatchingModes.Add(termInfo.OldMatchingMode);

            termInfo.Id = _termInfos.Count;
            _termInfos.Add(termInfo);
        }

        /// <summary>
        /// Per-language engine settings and generators built by InitializeMorphologyEngines; the
        /// Morpher generator instance is shared by all languages, while each Hunspell generator
        /// belongs to one language.
        /// </summary>
        protected class LanguageMorphologyEngines
        {
            public string LanguageCode { get; set; }
            public MorpherTermTextMorphologyInfoGenerator MorpherInfoGenerator { get; set; }
            public HunspellTermTextMorphologyInfoGenerator HunspellInfoGenerator { get; set; }
            public bool UseMorpher { get; set; }
            public bool UseHunspell { get; set; }
            public bool UseOpenAI { get; set; }
            public bool AcronymMorphing { get; set; }
            public bool NoExactHunspell { get; set; }
            public bool NoApplySuggestions { get; set; }
        }
    }
}
