using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.MemoQ;
using JaldeNia.CAT.Memsource;
using JaldeNia.Logging;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Progress;
using JaldeNia.Threading.Progress;
using JaldeNia.UI;

namespace TermInflectionApp
{
    /// <summary>
    /// Dialog with a progress bar displaying progress of processing the termbase file
    /// </summary>
    public partial class FormProgressDialog : Form
    {
        /// <summary>
        /// Logged message details
        /// </summary>
        private class LoggedMessage
        {
            /// <summary>
            /// Creates a new logged message
            /// </summary>
            /// <param name="text">Text of the message</param>
            /// <param name="textColor">Text colour</param>
            /// <param name="backColor">Background colour</param>
            public LoggedMessage(string text, Color textColor, System.Nullable<Color> backColor)
            {
                // A null BackColor makes the row use the grid's own background.
                Text = text;
                TextColor = textColor;
                BackColor = backColor;
            }

            /// <summary>
            /// Text of the message
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// Text colour
            /// </summary>
            public Color TextColor { get; private set; }

            /// <summary>
            /// Background colour
            /// </summary>
            public System.Nullable<Color> BackColor { get; private set; }
        }

        // Numbers of milliseconds to wait before updating progress bar and log window
        private const int _progressInterval = 100;
        private const int _logWindowUpdateInterval = 100;

        // Step numbers
        private const int STEP_INDEX_READTB = 1;
        /// <summary>
        /// These step indices start at 1 and are compared only with _stepIndex.
        /// ProgressHandlerOnStepChanged tests the handler's own index against 0 and 1.
        /// </summary>
        private const int STEP_INDEX_PARSETERMS = 2;
        private const int STEP_INDEX_LOADSUGGESTIONS = 3;

        // Step sizes
        // Resonable estimates for now
        private const double STEP_READTB_SIZE = 10;
        private const double STEP_PARSETERMS_SIZE = 10;
        private const double STEP_LOADSUGGESTIONS_SIZE = 80;

        /// <summary>
        /// Set once the user confirms closing mid-run. The continuation for the cancelled step then
        /// closes the dialog.
        /// </summary>
        private bool _forceClosing;
        private bool _hadCriticalErrors;
        private bool _hadErrors;
        private bool _hadWarnings;
        private bool _isCancelled;
        private bool _inProgress;
        private int _stepIndex;

        // Cancellation for the tasks below
        private CancellationTokenSource _cancellationTokenSource;

        // Helper to handle progress as a three-step operation
        private MultiStepProgress _progressHandler;

        // Is parsing started
        private bool _termParsingStarted;

        // Window to allow the username and persistence option be changed
        private MorpherUsernameSelector _morpherUserSelectionDialog;

        // Task schedulers for the UI and background threads
        private TaskScheduler _uiTaskScheduler;
        private TaskScheduler _newThreadScheduler;

        // Whether the grid has been initialized
        private bool _isGridInitialized;

        // Last update to progress bar, in tick count (Environment.TickCount & MaxInt)
        private int _lastProgressUpdate;

        // Last update to log window, in tick count (Environment.TickCount & MaxInt)
        private int _lastLogWindowUpdate;

        // Object to use as CellAux.AuxValue to identify populated cells
        private object PopulatedCell = true;

        // List of log messages
        private List<LoggedMessage> _loggingQueue;

        #region Implement Mini-MVC

        /// <summary>
        /// Set by the caller before the dialog is shown, and set to null after a critical failure.
        /// A null afterwards means processing cannot go on.
        /// </summary>
        public TermbaseManagerBase TermbaseProcessor { get; set; }

        #endregion

        /// <summary>
        /// Initialises a new instance of the <see cref="FormProgressDialog"/> class
        /// </summary>
        public FormProgressDialog()
        {
            InitializeComponent();
            InitializeGrid(ctlProgress);
            LocalizeUi();
            // Closing is left to OnCancelButtonClick, so the button itself carries no dialog result.
            btnCancel.DialogResult = DialogResult.None;

            // The selector dialog is created on demand and is not in components, so it is disposed
            // here.
            this.Closed += new EventHandler((object sender, EventArgs args) =>
            {
                if (_morpherUserSelectionDialog != null)
                {
                    _morpherUserSelectionDialog.Dispose();
                }
            });
        }

        #region Grid event handlers

        /// <summary>
        /// Partially handle cell formatting
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        private void OnGridCellDynamicFormatting(
            object sender,
            iGCellDynamicFormattingEventArgs args)
        {
            // The grid has a single column, index 0.
            if (args.ColIndex != 0)
                return;

            iGCell cell = ctlProgress.Cells[args.RowIndex, args.ColIndex];
            // AuxValue is compared by reference with the boxed PopulatedCell, so only cells
            // holding that very object count as populated. All other cells are virtual and take
            // their colours from the queue entry with the same row index. The Count check leaves
            // rows past the queue, such as the trailing empty row, unformatted.
            if (
                (cell.AuxValue != PopulatedCell)
                && (_loggingQueue.Count > args.RowIndex)
               )
            {
                var msg = _loggingQueue[args.RowIndex];
                args.ForeColor = msg.TextColor;
                args.BackColor = msg.BackColor ?? ctlProgress.BackColor;
            }
        }

