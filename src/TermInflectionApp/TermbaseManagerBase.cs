/*
 * Reads a termbase through subclass hooks and fills a shared list of term infos, then proposes
 * inflection patterns for each term and records the chosen one on that term. Subclasses implement
 * ReadTb and ParseTerms and register each parsed term through AddTerm, which gives it an Id equal
 * to its list position. LoadSuggestions then walks that list and asks GetTermSuggestions for
 * candidates from four sources: a saved-pattern SQLite database, Hunspell, Morpher.ru and an
 * acronym fallback. It keeps the highest-priority candidate as the term's new text and matching
 * mode. Language engines are built on first use and cached across calls, and one Morpher service
 * and one Morpher generator are shared by all languages. SelectedLanguages must be assigned before
 * processing, because its setter builds the lookup table that GetTermAppLanguageCode relies on.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Threading;

using NHunspell;

using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Hunspell;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Threading.Progress;

using TermInflectionApp.Properties;

namespace TermInflectionApp
{
    /// <summary>
    /// Base for the CAT-tool-specific termbase managers, which supply reading, writing,
    /// language-code mapping and matching-mode rules through the abstract members.
    /// </summary>
    public abstract class TermbaseManagerBase
    {
        #region Variables & initialization

        /// <summary>
        /// Kept as assigned, null included; the FilePath getter turns null into an empty string for
        /// readers.
        /// </summary>
        protected string _filePath = string.Empty;
        /// <summary>
        /// Created lazily by SelectedLanguageOptions with a case-insensitive comparer, unless a
        /// caller assigns its own dictionary, which then keeps its own comparer.
        /// </summary>
        protected Dictionary<string, LanguageOptions> _languageOptions;
        /// <summary>
        /// Holds language names in the subclass's own format; GetTermAppLanguageCode maps each one
        /// to a TermApp code.
        /// </summary>
        protected List<string> _languages;
        /// <summary>
        /// Set only through the CatTool setter, which accepts named enum members only.
        /// </summary>
        protected TermAppCatTool _catTool;
        /// <summary>
        /// AddTerm assigns each entry an Id equal to its index here, so GetTermById and UpdateTerm
        /// can index the list directly by Id.
        /// </summary>
        protected List<TermbaseManagerTermInfo> _termInfos = new List<TermbaseManagerTermInfo>(); // The list of the term infos in this Termbase
        /// <summary>
        /// Built by AddTerm with a case-insensitive comparer; terms with a null or empty language
        /// are not recorded here.
        /// </summary>
        protected HashSet<string> _uniqueTermLanguages; // Unique languages present in the termbase
        protected HashSet<FlatTbMatchingMode> _uniqueInitialMatchingModes; // Unique matching modes of terms initially imported from the Termbase
        /// <summary>
        /// With resume, LoadSuggestions starts at this value plus one, so the initial -1 means a
        /// resumed call starts at index 0.
        /// </summary>
        protected int _lastTermInfoIndex = -1; // The index of the term info that was processed last in the SuggestionOperation
        /// <summary>
        /// Reset to zero at the start of each LoadSuggestions call; once it reaches 3, UseMorpher
        /// is switched off and live Morpher.ru requests stop.
        /// </summary>
        protected int _morpherTimeoutCount;

        // Engines
        protected MorpherService _morpherService; // A Morpher.ru service and its options
        /// <summary>
        /// Pushed into the service whenever it is replaced, so the next request uses the new user.
        /// </summary>
        protected MorpherUser _morpherUser;
        /// <summary>
        /// Supplies the fallback users that GetTermSuggestions switches to when AutoRetry is on.
        /// </summary>
        protected MorpherUserSelectionManager _morpherUserSelectionManager;
        /// <summary>
        /// These three values are kept here so that InitializeMorpherService can copy them into a
        /// service created later.
        /// </summary>
        protected string _morpherDatabasePath;
        protected bool _morpherUseCache;
        protected bool _morpherUseIgnoreList;
        /// <summary>
        /// Set to false by GetTermSuggestions after the third Morpher.ru timeout, and it stays
        /// false after LoadSuggestions returns.
        /// </summary>
        protected bool _useMorpher = true;
        /// <summary>
        /// Created once and placed in the engine set of every language that uses Morpher.ru.
        /// </summary>
        protected MorpherTermTextMorphologyInfoGenerator _morpherInfoGenerator;
        /// <summary>
        /// Keyed by TermApp language code without regard to case. Entries are only ever added, so
        /// engines built on the first run are reused later even if the options for that language
        /// change.
        /// </summary>
        protected Dictionary<string, LanguageMorphologyEngines> _morphologyEngines;

        // Saved patterns
        protected SavedMorphologyPatterns _savedPatternManager;
        /// <summary>
        /// Mirrors the path given to the pattern manager.
        /// </summary>
        protected string _savedPatternDatabasePath;
        /// <summary>
        /// Refreshed by each LoadSuggestions call; GetTermSuggestions looks up saved patterns only
        /// when this is true.
        /// </summary>
        protected bool _savedPatternDatabaseHasRecords;

        /// <summary>
        /// Protected so that only subclasses can create managers; all other state starts from the
        /// field initializers above.
        /// </summary>
        protected TermbaseManagerBase() { }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets/sets Morpher.ru user options to be used when making requests to Morpher.ru
        /// </summary>
        public MorpherUser MorpherUser
        {
            // May be null until a caller assigns a user; CanStartProcessing returns false in that
            // case when Morpher.ru is needed.
            get { return _morpherUser; }

            set
            {
                // Null is rejected, so once a user has been set it can only be replaced, never
                // cleared.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    // The field is updated first so that a service created later by
                    // InitializeMorpherService also picks up this user.
                    _morpherUser = value;

                    MorpherService service;
                    // The field is read into a local so the null check and the assignment act on
                    // the same instance.
                    if ((service = _morpherService) != null)
                    {
                        // This is how the automatic user switch in GetTermSuggestions redirects
                        // the shared service to the next user.
                        service.User = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets whether it's OK to use Morpher.ru while loading suggestions.
        /// </summary>
        public bool UseMorpher
        {
            get { return _useMorpher; }
            // LoadSuggestions reads this for every term, so changing it during a run affects the
            // terms that have not been processed yet.
            set { _useMorpher = value; }
        }

        /// <summary>
        /// Gets/sets options for using multiple users when Morpher.ru quota is exhausted.
        /// </summary>
        public MorpherUserSelectionManager MorpherUserSelectionManager
        {
            // Null until assigned; CanStartProcessing requires it whenever Morpher.ru is in use.
            get { return _morpherUserSelectionManager; }

            set
            {
                // Null is rejected, as in the MorpherUser setter.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    _morpherUserSelectionManager = value;
                }
            }
        }

        /// <summary>
        /// Sets the SQLite DB used for matching morphology patterns.
        /// </summary>
        /// <param name="databasePath">The path to the SQLite database.</param>
        public void SetMorphologyPatternDatabaseOptions(string databasePath)
        {
            // A null or empty path drops the current manager, so the code below starts again with
            // a fresh instance.
            if (String.IsNullOrEmpty(databasePath))
            {
                _savedPatternDatabasePath = String.Empty;
                _savedPatternManager = null;
            }

            // A manager is always present after this call, even when the path is empty.
            if (_savedPatternManager == null)
            {
                _savedPatternManager = new SavedMorphologyPatterns();
            }

            // Only a manager without a path takes the new one. For example, after a call with
            // "a.db", a later call with "b.db" leaves "a.db" in place; only an empty path resets
            // it.
            if (String.IsNullOrEmpty(_savedPatternManager.DatabasePath))
            {
                _savedPatternDatabasePath = databasePath;
                _savedPatternManager.DatabasePath = databasePath;
            }

        }

        /// <summary>
        /// Gets/sets whether to save morphology patterns to a database.
        /// </summary>
        public bool SavePatternsToDatabase
        {
            // Defaults to false; in that case WritePatternsToDatabase returns true without
            // touching any database.
            get;
            set;
        }

        /// <summary>
        /// Sets Morpher.ru options to be used while loading suggestions.
        /// </summary>
        /// <param name="databasePath">A path to the SQLite database containing Morpher.ru responses.</param>
        /// <param name="useCache">Whether to cache Morpher.ru responses in a database</param>
        /// <param name="useIgnoreList">Whether to take into account that some terms cannot be inflected by Morpher.ru</param>
        public void SetMorpherOptions(string databasePath, bool useCache, bool useIgnoreList)
        {
            // The options are stored first so that a service created later by
            // InitializeMorpherService receives them.
            _morpherDatabasePath = databasePath;
            _morpherUseCache = useCache;
            _morpherUseIgnoreList = useIgnoreList;

            MorpherService service;
            // A service that already exists is updated in place, because the shared Morpher
            // generator keeps a reference to it.
            if ((service = _morpherService) != null)
            {
                service.DatabasePath = databasePath;
                service.UseCache = useCache;
                service.UseIgnoreList = useIgnoreList;
            }
        }

        /// <summary>
        /// Gets the CAT tool format for which this ITermbaseManager implementation was made.
        /// </summary>
        public TermAppCatTool CatTool
        {
            get
            {
                return _catTool;
            }
            protected set
            {
                // Enum.IsDefined rejects integers that are cast to the enum but match no named
                // member.
                if (Enum.IsDefined(typeof(TermAppCatTool), value))
                {
                    _catTool = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Gets the source termbase path. Never null.
        /// </summary>
        public string FilePath
        {
            // Null is never returned, so callers can test the path with IsNullOrEmpty or
            // File.Exists directly.
            get { return _filePath ?? String.Empty; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Gets the language options that the user has selected for import.
        /// The keys are TermApp language codes, values are language import options.
        /// </summary>
        public Dictionary<string, LanguageOptions> SelectedLanguageOptions
        {
            get
            {
                // The default dictionary ignores case, so language codes that differ only in case
                // map to the same options.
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
                    // Null is rejected so that the lazy getter and the engine setup never have to
                    // deal with a missing dictionary.
                    throw new ArgumentNullException("value");
                }
                else
                {
                    _languageOptions = value;
                }
            }
        }

        /// <summary>
        /// Gets the list of the selected languages in a format understandable by a particular Termbase Manager
        /// </summary>
        public List<string> SelectedLanguages
        {
            get
            {
                if (_languages == null)
                {
                    // A list created here does not trigger
                    // InitSelectedLanguagesToTermAppLanguagesLookupTable; only the setter does
                    // that.
                    _languages = new List<string>();
                }

                return _languages;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                else
                {
                    _languages = value;
                    // The lookup table is rebuilt only on assignment. Adding items to the list
                    // returned by the getter does not rebuild it.
                    InitSelectedLanguagesToTermAppLanguagesLookupTable();
                }
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Reads the Termbase file.
        /// </summary>
        /// <param name="ct">A cancellation token which can be used to cancel operation</param>
        /// <param name="progress">An object which can be used to receive progress notifications.</param>
        /// <returns>true on success, otherwise false.</returns>
        public abstract bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress);

        /// <summary>
        /// Parses the terms of the Termbase that has been read.
        /// </summary>
        /// <param name="ct">A cancellation token which can be used to cancel operation</param>
        /// <param name="progress">An object which can be used to receive progress notifications.</param>
        /// <returns>true on success, otherwise false.</returns>
        public abstract bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress);

        /// <summary>
        /// Checks whether loading morphology suggestions may be started.
        /// </summary>
        /// <returns></returns>
        public virtual bool CanStartProcessing()
        {
            // Returns false when no language is selected; the getter creates an empty list when
            // none was assigned.
            if (SelectedLanguages == null || SelectedLanguages.Count == 0)
            {
                return false;
            }
            if (SelectedLanguageOptions.Count == 0)
            {
                return false;
            }

            // The termbase file must exist on disk at the time of the check.
            if (String.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
            {
                return false;
            }

            var useMorpher = UseMorpher;

            // Morpher.ru is treated as needed only if UseMorpher is on and at least one selected
            // language maps to a TermApp code whose options include the Morpher engine flag.
            if (useMorpher)
            {
                useMorpher = false;

                // For example, with "ru" using Hunspell only and "uk" using Hunspell and Morpher,
                // the loop stops at "uk" with useMorpher true. If the Morpher flag is on no
                // language, the user checks below are skipped.
                foreach (string langName in SelectedLanguages)
                {
                    var termAppLangCode = GetTermAppLanguageCode(langName);

                    if (!string.IsNullOrEmpty(termAppLangCode))
                    {
                        LanguageOptions opts;
                        if (SelectedLanguageOptions.TryGetValue(termAppLangCode, out opts))
                        {
                            if ((opts.MorphologyEngines & MorphologyEngine.Morpher) == MorphologyEngine.Morpher)
                            {
                                useMorpher = true;
                                break;
                            }
                        }
                    }
                }
            }

            // When Morpher.ru is needed there must be a current user, a selection manager with at
            // least one configured user, and an initial user.
            if (useMorpher)
            {
                if (MorpherUser == null)
                {
                    return false;
                }

                var userSelectionManager = MorpherUserSelectionManager;

                if (userSelectionManager == null)
                {
                    return false;
                }

                if (userSelectionManager.ConfiguredUsers == null || userSelectionManager.ConfiguredUsers.Count == 0)
                {
                    return false;
                }

                if (userSelectionManager.InitialUser == null)
                {
                    return false;
                }
            }

            // Reaching this point means every check required by the current options has passed.
            return true;
        }

        /// <summary>
        /// Loads morphology suggestions from a Termbase file.
        /// </summary>
        /// <param name="ct">A cancellation token which can be used to cancel operation</param>
        /// <param name="progress">An object which can be used to receive progress notifications from the operation on the calling thread.</param>
        /// <param name="resume">If set to true, will continue suggestion operation from the last term processed (useful after a network error)</param>
        /// <returns>A value from the LoadMorphologySuggestionsResult enumeration.</returns>
        public virtual LoadMorphologySuggestionsResult LoadSuggestions(CancellationToken ct, IProgress<LoadMorphologyProgressInfo> progress, bool resume = false)
        {
            // Worked example: if a run returned after finishing terms 0 to 4 and then hitting a
            // quota error on term 5, _lastTermInfoIndex is 4, so a resumed call starts at 5 and
            // retries the term that failed.
            int firstTermIndex = resume ? _lastTermInfoIndex + 1 : 0;

            // An empty list, or a resume point past the end, returns Success before any database
            // or engine is touched.
            if (_termInfos == null || firstTermIndex >= _termInfos.Count)
            {
                return LoadMorphologySuggestionsResult.Success;
            }

            // Timeouts are counted per call, so a resumed run gets three new attempts at
            // Morpher.ru.
            _morpherTimeoutCount = 0;

            // Init database connection
            SQLiteConnection db = null;
            // This flag is cleared before the database check so that a missing or empty database
            // turns off pattern lookup for the whole run.
            _savedPatternDatabaseHasRecords = false;

            try
            {
                // The connection is opened only when a manager, a path and an existing file are
                // all present.
                if (_savedPatternManager != null && !String.IsNullOrEmpty(_savedPatternManager.DatabasePath)
                    && File.Exists(_savedPatternManager.DatabasePath))
                {
                    db = _savedPatternManager.CreateDbConnection();
                    _savedPatternDatabaseHasRecords = _savedPatternManager.HasMorphologyPatterns(db);

                    // A database with no patterns is closed right away, so GetTermSuggestions
                    // receives null and skips the lookup.
                    if (!_savedPatternDatabaseHasRecords)
                    {
                        db.Close();
                        db.Dispose();
                        db = null;
                    }
                }

                // Set only by the IpBlocked case below; from then on this call asks Morpher.ru for
                // cached answers only.
                bool quotaExceeded = false;
                // Runs inside the try block, so an engine setup failure, such as a Hunspell
                // dictionary that will not load, leaves this method only after the finally block
                // has closed the connection.
                this.InitializeMorphologyEngines();
                int totalTerms = _termInfos.Count;

                // The bound is read on each pass, but this loop itself never changes the list.
                for (var i = firstTermIndex; i < _termInfos.Count; i++)
                {
                    // Cancellation raises OperationCanceledException; _lastTermInfoIndex still
                    // points at the last finished term, so a resumed call continues from there.
                    ct.ThrowIfCancellationRequested();

                    TermbaseManagerTermInfo info = _termInfos[i];
                    // Skipped terms do not update _lastTermInfoIndex, report progress, or get a
                    // default NewTerm.
                    if (info == null || info.OldTerm == null || !IsProcessableMatchingMode(info.OldMatchingMode)
                        || info.OldTerm.GetEditableWordCount() == 0)
                    {
                        continue;
                    }

                    // Works on a clone so that removing fuzzy symbols for morphology does not
                    // change OldTerm, which later becomes the fallback NewTerm.
                    TermText morphText = info.OldTerm.Clone();
                    morphText.RemoveFuzzySymbols(_catTool);

                    // Reports the 1-based position, for example term 1 of 250 for index 0.
                    ReportLoadSuggestionsNewTerm(progress, info.OldTerm.Text, i + 1, totalTerms);

                    // Get suggestions for one term
                    Exception morpherException;
                    LanguageMorphologyEngines langEngineOptions;
                    // The connection can be null here, and live Morpher.ru requests are allowed
                    // only while UseMorpher is on and no IpBlocked error has happened in this
                    // call.
                    List<TermbaseManagerSuggestion> termSuggestions = GetTermSuggestions(morphText, info.Language, out morpherException, out langEngineOptions, db, progress, UseMorpher && !quotaExceeded);

                    // A null result means the language has no TermApp code or no engine set; it is
                    // treated as no suggestions.
                    if (termSuggestions == null)
                    {
                        termSuggestions = new List<TermbaseManagerSuggestion>();
                    }

                    // Notify the caller of non-critical Morpher errors
                    // NoRussianWords -> skip this term and do not call Morpher.ru with it
                    // RequestLimitExceeded -> finish the processing of this Termbase, fall back to Hunspell
                    // WrongUserToken, WrongUserTokenFormat -> finish the processing of this Termbase, but do not fall back to Hunspell
                    // NoTermSpecified, NumeralNotSupported -> the term contains unicode characters that are not supported
                    // InIgnoreList -> Morpher.ru has previously found this term incapable of inflection

                    if (morpherException != null)
                    {
                        // Morpher failures come back through the out parameter rather than as
                        // thrown exceptions, so the suggestions from the other engines are still
                        // processed below.
                        MorpherException morpherEx;

                        if ((morpherEx = morpherException as MorpherException) != null)
                        {
                            switch (morpherEx.Code)
                            {
                                case MorpherErrorCode.NoRussianWords:

                                    ReportLoadSuggestionsTermSkipped(progress, info.OldTerm.Text);
                                    break;

                                // Processing continues, but the following terms in this call pass
                                // useMorpher false and are answered from the Morpher cache only.
                                case MorpherErrorCode.IpBlocked:

                                    quotaExceeded = true;
                                    ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);
                                    break;

                                // Marks the current user as over quota and ends the run here. The
                                // finally block closes the connection, and because
                                // _lastTermInfoIndex was not advanced, a resumed call retries this
                                // term.
                                case MorpherErrorCode.RequestLimitExceeded:
                                case MorpherErrorCode.PaymentExpected:

                                    // All subsequent requests with this user ID will fail
                                    SetCurrentMorpherUserFailureReason(MorpherFailureReason.QuotaExceeded);
                                    ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);

                                    // Clean up
                                    return LoadMorphologySuggestionsResult.MorpherQuotaExceeded;

                                // Marks the current user as invalid and ends the run the same way,
                                // so a resumed call also retries this term.
                                case MorpherErrorCode.WrongUserToken:
                                case MorpherErrorCode.WrongUserTokenFormat:

                                    SetCurrentMorpherUserFailureReason(MorpherFailureReason.InvalidUser);
                                    ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);

                                    // Clean up
                                    return LoadMorphologySuggestionsResult.MorpherInvalidUser;

                                // The error is reported and the term is also flagged as skipped,
                                // but any Hunspell or database suggestion for it is still applied
                                // below.
                                case MorpherErrorCode.NumeralNotSupported:
                                case MorpherErrorCode.NoTermSpecified:

                                    // All subsequent requests with this term will fail
                                    ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);
                                    ReportLoadSuggestionsTermSkipped(progress, info.OldTerm.Text);
                                    break;

                                // Only a notification; suggestions from the other engines still
                                // apply.
                                case MorpherErrorCode.InIgnoreList:

                                    ReportLoadSuggestionsTermInIgnoreList(progress, info.OldTerm.Text);
                                    break;

                                // Reported as non-critical; the run goes on with the next term.
                                case MorpherErrorCode.IdenticalRequestLimitExceeded:
                                case MorpherErrorCode.ServerError:

                                    ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);
                                    break;

                                // Any other Morpher code is dropped without a report.
                                default:

                                    break;
                            }
                        }
                        else
                        {
                            // Covers non-Morpher exceptions, such as the TermbaseManagerException
                            // raised after the third timeout, which is reported here while the run
                            // continues.
                            ReportNonCriticalLoadSuggestionsError(progress, morpherException, info.OldTerm.Text);
                        }
                    }

                    // Use the highest matching mode possible from the morphology results
                    int morpherSuggestionIndex = -1, hunspellSuggestionIndex = -1, databaseSuggestionIndex = -1, databaseFuzzySuggestionIndex = -1, acronymSuggestionIndex = -1;
                    // GetTermSuggestions returns at most one suggestion per source, so each index
                    // below identifies a single candidate. Every suggestion is also handed to the
                    // term info through SetSuggestion.
                    for (var k = 0; k < termSuggestions.Count; k++)
                    {
                        TermbaseManagerSuggestion suggestion = termSuggestions[k];
                        info.SetSuggestion(suggestion);

                        if (suggestion.Source == TermAppSuggestionSource.Hunspell)
                        {
                            hunspellSuggestionIndex = k;
                        }
                        else if (suggestion.Source == TermAppSuggestionSource.Morpher)
                        {
                            morpherSuggestionIndex = k;
                        }
                        else if (suggestion.Source == TermAppSuggestionSource.Database)
                        {
                            databaseSuggestionIndex = k;
                        }
                        else if (suggestion.Source == TermAppSuggestionSource.DatabaseFuzzy)
                        {
                            databaseFuzzySuggestionIndex = k;
                        }
                        else if (suggestion.Source == TermAppSuggestionSource.Acronym)
                        {
                            acronymSuggestionIndex = k;
                        }
                    }

                    // A NewTerm already present, for example from UpdateTerm or an earlier run, is
                    // kept. Otherwise the term defaults to its unchanged original with source
                    // None.
                    if (info.NewTerm == null)
                    {
                        info.NewTerm = info.OldTerm;
                        info.NewMatchingMode = info.OldMatchingMode;
                        info.NewTermSource = TermAppSuggestionSource.None;
                    }

                    // If NoPrefix, keep the initial morphology suggestion and do not change it
                    if (langEngineOptions != null && info.OldMatchingMode == FlatTbMatchingMode.HalfPrefix 
                        && termSuggestions.Count > 0)
                    {
                        // Only terms that were originally HalfPrefix, with an engine set and at
                        // least one suggestion, are changed. Database patterns come first, even
                        // when NoApplySuggestions is on; then Morpher.ru, Hunspell and acronym in
                        // that order. For example, with Hunspell and Morpher both present, the
                        // Morpher pattern wins.
                        if (databaseSuggestionIndex >= 0)
                        {
                            // If we found a match in the database created by the user, always use it
                            info.NewTerm = termSuggestions[databaseSuggestionIndex].Pattern;
                            info.NewMatchingMode = termSuggestions[databaseSuggestionIndex].MatchingMode;
                            info.NewTermSource = TermAppSuggestionSource.Database;
                        }
                        else if (databaseFuzzySuggestionIndex >= 0)
                        {
                            // If we found a match in the database created by the user (fuzzy prefix), always use it
                            info.NewTerm = termSuggestions[databaseFuzzySuggestionIndex].Pattern;
                            info.NewMatchingMode = termSuggestions[databaseFuzzySuggestionIndex].MatchingMode;
                            info.NewTermSource = TermAppSuggestionSource.DatabaseFuzzy;
                        }
                        else if (!langEngineOptions.NoApplySuggestions)
                        {
                            if (morpherSuggestionIndex >= 0)
                            {
                                // Modify the term by applying Morpher.ru pattern
                                info.NewTerm = termSuggestions[morpherSuggestionIndex].Pattern;
                                info.NewMatchingMode = termSuggestions[morpherSuggestionIndex].MatchingMode;
                                info.NewTermSource = TermAppSuggestionSource.Morpher;
                            }
                            else if (hunspellSuggestionIndex >= 0)
                            {
                                // Modify the term by applying Hunspell pattern
                                info.NewTerm = termSuggestions[hunspellSuggestionIndex].Pattern;
                                info.NewMatchingMode = termSuggestions[hunspellSuggestionIndex].MatchingMode;
                                info.NewTermSource = TermAppSuggestionSource.Hunspell;
                            }
                            else if (acronymSuggestionIndex >= 0)
                            {
                                // At least one acronym found
                                info.NewTerm = termSuggestions[acronymSuggestionIndex].Pattern;
                                info.NewMatchingMode = termSuggestions[acronymSuggestionIndex].MatchingMode;
                                info.NewTermSource = TermAppSuggestionSource.Acronym;
                            }
                        }
                    }

                    // Advanced only after a term has been fully handled, which makes it the resume
                    // point used by the next call with resume set.
                    _lastTermInfoIndex = i;
                    // Reported after each processed term with the same 1-based numbering as the
                    // term notification.
                    ReportLoadSuggestionsProgress(progress, i + 1, totalTerms);
                }
            }
            finally
            {
                // Closes the pattern connection on every exit: normal completion, an early quota
                // or user return, cancellation, or an exception.
                if (db != null && db.State != System.Data.ConnectionState.Closed)
                {
                    db.Close();
                    db.Dispose();
                }
            }

            // Also returned when the Morpher.ru failures were only reported as non-critical along
            // the way.
            return LoadMorphologySuggestionsResult.Success;
        }

        /// <summary>
        /// Writes a processed Termbase to file
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="updateSettings">Update settings that describe which of the <see cref="LoadSuggestions(CancellationToken, IProgress{LoadMorphologyProgressInfo}, bool)"/>-provided suggestions should be applied to each of the terms.</param>
        /// <returns>true if the file was written successfully, otherwise false.</returns>
        public abstract bool Write(string filePath, Dictionary<int, bool> updateSettings);

        #region Terms

        /// <summary>
        /// Gets TermInfo objects matching the specified filters
        /// </summary>
        /// <param name="matchingModeFilter"></param>
        /// <param name="langCode"></param>
        /// <returns></returns>
        public IEnumerable<TermbaseManagerTermInfo> GetTerms(List<FlatTbMatchingMode> matchingModeFilter, string langCode = "")
        {
            // This is an iterator, so filtering runs only as the caller enumerates, and adding
            // terms during enumeration makes the list enumerator throw.
            if (_termInfos != null)
            {
                // A null, empty or whitespace-only code means no language filter. Otherwise
                // languages are compared with the default ordinal, case-sensitive string
                // comparison.
                bool filterByLanguage = !String.IsNullOrWhiteSpace(langCode);
                // Each of the four known modes gets its own bit. For example, a filter of NoPrefix
                // and Prefix gives 2 | 8 = 10.
                int filterBits = 0;
                if (matchingModeFilter != null)
                {
                    foreach (var item in matchingModeFilter)
                    {
                        switch (item)
                        {
                            case FlatTbMatchingMode.HalfPrefix:
                                filterBits |= 1;
                                break;
                            case FlatTbMatchingMode.NoPrefix:
                                filterBits |= 2;
                                break;
                            case FlatTbMatchingMode.Custom:
                                filterBits |= 4;
                                break;
                            case FlatTbMatchingMode.Prefix:
                                filterBits |= 8;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // A null or empty filter, or one that holds only unknown modes, leaves the mask at
                // 0 and returns every term that passes the language filter.
                if (filterBits == 0)
                {
                    foreach (TermbaseManagerTermInfo info in _termInfos)
                    {
                        if (filterByLanguage && info.Language != langCode)
                        {
                            continue;
                        }
                        yield return info;
                    }
                }
                else
                {
                    foreach (TermbaseManagerTermInfo info in _termInfos)
                    {
                        bool matches;
                        // Filtering uses the original matching mode, not the suggested one. With
                        // mask 10, a HalfPrefix term gives 10 & 1 = 0 and is left out.
                        switch (info.OldMatchingMode)
                        {
                            case FlatTbMatchingMode.HalfPrefix:
                                matches = (filterBits & 1) == 1;
                                break;
                            case FlatTbMatchingMode.NoPrefix:
                                matches = (filterBits & 2) == 2;
                                break;
                            case FlatTbMatchingMode.Custom:
                                matches = (filterBits & 4) == 4;
                                break;
                            case FlatTbMatchingMode.Prefix:
                                matches = (filterBits & 8) == 8;
                                break;
                            // When a filter is active, terms whose original mode is not one of the
                            // four bit-mapped modes never match.
                            default:
                                matches = false;
                                break;
                        }

                        if (!matches || (filterByLanguage && info.Language != langCode))
                        {
                            continue;
                        }

                        yield return info;
                    }

                }
            }
        }

        /// <summary>
        /// Modify a TermbaseManagerTermInfo object
        /// </summary>
        /// <param name="id">Internal term ID</param>
        /// <param name="newTerm">New term</param>
        /// <param name="newMatchingMode">New matching mode</param>
        public void UpdateTerm(int id, TermText newTerm, FlatTbMatchingMode newMatchingMode)
        {
            // The id is the list index given by AddTerm.
            if (_termInfos == null || id < 0 || id >= _termInfos.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }

            if (newTerm == null)
            {
                throw new ArgumentNullException("newTerm");
            }

            TermbaseManagerTermInfo info = _termInfos[id];
            // NewTermSource is left as it is, so a manual edit keeps the source of the previous
            // suggestion.
            info.NewTerm = newTerm;
            info.NewMatchingMode = newMatchingMode;
        }

        /// <summary>
        /// Gets the total number of terms. No language or matching mode filters apply.
        /// </summary>
        /// <returns>Term count.</returns>
        public int GetTermCount()
        {
            // Null is treated as an empty termbase.
            if (_termInfos == null)
            {
                return 0;
            }
            else
            {
                return _termInfos.Count;
            }
        }

        /// <summary>
        /// Gets the TermbaseManagerTermInfo object with specified ID.
        /// </summary>
        /// <param name="id">Internal term ID.</param>
        /// <returns>TermbaseManagerTermInfo object.</returns>
        public TermbaseManagerTermInfo GetTermById(int id)
        {
            // Out-of-range ids throw instead of returning null.
            if (_termInfos == null || id < 0 || id >= _termInfos.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }

            return _termInfos[id];
        }

        /// <summary>
        /// Checks whether there is at least one modified term whose update is allowed.
        /// </summary>
        /// <param name="updateSettings">Update settings</param>
        /// <returns>true if at least one modified term may be updated.</returns>
        public bool HasUpdatedTerms(Dictionary<int, bool> updateSettings)
        {
            if (updateSettings == null)
            {
                throw new ArgumentNullException("updateSettings");
            }

            if (_termInfos == null)
            {
                return false;
            }

            foreach (TermbaseManagerTermInfo info in _termInfos)
            {
                bool updatedAllowed;

                // A term counts only if it is marked updated and its Id is present in
                // updateSettings with true; a missing Id means the update is not allowed.
                if (info.IsUpdated && updateSettings.TryGetValue(info.Id, out updatedAllowed))
                {
                    if (updatedAllowed)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets whether the Terbase Manager is capable of carrying out morphology-based import
        /// or it may only import terms in the NoPrefix matching mode.
        /// </summary>
        public virtual bool UseBasicMatchingModes
        {
            get
            {
                // Subclasses that can only import NoPrefix terms override this to return true.
                return false;
            }
        }
        #endregion

        #region Languages
        /// <summary>
        /// Gets all languages that have been teamed up with at least one termbase term.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetTermLanguages()
        {
            // Before any term is added, an empty list is returned; afterwards the live set is
            // returned, so later AddTerm calls show up in it.
            if (_uniqueTermLanguages == null)
            {
                return new List<string>();
            }
            else
            {
                return _uniqueTermLanguages;
            }
        }

        /// <summary>
        /// Gets unique initial matching modes of terms imported from the Termbase.
        /// </summary>
        /// <returns><see cref="FlatTbMatchingMode"/> instances.</returns>
        public virtual IEnumerable<FlatTbMatchingMode> GetTermInitialMatchingModes()
        {
            // Same behaviour as GetTermLanguages, but for the matching modes that terms had when
            // they were read.
            if (_uniqueInitialMatchingModes == null)
            {
                return new List<FlatTbMatchingMode>();
            }
            else
            {
                return _uniqueInitialMatchingModes;
            }
        }
        #endregion
        #endregion

        #region Internal & protected methods

        /// <summary>
        /// Counts modified terms whose update is allowed.
        /// </summary>
        /// <param name="updateSettings">Update settings</param>
        /// <returns>The number of modified terms.</returns>
        public int CountUpdatedTerms(Dictionary<int, bool> updateSettings)
        {
            // Uses the same rule as HasUpdatedTerms but counts every qualifying term instead of
            // stopping at the first one.
            if (updateSettings == null)
            {
                throw new ArgumentNullException("updateSettings");
            }

            if (_termInfos == null)
            {
                return 0;
            }

            var result = 0;

            foreach (TermbaseManagerTermInfo info in _termInfos)
            {
                bool updatedAllowed;

                if (info.IsUpdated && updateSettings.TryGetValue(info.Id, out updatedAllowed))
                {
                    if (updatedAllowed)
                    {
                        result++;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Saves suggested and user-approved morphology patterns to the specified database.
        /// </summary>
        /// <param name="updateSettings">Update settings</param>
        /// <returns>True on success, False on error.</returns>
        protected bool WritePatternsToDatabase(Dictionary<int, bool> updateSettings)
        {
            // When saving is turned off this returns true before the argument checks, so a null
            // updateSettings is accepted in that case.
            if (!this.SavePatternsToDatabase)
            {
                return true;
            }

            // Saving is enabled but no database is configured, which counts as a failure.
            if (_savedPatternManager == null || String.IsNullOrEmpty(_savedPatternManager.DatabasePath))
            {
                return false;
            }

            if (updateSettings == null)
            {
                throw new ArgumentNullException("updateSettings");
            }

            if (_termInfos == null)
            {
                return false;
            }

            SQLiteConnection dbConnection = null;

            try
            {
                foreach (TermbaseManagerTermInfo info in _termInfos)
                {
                    bool updateAllowed;

                    if (info.IsUpdated && updateSettings.TryGetValue(info.Id, out updateAllowed))
                    {
                        if (updateAllowed)
                        {
                            // The connection is opened on the first term that qualifies, so no
                            // connection is made when nothing is to be saved.
                            if (dbConnection == null)
                            {
                                try
                                {
                                    dbConnection = _savedPatternManager.CreateDbConnection();
                                }
                                catch (Exception)
                                {
                                    // A failure to open the connection becomes a false result;
                                    // exceptions thrown while saving still propagate after the
                                    // finally block.
                                    return false;
                                }
                            }

                            // The lookup key is the new pattern with fuzzy symbols removed, which
                            // matches the symbol-free text that LoadSuggestions uses when it looks
                            // patterns up.
                            var textOriginal = info.NewTerm.Clone();
                            textOriginal.RemoveFuzzySymbols(CatTool);

                            var langCode = GetTermAppLanguageCode(info.Language);
                            // Terms whose language has no TermApp code are skipped without error.
                            if (!String.IsNullOrEmpty(langCode))
                            {
                                _savedPatternManager.SaveMorphologyPattern(
                                    dbConnection,
                                    textOriginal.Text,
                                    info.NewTerm.Text,
                                    langCode,
                                    textOriginal.ContainsAcronyms(),
                                    this.CatTool,
                                    info.NewMatchingMode
                                );
                            }

                        }

                    }
                }
            }
            finally
            {
                // The connection is closed whether the loop finishes or an exception leaves it.
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }

            // Also returned when no term qualified for saving.
            return true;
        }

        /// <summary>
        /// Converts the specified language into a corresponding TermApp language code.
        /// </summary>
        /// <param name="langCode"></param>
        /// <returns></returns>
        protected abstract string GetTermAppLanguageCode(string langCode);

        /// <summary>
        /// Updates a table between selected language codes and TermApp language codes
        /// </summary>
        protected abstract void InitSelectedLanguagesToTermAppLanguagesLookupTable();

        /// <summary>
        /// Checks whether terms with the specified matching mode can be processed.
        /// </summary>
        /// <returns>true if terms with this matching mode can be processed; otherwise false.</returns>
        protected abstract bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode);

        /// <summary>
        /// Modifies matching modes where possible.
        /// </summary>
        /// <param name="matchingMode"></param>
        protected abstract FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode);
        #endregion

        #region GetTermSuggestions

        /// <summary>
        /// Represents reusable morphology engines for one language.
        /// </summary>
        protected class LanguageMorphologyEngines
        {
            /// <summary>
            /// One instance per TermApp language code, cached in _morphologyEngines; its
            /// MorpherInfoGenerator is the shared instance.
            /// </summary>
            public string LanguageCode { get; set; }

            /// <summary>
            /// An engine that is used to generate morphology information about terms using Morpher.ru.
            /// </summary>
            public MorpherTermTextMorphologyInfoGenerator MorpherInfoGenerator { get; set; }

            /// <summary>
            /// An engine that is used to generate morphology information about terms using Hunspell.
            /// </summary>
            public HunspellTermTextMorphologyInfoGenerator HunspellInfoGenerator { get; set; }

            /// <summary>
            /// UseHunspell is turned off during setup when no dictionary exists for the language,
            /// even if the options asked for it.
            /// </summary>
            public bool UseMorpher { get; set; }
            public bool UseHunspell { get; set; }
            public bool AcronymMorphing { get; set; }

            /// <summary>
            /// Gets whether we should skip terms which are found in Hunspell dictionaries without the "*stem*" part.
            /// </summary>
            public bool NoExactHunspell { get; set; }

            /// <summary>
            /// Gets whether we should skip any term modification for this language. The term will be just listed in UI and exported unchanged.
            /// </summary>
            public bool NoApplySuggestions { get; set; }
        }

        /// <summary>
        /// Initializes morphology engines for the currently selected languages.
        /// </summary>
        protected void InitializeMorphologyEngines()
        {
            // The cache is created once and kept for the life of the manager.
            if (_morphologyEngines == null)
            {
                _morphologyEngines = new Dictionary<string, LanguageMorphologyEngines>(StringComparer.OrdinalIgnoreCase);
            }

            var selectedLanguages = SelectedLanguages;
            var languageOptions = SelectedLanguageOptions;

            foreach (var selectedLangName in selectedLanguages)
            {
                var termAppLangCode = GetTermAppLanguageCode(selectedLangName);

                // Languages without a TermApp code are ignored, and languages that already have
                // engines are not rebuilt. Several selected names that map to one code share a
                // single entry.
                if (!string.IsNullOrEmpty(termAppLangCode) && !_morphologyEngines.ContainsKey(termAppLangCode))
                {

                    LanguageMorphologyEngines engines = new LanguageMorphologyEngines();
                    engines.LanguageCode = termAppLangCode;

                    LanguageOptions engineOptions;
                    // Engine flags come from the MorphologyEngines bit field of the language's
                    // options.
                    if (languageOptions != null && languageOptions.TryGetValue(termAppLangCode, out engineOptions))
                    {
                        engines.UseHunspell = (engineOptions.MorphologyEngines & MorphologyEngine.Hunspell) == MorphologyEngine.Hunspell;
                        engines.UseMorpher = (engineOptions.MorphologyEngines & MorphologyEngine.Morpher) == MorphologyEngine.Morpher;
                        engines.NoExactHunspell = engineOptions.NoExactHunspell;
                        engines.NoApplySuggestions = engineOptions.NoApplySuggestions;
                        engines.AcronymMorphing = engineOptions.AcronymMorphing;
                    }
                    else
                    {
                        // A language without options defaults to Hunspell only, with all other
                        // switches off.
                        engines.UseHunspell = true;
                        engines.UseMorpher = false;
                        engines.NoExactHunspell = false;
                        engines.NoApplySuggestions = false;
                        engines.AcronymMorphing = false;
                    }

                    // Hunspell
                    if (engines.UseHunspell)
                    {
                        // A null result, meaning a language without morphology support, disables
                        // Hunspell, while a dictionary load failure throws out of this method.
                        engines.HunspellInfoGenerator = CreateHunspellInfoGenerator(termAppLangCode);

                        if (engines.HunspellInfoGenerator == null)
                        {
                            // Hunspell is not available for this language, do not use it
                            engines.UseHunspell = false;
                        }
                    }

                    // Morpher.ru
                    if (engines.UseMorpher)
                    {
                        // The shared generator and service are created on first use and reused for
                        // every Morpher language.
                        InitializeMorpherInfoGenerator();
                        engines.MorpherInfoGenerator = this._morpherInfoGenerator;
                    }

                    // Registered only after both engines have been set up, so a throwing Hunspell
                    // load leaves no entry for this language.
                    _morphologyEngines.Add(engines.LanguageCode, engines);
                }
            }
        }

        /// <summary>
        /// Builds a Hunspell-based generator from the language's .dic and .aff files. It returns
        /// null for languages without morphology support and rethrows any load failure after
        /// releasing the native Hunspell instance.
        /// </summary>
        protected HunspellTermTextMorphologyInfoGenerator CreateHunspellInfoGenerator(string appLanguageCode)
        {
            if (appLanguageCode == null)
            {
                throw new ArgumentNullException("appLanguageCode");
            }

            if (!AppHelpers.IsMorphologyEnabledLanguageCode(appLanguageCode))
            {
                return null;
            }

            // Both files share one base name in the Hunspell folder; the two constructors below
            // take the paths in opposite order.
            var dictionaryName = AppHelpers.GetHunspellDictionaryBaseName(appLanguageCode);

            var hunspellDir = AppHelpers.GetHunspellPath();
            var dicPath = Path.Combine(hunspellDir, dictionaryName + ".dic");
            var affPath = Path.Combine(hunspellDir, dictionaryName + ".aff");

            HunspellTermTextMorphologyInfoGenerator generator = null;
            Hunspell hunspell = null;

            try
            {
                // NHunspell takes the affix path first and then the dictionary path.
                hunspell = new Hunspell(affPath, dicPath);

                // The dictionary is also parsed separately so that the generator has its own copy
                // of the word list.
                var hunspellReader = new HunspellReader(dicPath, affPath);
                var hunspellDic = hunspellReader.Read();

                var termSplitter = new GenericTermWordSplitter();
                ITermTextSplitter wordSplitter;
                // French gets its own word component splitter; every other language uses the
                // generic one.
                if (String.Equals(appLanguageCode, "fr", StringComparison.OrdinalIgnoreCase))
                {
                    wordSplitter = new FrenchTermWordComponentSplitter();
                }
                else
                {
                    wordSplitter = new GenericTermWordComponentSplitter();
                }

                // Russian uses its own normalizer; every other language uses the base one.
                var hunspellNormalizer = String.Equals(appLanguageCode, "ru", StringComparison.OrdinalIgnoreCase) ?
                    new RussianHunspellNormalizer() : new HunspellNormalizer();

                // A word form filter exists only for English; other languages pass null.
                var hunspellWordFormFilter = String.Equals(appLanguageCode, "en", StringComparison.OrdinalIgnoreCase) ?
                    new EnHunspellWordFormFilter() : null;

                generator = new JaldeNia.Morphology.Hunspell.HunspellTermTextMorphologyInfoGenerator(
                    hunspellDic,
                    termSplitter,
                    wordSplitter,
                    hunspell,
                    hunspellNormalizer,
                    hunspellWordFormFilter
                );
            }
            catch (Exception)
            {
                // Releases the native Hunspell instance if any later step fails. On success it is
                // owned by the generator and is not disposed here.
                if (hunspell != null)
                {
                    hunspell.Dispose();
                }

                // Rethrowing keeps the original exception and stack trace for the caller.
                throw;
            }

            return generator;
        }

        /// <summary>
        /// Records the Morpher.ru failure reason in the current MorpherUser object. Use when a MorpherException is thrown.
        /// </summary>
        /// <param name="reason"></param>
        protected void SetCurrentMorpherUserFailureReason(MorpherFailureReason reason)
        {
            // Does nothing when no user is set. Setting the reason on the current user before a
            // switch records which account failed.
            var user = _morpherUser;
            if (user != null)
            {
                user.LastFailureReason = reason;
            }
        }

        /// <summary>
        /// Runs once; later option changes reach the service through SetMorpherOptions and the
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
        /// Initializes the Morpher.ru inflection info generator.
        /// </summary>
        protected void InitializeMorpherInfoGenerator()
        {
            // Runs once; the generator keeps the service created just below.
            if (_morpherInfoGenerator != null)
            {
                return;
            }

            this.InitializeMorpherService();

            // These word-break options configure the text reader that the Morpher generator uses
            // to split term text.
            var wordBreakOptions =
                WordBreakOptions.ApostropheIsIWB |
                WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols |
                WordBreakOptions.SpaceIsThousandSeparator;

            var wordBreaker = new WordBreaker(wordBreakOptions);
            var termTextWordSeparator = new GenericTermWordSplitter();
            var termTextReader = new TermTextReader(wordBreaker, termTextWordSeparator, "");

            _morpherInfoGenerator = new MorpherTermTextMorphologyInfoGenerator(
                termTextReader,
                _morpherService
            );
        }


        /// <summary>
        /// Aggregates inflection sources such as Hunspell, Morpher.ru and generates inflection suggestions for the term base term.
        /// </summary>
        /// <param name="termText">Parsed term text.</param>
        /// <param name="langCode">Language code of the term.</param>
        /// <param name="morpherException">In the event of non-critical Morpher.ru errors, gets an exception.</param>
        /// <returns>List of inflection suggestions. If no suggestions are available, the return value is null or empty.</returns>
        protected List<TermbaseManagerSuggestion> GetTermSuggestions(TermText termText, string langCode, out Exception morpherException, out LanguageMorphologyEngines languageEngineOptions, SQLiteConnection sqliteConnection, IProgress<LoadMorphologyProgressInfo> progress, bool useMorpher = true)
        {
            // A null term and a null or empty language code are both rejected with
            // ArgumentNullException.
            if (termText == null)
            {
                throw new ArgumentNullException("termText");
            }

            if (String.IsNullOrEmpty(langCode))
            {
                throw new ArgumentNullException("langCode");
            }

            // Both out parameters are set before any return, so callers can always read them.
            morpherException = null;

            languageEngineOptions = null;
            string termAppLangCode = GetTermAppLanguageCode(langCode);

            // A language without a TermApp code gives null, which LoadSuggestions treats as no
            // suggestions.
            if (String.IsNullOrEmpty(termAppLangCode))
            {
                return null;
            }

            LanguageMorphologyEngines engines;
            // Relies on InitializeMorphologyEngines having run first, because _morphologyEngines
            // is only created there.
            if (!_morphologyEngines.TryGetValue(termAppLangCode, out engines))
            {
                // No morphology engines were selected to be used for this language

                return null;
            }
            else
            {
                languageEngineOptions = engines;
            }

            var suggestions = new List<TermbaseManagerSuggestion>();

            // Try to find a pattern in the pattern database first

            if (_savedPatternDatabaseHasRecords && sqliteConnection != null)
            {
                // The lookup uses the symbol-free term text, the TermApp language code, whether
                // the term contains acronyms, and the CAT tool.
                SavedMorphologyPatterns.SavedMorphologyPattern dbPattern =
                 _savedPatternManager.FindBestMorphologyPattern(
                     sqliteConnection,
                     termText.Text,
                     termAppLangCode,
                     termText.ContainsAcronyms(),
                     this.CatTool);

                if (dbPattern != null)
                {
                    // The stored pattern's special symbols are carried over onto this term; a null
                    // result adds no database suggestion.
                    var textSpecialSymbols = AppHelpers.AddSpecialSymbols_FromPattern(termText, dbPattern.Pattern);

                    if (textSpecialSymbols != null)
                    {
                        var suggestionSave = new TermbaseManagerSuggestion
                        {
                            MatchingMode = dbPattern.MatchingMode,
                            Pattern = textSpecialSymbols,
                            Source = dbPattern.IsFuzzy ? TermAppSuggestionSource.DatabaseFuzzy : TermAppSuggestionSource.Database
                        };

                        suggestions.Add(suggestionSave);
                    }

                }
            }

            // Hunspell
            if (engines.UseHunspell && engines.HunspellInfoGenerator != null)
            {
                // Each engine works on its own clone, so Hunspell and Morpher symbols never mix in
                // one pattern.
                var resultHunspell = termText.Clone();
                // The starting value is replaced by the out parameter of AddSpecialSymbols.
                FlatTbMatchingMode matchingModeHunspell = FlatTbMatchingMode.HalfPrefix;

                TermTextMorphologyInfo infoHunspell = engines.HunspellInfoGenerator.GetInfo(resultHunspell);
                // Acronym morphing and the no-exact-Hunspell option are passed through only for
                // Hunspell; the Morpher call below turns both off.
                AppHelpers.AddSpecialSymbols(resultHunspell, this.CatTool, infoHunspell, out matchingModeHunspell, engines.AcronymMorphing, engines.NoExactHunspell);

                // Only Memsource patterns get the extra pipe position adjustment.
                if (this.CatTool == TermAppCatTool.Memsource)
                {
                    AppHelpers.FixPipePositions(resultHunspell, this.CatTool);
                }

                // The mode is adjusted for the subclass before it is stored on the suggestion.
                matchingModeHunspell = this.CorrectMatchingMode(matchingModeHunspell);

                var suggestionHunspell = new TermbaseManagerSuggestion
                {
                    MatchingMode = matchingModeHunspell,
                    Pattern = resultHunspell,
                    Source = TermAppSuggestionSource.Hunspell,
                    MorphologyInfo = infoHunspell
                };

                suggestions.Add(suggestionHunspell);
            }

            // Morpher.ru
            if (engines.UseMorpher && engines.MorpherInfoGenerator != null && AppHelpers.IsMorpherLanguage(termAppLangCode))
            {
                // Morpher.ru is tried only for languages that AppHelpers accepts as Morpher
                // languages.
                var resultMorpher = termText.Clone();
                FlatTbMatchingMode matchingModeMorpher = FlatTbMatchingMode.HalfPrefix;
                // "uk" selects Ukrainian; every other accepted code is sent as Russian.
                var morpherLanguage = String.Equals(termAppLangCode, "uk", StringComparison.OrdinalIgnoreCase) ? MorpherLanguage.Ukrainian :
                    MorpherLanguage.Russian;

                // Any exception in this block, including the timeout TermbaseManagerException and
                // rethrown MorpherExceptions, is caught below and returned through
                // morpherException, while the database and Hunspell suggestions already collected
                // are still returned.
                try
                {
                    TermTextMorphologyInfo infoMorpher = null;

                    // When live requests are not allowed, the else branch asks the generator for
                    // cached responses only.
                    if (useMorpher)
                    {
                        // With AutoRetry on, quota and token errors switch to the next configured
                        // user instead of ending the run.
                        if (_morpherUserSelectionManager != null && _morpherUserSelectionManager.AutoRetry)
                        {
                            // Switch users automatically after QuotaExceeded

                            MorpherUser nextUser;

                            // The loop repeats while nextUser is set, which happens after a user
                            // switch or a timeout retry; a successful call leaves it null and ends
                            // the loop.
                            do
                            {
                                nextUser = null;

                                try
                                {
                                    // Try to get Morpher response from cache.
                                    // If not found, download it and save to cache
                                    engines.MorpherInfoGenerator.UseMorpherCacheOnly = false;

                                    // Generate info
                                    infoMorpher = engines.MorpherInfoGenerator.GetInfo(resultMorpher, morpherLanguage);
                                }
                                catch (MorpherException mx)
                                {
                                    // Worked example: user A hits RequestLimitExceeded, A is
                                    // marked QuotaExceeded, GetNextUser returns B, and assigning
                                    // MorpherUser points the shared service at B. The continue
                                    // then jumps to the loop condition and the request is retried
                                    // with B.
                                    switch (mx.Code)
                                    {
                                        case MorpherErrorCode.RequestLimitExceeded:
                                        case MorpherErrorCode.PaymentExpected:
                                        case MorpherErrorCode.WrongUserToken:
                                        case MorpherErrorCode.WrongUserTokenFormat:

                                            // RequestLimitExceeded and PaymentExpected count as
                                            // quota failures; the two token errors count as an
                                            // invalid user.
                                            var failureReason = mx.Code == MorpherErrorCode.RequestLimitExceeded
                                                || mx.Code == MorpherErrorCode.PaymentExpected ?
                                                MorpherFailureReason.QuotaExceeded : MorpherFailureReason.InvalidUser;

                                            SetCurrentMorpherUserFailureReason(failureReason);
                                            nextUser = _morpherUserSelectionManager.GetNextUser();

                                            if (nextUser != null)
                                            {
                                                this.MorpherUser = nextUser;
                                                continue;
                                            }
                                            else
                                            {
                                                // When no user is left, the original exception is
                                                // rethrown. It ends up in morpherException, and
                                                // LoadSuggestions stops with the matching result.
                                                throw;
                                            }

                                        default:

                                            // Other Morpher codes, such as NoRussianWords or
                                            // InIgnoreList, go straight back to LoadSuggestions
                                            // for handling there.
                                            throw;
                                    }
                                }
                                catch (WebException wx)
                                {
                                    // Timeouts are counted across all terms of the current
                                    // LoadSuggestions call. The first two are reported and retried
                                    // with the same user; the third turns UseMorpher off and
                                    // throws, so the later terms use the cache only.
                                    if (wx.Status == WebExceptionStatus.Timeout)
                                    {
                                        _morpherTimeoutCount++;

                                        if (_morpherTimeoutCount >= 3)
                                        {
                                            this.UseMorpher = false;
                                            throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final, wx);
                                        }
                                        else
                                        {
                                            ReportNonCriticalLoadSuggestionsError(progress, new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout), termText.Text);
                                            nextUser = this.MorpherUser;
                                        }
                                    }
                                    else
                                    {
                                        // Web errors other than timeouts end Morpher processing
                                        // for this term.
                                        throw;
                                    }
                                }
                            } while (nextUser != null);

                        }
                        else
                        {
                            // Throws right away when the timeout limit was already reached earlier
                            // in this call.
                            if (_morpherTimeoutCount >= 3)
                            {
                                this.UseMorpher = false;
                                throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final);
                            }
                            else
                            {
                                // Single user mode
                                while (_morpherTimeoutCount < 3)
                                {
                                    try
                                    {
                                        // Try to get Morpher response from cache.
                                        // If not found, download it and save to cache
                                        engines.MorpherInfoGenerator.UseMorpherCacheOnly = false;

                                        // Generate info
                                        infoMorpher = engines.MorpherInfoGenerator.GetInfo(resultMorpher, morpherLanguage);

                                        break;
                                    }
                                    catch (WebException wx)
                                    {
                                        if (wx.Status == WebExceptionStatus.Timeout)
                                        {
                                            _morpherTimeoutCount++;

                                            if (_morpherTimeoutCount >= 3)
                                            {
                                                this.UseMorpher = false;
                                                throw new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout_Final, wx);
                                            }
                                            else
                                            {
                                                // Timeouts one and two are only reported, and the
                                                // loop tries again.
                                                ReportNonCriticalLoadSuggestionsError(progress, new TermbaseManagerException(Resources.ProgressDialogue_Status_MorpherTimeout), termText.Text);
                                            }
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Answers come from the Morpher cache only, so no network request is made.
                        engines.MorpherInfoGenerator.UseMorpherCacheOnly = true;
                        infoMorpher = engines.MorpherInfoGenerator.GetInfo(resultMorpher, morpherLanguage);
                    }

                    // A null info means Morpher produced nothing, for example a cache miss in
                    // cache-only mode, and no Morpher suggestion is added.
                    if (infoMorpher != null)
                    {
                        // Acronym morphing and the no-exact option are always off for Morpher
                        // patterns.
                        AppHelpers.AddSpecialSymbols(resultMorpher, this.CatTool, infoMorpher, out matchingModeMorpher, false, false);

                        if (this.CatTool == TermAppCatTool.Memsource)
                        {
                            AppHelpers.FixPipePositions(resultMorpher, this.CatTool);
                        }

                        matchingModeMorpher = this.CorrectMatchingMode(matchingModeMorpher);

                        var suggestionMorpher = new TermbaseManagerSuggestion
                        {
                            MatchingMode = matchingModeMorpher,
                            Pattern = resultMorpher,
                            Source = TermAppSuggestionSource.Morpher,
                            MorphologyInfo = infoMorpher
                        };

                        suggestions.Add(suggestionMorpher);

                    }
                }
                catch (Exception ex)
                {
                    morpherException = ex;
                }
            }

            // The acronym fallback runs only when no source, the database included, produced a
            // suggestion.
            if (suggestions.Count == 0 && termText.ContainsAcronyms())
            {
                // No normal suggestions found, but at least one valid acronym was recognized

                var resultAcronym = termText.Clone();
                FlatTbMatchingMode matchingModeAcronym = FlatTbMatchingMode.HalfPrefix;

                // AcronymMorphing decides how the acronym pattern is built, and the resulting mode
                // comes back through the out parameter.
                AppHelpers.AddSpecialSymbols_AcronymEngine(resultAcronym, this.CatTool, out matchingModeAcronym, engines.AcronymMorphing);

                // The acronym pattern is kept only for memoQ, or for other tools when the
                // resulting mode is NoPrefix.
                if (this.CatTool == TermAppCatTool.MemoQ || matchingModeAcronym == FlatTbMatchingMode.NoPrefix)
                {
                    matchingModeAcronym = this.CorrectMatchingMode(matchingModeAcronym);

                    var suggestionAcronym = new TermbaseManagerSuggestion
                    {
                        MatchingMode = matchingModeAcronym,
                        Pattern = resultAcronym,
                        Source = TermAppSuggestionSource.Acronym
                    };

                    suggestions.Add(suggestionAcronym);
                }

            }

            // May be empty but is never null on this path; null is returned only for unmapped
            // languages or languages without engines.
            return suggestions;

        }

        /// <summary>
        /// Each of the reporting helpers below does nothing when progress is null.
        /// </summary>
        protected void ReportLoadSuggestionsTermInIgnoreList(IProgress<LoadMorphologyProgressInfo> progress, string term)
        {
            if (progress != null)
            {
                var progressInfo = new LoadMorphologyProgressInfo
                {
                    Event = LoadMorphologyProgressEvent.TermInIgnoreList,
                    Term = term
                };

                progress.Report(progressInfo);
            }
        }

        protected void ReportLoadSuggestionsTermSkipped(IProgress<LoadMorphologyProgressInfo> progress, string term)
        {
            if (progress != null)
            {
                var progressInfo = new LoadMorphologyProgressInfo
                {
                    Event = LoadMorphologyProgressEvent.TermSkipped,
                    Term = term
                };

                progress.Report(progressInfo);
            }
        }

        /// <summary>
        /// value is the 1-based position of the term and total is the size of the whole term list,
        /// skipped terms included.
        /// </summary>
        protected void ReportLoadSuggestionsNewTerm(IProgress<LoadMorphologyProgressInfo> progress, string term, int value, int total)
        {
            if (progress != null)
            {
                var progressInfo = new LoadMorphologyProgressInfo
                {
                    Event = LoadMorphologyProgressEvent.ProcessingTerm,
                    Term = term,
                    Value = value,
                    Total = total
                };

                progress.Report(progressInfo);
            }
        }

        protected void ReportLoadSuggestionsProgress(IProgress<LoadMorphologyProgressInfo> progress, int value, int total)
        {
            if (progress != null)
            {
                var progressInfo = new LoadMorphologyProgressInfo
                {
                    Event = LoadMorphologyProgressEvent.Progress,
                    Value = value,
                    Total = total
                };

                progress.Report(progressInfo);
            }
        }

        protected void ReportNonCriticalLoadSuggestionsError(IProgress<LoadMorphologyProgressInfo> progress, Exception ex, string term)
        {
            // A null exception is ignored so that callers can pass an optional error without
            // checking it first.
            if (ex == null)
            {
                return;
            }

            if (progress != null)
            {
                var progressInfo = new LoadMorphologyProgressInfo
                {
                    Event = LoadMorphologyProgressEvent.NonCriticalException,
                    Error = ex,
                    Term = term
                };

                progress.Report(progressInfo);
            }
        }

        #endregion

        /// <summary>
        /// The routine that subclasses use to register a parsed term; it also keeps the language
        /// and matching-mode sets up to date.
        /// </summary>
        protected void AddTerm(TermbaseManagerTermInfo termInfo)
        {
            if (termInfo == null)
            {
                throw new ArgumentNullException("termInfo");
            }

            // A term without a language is still added; it just does not appear in
            // GetTermLanguages.
            if (!string.IsNullOrEmpty(termInfo.Language))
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

            // The set keeps each original matching mode only once, however many terms share it.
            _uniqueInitialMatchingModes.Add(termInfo.OldMatchingMode);

            // The Id is set before the insert, so Ids run 0, 1, 2 and so on, matching list
            // positions. This is what GetTermById, UpdateTerm and the updateSettings keys rely on.
            termInfo.Id = _termInfos.Count;
            _termInfos.Add(termInfo);
        }


    }
}
