/*
 * Event handlers of the main window for its project, edit, editor and help commands. A project's
 * termbase manager is set up by the wizard, loaded in the progress dialog and kept in
 * _termbaseManager, which most handlers check first. Edits from the bulk commands, the two term
 * editors and the suggestion viewers all go through UpdateTerm on the manager and then refresh the
 * term's grid row and the status bar. The termbase update runs its file work on a worker task
 * between BeginLongOperation and EndLongOperation. While _performingLongOperation is set, the
 * project and edit handlers do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Logging;
using JaldeNia.Morphology;
using JaldeNia.Version;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region Project commands

        private void OnNewProjectButtonClick(object sender, EventArgs e)
        {
            // The flag is set by BeginLongOperation and cleared by EndLongOperation, so a click
            // during a termbase write is ignored.
            if (_performingLongOperation)
            {
                return;
            }

            // Unsaved changes of the open project are confirmed before the wizard starts; the
            // project is closed only once a new one has been set up.
            if (_termbaseManager != null && !ConfirmDialogueClose())
            {
                return;
            }

            // A null result means the wizard was left without a new project; the open project then
            // stays as it is.
            TermbaseManagerBase termbaseManager = CreateTermbaseManagerFromWizard();
            if (termbaseManager == null)
            {
                return;
            }

            // The old project is closed only now, after the new manager exists, and OpenProject
            // then replaces _termbaseManager with the new one.
            if (_termbaseManager != null)
            {
                CloseCurrentProject();
            }

            OpenProject(termbaseManager);
        }

        /// <summary>
        /// Reads the termbase, parses its terms and loads their suggestions in the progress
        /// dialog, then shows the terms in the grid. After a critical error the dialog drops the
        /// manager and no project is opened.
        /// </summary>
        private void OpenProject(TermbaseManagerBase termbaseManager)
        {
            using (var progressDialog = new FormProgressDialog { TermbaseProcessor = termbaseManager })
            {
                progressDialog.ShowDialog(this);
                // The processor is read back from the dialog because the dialog sets it to null
                // after a critical error; the null check below then leaves _termbaseManager
                // unchanged.
                termbaseManager = progressDialog.TermbaseProcessor;
            }

            if (termbaseManager == null)
            {
                return;
            }

            _termbaseManager = termbaseManager;

            // Both editors take the CAT tool and matching-mode setting before FillGrid and
            // ShowGridAndPanels, so the first term shown is edited with the new project's
            // settings.
            this.singleWordTermEditor.CatTool = _termbaseManager.CatTool;
            this.singleWordTermEditor.UseBasicMatchingModes = _termbaseManager.UseBasicMatchingModes;
            this.multiWordTermEditor.CatTool = _termbaseManager.CatTool;
            this.multiWordTermEditor.UseBasicMatchingModes = _termbaseManager.UseBasicMatchingModes;

            FillGrid();
            ShowGridAndPanels();
            OnProjectOpened();
            UpdateCommandStates();
        }

        private void OnCloseProjectButtonClick(object sender, EventArgs e)
        {
            // With no project, or while a long operation runs, the command does nothing.
            if (_termbaseManager == null || _performingLongOperation)
            {
                return;
            }

            if (ConfirmDialogueClose())
            {
                CloseCurrentProject();
            }
        }

        private void OnExitButtonClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// True when the window or the project may close: nothing is running, and there are no
        /// unsaved changes or the user agrees to lose them.
        /// </summary>
        private bool ConfirmDialogueClose()
        {
            // Refusing here keeps the window and the manager in place until the worker task of a
            // termbase update has finished.
            if (_performingLongOperation)
            {
                return false;
            }

            // GetUpdateSettings gives the Update tick of each grid term, so only changed terms
            // that are also ticked count as unsaved; changed but unticked terms are lost without a
            // prompt.
            if (_termbaseManager == null || !_termbaseManager.HasUpdatedTerms(GetUpdateSettings()))
            {
                return true;
            }

            // The second button (No) is the default, so pressing Enter keeps the project open.
            return MessageBox.Show(this, Properties.Resources.StdDialog_Message_ConfirmCloseUnsavedChanges,
                Properties.Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        private void OnProjectDetailsButtonClick(object sender, EventArgs e)
        {
            // Details need an open project; the command is ignored otherwise.
            if (_termbaseManager == null)
            {
                return;
            }

            TermAppCatTool catTool = _termbaseManager.CatTool;
            var details = new StringBuilder();

            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_File, _termbaseManager.FilePath));
            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_CatTool,
                catTool == TermAppCatTool.MemoQ ? AppHelpers.MemoqTitle : AppHelpers.MemsourceTitle));
            // Each language code is turned into a localized name; the code itself is also passed
            // as the last argument.
            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_Languages,
                string.Join(", ", _termbaseManager.GetTermLanguages()
                    .Select(code => TermAppResourceHelpers.GetLocalizedLanguageName(code, _termbaseManager is MemoqExcelTermbaseManager, catTool, code)))));
            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_MatchingTypes,
                string.Join(", ", _termbaseManager.GetTermInitialMatchingModes()
                    .Select(mode => GetMatchingModeGridLabel(mode, catTool)))));
            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_TermCount, _termbaseManager.GetTermCount()));
            details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_UpdatedTermCount,
                _termbaseManager.CountUpdatedTerms(GetUpdateSettings())));
            // The Morpher user line is added only when the project has one.
            if (_termbaseManager.MorpherUser != null)
            {
                details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_MorpherUser, _termbaseManager.MorpherUser.Name));
            }

            // One block per language in the project's options: its name, then its engines and its
            // three switches, each block preceded by an empty line.
            if (_termbaseManager.SelectedLanguageOptions != null)
            {
                foreach (KeyValuePair<string, LanguageOptions> options in _termbaseManager.SelectedLanguageOptions)
                {
                    details.AppendLine();
                    details.AppendLine(TermAppResourceHelpers.GetLocalizedLanguageName(options.Key, true, catTool, options.Key));
                    details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_Engines,
                        LanguageOptions.MorphologyEngineToString(options.Value.MorphologyEngines, ", ", true)));
                    details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_AcronymMorphing,
                        AppHelpers.BoolToLocalizedString(options.Value.AcronymMorphing)));
                    details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_NoApplySuggestions,
                        AppHelpers.BoolToLocalizedString(options.Value.NoApplySuggestions)));
                    details.AppendLine(string.Format(Properties.Resources.MainWindow_Details_NoExactHunspell,
                        AppHelpers.BoolToLocalizedString(options.Value.NoExactHunspell)));
                }
            }

            using (var dialog = new ProjectDetailsDialog { Details = details.ToString() })
            {
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Writes the patterns of the terms whose Update box is ticked back to the termbase file,
        /// after a backup copy of it, and saves them to the pattern database if the user wants
        /// that. Closing the window is refused while the file is written.
        /// </summary>
        private async void OnUpdateTermbaseButtonClick(object sender, EventArgs e)
        {
            if (_termbaseManager == null || _performingLongOperation)
            {
                return;
            }

            // The Update ticks are read once here and the same dictionary is used for the count,
            // the write and nothing else, so later grid changes do not alter this update.
            Dictionary<int, bool> updateSettings = GetUpdateSettings();
            int count = _termbaseManager.CountUpdatedTerms(updateSettings);
            // With nothing ticked and changed there is nothing to write; the user is told so and
            // no backup is made.
            if (count == 0)
            {
                MessageBox.Show(this, Properties.Resources.MainWindow_Message_NoTermsToUpdate, Properties.Resources.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string filePath = _termbaseManager.FilePath;
            if (MessageBox.Show(this, string.Format(Properties.Resources.MainWindow_Prompt_UpdateTermbase, count, filePath),
                    Properties.Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The answer can be remembered under the general settings registry key, in which case
            // the dialog may return it without asking; only Yes turns pattern saving on.
            DialogResult savePatterns = DoNotAskMeAgainMessageBox.Show(
                Properties.Resources.MainWindow_Prompt_SavePatterns,
                Properties.Resources.MainWindow_Prompt_SavePatterns_Title,
                Properties.Resources.DoNotAskMeAgainDialog_CheckboxText,
                false,
                AppProperties.GeneralSettingsRegKeyPath,
                AppProperties.SaveMorphologyPatternsRegValueName);
            _termbaseManager.SavePatternsToDatabase = savePatterns == DialogResult.Yes;

            // The worker task uses local copies of the manager and path rather than the fields.
            TermbaseManagerBase termbaseManager = _termbaseManager;
            // Assigned inside the task and read after the await for the final message; it stays
            // empty when no backup is made.
            string backupPath = string.Empty;
            bool written = false;
            Exception error = null;

            BeginLongOperation(Properties.Resources.MainWindow_Message_UpdatingTermbase);
            // Set after BeginLongOperation and cleared in finally, so it is true only while the
            // worker task may be writing the file.
            _updatingTermbase = true;
            try
            {
                // The copy and the write run off the UI thread; the handler resumes on the UI
                // thread after the await.
                written = await Task.Run(() =>
                {
                    backupPath = AppHelpers.GetFileBackupPath(filePath);
                    // An empty backup path means no copy is made and the write goes ahead anyway.
                    if (!string.IsNullOrEmpty(backupPath))
                    {
                        // File.Copy without an overwrite flag throws if the backup file already
                        // exists; like any other exception it ends in the catch and the file is
                        // not written.
                        File.Copy(filePath, backupPath);
                    }

                    return termbaseManager.Write(filePath, updateSettings);
                });
            }
            catch (Exception ex)
            {
                error = ex;
                // The exception is logged in full; only its message is shown to the user below.
                LogWriter.Instance.WriteToLog("Termbase update failed: " + ex, LogLevel.Error);
            }
            finally
            {
                _updatingTermbase = false;
                // Runs on success and on failure, so the window is always unlocked before any
                // message box appears.
                EndLongOperation();
            }

            // Covers both a thrown exception and a Write that returned false; in the second case
            // error is null and the message gets an empty detail.
            if (!written)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.MainWindow_Message_TermbaseUpdateFailed,
                        error != null ? error.Message : string.Empty),
                    Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The file now holds the written patterns, so they become the existing ones.
            foreach (iGRow row in this.ctlGrid.Rows)
            {
                // Only rows that were changed and ticked were written, so only they take their new
                // pattern and mode as the old ones; after this they no longer count as updated.
                if (row.Type == iGRowType.Data && row.Cells[0].AuxValue is TermbaseManagerTermInfo info
                    && info.IsUpdated && IsRowUpdateSet(row))
                {
                    info.OldTerm = info.NewTerm;
                    info.OldMatchingMode = info.NewMatchingMode;
                    UpdateGridRow(row, info);
                }
            }

            UpdateStatusBar();
            // The selected term is shown again so its editor and viewers reflect the new old
            // pattern.
            ShowSelectedTerm();

            MessageBox.Show(this, string.Format(Properties.Resources.MainWindow_Message_TermbaseUpdated, count, backupPath),
                Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Locks the window while a long operation runs: the menus, toolbar, grid and editors are
        /// disabled (their states are kept), and a panel tells what is being done.
        /// </summary>
        private void BeginLongOperation(string text)
        {
            _performingLongOperation = true;
            // A new dictionary for each operation; EndLongOperation reads it and sets it to null.
            _controlEnabledStates = new Dictionary<string, bool>();

            foreach (Control control in new Control[] { this.menuStrip1, this.toolStrip1, this.pnlMainContainer })
            {
                // The state is saved before disabling, so a control that was already disabled
                // stays disabled afterwards.
                _controlEnabledStates[control.Name] = control.Enabled;
                control.Enabled = false;
            }

            this.lblPerformingOperation.Text = text;
            _showPerformingOperationPanel = true;
            // The panel is laid out again so the change to _showPerformingOperationPanel takes
            // effect at once.
            this.pnlMainContainer.Panel2.PerformLayout();
            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Unlocks the window after a long operation, giving the controls back their states.
        /// </summary>
        private void EndLongOperation()
        {
            foreach (Control control in new Control[] { this.menuStrip1, this.toolStrip1, this.pnlMainContainer })
            {
                bool enabled;
                // A control with no saved state keeps whatever state it has now.
                if (_controlEnabledStates != null && _controlEnabledStates.TryGetValue(control.Name, out enabled))
                {
                    control.Enabled = enabled;
                }
            }

            _controlEnabledStates = null;
            _showPerformingOperationPanel = false;
            _performingLongOperation = false;
            this.pnlMainContainer.Panel2.PerformLayout();
            this.Cursor = Cursors.Default;
            // Called after the flag is cleared, so the command states are worked out for a window
            // that is no longer busy.
            UpdateCommandStates();
        }

        #endregion

        #region Edit commands

        /// <summary>
        /// Gives the selected terms the pattern of the source the user chooses: a suggestion
        /// engine, or the initial termbase pattern. Terms without a suggestion from the chosen
        /// engine keep their pattern.
        /// </summary>
        private void OnApplyPatternButtonClick(object sender, EventArgs e)
        {
            if (_termbaseManager == null || _performingLongOperation)
            {
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = GetSelectedTerms();
            if (selectedTerms.Count == 0)
            {
                return;
            }

            // An engine is available when at least one selected term has its suggestion, and
            // incomplete when some but not all have one. For example, with 3 terms of which 2 have
            // an engine's suggestion, that engine is in both sets; with 3 of 3 it is only
            // available; with 0 of 3 it is in neither.
            MorphologyEngine available = MorphologyEngine.None;
            MorphologyEngine incomplete = MorphologyEngine.None;
            foreach (MorphologyEngine engine in new[] { MorphologyEngine.Database, MorphologyEngine.OpenAI, MorphologyEngine.Morpher, MorphologyEngine.Hunspell })
            {
                // For the database engine an exact suggestion counts, and a fuzzy one is used when
                // there is no exact one.
                int withSuggestion = selectedTerms.Count(t => GetEngineSuggestion(t.Item1, engine) != null);
                if (withSuggestion > 0)
                {
                    available |= engine;
                    if (withSuggestion < selectedTerms.Count)
                    {
                        incomplete |= engine;
                    }
                }
            }

            TermAppSuggestionSource source;
            using (var dialog = new ApplyMorphologyPattern
            {
                AvailableMorphologyEngines = available,
                IncompleteMorphologyEngines = incomplete
            })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                source = dialog.SelectedMorphologySource;
            }

            foreach (var selectedTerm in selectedTerms)
            {
                TermbaseManagerTermInfo info = selectedTerm.Item1;

                // None resets the term to the pattern and matching mode it had in the termbase.
                if (source == TermAppSuggestionSource.None)
                {
                    _termbaseManager.UpdateTerm(info.Id, info.OldTerm, info.OldMatchingMode);
                    info.NewTermSource = TermAppSuggestionSource.None;
                }
                else
                {
                    // The database source falls back to the fuzzy suggestion just as
                    // GetEngineSuggestion does, so the terms applied here match the counts shown
                    // in the dialog.
                    TermbaseManagerSuggestion suggestion = source == TermAppSuggestionSource.Database
                        ? info.GetSuggestion(TermAppSuggestionSource.Database) ?? info.GetSuggestion(TermAppSuggestionSource.DatabaseFuzzy)
                        : info.GetSuggestion(source);
                    if (suggestion == null)
                    {
                        // The term and its grid row are left unchanged.
                        continue;
                    }

                    _termbaseManager.UpdateTerm(info.Id, suggestion.Pattern, suggestion.MatchingMode);
                    info.NewTermSource = suggestion.Source;
                }

                UpdateGridRow(selectedTerm.Item2, info);
            }

            UpdateStatusBar();
            ShowSelectedTerm();
        }

        /// <summary>
        /// Maps an engine to the suggestion a term has from it, or null; any engine not listed here
        /// has no suggestion.
        /// </summary>
        private static TermbaseManagerSuggestion GetEngineSuggestion(TermbaseManagerTermInfo info, MorphologyEngine engine)
        {
            switch (engine)
            {
                case MorphologyEngine.Database:
                    return info.GetSuggestion(TermAppSuggestionSource.Database) ?? info.GetSuggestion(TermAppSuggestionSource.DatabaseFuzzy);
                case MorphologyEngine.OpenAI:
                    return info.GetSuggestion(TermAppSuggestionSource.OpenAI);
                case MorphologyEngine.Morpher:
                    return info.GetSuggestion(TermAppSuggestionSource.Morpher);
                case MorphologyEngine.Hunspell:
                    return info.GetSuggestion(TermAppSuggestionSource.Hunspell);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ticks or clears the Update box of the selected terms.
        /// </summary>
        private void OnChangeUpdateSettingButtonClick(object sender, EventArgs e)
        {
            if (_termbaseManager == null || _performingLongOperation)
            {
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = GetSelectedTerms();
            if (selectedTerms.Count == 0)
            {
                return;
            }

            bool updateTerms;
            using (var dialog = new ChangeUpdateSetting())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                updateTerms = dialog.UpdateTerms;
            }

            foreach (var selectedTerm in selectedTerms)
            {
                // Only the grid cell is changed; GetUpdateSettings reads these cells when counting
                // or writing.
                selectedTerm.Item2.Cells[ColIndexUpdate].Value = updateTerms;
                UpdateGridRow(selectedTerm.Item2, selectedTerm.Item1);
            }

            UpdateStatusBar();
        }

        private void OnPreferencesButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new SettingsDialogue())
            {
                dialog.ShowDialog(this);
            }
        }

        #endregion

        #region Editors and viewers

        private void SingleWordTermEditorOnChanged(object sender, EventArgs e)
        {
            // Both editors report the term and mode they now show to the same handler.
            OnEditorChanged(this.singleWordTermEditor.GetTerm(), this.singleWordTermEditor.GetMatchingMode());
        }

        private void MultiWordTermEditorOnChanged(object sender, EventArgs e)
        {
            OnEditorChanged(this.multiWordTermEditor.GetTerm(), this.multiWordTermEditor.GetMatchingMode());
        }

        /// <summary>
        /// Takes the pattern the user edited into the selected term. A pattern edited from the
        /// termbase pattern gets the source TermEditor; one edited from a suggestion keeps the
        /// suggestion's source and shows as modified.
        /// </summary>
        private void OnEditorChanged(TermText term, FlatTbMatchingMode matchingMode)
        {
            // While _ignoreEditorChangedEvent is set the change events are dropped, and a null
            // term is never taken into the project.
            if (_ignoreEditorChangedEvent || _termbaseManager == null || term == null)
            {
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = GetSelectedTerms();
            // Editor changes apply only when exactly one term is selected.
            if (selectedTerms.Count != 1)
            {
                return;
            }

            TermbaseManagerTermInfo info = selectedTerms[0].Item1;
            // When the editor reports the pattern and mode the term already has, nothing is
            // updated, so the source and the grid row stay as they are.
            if (info.NewTerm != null && term.Text == info.NewTerm.Text && matchingMode == info.NewMatchingMode)
            {
                return;
            }

            _termbaseManager.UpdateTerm(info.Id, term, matchingMode);
            // A term that already has a source keeps it; only an unchanged term gets TermEditor.
            if (info.NewTermSource == TermAppSuggestionSource.None)
            {
                info.NewTermSource = TermAppSuggestionSource.TermEditor;
            }

            UpdateGridRow(selectedTerms[0].Item2, info);
            UpdateStatusBar();
            // Only the source tip of the editor title is refreshed; the editor itself is not
            // reloaded with ShowSelectedTerm.
            this.lblEditorTitlePatternSource.Text = GetDesiredTermPatternSourceTip(GetDesiredTermPatternSourceIconIndex(info));
        }

        /// <summary>
        /// Gives the selected term the pattern shown in a viewer, with the viewer's source.
        /// </summary>
        private void SuggestionViewerOnApplyButtonClicked(object sender, EventArgs e)
        {
            // Any sender that is not a suggestion viewer is ignored.
            var viewer = sender as MorphologyPatternSuggestion;
            if (viewer == null || _termbaseManager == null || viewer.GetTerm() == null)
            {
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = GetSelectedTerms();
            if (selectedTerms.Count != 1)
            {
                return;
            }

            TermbaseManagerTermInfo info = selectedTerms[0].Item1;
            _termbaseManager.UpdateTerm(info.Id, viewer.GetTerm(), viewer.GetMatchingMode());
            // The viewer's Tag holds its source; any other Tag gives the source None.
            info.NewTermSource = viewer.Tag is TermAppSuggestionSource source ? source : TermAppSuggestionSource.None;

            UpdateGridRow(selectedTerms[0].Item2, info);
            UpdateStatusBar();
            ShowSelectedTerm();
        }

        #endregion

        #region Help commands

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            AppHelpers.OpenProductDocumentation();
        }

        private void OnOpenWebsiteButtonClick(object sender, EventArgs e)
        {
            AppHelpers.OpenProductWebsite();
        }

        private void OnRegisterButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new RegistrationDialog())
            {
                dialog.ShowDialog(this);
                if (dialog.Status == RegistrationDialogStatus.RegistrationSuccessful)
                {
                    SetUserRegisteredStatus(true);
                }
            }
        }

        private void OnDeactivateLicenseButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new DeactivationDialog())
            {
                dialog.ShowDialog(this);
                if (dialog.Status == DeactivationDialogStatus.DeactivationSuccessful)
                {
                    SetUserRegisteredStatus(false);
                }
            }
        }

        private void OnTroubleMenuClick(object sender, EventArgs e)
        {
            using (var dialog = new TroubleshooterDialog())
            {
                // The troubleshooter opens in deactivation mode when the license is activated,
                // otherwise in activation mode.
                dialog.Mode = LicenseValidator.Instance.IsLicenseActivated
                    ? TroubleshooterLicActivatorMode.LicenseDeactivation
                    : TroubleshooterLicActivatorMode.LicenseActivation;
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Asks the update server for the latest version and shows the answer, also when there is
        /// nothing new.
        /// </summary>
        private void OnCheckUpdatesButtonClick(object sender, EventArgs e)
        {
            VersionCheckResult result;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The check runs on the UI thread with the wait cursor, so the window does not
                // respond until it returns.
                result = LatestUpdatesNotifier.GetLatestVersionAndUpdates();
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog("Update check failed: " + ex, LogLevel.Error);
                MessageBox.Show(this, string.Format(Properties.Resources.MainWindow_Message_UpdateCheckFailed, ex.Message),
                    Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                // Runs on success and after the failure message, so the cursor is always restored.
                this.Cursor = Cursors.Default;
            }

            // The second argument is false, and the dialog is shown for every result, including
            // when there is no newer version.
            LatestUpdatesNotifier.ShowDialog(result, false);
        }

        private void OnAboutButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new AboutDialog())
            {
                dialog.ShowDialog(this);
                // Status Activated or Deactivated changes the registered state; any other status
                // leaves it as it is.
                if (dialog.Status == AboutDialogStatus.Activated)
                {
                    SetUserRegisteredStatus(true);
                }
                else if (dialog.Status == AboutDialogStatus.Deactivated)
                {
                    SetUserRegisteredStatus(false);
                }
            }
        }

        #endregion
    }
}