        /// <summary>
        /// Supply cell tooltip (needed because contents are not set)
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        private void OnGridRequestCellToolTipText(
            object sender,
            iGRequestCellToolTipTextEventArgs args)
        {
            if (args.ColIndex != 0)
                return;

            iGCell cell = ctlProgress.Cells[args.RowIndex, args.ColIndex];
            if (
                (cell.AuxValue != PopulatedCell)
                && (_loggingQueue.Count > args.RowIndex)
                )
            {
                args.Text = _loggingQueue[args.RowIndex].Text;
            }
        }

        /// <summary>
        /// Supply cell contents
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="args">Event arguments</param>
        private void OnGridCellDynamicContents(
            object sender,
            iGCellDynamicContentsEventArgs args)
        {
            if (args.ColIndex != 0)
                return;

            iGCell cell = ctlProgress.Cells[args.RowIndex, args.ColIndex];
            if (
                (cell.AuxValue != PopulatedCell)
                && (_loggingQueue.Count > args.RowIndex)
                )
            {
                args.Text = _loggingQueue[args.RowIndex].Text;
            }
        }

        #endregion

        #region Control Event handlers

        /// <summary>
        /// Cancel the operation
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Once processing ends the token source is null, so the same button closes the dialog.
            if (_inProgress && _cancellationTokenSource != null)
            {
                if (CanCancelProcessing() && _inProgress)
                {
                    HandleCancel();
                    // HandleCancel disables the button, so a confirmed cancel cannot be requested
                    // twice. OnProcessingFinished re-enables it as Close.
                    _cancellationTokenSource.Cancel();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Hide the progress bar
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnFormLoad(object sender, EventArgs e)
        {
            ShowHideProgressBar(false);
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// Start processing
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnFormShown(object sender, EventArgs e)
        {
            // Delays the start by half a second so the dialog paints first. The work still starts
            // on the UI thread, which StartProcessingOperation needs for
            // FromCurrentSynchronizationContext.
            tmrStart.Interval = 500;
            tmrStart.Enabled = true;
            tmrStart.Start();
        }

        /// <summary>
        /// Check User can close the window
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (
                (e.CloseReason == CloseReason.UserClosing)
                && (!_forceClosing)
                && (_inProgress && (_cancellationTokenSource != null))
                )
            {
                // The modal prompt pumps messages, so a continuation can finish processing while
                // it is open. The _inProgress recheck then skips cancelling, and e.Cancel becomes
                // false so the close goes ahead.
                if (
                    MessageBox.Show(
                        Properties.Resources.ProgressDialogue_Prompt_CancelOperation,
                        Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                        ) == DialogResult.Yes
                    && _inProgress
                    )
                {
                    _forceClosing = true;
                    HandleCancel();
                    _cancellationTokenSource.Cancel();
                }

                // Keeps the dialog open while a task runs. The continuation calls Close once it
                // sees the cancellation with _forceClosing set. If the user answered No, the
                // dialog simply stays open.
                e.Cancel = _inProgress;
            }
        }

        /// <summary>
        /// Empty event handler just for completeness
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Start processing
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // Stopped before starting, so the tick fires only once.
            tmrStart.Stop();
            tmrStart.Enabled = false;

            StartProcessingOperation();
        }

        /// <summary>
        /// Copy log messages to clipboard
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCopyButtonClicked(object sender, EventArgs e)
        {
            var logText = GetLoggingGridTextContents();
            if (!string.IsNullOrEmpty(logText))
            {
                // Clipboard.SetText throws on a null or empty string, hence the check.
                Clipboard.SetText(logText);
            }
        }

        #endregion

        /// <summary>
        /// Grab the contents of all the lines present in the progress log window
        /// </summary>
        /// <param name="approximateCellTextLength">The approximate cell text length.</param>
        private string GetLoggingGridTextContents(int approximateCellTextLength = 50)
        {
            if (_loggingQueue == null || _loggingQueue.Count == 0)
            {
                return string.Empty;
            }

            var numberOfLines = _loggingQueue.Count;
            // The capacity is an estimate; e.g. 200 messages × 50 gives 10,000 characters.
            // StringBuilder grows past it if needed.
            var sb = new StringBuilder(capacity: numberOfLines * approximateCellTextLength);

            foreach (var loggedMessage in _loggingQueue)
            {
                sb.AppendLine(loggedMessage.Text);
            }

            return sb.ToString();
        }

        #region Helpers

        /// <summary>
        /// Initialize the grid, only once
        /// </summary>
        /// <param name="grid">Grid to initialize</param>
        private void InitializeGrid(iGrid grid)
        {
            if (_isGridInitialized)
                return;

            int gridWidth;
            int firstColumnMinimumWidth;
            iGCol textColumn;

            try
            {
                grid.BeginUpdate();
                grid.RowMode = true;
                grid.RowHeader.Visible = false;
                grid.SelectionMode = iGSelectionMode.None;
                grid.ProcessTab = false;
                grid.Header.Visible = false;

                var cellCharStyle = new iGCellStyle(true)
                {
                    TextAlign = iGContentAlignment.MiddleLeft,
                    ReadOnly = iGBool.True,
                    CustomDrawFlags = iGCustomDrawFlags.None,
                    TextFormatFlags = iGStringFormatFlags.NoWrap ,
                };

                // The column fills the client width less the vertical scroll bar and an 8 px
                // margin. With no MinimumSize set, the minimum width falls back to 100.
                gridWidth = grid.ClientRectangle.Width - grid.VScrollBar.Width - 8;
                firstColumnMinimumWidth = grid.MinimumSize.Width == 0 ? 100 : grid.MinimumSize.Width;

                textColumn = grid.Cols.Add(key: "message", text: "");
                textColumn.CellStyle = cellCharStyle;
                textColumn.AllowMoving = false;
                textColumn.AllowGrouping = false;
                textColumn.AllowSizing = false;
                textColumn.Width = gridWidth;
                textColumn.MinWidth = firstColumnMinimumWidth;

                grid.DefaultRow.Height = grid.GetPreferredRowHeight(includeSpanCells: true, visibleRowsOnly: false);
                grid.AutoResizeCols = true;
                grid.Cols.AutoWidth();
            }
            finally
            {
                grid.EndUpdate();
                // Set in finally so setup never repeats, even if it threw. The event handlers
                // below are attached only when setup succeeded.
                _isGridInitialized = true;
            }

            // Add event handlers
            grid.CellDynamicContents += OnGridCellDynamicContents;
            grid.CellDynamicFormatting += OnGridCellDynamicFormatting;
            grid.RequestCellToolTipText += OnGridRequestCellToolTipText;
        }

        /// <summary>
        /// Localize the UI and handle HiDPI scaling
        /// </summary>
        private void LocalizeUi()
        {
            Text = Properties.Resources.ProgressDialogue_Title;
            lblMessage.Text = Properties.Resources.ProgressDialogue_Heading_Default;

            btnCancel.Text = Properties.Resources.Button_Cancel;
            btnCopy.Text = Properties.Resources.Button_CopyClipboard;

            // The cancel button is no wider than the grid and is right-aligned with it. The copy
            // button gets the space to its left, less the cancel button's left margin.
            btnCancel.AutosizeSinglelineButton(fixedWidth: ctlProgress.Width);
            btnCancel.Left = ctlProgress.Right - btnCancel.Width;

            btnCopy.AutosizeSinglelineButton(fixedWidth: btnCancel.Left - btnCancel.Margin.Left - btnCopy.Left);
        }

        /// <summary>
        /// Start processing the termbase file
        /// </summary>
        private void StartProcessingOperation()
        {
            if (TermbaseProcessor == null || !TermbaseProcessor.CanStartProcessing())
            {
                // Returns with _inProgress false and the cancel button still disabled from
                // OnFormLoad.
                MessageBox.Show(@"Operation cannot continue.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Initialize progress stuff
            ctlProgress.Rows.Clear();
            _loggingQueue = new List<LoggedMessage>();

            // Both timestamps start at now, so the first throttled update comes at least 100 ms
            // later.
            _lastProgressUpdate = _lastLogWindowUpdate = Environment.TickCount & int.MaxValue;
            
            _progressHandler = new MultiStepProgress();
            _progressHandler.AddStep(new ProgressStep{ Key = "readtb", PercentOfTotal = STEP_READTB_SIZE });
            _progressHandler.AddStep(new ProgressStep{ Key = "parseterms", PercentOfTotal = STEP_PARSETERMS_SIZE});
            _progressHandler.AddStep(new ProgressStep{ Key = "loadsuggestions" });
            _progressHandler.FirstStep();
            _progressHandler.ProgressChanged += ProgressHandlerOnProgressChanged;
            _progressHandler.StepChanged += ProgressHandlerOnStepChanged;

            // Lets ReportTermParsingProgress set the step total again for this run.
            _termParsingStarted = false;

            // Everything lives!
            ShowHideProgressBar(visible: true);
            btnCancel.Enabled = true;
            btnCopy.Enabled = false;

            // Need this before the cancel button is clicked (in which case the next value could be true)
            _forceClosing = false;

            // Reset state flags
            _hadErrors = false;
            _hadCriticalErrors = false;
            _hadWarnings = false;
            _isCancelled = false;
            _inProgress = true;

            // Set step index
            _stepIndex = 0;

            // Thread cancellation parameters
            _cancellationTokenSource = new CancellationTokenSource();
            // Must run on the UI thread. Continuations go through this scheduler, so they can
            // touch controls directly.
            _uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // This is called from a UI event outside any task, so TaskScheduler.Current is the
            // default thread-pool scheduler. With LongRunning, each step gets its own thread.
            _newThreadScheduler = TaskScheduler.Current;

            /****************** Reading termbase file ******************/
            {
                _stepIndex = STEP_INDEX_READTB;
                var simpleProgress = new SimpleProgress<SimpleProgressInfo>(ReportTermbaseReadingProgress);
                var taskReadTermbase = new Task<bool>(
                    function: () =>
                    {
                        return TermbaseProcessor.ReadTb(_cancellationTokenSource.Token, simpleProgress);
                    },
                    cancellationToken: _cancellationTokenSource.Token,
                    creationOptions: TaskCreationOptions.LongRunning
                    );
                taskReadTermbase.ContinueWith(FinishReadingTbTask, _uiTaskScheduler);
                taskReadTermbase.Start(_newThreadScheduler);
            }
            /************ Finished reading termbase file ***************/
        }

        /// <summary>
        /// Task for finishing reading termbase file
        /// </summary>
        private void FinishReadingTbTask(Task<bool> previousTask)
        {
            if (previousTask.IsFaulted)
            {
                _hadErrors = true;
                _hadCriticalErrors = true;

                // Flatten unwraps nested AggregateExceptions, so InnerException is the first
                // exception thrown in the task. Known termbase format errors become a log line;
                // anything else is written to the log file and shown in the exception dialog.
                var exception = previousTask.Exception.Flatten();
                var innerException = exception.InnerException;

                if (
                    (innerException != null)
                    && (
                        innerException is MemsourceExcelFlatTbException
                        || innerException is MemoqCsvFlatTbException
                        || innerException is FreeFormatExcelFlatTbException
                       )
                    )
                {
                    HandleError(string.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, innerException.Message));
                }
                else
                {
                    LogWriter.Instance.WriteToLog(exception.ToString(), LogLevel.Error);
                    var dialog = new ExceptionDialog();
                    dialog.Buttons = ExceptionDialogButtons.OK;
                    dialog.Exception = exception;
                    dialog.ShowDialog();
                    dialog.Dispose();
                }

                OnProcessingFinished();
            }
            else if (previousTask.IsCanceled)
            {
                _isCancelled = true;
                _hadCriticalErrors = true;
                OnProcessingFinished();
                // OnProcessingFinished has already cleared _inProgress, so this Close passes
                // OnFormClosing without another prompt.
                if (_forceClosing)
                {
                    _forceClosing = true;
                    Close();
                }
            }
            else if (!previousTask.Result)
            {
                // Critical errors but don't report exception explicitly to user
                _hadCriticalErrors = true;
                OnProcessingFinished();
            }
            else
            {
                // Succeeded: Move onto next step
                _isCancelled = false;
                _forceClosing = false;

                {
                    _progressHandler.NextStep();
                    _stepIndex = STEP_INDEX_PARSETERMS;

                    var simpleProgress = new SimpleProgress<SimpleProgressInfo>(ReportTermParsingProgress);
                    var taskParseTerms = new Task<bool>(
                        function: () =>
                        {
                            return TermbaseProcessor.ParseTerms(_cancellationTokenSource.Token, simpleProgress);
                        },
                        cancellationToken: _cancellationTokenSource.Token,
                        creationOptions: TaskCreationOptions.LongRunning
                        );
                    taskParseTerms.ContinueWith(FinishParsingTermsTask, _uiTaskScheduler);
                    taskParseTerms.Start(_newThreadScheduler);
                }
            }
        }

        /// <summary>
        /// Task for finishing parsing terms from termbase
        /// </summary>
        private void FinishParsingTermsTask(Task<bool> previousTask)
        {
            if (previousTask.IsFaulted)
            {
                _hadErrors = true;
                _hadCriticalErrors = true;

                var exception = previousTask.Exception.Flatten();
                var innerException = exception.InnerException;

                if (innerException != null && innerException is TermbaseManagerException)
                {
                    HandleError(string.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, innerException.Message));
                }
                else
                {
                    LogWriter.Instance.WriteToLog(exception.ToString(), LogLevel.Error);
                    var dialog = new ExceptionDialog();
                    dialog.Buttons = ExceptionDialogButtons.OK;
                    dialog.Exception = exception;
                    dialog.ShowDialog();
                    dialog.Dispose();
                }

                OnProcessingFinished();
            }
            else if (previousTask.IsCanceled)
            {
                _isCancelled = true;
                _hadCriticalErrors = true;
                OnProcessingFinished();
                if (_forceClosing)
                {
                    _forceClosing = true;
                    Close();
                }
            }
            else if (!previousTask.Result)
            {
                // Critical errors but don't report exception explicitly to user
                _hadCriticalErrors = true;
                OnProcessingFinished();
            }
            else
            {
                // Succeeded: Move onto next step
                _isCancelled = false;
                _forceClosing = false;

                {
                    _progressHandler.NextStep();
                    // The step total is the term count, so IncrementUpTo with info.Value advances
                    // one unit per term.
                    _progressHandler.SetCurrentStepTotal(TermbaseProcessor.GetTermCount());
                    _stepIndex = STEP_INDEX_LOADSUGGESTIONS;

                    var simpleProgress = new SimpleProgress<LoadMorphologyProgressInfo>(ReportLoadSuggestionsProgress);
                    var taskLoadSuggestions = new Task<LoadMorphologySuggestionsResult>(
                        function: () =>
                        {
                            return TermbaseProcessor.LoadSuggestions(_cancellationTokenSource.Token, simpleProgress, tryAgain: false);
                        },
                        cancellationToken: _cancellationTokenSource.Token,
                        creationOptions: TaskCreationOptions.LongRunning
                        );
                    taskLoadSuggestions.ContinueWith(FinishLoadSuggestionsTask, _uiTaskScheduler);
                    taskLoadSuggestions.Start(_newThreadScheduler);
                }
            }
        }

        /// <summary>
        /// Task for finishing loading suggestions for all terms
        /// </summary>
        /// <param name="previousTask">The previous task.</param>
        private void FinishLoadSuggestionsTask(Task<LoadMorphologySuggestionsResult> previousTask)
        {
            if (previousTask.IsFaulted)
            {
                // Unlike the earlier steps, a failure here does not set _hadCriticalErrors, so
                // TermbaseProcessor stays set.
                _hadErrors = true;

                var exception = previousTask.Exception.Flatten();
                var innerException = exception.InnerException;

                if (innerException != null && innerException is TermbaseManagerException)
                {
                    HandleError(string.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, innerException.Message));
                }
                else
                {
                    LogWriter.Instance.WriteToLog(exception.ToString(), LogLevel.Error);
                    var dialog = new ExceptionDialog();
                    dialog.Buttons = ExceptionDialogButtons.OK;
                    dialog.Exception = exception;
                    dialog.ShowDialog();
                    dialog.Dispose();
                }

                OnProcessingFinished();
            }
            else if (previousTask.IsCanceled)
            {
                // Cancelling this step is not critical either, so TermbaseProcessor is kept.
                _isCancelled = true;
                OnProcessingFinished();
                if (_forceClosing)
                {
                    _forceClosing = true;
                    Close();
                }
            }
            else if (
                    previousTask.Result == LoadMorphologySuggestionsResult.MorpherInvalidUser
                    || previousTask.Result == LoadMorphologySuggestionsResult.MorpherQuotaExceeded
                    )
            {
                // Ask for new credentials
                AskNewMorpherCredentials();

                // Try again
                _isCancelled = false;
                _forceClosing = false;
                var simpleProgress = new SimpleProgress<LoadMorphologyProgressInfo>(ReportLoadSuggestionsProgress);
                var taskLoadSuggestions = new Task<LoadMorphologySuggestionsResult>(
                    function: () =>
                    {
                        return TermbaseProcessor.LoadSuggestions(_cancellationTokenSource.Token, simpleProgress, tryAgain: true);
                    },
                    cancellationToken: _cancellationTokenSource.Token,
                    creationOptions: TaskCreationOptions.LongRunning
                    );
                taskLoadSuggestions.ContinueWith(FinishLoadSuggestionsTask, _uiTaskScheduler);
                taskLoadSuggestions.Start(_newThreadScheduler);
            }
            else
            {
                // Succeeded: Move onto next step
                _isCancelled = false;
                _forceClosing = false;
                OnProcessingFinished();
            }
        }

