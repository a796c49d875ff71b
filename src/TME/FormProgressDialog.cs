/*
 * Runs a termbase job in three background stages while a modal window shows a progress bar and a
 * message log. After the window is shown, a half-second timer starts reading the termbase on a
 * long-running task. Each stage's continuation runs on the UI thread, checks how the task ended,
 * and then either starts the next stage (term parsing, then suggestion loading) or ends the run
 * through OnProcessingFinished. Progress reports come back through Progress<T> callbacks into a
 * MultiStepProgress that drives the bar. Log lines build up in a list that a one-column grid reads
 * row by row. Cancelling, from the button or from the window's close box, asks first and then
 * signals a CancellationTokenSource that every stage's task shares.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;

using TenTec.Windows.iGridLib;

using JaldeNia;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Logging;
using JaldeNia.Morphology.Morpher;
using JaldeNia.CAT.Memsource;
using JaldeNia.CAT.MemoQ;
using JaldeNia.Progress;
using JaldeNia.Threading.Progress;
using JaldeNia.UI;

namespace TME
{
  /// <summary>
  /// A dialog box to display the progress of a long running operation
  /// </summary>
  public class FormProgressDialog: Form
  {
    #region Constructor

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public FormProgressDialog()
    {
      // InitializeComponent must run first, because InitializeGrid, LocalizeUi and
      // ShowHideProgressBar all use the controls it creates; the grid is set up before anything
      // can be logged, since LogMessage drops messages until _isGridInitialized is true.
      InitializeComponent();
      InitializeGrid(ctlProgress);
      LocalizeUi();
      // The bar starts hidden with the grid moved up into its place, and Cancel stays disabled
      // until StartProcessingOperation enables it.
      this.ShowHideProgressBar(false);
      this.btnCancel.Enabled = false;
      // Closing is left to OnCancelButtonClick, so the button itself carries no dialog result.
      this.btnCancel.DialogResult = DialogResult.None;

      // The Morpher user selector is created lazily in AskNewMorpherCredentials and reused across
      // retries, so the window releases it here when it closes.
      this.Closed += (sender, args)
                     =>
      {
        if (this._morpherUserSelectionDialog != null) {
          this._morpherUserSelectionDialog.Dispose();
        }
      };
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Fired when the Cancel button is clicked
    /// </summary>
    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      // While a run is active the button cancels; once OnProcessingFinished has cleared
      // _inProgress and the token source, the same button, now labelled Close, closes the window.
      if ((this._inProgress) && (this._cancellationTokenSource != null))
      {
        // _inProgress is tested again after the Yes/No prompt because a modal prompt keeps pumping
        // messages, so a stage continuation may end the run while the prompt is open and set the
        // token source to null.
        if (this.CanCancelProcessing() && this._inProgress) {
          // HandleCancel disables the button before the token is signalled; the button comes back
          // only when the current stage's continuation calls OnProcessingFinished.
          this.HandleCancel();
          this._cancellationTokenSource.Cancel();
        }
      }
      else
      {
        this.Close();
      }
    }

    /// <summary>
    /// Fired when the Timer tick event is fired. This allows the dialog box to start the
    /// long running process.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
      // Stopping and disabling the timer makes it fire once, so the job starts once per Show.
      this.tmrStart.Stop();
      this.tmrStart.Enabled = false;
      this.StartProcessingOperation();
    }

    /// <summary>
    /// Fired when the 'Copy to clipboard' button is clicked.
    /// </summary>
    private void OnCopyButtonClicked(object sender, EventArgs e)
    {
      string logGridTextContents = this.GetLoggingGridTextContents();
      // Clipboard.SetText rejects an empty string, so when nothing has been logged the clipboard
      // is left untouched.
      if (String.IsNullOrEmpty(logGridTextContents)) {
        return;
      }
      Clipboard.SetText(logGridTextContents);
    }

    #endregion

    #region Initialisation, helpers and utility methods

    /// <summary>
    /// Joins the text of every logged message, one per line, in the order they were logged. The
    /// capacity is only a starting guess: 20 messages with the default of 50 give an initial buffer
    /// of 1000 characters, which grows if needed.
    /// </summary>
    private string GetLoggingGridTextContents(int approximateCellTextLength = 50)
    {
      if ((this._loggingQueue == null) || (this._loggingQueue.Count == 0)) {
        return(String.Empty);
      }
      var sb = new System.Text.StringBuilder(this._loggingQueue.Count * approximateCellTextLength);
      foreach (var loggedMessage in this._loggingQueue) {
        sb.AppendLine(loggedMessage.Text);
      }

      return(sb.ToString());
    }

    /// <summary>
    /// Sets the grid up as a single read-only, headerless column whose rows store no text; the
    /// three dynamic handlers attached at the end supply text, colours and tooltips from
    /// _loggingQueue by row index. A second call does nothing, because the flag is set in the
    /// finally block.
    /// </summary>
    private void InitializeGrid(iGrid grid)
    {
      if (this._isGridInitialized) {
        return;
      }
      try
      {
        grid.BeginUpdate();

        grid.RowMode     = true;
        grid.RowHeader.Visible = false;

        grid.SelectionMode = iGSelectionMode.One;
        grid.ProcessTab = false;

        grid.Header.Visible = false;

        var cs = new iGCellStyle(true);

        cs.TextAlign = iGContentAlignment.MiddleLeft;
        cs.ReadOnly = iGBool.True;
        cs.CustomDrawFlags = iGCustomDrawFlags.None;
        cs.TextFormatFlags = iGStringFormatFlags.NoPrefix;

        // The column starts as wide as the grid's client area less the vertical scroll bar and an
        // 8-pixel gap; for example, a 496-pixel client width with a 17-pixel scroll bar gives 471.
        // A designer minimum width of zero falls back to 100.
        int maxWidth = ctlProgress.ClientRectangle.Width - ctlProgress.VScrollBar.Width - 8;
        int minWidth = (ctlProgress.MinimumSize.Width == 0) ? 100 : ctlProgress.MinimumSize.Width;

        iGCol col = grid.Cols.Add("message", "");
        col.CellStyle = cs;
        col.AllowMoving = false;
        col.AllowGrouping = false;
        col.AllowSizing = true;
        col.Width = maxWidth;
        col.MinWidth = minWidth;

        grid.DefaultRow.Height = grid.GetPreferredRowHeight(true, addBottomGridline:false);
        grid.AutoResizeCols = true;
        grid.Cols.AutoWidth();
      }
      finally
      {
        grid.EndUpdate();
        this._isGridInitialized = true;
      }
      // Handlers are attached only after EndUpdate, so no cell is asked for content while the grid
      // is still being built.
      grid.CellDynamicContents    += this.OnGridCellDynamicContents;
      grid.CellDynamicFormatting  += this.OnGridCellDynamicFormatting;
      grid.RequestCellToolTipText += this.OnGridRequestCellToolTipText;
    }

    /// <summary>
    /// Colours come from the LoggedMessage at the same index, and a message without its own
    /// background uses the grid's background.
    /// </summary>
    private void OnGridCellDynamicFormatting(object sender, iGCellDynamicFormattingEventArgs args)
    {
      if (args.ColIndex != 0) {
        return;
      }
      // A cell is skipped only when its AuxValue matches PopulatedCell; other cells take their
      // look from the queue.
      if (ctlProgress.Cells[args.RowIndex, args.ColIndex].AuxValue != PopulatedCell) {

        // Rows past the end of the queue, such as the blank row OnProcessingFinished appends, keep
        // the default formatting.
        if (this._loggingQueue.Count > args.RowIndex) {
          LoggedMessage loggedMessage = this._loggingQueue[args.RowIndex];
          args.ForeColor = loggedMessage.TextColor;
          args.BackColor = loggedMessage.BackColor ?? ctlProgress.BackColor;
        }
      }
    }

    /// <summary>
    /// The tooltip repeats the full message text, so a line clipped by the column width can still
    /// be read.
    /// </summary>
    private void OnGridRequestCellToolTipText(object sender, iGRequestCellToolTipTextEventArgs args)
    {
      if (args.ColIndex != 0) {
        return;
      }

      if (ctlProgress.Cells[args.RowIndex, args.ColIndex].AuxValue != PopulatedCell) {
        if (this._loggingQueue.Count > args.RowIndex) {
          args.Text = this._loggingQueue[args.RowIndex].Text;
        }
      }
    }

    /// <summary>
    /// Supplies each row's text on demand, which is why OutputLoggingQueueToGrid only has to reset
    /// the row count to redraw every message.
    /// </summary>
    private void OnGridCellDynamicContents(object sender, iGCellDynamicContentsEventArgs args)
    {
      if (args.ColIndex != 0) {
        return;
      }

      if (ctlProgress.Cells[args.RowIndex, args.ColIndex].AuxValue != PopulatedCell) {
        if (this._loggingQueue.Count > args.RowIndex) {
          args.Text = this._loggingQueue[args.RowIndex].Text;
        }
      }
    }

    /// <summary>
    /// Gets/sets the TermbaseProcessor instance used by this dialog box. It should be
    /// configured before this dialog is shown, and then once the processing is finished it may be
    /// queried for the results of the processing.
    /// </summary>
    public TermbaseManagerBase TermbaseProcessor { get; set; }

    /// <summary>
    /// Used to initialise the UI text.
    /// </summary>
    private void LocalizeUi()
    {
      this.Text            = Properties.Resources.ProgressDialogue_Title;
      this.lblMessage.Text = Properties.Resources.ProgressDialogue_Heading_Default;
      this.btnCancel.Text  = Properties.Resources.Button_Cancel;
      this.btnCopy.Text    = Properties.Resources.Button_CopyClipboard;

      // Cancel is sized for its localized text, up to the grid width, and right-aligned with the
      // grid; Copy may use whatever room is left to the left of Cancel's margin.
      ControlLayoutHelpers.AutosizeSinglelineButton(this.btnCancel, this.ctlProgress.Width, 0, exactWidth:false);
      this.btnCancel.Left = (this.ctlProgress.Right - this.btnCancel.Width);

      ControlLayoutHelpers.AutosizeSinglelineButton(this.btnCopy, this.btnCancel.Left - this.btnCancel.Margin.Left - this.btnCopy.Left, 0, exactWidth:false);
    }

    #endregion

    #region Processing-related methods

    /// <summary>
    /// Starts the background processing task(s) used to analyse and populate termbase
    /// data.
    /// </summary>
    private void StartProcessingOperation()
    {
      // Without a processor that is ready to start, an error box is shown and the run never
      // starts, so no flags or controls are reset.
      if ((this.TermbaseProcessor == null) || !this.TermbaseProcessor.CanStartProcessing()) {
        MessageBox.Show("Operation cannot continue.", TME.Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // Each run starts with an empty grid and a new log list. Both tick stamps are taken with the
      // sign bit masked off, so they stay within 0..Int32.MaxValue and the throttles can detect
      // wrap-around.
      this.ctlProgress.Rows.Clear();
      this._loggingQueue = new List<LoggedMessage>();
      this._lastProgressUpdate = this._lastLogWindowUpdate = Environment.TickCount & Int32.MaxValue;

      // Reading and parsing each count for 10 percent of the bar, and suggestion loading gets no
      // share here. The handlers are subscribed after FirstStep, so nothing FirstStep raises
      // reaches them; ShowHideProgressBar puts the bar at 0 instead.
      this._progressHandler = new MultiStepProgress();
      this._progressHandler.AddStep(new ProgressStep { Key = "readtb", PercentOfTotal = STEP_READTB_SIZE });
      this._progressHandler.AddStep(new ProgressStep { Key = "parseterms", PercentOfTotal = STEP_PARSETERMS_SIZE });
      this._progressHandler.AddStep(new ProgressStep { Key = "loadsuggestions" });
      this._progressHandler.FirstStep();
      this._progressHandler.ProgressChanged += this.ProgressHandlerOnProgressChanged;
      this._progressHandler.StepChanged += this.ProgressHandlerOnStepChanged;
      // Lets ReportTermParsingProgress take the step total from the first parsing report of this
      // run.
      this._termParsingStarted = false;

      this.ShowHideProgressBar(true);
      this.btnCancel.Enabled = true;
      this.btnCopy.Enabled = false;

      // All outcome flags are cleared for each run, since OnProcessingFinished picks the final
      // heading from them.
      this._forceClosing   = false;
      this._hadErrors = false;
      this._hadCriticalErrors = false;
      this._hadWarnings = false;
      this._isCancelled    = false;
      this._inProgress     = true;
      this._stepIndex      = 0;

      // One token source serves all three stages and any Morpher retries. OnProcessingFinished
      // sets it to null, which is how the cancel and close logic know that no run is active.
      this._cancellationTokenSource = new CancellationTokenSource();
      // Captured on the UI thread: continuations use the UI scheduler so they can touch controls
      // and show dialogs, while each stage task is started on the scheduler that is current during
      // this timer tick.
      this._uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
      this._newThreadScheduler = TaskScheduler.Current;

      this._stepIndex = STEP_INDEX_READTB;
      // Progress<T> posts its callback to the synchronization context that was current when it was
      // constructed, so reports raised on the worker thread are handled on the UI thread.
      var readTbProgress = new Progress<SimpleProgressInfo>(this.ReportTermbaseReadingProgress);
      // The token is passed to the task as well as to the lambda, so a cancellation requested
      // before the task starts ends it as Canceled without calling ReadTb.
      var readTbTask = new Task<bool>(
              () => { return (this.TermbaseProcessor.ReadTb(this._cancellationTokenSource.Token, readTbProgress)); },
              this._cancellationTokenSource.Token,
              TaskCreationOptions.LongRunning);

      // ContinueWith without options runs whether the read succeeded, failed or was cancelled, and
      // FinishReadingTbTask works out which one happened.
      readTbTask.ContinueWith(this.FinishReadingTbTask, this._uiTaskScheduler);
      readTbTask.Start(this._newThreadScheduler);
    }

    /// <summary>
    /// Fires off a new task to parse all terms in the termbase - which is done in a
    /// separate step from loading the terms into memory. The reason for this is that
    /// when handling memoQ flat termbases, the column information is not known until
    /// a pass through the entire file is done (optional columns might or might not be present).
    /// </summary>
    private void FinishReadingTbTask(Task<bool> previousTask)
    {
      // A failed read is critical, so the processor is dropped at the end. The three flat termbase
      // format errors become a red log line; any other exception is written to the log file and
      // shown in a modal exception dialog.
      if (previousTask.IsFaulted)
      {
        this._hadErrors = true;
        this._hadCriticalErrors = true;

        // Flatten collapses nested AggregateExceptions, so InnerException is the first exception
        // that was actually thrown.
        var ex = previousTask.Exception.Flatten();
        var inner = ex.InnerException;
        if (inner != null && (inner is MemsourceExcelFlatTbException
                              || inner is MemoqCsvFlatTbException
                              || inner is FreeFormatExcelFlatTbException)) {
          this.HandleError(String.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, inner.Message));
        } else {
          LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);

          var errorDialog = new ExceptionDialog
          {
            Buttons = ExceptionDialogButtons.OK,
            Exception = ex
          };
          errorDialog.ShowDialog();
          errorDialog.Dispose();
        }

        this.OnProcessingFinished();
        return;
      }

      // A cancelled read also counts as critical. If the user asked to close the window mid-run,
      // OnFormClosing refused that close and set _forceClosing, so the window is closed here now
      // that the run is over.
      if (previousTask.IsCanceled)
      {
        this._isCancelled = true;
        this._hadCriticalErrors = true;
        this.OnProcessingFinished();
        if (this._forceClosing)
        {
          this._forceClosing = true;
          Close();
        }

        return;
      }

      // ReadTb returning false ends the run with no message; because _stepIndex is still
      // STEP_INDEX_READTB, OnProcessingFinished shows the finished-with-errors heading.
      if (previousTask.Result == false)
      {
        this._hadCriticalErrors = true;
        this.OnProcessingFinished();
        return;
      }

      this._isCancelled = false;
      this._forceClosing = false;

      // Moves the progress handler to the parsing step, which ProgressHandlerOnStepChanged shows
      // as 10 percent. The parse task is then wired up the same way as the read task.
      this._progressHandler.NextStep();
      this._stepIndex = STEP_INDEX_PARSETERMS;
      var parseProgress = new Progress<SimpleProgressInfo>(this.ReportTermParsingProgress);
      var parseTask = new Task<bool>(() => { return (this.TermbaseProcessor.ParseTerms(this._cancellationTokenSource.Token, parseProgress)); }, this._cancellationTokenSource.Token, TaskCreationOptions.LongRunning);
      parseTask.ContinueWith(this.FinishParsingTermsTask, this._uiTaskScheduler);
      parseTask.Start(this._newThreadScheduler);
    }

    /// <summary>
    /// Handles the parsing outcome as FinishReadingTbTask does, except that only
    /// TermbaseManagerException becomes a log line. On success it sets the term count as the total
    /// for the suggestion step before loading starts.
    /// </summary>
    private void FinishParsingTermsTask(Task<bool> previousTask)
    {
      if (previousTask.IsFaulted)
      {
        this._hadErrors = true;
        this._hadCriticalErrors = true;

        var ex    = previousTask.Exception.Flatten();
        var inner = ex.InnerException;
        if (inner != null && inner is TermbaseManagerException) {
          this.HandleError(String.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, inner.Message));
        } else {
          LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);

          var errorDialog = new ExceptionDialog
          {
              Buttons = ExceptionDialogButtons.OK,
              Exception = ex
          };
          errorDialog.ShowDialog();
          errorDialog.Dispose();
        }

        this.OnProcessingFinished();
        return;
      }

      if (previousTask.IsCanceled)
      {
        this._isCancelled = true;
        this._hadCriticalErrors = true;
        this.OnProcessingFinished();
        if (this._forceClosing)
        {
          this._forceClosing = true;
          Close();
        }

        return;
      }

      // ParseTerms returning false stops the run at STEP_INDEX_PARSETERMS, which
      // OnProcessingFinished reports as finished with errors.
      if (previousTask.Result == false)
      {
        this._hadCriticalErrors = true;
        this.OnProcessingFinished();
        return;
      }

      this._isCancelled = false;
      this._forceClosing = false;

      this._progressHandler.NextStep();
      this._progressHandler.SetCurrentStepTotal(this.TermbaseProcessor.GetTermCount());

      this._stepIndex = STEP_INDEX_LOADSUGGESTIONS;
      var loadSuggestionsProgress = new Progress<LoadMorphologyProgressInfo>(this.ReportLoadSuggestionsProgress);
      var loadSuggestionsTask = new Task<LoadMorphologySuggestionsResult>(
        () => {
          // resume:false loads from the beginning, while the retry in FinishLoadSuggestionsTask
          // passes true.
          return(this.TermbaseProcessor.LoadSuggestions(this._cancellationTokenSource.Token, loadSuggestionsProgress, resume:false));
        },
        this._cancellationTokenSource.Token,
        TaskCreationOptions.LongRunning);
      loadSuggestionsTask.ContinueWith(this.FinishLoadSuggestionsTask, this._uiTaskScheduler);
      loadSuggestionsTask.Start(this._newThreadScheduler);
    }

    /// <summary>
    /// Ends the last stage. A failure or cancellation here sets _hadErrors or _isCancelled but not
    /// _hadCriticalErrors, so TermbaseProcessor is kept and the caller can still read what was
    /// loaded.
    /// </summary>
    private void FinishLoadSuggestionsTask(Task<LoadMorphologySuggestionsResult> previousTask)
    {
      LoadMorphologySuggestionsResult result;
      Progress<LoadMorphologyProgressInfo> loadSuggestionsProgress;
      if (previousTask.IsFaulted) {
        this._hadErrors = true;

        var ex = previousTask.Exception.Flatten();
        var inner = ex.InnerException;
        if (inner != null && inner is TermbaseManagerException) {
          this.HandleError(String.Format(Properties.Resources.ProgressDialogue_TermbaseErrorTemplate, inner.Message));
        } else {
          LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);

          var errorDialog = new ExceptionDialog
          {
              Buttons = ExceptionDialogButtons.OK,
              Exception = ex
          };
          errorDialog.ShowDialog();
          errorDialog.Dispose();
        }

        this.OnProcessingFinished();
        return;
      }

      if (previousTask.IsCanceled) {
        this._isCancelled = true;
        this.OnProcessingFinished();
        if (this._forceClosing) {
          this._forceClosing = true;
          Close();
        }

        return;
      }

      result = previousTask.Result;
      // An invalid Morpher user or an exceeded quota does not end the run. The user is asked for
      // other credentials, or Morpher is switched off, and loading resumes on the same token with
      // this method as its continuation again. The cycle repeats for as long as one of these two
      // results comes back.
      if (result == LoadMorphologySuggestionsResult.MorpherInvalidUser || result == LoadMorphologySuggestionsResult.MorpherQuotaExceeded) {
        this.AskNewMorpherCredentials();
        this._isCancelled = false;
        this._forceClosing = false;
        // A new Progress<T> is made on the UI thread for the resumed load, so its reports are
        // handled there as well.
        loadSuggestionsProgress = new Progress<LoadMorphologyProgressInfo>(this.ReportLoadSuggestionsProgress);
        var loadSuggestionsTask = new Task<LoadMorphologySuggestionsResult>(
          () => {
            return(this.TermbaseProcessor.LoadSuggestions(this._cancellationTokenSource.Token, loadSuggestionsProgress, resume:true));
          },
          this._cancellationTokenSource.Token,
          TaskCreationOptions.LongRunning);

        loadSuggestionsTask.ContinueWith(this.FinishLoadSuggestionsTask, this._uiTaskScheduler);
        loadSuggestionsTask.Start(this._newThreadScheduler);

        return;
      }

      // Any other result counts as a completed run. Since _stepIndex is
      // STEP_INDEX_LOADSUGGESTIONS, the heading depends only on the error and warning flags.
      this._isCancelled = false;
      this._forceClosing = false;
      this.OnProcessingFinished();
    }

    /// <summary>
    /// Used to set new Morpher user credentials on the TermbaseProcessor instance.
    /// </summary>
    private void AskNewMorpherCredentials()
    {
      // Reads the selection manager's configured users, its starting user and its retry setting,
      // plus the user that just failed, whose name and failure reason the dialog then shows.
      List<MorpherUser> morpherUsers = this.TermbaseProcessor.MorpherUserSelectionManager.ConfiguredUsers;
      MorpherUser       initialMorpherUser = this.TermbaseProcessor.MorpherUserSelectionManager.InitialUser;
      bool              morpherUserCycling = this.TermbaseProcessor.MorpherUserSelectionManager.AutoRetry;
      MorpherUser       currentUser        = this.TermbaseProcessor.MorpherUser;

      if (this._morpherUserSelectionDialog == null) {
        this._morpherUserSelectionDialog = new MorpherUsernameSelector();
      }

      this._morpherUserSelectionDialog.MorpherUsers = morpherUsers;
      this._morpherUserSelectionDialog.AutoRetry = morpherUserCycling;
      this._morpherUserSelectionDialog.SetFailureDetails(currentUser.Name, currentUser.LastFailureReason);

      // If the starting user is not one of the configured users, its name and token are pre-filled
      // as new credentials.
      if (morpherUsers.FindIndex(user => (user.Name == initialMorpherUser.Name)) == -1) {
        this._morpherUserSelectionDialog.SetNewUserCredentials(initialMorpherUser.Name, initialMorpherUser.Token);
      }

      // On Yes, the chosen name is looked up among the configured users, and an unknown name
      // becomes a new MorpherUser with the entered token. That user becomes the manager's starting
      // user, and the processor's active user is taken from GetNextUser. Any other answer switches
      // Morpher off, and the resumed load runs without it.
      if (this._morpherUserSelectionDialog.ShowDialog() == DialogResult.Yes) {
        this.TermbaseProcessor.MorpherUserSelectionManager.AutoRetry = this._morpherUserSelectionDialog.AutoRetry;
        string newUserName = this._morpherUserSelectionDialog.MorpherUserName;
        string newUserToken = this._morpherUserSelectionDialog.MorpherUserToken;

        int index = morpherUsers.FindIndex(user => (user.Name == newUserName));
        if (index == -1) {
          initialMorpherUser = new MorpherUser(newUserName, newUserToken);
        } else {
          initialMorpherUser = morpherUsers[index];
        }
        this.TermbaseProcessor.MorpherUserSelectionManager.InitialUser = initialMorpherUser;
        this.TermbaseProcessor.MorpherUser = this.TermbaseProcessor.MorpherUserSelectionManager.GetNextUser();

      } else {
        this.TermbaseProcessor.UseMorpher = false;
      }

      // Keep the GUI responsive.
      Application.DoEvents();
    }

    /// <summary>
    /// Fired when the progress handler passes to the next step in the operation.
    /// </summary>
    private void ProgressHandlerOnStepChanged(object sender, NewStepEventArgs newStepEventArgs)
    {
      // StepIndex here is MultiStepProgress's zero-based index, not _stepIndex. The bar jumps to
      // the start of each step: 0, then 10, then 10 + 10 = 20 for suggestion loading.
      if (newStepEventArgs.StepIndex == 0) {
        this.progressBar1.Value = 0;
      }
      else if (newStepEventArgs.StepIndex == 1) {
        this.progressBar1.Value = Convert.ToInt32(STEP_READTB_SIZE);
      }
      else{
        this.progressBar1.Value = Convert.ToInt32(STEP_READTB_SIZE) + Convert.ToInt32(STEP_PARSETERMS_SIZE);
      }
    }

    /// <summary>
    /// This is automatically fired whenever progress related to suggestion loading, term parsing
    /// or termbase reading is increased.
    /// </summary>
    private void ProgressHandlerOnProgressChanged(object sender, ProgressEventArgs progressEventArgs)
    {
      // Redraws the bar at most once per 100 ms. With last = 1000, a tick of 1050 is skipped and a
      // tick of 1100 updates. If the masked tick count has wrapped (last = 2147483600, now = 20),
      // last > now lets the update through, so the throttle cannot stall.
      int currentTickCount = Environment.TickCount & Int32.MaxValue;
      if ((this._lastProgressUpdate > currentTickCount) || (currentTickCount >= this._lastProgressUpdate && (currentTickCount - this._lastProgressUpdate >= _progressInterval)))
      {
        this._lastProgressUpdate = currentTickCount;
        this.progressBar1.Value = this._progressHandler.GetTotalPercentInt(progressEventArgs.Value);
      }
    }

    /// <summary>
    /// This is fired when TermbaseProcessor.ReadTb() reports progress.
    /// </summary>
    /// <param name="info">A SimpleProgressInfo instance.</param>
    private void ReportTermbaseReadingProgress(SimpleProgressInfo info)
    {
    }

    /// <summary>
    /// This is fired when TermbaseProcessor.ParseTerms() calls this.ReportProgress.
    /// </summary>
    /// <param name="info">A SimpleProgressInfo instance.</param>
    private void ReportTermParsingProgress(SimpleProgressInfo info)
    {
      // _progressHandler stays null until the first run starts. The first parsing report of a run
      // sets the step total from info.Total, and every report then raises progress to info.Value.
      if (this._progressHandler != null) {
        if (!this._termParsingStarted)
        {
          this._progressHandler.SetCurrentStepTotal(info.Total);
          this._termParsingStarted = true;
        }

        this._progressHandler.IncrementUpTo(info.Value);
      }
    }

    /// <summary>
    /// This is fired when TermbaseProcessor.LoadSuggestions() reports progress.
    /// </summary>
    /// <param name="info">A LoadMorphologyProgressInfo instance.</param>
    private void ReportLoadSuggestionsProgress(LoadMorphologyProgressInfo info)
    {
      // A Progress event advances the bar, and every other event adds a log line. Ignored and
      // skipped terms are warnings shown in dark green, each processed term is logged in the
      // grid's normal colour, and non-critical exceptions get an info background.
      switch (info.Event)
      {
        case LoadMorphologyProgressEvent.Progress:
          if (this._progressHandler != null) {
            this._progressHandler.IncrementUpTo(info.Value);
          }
          break;

        case LoadMorphologyProgressEvent.TermInIgnoreList:
          this._hadWarnings = true;
          string logItem = string.Format(Properties.Resources.ProgressDialogue_Status_TermInIgnoreList, info.Term);
          this.LogMessage(logImmediately:false, message:logItem, textColor: Color.DarkGreen);
          break;

        case LoadMorphologyProgressEvent.TermSkipped:
          this._hadWarnings = true;
          string skippedMessage = string.Format(Properties.Resources.ProgressDialogue_Status_TermSkipped, info.Term);
          this.LogMessage(logImmediately:false, message:skippedMessage, textColor: Color.DarkGreen);
          break;

        case LoadMorphologyProgressEvent.ProcessingTerm:
          string progressMessage = String.Format(Properties.Resources.ProgressDialogue_Status_ProcessingTerm, info.Term, info.Value, info.Total);
          this.LogMessage(logImmediately:false, message:progressMessage, textColor:this.ctlProgress.ForeColor);
          break;

        // A non-Morpher error writes the full exception to the log file and counts as an error. A
        // Morpher error writes only the formatted message. A missing term, an unsupported numeral
        // or a term on the ignore list counts as a warning in dark green, and any other code
        // counts as an error.
        case LoadMorphologyProgressEvent.NonCriticalException:
          Color msgColour = Color.DarkRed;
          string errorMessage = String.Format(Properties.Resources.ProgressDialogue_Status_ProcessingTermError_Template, info.Term, info.Error.Message);
          var morpherErr = info.Error as MorpherException;
          if (morpherErr == null) {
            LogWriter.Instance.WriteToLog(info.Error.ToString(), LogLevel.Error);
            this._hadErrors = true;
          } else {
            LogWriter.Instance.WriteToLog(errorMessage, LogLevel.Error);
            if ((morpherErr.Code == MorpherErrorCode.NoTermSpecified)
              || (morpherErr.Code == MorpherErrorCode.NumeralNotSupported)
              || (morpherErr.Code == MorpherErrorCode.InIgnoreList))
            {
              this._hadWarnings = true;
              msgColour = Color.DarkGreen;
            } else {
                this._hadErrors = true;
            }
          }
          this.LogMessage(logImmediately:true, message:errorMessage, textColor:msgColour, backColor:SystemColors.Info);
          break;
      }
    }

    /// <summary>
    /// This method is called whenever processing is finished (or cancelled).
    /// </summary>
    private void OnProcessingFinished()
    {
      // Clearing the token source and schedulers marks the run as over: OnCancelButtonClick now
      // closes the window, and OnFormClosing no longer prompts.
      this._inProgress = false;
      this._cancellationTokenSource = null;
      this._uiTaskScheduler = null;
      this._newThreadScheduler = null;

      // The bar is filled before it is hidden, and Cancel is relabelled Close and re-enabled,
      // undoing HandleCancel.
      this.progressBar1.Value = this.progressBar1.Maximum;
      this.ShowHideProgressBar(false);
      this.btnCancel.Text = Properties.Resources.Button_Close;
      this.btnCancel.Enabled = true;
      this.btnCopy.Enabled = true;

      // Output messages describing the final status of the TermbaseManager operation.
      if ((this.TermbaseProcessor != null) && this.TermbaseProcessor.OpenAiServiceDisabled) {
        this.LogMessage(logImmediately: false, message: Properties.Resources.ProgressDialogue_Status_OpenAiDisabled, textColor: Color.DarkRed);
        this._hadWarnings = true;
      }

      // Headings are chosen in this order: cancelled, errors, warnings, a run that stopped before
      // suggestion loading, then plain finished. For example, parsing that returns false with no
      // error logged leaves _stepIndex at STEP_INDEX_PARSETERMS and gives the finished-with-errors
      // heading.
      string finishedMessage;
      if (this._isCancelled) {
        finishedMessage = Properties.Resources.ProgressDialogue_Heading_Cancelled;
      }else if (this._hadErrors) {
        finishedMessage = Properties.Resources.ProgressDialogue_Heading_FinishedWithErrors;
      }else if (this._hadWarnings) {
        finishedMessage = Properties.Resources.ProgressDialogue_Heading_FinishedWithWarnings;
      }else if (this._stepIndex != STEP_INDEX_LOADSUGGESTIONS) {
        finishedMessage = Properties.Resources.ProgressDialogue_Heading_FinishedWithErrors;
      }else{
        finishedMessage = Properties.Resources.ProgressDialogue_Heading_Finished;
      }

      this.LogMessage(logImmediately: false, message: String.Empty, textColor: SystemColors.ControlText, backColor: SystemColors.Control);
      this.LogMessage(logImmediately: false, message: finishedMessage, textColor: SystemColors.ControlText, backColor: SystemColors.Control);

      if (this.TermbaseProcessor != null)
      {
        // The term count is read before the processor may be dropped further down.
        int termCount = this.TermbaseProcessor.GetTermCount();
        this.LogMessage(false, string.Format(Properties.Resources.ProgressDialogue_Message_ProcessedTermCountTemplate, termCount), textColor: SystemColors.ControlText, backColor: SystemColors.Control);
      }

      // Rebuilds the grid from the whole log, then appends one blank row past the end of the
      // queue, which the dynamic handlers leave empty, and scrolls to it so the last message is in
      // view.
      this.OutputLoggingQueueToGrid();
      if (this.ctlProgress.Rows.Count > 0) {
        this.ctlProgress.Rows.Add().EnsureVisible();
      }
      this.lblMessage.Text = finishedMessage;

      // Get rid of the TermbaseProcessor after an error prevented it processing a termbase.
      if (this._hadCriticalErrors)
      {
        // After a critical error the property is cleared, so a caller reading TermbaseProcessor
        // after the dialog closes gets null.
        this.TermbaseProcessor = null;
      }
    }

    /// <summary>
    /// Used to ask the user whether or not they wish to cancel the in-progress operation.
    /// </summary>
    /// <returns>True if the user selects the 'Yes' button, otherwise false.</returns>
    private bool CanCancelProcessing()
    {
      DialogResult answer = MessageBox.Show(
        Properties.Resources.ProgressDialogue_Prompt_CancelOperation,
        Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title,
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question);

      // Any answer other than Yes keeps processing.
      return(answer == DialogResult.Yes);
    }

    /// <summary>
    /// Logs a message to a list that is output in the grid at the end of the operation. The message consists
    /// of a text part and a background colour part, with an optional flag that causes the list of buffered log contents
    /// to be output immediately.
    /// </summary>
    /// <param name="logImmediately">Output the buffered log contents to the grid.</param>
    /// <param name="message">The logged message.</param>
    /// <param name="textColor">The text colour of the message.</param>
    /// <param name="backColor">The background colour of the message.</param>
    private void LogMessage(bool logImmediately, string message, Color textColor, Color? backColor = null)
    {
      // Messages logged before the grid is set up are dropped.
      if (!this._isGridInitialized) {
        return;
      }

      var loggedMessage = new LoggedMessage(message, textColor, backColor);
      this._loggingQueue.Add(loggedMessage);
      // Setting the row count to the list length makes the grid ask the dynamic handlers for the
      // new row's text and colours.
      this.ctlProgress.Rows.Count = this._loggingQueue.Count;

      // Scrolling to the newest row is limited to once per 100 ms, using the same wrap-around rule
      // as ProgressHandlerOnProgressChanged, so a burst of per-term messages does not scroll on
      // every line.
      int currentTickCount = Environment.TickCount & Int32.MaxValue;
      if ((this._lastLogWindowUpdate > currentTickCount) || (currentTickCount >= this._lastLogWindowUpdate && (currentTickCount - this._lastLogWindowUpdate >= _logWindowUpdateInterval))) {
        this._lastLogWindowUpdate = currentTickCount;
        this.ctlProgress.Rows[this.ctlProgress.Rows.Count - 1].EnsureVisible();
      }
    }

    private void OutputLoggingQueueToGrid()
    {
      if (this._loggingQueue == null || this._loggingQueue.Count == 0) {
        return;
      }

      try {
        // Clearing and resetting the row count inside BeginUpdate/EndUpdate redraws every row from
        // _loggingQueue in one pass, and EndUpdate runs in finally so the grid is never left
        // suspended.
        this.ctlProgress.BeginUpdate();
        this.ctlProgress.Rows.Clear();
        this.ctlProgress.Rows.Count = this._loggingQueue.Count;
      } finally {
        this.ctlProgress.EndUpdate();
      }
    }

    /// <summary>
    /// This method is fired when an error occurs during termbase processing. Whatever the
    /// actual error is, it will be output to the log file.
    /// </summary>
    private void HandleError(string message)
    {
      this.LogMessage(logImmediately:true, message: message, textColor: Color.Red, backColor: SystemColors.Info);
      LogWriter.Instance.WriteToLog(message, LogLevel.Error);
    }

    /// <summary>
    /// Handles outputting UI changes after the user cancels processing.
    /// </summary>
    private void HandleCancel()
    {
      // Cancel is disabled so the user cannot cancel twice; it already reads Close for when
      // OnProcessingFinished re-enables it.
      this.LogMessage(logImmediately: true, message: Properties.Resources.ProgressDialogue_Cancelling, textColor: Color.Blue);
      this.ShowHideProgressBar(false);
      this.btnCancel.Text = Properties.Resources.Button_Close;
      this.btnCancel.Enabled = false;
    }

    /// <summary>
    /// Updates this UI to hide or show the progress bar before/after processing.
    /// </summary>
    /// <param name="show">If true, the progress bar is shown. Otherwise it is hidden.</param>
    private void ShowHideProgressBar(bool show)
    {
      if (this.progressBar1.Visible == show) {
        return;
      }

      // The grid's bottom edge stays fixed while its top moves. With the designer positions (grid
      // top 69 and height 235, so bottom 304; bar top 35 and height 22), hiding gives top 35 and
      // height 269, and showing gives top 67 and height 237.
      int bottom = this.ctlProgress.Top + this.ctlProgress.Height;
      if (show) {
        this.ctlProgress.Top = this.progressBar1.Top + this.progressBar1.Height + 10;
        this.progressBar1.Maximum = 100;
        this.progressBar1.Value = 0;
      }else {
        this.ctlProgress.Top = this.progressBar1.Top;
      }

      this.ctlProgress.Height = bottom - this.ctlProgress.Top;
      this.progressBar1.Visible = show;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      // Skipped while minimized, where the client size would produce negative widths and heights.
      if (this.WindowState == FormWindowState.Minimized) {
        return;
      }

      // Uses 8-pixel margins all round: the label at the top, the bar below it, and the grid
      // filling the rest down to 12 pixels above the buttons.
      this.lblMessage.Location = new Point(8, 8);
      this.lblMessage.MaximumSize = new Size(this.ClientSize.Width - 8 - 8, 0);
      this.progressBar1.Location = new Point(8, this.lblMessage.Bottom + this.lblMessage.Margin.Bottom + this.progressBar1.Margin.Top);
      this.progressBar1.Width = this.ClientSize.Width - 8 - 8;
      this.ctlProgress.Location = new Point(8, this.progressBar1.Bottom + this.progressBar1.Margin.Bottom + this.ctlProgress.Margin.Top);
      this.ctlProgress.Size = new Size(this.ClientSize.Width - 8 - 8, this.ClientSize.Height - this.ctlProgress.Top - this.btnCopy.Height - 8 - 12);

      // Cancel may take up to half the inner width. Copy gets the space to the left of Cancel and
      // takes Cancel's height; Cancel sits at the bottom right and Copy at the bottom left.
      ControlLayoutHelpers.AutosizeSinglelineButton(this.btnCancel, (this.ClientSize.Width - 8 - 8)/2, 0, exactWidth:true);
      ControlLayoutHelpers.AutosizeSinglelineButton(this.btnCopy, (this.btnCancel.Left - 8 - this.btnCancel.Margin.Left - this.btnCopy.Margin.Right), 0, exactWidth:false);
      this.btnCopy.Height = this.btnCancel.Height;
      this.btnCancel.Location = new Point(this.ClientSize.Width - this.btnCancel.Width - 8, this.ClientSize.Height - this.btnCancel.Height - 8);
      this.btnCopy.Location = new Point(8, this.btnCancel.Top);
      base.OnLayout(levent);
    }

    protected override void OnShown(EventArgs e)
    {
      // The 500 ms delay lets the window appear and paint before StartProcessingOperation begins
      // its work.
      this.tmrStart.Interval = 500;
      this.tmrStart.Enabled = true;
      this.tmrStart.Start();

      base.OnShown(e);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      // Only a close by the user during an active run is intercepted, and not once a close is
      // already pending. On Yes, _forceClosing makes the stage continuation call Close when the
      // task ends. The close is refused while _inProgress is true, so after a No answer the run
      // simply carries on.
      if (e.CloseReason == CloseReason.UserClosing && (! this._forceClosing) && this._inProgress && this._cancellationTokenSource != null) {
        DialogResult answer = MessageBox.Show(
          Properties.Resources.ProgressDialogue_Prompt_CancelOperation,
          Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title,
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question);

        if ((answer == DialogResult.Yes) && this._inProgress) {
          this._forceClosing = true;
          this.HandleCancel();
          this._cancellationTokenSource.Cancel();
        }

        e.Cancel = this._inProgress;
      }
      base.OnFormClosing(e);
    }

    protected override void Dispose(bool disposing)
    {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Helper classes

    /// <summary>
    /// An immutable log entry; a null BackColor means the grid's own background is used.
    /// </summary>
    private class LoggedMessage
    {
      public LoggedMessage(string text, Color textColor, Color? backColor)
      {
        this.Text = text;
        this.TextColor = textColor;
        this.BackColor = backColor;
      }

      public string Text { get; private set; }
      public Color TextColor { get; private set; }
      public Color? BackColor { get; private set; }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Set when the user closes the window mid-run; a cancelled stage then closes the window
    /// itself.
    /// </summary>
    private bool _forceClosing;
    /// <summary>
    /// Set by any failure or cancellation while reading or parsing, and by either stage returning
    /// false; OnProcessingFinished then drops TermbaseProcessor.
    /// </summary>
    private bool _hadCriticalErrors;
    private bool _hadErrors;
    private bool _hadWarnings;
    private bool _isCancelled;
    private bool _inProgress;
    /// <summary>
    /// Holds the last stage reached, as a STEP_INDEX value; OnProcessingFinished uses it to tell an
    /// early stop from a full run.
    /// </summary>
    private int _stepIndex;
    private CancellationTokenSource _cancellationTokenSource;
    private MultiStepProgress _progressHandler;
    private bool _termParsingStarted;
    private MorpherUsernameSelector _morpherUserSelectionDialog;
    private TaskScheduler _uiTaskScheduler;
    private TaskScheduler _newThreadScheduler;

    private bool _isGridInitialized;

    private const int _progressInterval = 100;
    /// <summary>
    /// Tick stamps, masked to non-negative, of the last bar redraw and the last scroll; the
    /// interval constants are in milliseconds.
    /// </summary>
    private int _lastProgressUpdate;
    private const int _logWindowUpdateInterval = 100;
    private int _lastLogWindowUpdate;

    /// <summary>
    /// Stage numbers for _stepIndex, starting at 1 and separate from MultiStepProgress's zero-based
    /// step index.
    /// </summary>
    private const int STEP_INDEX_READTB = 1;
    private const int STEP_INDEX_PARSETERMS = 2;
    private const int STEP_INDEX_LOADSUGGESTIONS = 3;
    /// <summary>
    /// Percent shares of the bar for the first two steps, used both when the steps are added and in
    /// ProgressHandlerOnStepChanged.
    /// </summary>
    private const double STEP_READTB_SIZE = 10.0;
    private const double STEP_PARSETERMS_SIZE = 10.0;
    private const double STEP_LOADSUGGESTIONS_SIZE = 80.0;

    /// <summary>
    /// Marker value that the grid handlers compare each cell's AuxValue against.
    /// </summary>
    private object PopulatedCell = true;
    /// <summary>
    /// Null before the first run; StartProcessingOperation replaces it, and the grid's rows match
    /// it index for index.
    /// </summary>
    private List<LoggedMessage> _loggingQueue;

    #endregion

    #region UI Stuff

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TenTec.Windows.iGridLib.iGrid ctlProgress;
    private ProgressBar progressBar1;
    private Label lblMessage;
    private System.Windows.Forms.Button btnCancel;
    /// <summary>
    /// One-shot timer, armed in OnShown, that starts the run.
    /// </summary>
    private System.Windows.Forms.Timer tmrStart;

    /// <summary>
    /// Designer layout. The positions and sizes set here are replaced by OnLayout, and because
    /// Cancel is the form's CancelButton, pressing Escape goes to the Cancel button as well.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgressDialog));
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.lblMessage = new System.Windows.Forms.Label();
      this.btnCancel = new System.Windows.Forms.Button();
      this.tmrStart = new System.Windows.Forms.Timer(this.components);
      this.btnCopy = new System.Windows.Forms.Button();
      this.ctlProgress = new TenTec.Windows.iGridLib.iGrid();
      ((System.ComponentModel.ISupportInitialize)(this.ctlProgress)).BeginInit();
      this.SuspendLayout();
      // 
      // progressBar1
      // 
      this.progressBar1.Location = new System.Drawing.Point(12, 35);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(496, 22);
      this.progressBar1.TabIndex = 1;
      // 
      // lblMessage
      // 
      this.lblMessage.AutoSize = true;
      this.lblMessage.Location = new System.Drawing.Point(12, 10);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(337, 25);
      this.lblMessage.TabIndex = 0;
      this.lblMessage.Text = "Please wait: the operation is in progress...";
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(381, 311);
      this.btnCancel.MinimumSize = new System.Drawing.Size(120, 0);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(127, 37);
      this.btnCancel.TabIndex = 4;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
      // 
      // tmrStart
      // 
      this.tmrStart.Tick += new System.EventHandler(this.OnTimerTick);
      this.btnCopy.Location = new System.Drawing.Point(12, 311);
      this.btnCopy.Name = "btnCopy";
      this.btnCopy.Size = new System.Drawing.Size(145, 37);
      this.btnCopy.TabIndex = 3;
      this.btnCopy.Text = "Copy to clipboard";
      this.btnCopy.UseVisualStyleBackColor = true;
      this.btnCopy.Click += new System.EventHandler(this.OnCopyButtonClicked);
      // 
      // ctlProgress
      // 
      this.ctlProgress.DefaultAutoGroupRow.Height = 30;
      this.ctlProgress.DefaultRow.Height = 30;
      this.ctlProgress.DefaultRow.NormalCellHeight = 30;
      this.ctlProgress.Header.Height = 27;
      this.ctlProgress.Location = new System.Drawing.Point(12, 69);
      this.ctlProgress.Name = "ctlProgress";
      this.ctlProgress.Size = new System.Drawing.Size(496, 235);
      this.ctlProgress.TabIndex = 2;
      // 
      // FormProgressDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(520, 360);
      this.Controls.Add(this.ctlProgress);
      this.Controls.Add(this.btnCopy);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.progressBar1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimumSize = new System.Drawing.Size(300, 250);
      this.Name = "FormProgressDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Processing termbase";
      ((System.ComponentModel.ISupportInitialize)(this.ctlProgress)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.Button btnCopy;
    #endregion
  }
}