        /// <summary>
        /// Pop-up a form to allow users to select a username and option to persist it
        /// </summary>
        private void AskNewMorpherCredentials()
        {
            var knownUsers = TermbaseProcessor.MorpherUserSelectionManager.ConfiguredUsers;
            var initialUser = TermbaseProcessor.MorpherUserSelectionManager.InitialUser;
            var autoRetry = TermbaseProcessor.MorpherUserSelectionManager.AutoRetry;
            var failureUser = TermbaseProcessor.MorpherUser;

            // The dialog is loaded on demand, so create it only once and reuse it
            if (_morpherUserSelectionDialog == null)
            {
                _morpherUserSelectionDialog = new MorpherUsernameSelector();
            }
            _morpherUserSelectionDialog.MorpherUsers = knownUsers;
            _morpherUserSelectionDialog.AutoRetry = autoRetry;
            _morpherUserSelectionDialog.SetFailureDetails(failureUser.Name, failureUser.LastFailureReason);
            // If the initial user is not among the configured users, its name and token are
            // offered in the dialog as new credentials.
            var existingIndex = knownUsers.FindIndex(user => user.Name == initialUser.Name);
            if (existingIndex == -1)
            {
                _morpherUserSelectionDialog.SetNewUserCredentials(initialUser.Name, initialUser.Token);
            }

            var dialogResult = _morpherUserSelectionDialog.ShowDialog();
            // Only Yes applies a user. Any other result turns Morpher off, and the retry still
            // runs.
            if (dialogResult == DialogResult.Yes)
            {
                TermbaseProcessor.MorpherUserSelectionManager.AutoRetry = _morpherUserSelectionDialog.AutoRetry;

                var newUserName = _morpherUserSelectionDialog.MorpherUserName;
                var newUserToken = _morpherUserSelectionDialog.MorpherUserToken;

                // A name matching a configured user reuses that entry and its stored token.
                // Otherwise a new user is built from the typed name and token.
                existingIndex = knownUsers.FindIndex(user => user.Name == newUserName);
                if (existingIndex == -1)
                {
                    initialUser = new MorpherUser(newUserName, newUserToken);
                }
                else
                {
                    initialUser = knownUsers[existingIndex];
                }

                TermbaseProcessor.MorpherUserSelectionManager.InitialUser
                    = initialUser;
                // GetNextUser is called after the new initial user is set, so this order matters.
                TermbaseProcessor.MorpherUser = TermbaseProcessor.MorpherUserSelectionManager.GetNextUser();
            }
            else
            {
                // The user has opted to simply not use Morpher.
                TermbaseProcessor.UseMorpher = false;
            }

            // Processes pending messages, such as repaints after the modal dialog closes, before
            // the retry starts. Other handlers, including the cancel button, can run here.
            Application.DoEvents();
        }

        /// <summary>
        /// Event handler updating the progress bar when the current step changes
        /// There's no need for a timer to optimize this because StepChanged fires relatively infrequently
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="newStepEventArgs">Event arguments</param>
        private void ProgressHandlerOnStepChanged(object sender, NewStepEventArgs newStepEventArgs)
        {
            // The bar jumps to the combined share of the finished steps. With the default sizes
            // that is 0 for the first step, 10 for the second and 20 for the third.
            if (newStepEventArgs.StepIndex == 0)
            {
                progressBar1.Value = 0;
            }
            else if (newStepEventArgs.StepIndex == 1)
            {
                progressBar1.Value = Convert.ToInt32(STEP_READTB_SIZE);
            }
            else
            {
                progressBar1.Value = Convert.ToInt32(STEP_READTB_SIZE + STEP_PARSETERMS_SIZE);
            }
        }

        /// <summary>
        /// Event handler for checking if the current progress has changed and update progress bar
        /// Updates only once per progress interval to avoid spamming the UI thread
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="progressEventArgs">Event arguments</param>
        private void ProgressHandlerOnProgressChanged(object sender, ProgressEventArgs progressEventArgs)
        {
            int currentTime = Environment.TickCount & Int32.MaxValue;
            // The tick count is masked to stay non-negative, so it wraps from int.MaxValue back to
            // 0 about every 24.8 days. A last value above the current one means a wrap happened,
            // and the bar updates at once rather than stalling; e.g. last 2147483600 and now 50
            // gives an update. Otherwise the bar updates at most once per _progressInterval (100
            // ms).
            if (_lastProgressUpdate > currentTime || ((currentTime >= _lastProgressUpdate) && ((currentTime - _lastProgressUpdate) >= _progressInterval)))
            {
                _lastProgressUpdate = currentTime;
                progressBar1.Value = _progressHandler.GetTotalPercentInt(progressEventArgs.Value);
            }
        }

        /// <summary>
        /// Update progress for term reading
        /// </summary>
        /// <param name="info">Progress info</param>
        private void ReportTermbaseReadingProgress(SimpleProgressInfo info)
        {
        }

        /// <summary>
        /// Update progress for term parsing
        /// </summary>
        /// <param name="info">Progress info</param>
        private void ReportTermParsingProgress(SimpleProgressInfo info)
        {
            // Process
            if (_progressHandler != null)
            {
                // Update step total (only needed once)
                if (!_termParsingStarted)
                {
                    _progressHandler.SetCurrentStepTotal(info.Total);
                    _termParsingStarted = true;
                }

                // Update progress
                _progressHandler.IncrementUpTo(info.Value);
            }
        }

        /// <summary>
        /// Update progress for loading suggestions for term
        /// </summary>
        /// <param name="info">Progress info</param>
        private void ReportLoadSuggestionsProgress(LoadMorphologyProgressInfo info)
        {
            switch (info.Event)
            {
                case LoadMorphologyProgressEvent.Progress:
                    if (_progressHandler != null) _progressHandler.IncrementUpTo(info.Value);
                    break;
                case LoadMorphologyProgressEvent.TermInIgnoreList:
                    _hadWarnings = true;
                    LogMessage(logImmediately: false,
                        message: string.Format(Properties.Resources.ProgressDialogue_Status_TermInIgnoreList, info.Term),
                        textColor: Color.DarkGreen,
                        backColor: null);
                    break;
                case LoadMorphologyProgressEvent.TermSkipped:
                    _hadWarnings = true;
                    LogMessage(logImmediately: false,
                        message: string.Format(Properties.Resources.ProgressDialogue_Status_TermSkipped, info.Term),
                        textColor: Color.DarkGreen,
                        backColor: null);
                    break;
                case LoadMorphologyProgressEvent.ProcessingTerm:
                    LogMessage(logImmediately: false,
                        message: string.Format(Properties.Resources.ProgressDialogue_Status_ProcessingTerm, info.Term, info.Value, info.Total),
                        textColor: ctlProgress.ForeColor,
                        backColor: null);
                    break;
                case LoadMorphologyProgressEvent.NonCriticalException:
                    var textColor = Color.DarkRed;
                    var message = string.Format(Properties.Resources.ProgressDialogue_Status_ProcessingTermError_Template, info.Term, info.Error.Message);
                    var morpherException = info.Error as MorpherException;
                    // Errors that are not Morpher errors are logged with their full ToString.
                    // Morpher errors are logged only as the formatted message.
                    if (morpherException == null)
                    {
                        // Some unknown error
                        LogWriter.Instance.WriteToLog(info.Error.ToString(), LogLevel.Error);
                        _hadErrors = true;
                    }
                    else
                    {
                        LogWriter.Instance.WriteToLog(message, LogLevel.Error);

                        // Check exception code and handle accordingly
                        if (morpherException.Code == MorpherErrorCode.NoTermSpecified
                            || morpherException.Code == MorpherErrorCode.NumeralNotSupported
                            || morpherException.Code == MorpherErrorCode.InIgnoreList)
                        {
                            _hadWarnings = true;
                            textColor = Color.DarkGreen;
                        }
                        else
                        {
                            _hadErrors = true;
                        }
                    }
                    LogMessage(logImmediately: true,
                        message: message,
                        textColor: textColor,
                        backColor: SystemColors.Info);
                    break;
            }
        }

        /// <summary>
        /// Finish processing
        /// </summary>
        private void OnProcessingFinished()
        {
            // None of these should be used after this is called
            _inProgress = false;
            // With the token source cleared, the cancel button and OnFormClosing treat the dialog
            // as idle from now on.
            _cancellationTokenSource = null;
            _uiTaskScheduler = null;
            _newThreadScheduler = null;

            // Reset UI settings
            progressBar1.Value = progressBar1.Maximum;
            ShowHideProgressBar(visible: false);

            // Change the cancel button into a close button
            btnCancel.Text = Properties.Resources.Button_Close;
            btnCancel.Enabled = true;

            // Enable the copy button
            btnCopy.Enabled = true;

            // Show correct message
            string message;
            if (_isCancelled)
            {
                message = Properties.Resources.ProgressDialogue_Heading_Cancelled;
            }
            else if (_hadErrors)
            {
                message = Properties.Resources.ProgressDialogue_Heading_FinishedWithErrors;
            }
            else if (_hadWarnings)
            {
                message = Properties.Resources.ProgressDialogue_Heading_FinishedWithWarnings;
            }
            else if (_stepIndex != STEP_INDEX_LOADSUGGESTIONS)
            {
                message = Properties.Resources.ProgressDialogue_Heading_FinishedWithErrors;
            }
            else
            {
                message = Properties.Resources.ProgressDialogue_Heading_Finished;
            }
            // A blank separator row comes first, then the heading and term count. All three use
            // control colours to stand apart from the per-term messages.
            LogMessage(logImmediately: false,
                message: string.Empty,
                textColor: SystemColors.ControlText,
                backColor: SystemColors.Control);
            LogMessage(logImmediately: false,
                message: message, 
                textColor: SystemColors.ControlText,
                backColor: SystemColors.Control);
            if (TermbaseProcessor != null)
            {
                // The term count is read before the processor may be dropped below.
                var termCount = TermbaseProcessor.GetTermCount();
                LogMessage(logImmediately: false,
                    message: string.Format(Properties.Resources.ProgressDialogue_Message_ProcessedTermCountTemplate, termCount), 
                    textColor: SystemColors.ControlText,
                    backColor: SystemColors.Control);
            }

            // Output logging queue to grid all at once
            OutputLoggingQueueToGrid();

            // Add an empty row and scroll to the end
            if (ctlProgress.Rows.Count > 0)
            {
                var lastRow = ctlProgress.Rows.Add();
                lastRow.EnsureVisible();
            }

            lblMessage.Text = message;

            // Can't proceed if termbase didn't load, but proceed otherwise even if there were errors and/or user cancelled
            if (_hadCriticalErrors)
            {
                TermbaseProcessor = null;
            }
        }

        /// <summary>
        /// Confirm operation can be cancelled
        /// </summary>
        /// <returns><c>true</c> if confirmed</returns>
        private bool CanCancelProcessing()
        {
            return MessageBox.Show(
                Properties.Resources.ProgressDialogue_Prompt_CancelOperation,
                Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                ) == DialogResult.Yes;
        }

        /// <summary>
        /// Adds a message to the queue, pending output to the grid will be added to the grid / logged immediately if optimization is bypassed
        /// </summary>
        /// <param name="logImmediately">If set to <c>true</c> the message will be output to the grid and logged immediately - used when optimisation is undesired</param>
        /// <param name="message">The error message</param>
        /// <param name="textColor">The text color for the row</param>
        /// <param name="backColor">The (optional) background color for the row</param>
        private void LogMessage(bool logImmediately, string message, Color textColor, Color? backColor = null)
        {
            // Messages are dropped until InitializeGrid has run. The constructor runs it, so this
            // applies only during construction.
            if (!_isGridInitialized)
            {
                return;
            }

            var logMessage = new LoggedMessage(message, textColor, backColor);

            _loggingQueue.Add(logMessage);
            // Rows hold no text. Growing the count makes the grid ask the dynamic handlers for
            // each new row's text and colours.
            ctlProgress.Rows.Count = _loggingQueue.Count;

            int currentTime = Environment.TickCount & Int32.MaxValue;
            // Same wrap handling as the progress throttle. Only the scroll to the newest row is
            // throttled to once per 100 ms; the row itself was already added above.
            if (_lastLogWindowUpdate > currentTime || ((currentTime >= _lastLogWindowUpdate) && ((currentTime - _lastLogWindowUpdate) >= _logWindowUpdateInterval)))
            {
                _lastLogWindowUpdate = currentTime;
                var lastRow = ctlProgress.Rows[ctlProgress.Rows.Count - 1];
                lastRow.EnsureVisible();
            }
        }

        /// <summary>
        /// Print the contents of the queue to the grid. Use when a message must be shown immediately.
        /// </summary>
        private void OutputLoggingQueueToGrid()
        {
            if (_loggingQueue == null || _loggingQueue.Count == 0)
            {
                return;
            }

            try
            {
                ctlProgress.BeginUpdate();
                // Clearing discards any per-cell state. Restoring the count then gives one virtual
                // row per queued message.
                ctlProgress.Rows.Clear();
                ctlProgress.Rows.Count = _loggingQueue.Count;
            }
            finally
            {
                ctlProgress.EndUpdate();
            }
        }

        /// <summary>
        /// Logs the error specified, appending it to the logging grid, and showing its associated error icon.
        /// </summary>
        /// <param name="message">The error message</param>
        private void HandleError(string message)
        {
            LogMessage(logImmediately: true, message: message, textColor: Color.Red, backColor: SystemColors.Info);
            LogWriter.Instance.WriteToLog(message, logLevel: LogLevel.Error);
        }

        /// <summary>
        /// Logs a cancel message from the UI, such as when the user closes the form before the operation has completed
        /// </summary>
        private void HandleCancel()
        {
            LogMessage(logImmediately: true, message: Properties.Resources.ProgressDialogue_Cancelling, textColor: Color.Blue);
            ShowHideProgressBar(visible: false);

            // The text is already Close for when OnProcessingFinished re-enables the button after
            // the task stops.
            btnCancel.Text = Properties.Resources.Button_Close;
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// Show or hide the progress bar and update controls as appropriate
        /// </summary>
        /// <param name="visible">Whether the progress bar is shown</param>
        private void ShowHideProgressBar(bool visible)
        {
            // Returning early stops repeated calls from shifting the grid again.
            if (progressBar1.Visible == visible)
                return; // nothing to do here

            // The grid's bottom edge stays fixed, and the grid grows up into the progress bar's
            // space when the bar is hidden. With the designer layout (bar top 31, height 19, grid
            // bottom 268), shown gives grid top 60 and height 208; hidden gives top 31 and height
            // 237.
            var bottom = ctlProgress.Top + ctlProgress.Height;
            if (visible)
            {
                ctlProgress.Top = progressBar1.Top + progressBar1.Height + 10;
                // Maximum 100 matches the percentages built from the step sizes.
                progressBar1.Maximum = 100;
                progressBar1.Value = 0;
            }
            else
            {
                ctlProgress.Top = progressBar1.Top;
            }
            ctlProgress.Height = bottom - ctlProgress.Top;

            progressBar1.Visible = visible;
        }

        #endregion
    }
}
