/*
 * Part of the main window that sets its texts, turns commands on and off, and lays out the
 * right-hand panel with the term editors and the suggestion viewers. ShowSelectedTerm fills one
 * editor and the viewers from the selected term, records what to show in _editorPanelInfo and
 * _showSelectTermPanel, and then triggers layout; OnPanel2Layout and OnEditorsPanelLayout decide
 * visibility and positions from those flags. InitializeViewersAndEditors creates _editorPanelInfo,
 * which the other methods use without a null check, so it has to run first. The six viewers are
 * matched to titles, sources and layout flags by position in parallel arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.Morphology;
using JaldeNia.UI;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region User interface

        /// <summary>
        /// Sets the texts of the window, its menus, toolbar, editors and viewers.
        /// </summary>
        private void LocalizeUi()
        {
            this.Text = Properties.Resources.AppTitle;

            this.menuFile.Text = Properties.Resources.MainWindow_Menu_File;
            this.menuProjectNew.Text = Properties.Resources.MainWindow_Menu_NewProject;
            this.menuProjectClose.Text = Properties.Resources.MainWindow_Menu_CloseProject;
            this.menuProjectDetails.Text = Properties.Resources.MainWindow_Menu_ProjectDetails;
            this.menuProjectUpdateTermbase.Text = Properties.Resources.MainWindow_Menu_UpdateTermbase;
            this.menuProjectExit.Text = Properties.Resources.MainWindow_Menu_Exit;
            this.menuEdit.Text = Properties.Resources.MainWindow_Menu_Edit;
            this.menuEditApplyPatterns.Text = Properties.Resources.MainWindow_Menu_ApplyPatterns;
            this.menuEditDoNotUpdate.Text = Properties.Resources.MainWindow_Menu_ChangeUpdateSetting;
            this.menuEditPreferences.Text = Properties.Resources.MainWindow_Menu_Preferences;
            this.menuHelp.Text = Properties.Resources.MainWindow_Menu_Help;
            this.menuHelpWebsite.Text = Properties.Resources.MainWindow_Menu_Website;
            this.menuHelpOnlineDocs.Text = Properties.Resources.MainWindow_Menu_Documentation;
            this.menuHelpRegister.Text = Properties.Resources.MainWindow_Menu_Register;
            this.menuHelpDeactivate.Text = Properties.Resources.MainWindow_Menu_DeactivateLicense;
            this.menuHelpTroubleshoot.Text = Properties.Resources.MainWindow_Menu_Troubleshoot;
            this.menuHelpCheckUpdates.Text = Properties.Resources.MainWindow_Menu_CheckUpdates;
            this.menuHelpAbout.Text = Properties.Resources.MainWindow_Menu_About;
            this.menuContextApplyPatterns.Text = Properties.Resources.MainWindow_Menu_ApplyPatterns;
            this.menuContextDoNotUpdate.Text = Properties.Resources.MainWindow_Menu_ChangeUpdateSetting;

            this.toolStripButtonNew.Text = Properties.Resources.MainWindow_Toolbar_NewProject;
            this.toolStripButtonUpdateTermbase.Text = Properties.Resources.MainWindow_Toolbar_UpdateTermbase;
            this.toolStripButtonUpdateTermbase.ToolTipText = Properties.Resources.MainWindow_Toolbar_UpdateTermbase_Tip;
            this.toolStripButtonApply.Text = Properties.Resources.MainWindow_Toolbar_ApplyPattern;
            this.toolStripButtonApply.ToolTipText = Properties.Resources.MainWindow_Toolbar_ApplyPattern_Tip;
            this.toolStripButtonConfig.Text = Properties.Resources.MainWindow_Toolbar_Preferences;
            this.toolStripButtonConfig.ToolTipText = Properties.Resources.MainWindow_Toolbar_Preferences_Tip;
            this.toolStripButtonHelp.Text = Properties.Resources.MainWindow_Toolbar_Help;
            this.toolStripButtonHelp.ToolTipText = Properties.Resources.MainWindow_Toolbar_Help_Tip;

            this.lblSelectRow.Text = Properties.Resources.MainWindow_Message_SelectTerm;
            // Starts empty; the operation panel shows only while _showPerformingOperationPanel is
            // set.
            this.lblPerformingOperation.Text = string.Empty;
            this.lblEditorTitle.Text = Properties.Resources.MainWindow_Title_Editor;
            this.lblEditorTitlePattern.Text = Properties.Resources.MainWindow_Label_Pattern;
            // Filled for each term by ShowSelectedTerm with the tip for the pattern's source.
            this.lblEditorTitlePatternSource.Text = string.Empty;
            this.lblDatabaseSuggestionTitle.Text = Properties.Resources.MainWindow_Title_DatabaseSuggestion;
            this.lblOpenAiSuggestionTitle.Text = Properties.Resources.MainWindow_Title_OpenAiSuggestion;
            this.lblMorpherSuggestionTitle.Text = Properties.Resources.MainWindow_Title_MorpherSuggestion;
            this.lblHunspellSuggestionTitle.Text = Properties.Resources.MainWindow_Title_HunspellSuggestion;
            this.lblAcronymSuggestionTitle.Text = Properties.Resources.MainWindow_Title_AcronymSuggestion;
            this.lblTermbasePatternTitle.Text = Properties.Resources.MainWindow_Title_TermbasePattern;

            // All six viewers share one Apply button text and tooltip.
            foreach (MorphologyPatternSuggestion viewer in GetSuggestionViewers())
            {
                viewer.LocalizableStrings.ApplyButtonText = Properties.Resources.MainWindow_Button_ApplySuggestion;
                viewer.LocalizableStrings.ApplyButtonTooltip = Properties.Resources.MainWindow_Button_ApplySuggestion_Tip;
            }

            // Both editors get the same tips and list labels, and UpdateListLabels runs on each
            // only after its last label is set.
            var singleStrings = this.singleWordTermEditor.LocalizableStrings;
            singleStrings.ExpandVariablePartButtonTip = Properties.Resources.MainWindow_Editor_ExpandTip;
            singleStrings.ShrinkVariablePartButtonTip = Properties.Resources.MainWindow_Editor_ShrinkTip;
            singleStrings.MemoqHalfPrefixListLabel = Properties.Resources.PatternMatchingMode_Memoq_HalfPrefix;
            singleStrings.MemoqCustomListLabel = Properties.Resources.PatternMatchingMode_Memoq_Custom;
            singleStrings.MemoqExactListLabel = Properties.Resources.PatternMatchingMode_Memoq_Exact;
            singleStrings.MemoqFuzzyListLabel = Properties.Resources.PatternMatchingMode_Memoq_Fuzzy;
            singleStrings.MemsourceHalfPrefixListLabel = Properties.Resources.PatternMatchingMode_Memsource_HalfPrefix;
            singleStrings.MemsourceCustomListLabel = Properties.Resources.PatternMatchingMode_Memsource_Custom;
            singleStrings.MemsourceExactListLabel = Properties.Resources.PatternMatchingMode_Memsource_Exact;
            singleStrings.UpdateListLabels();

            var multiStrings = this.multiWordTermEditor.LocalizableStrings;
            multiStrings.ExpandVariablePartButtonTip = Properties.Resources.MainWindow_Editor_ExpandTip;
            multiStrings.ShrinkVariablePartButtonTip = Properties.Resources.MainWindow_Editor_ShrinkTip;
            multiStrings.MemoqHalfPrefixListLabel = Properties.Resources.PatternMatchingMode_Memoq_HalfPrefix;
            multiStrings.MemoqCustomListLabel = Properties.Resources.PatternMatchingMode_Memoq_Custom;
            multiStrings.MemoqExactListLabel = Properties.Resources.PatternMatchingMode_Memoq_Exact;
            multiStrings.MemoqFuzzyListLabel = Properties.Resources.PatternMatchingMode_Memoq_Fuzzy;
            multiStrings.MemsourceHalfPrefixListLabel = Properties.Resources.PatternMatchingMode_Memsource_HalfPrefix;
            multiStrings.MemsourceCustomListLabel = Properties.Resources.PatternMatchingMode_Memsource_Custom;
            multiStrings.MemsourceExactListLabel = Properties.Resources.PatternMatchingMode_Memsource_Exact;
            multiStrings.UpdateListLabels();
        }

        /// <summary>
        /// Hides the grid, the editors and the operation panels while no project is open.
        /// </summary>
        private void HideGridAndPanels()
        {
            // Clearing the flags as well as hiding the panels keeps a later layout pass from
            // bringing back the editors, the select-term request or the operation panel while no
            // project is open.
            _editorPanelInfo.Show = false;
            _showSelectTermPanel = false;
            _showPerformingOperationPanel = false;
            this.pnlMainContainer.Visible = false;
            this.pnlPerformingOperation.Visible = false;
        }

        /// <summary>
        /// Shows the grid, with the request to select a term in place of the editors, and gives
        /// the splitter the share of the window width it had when the window was last closed.
        /// </summary>
        private void ShowGridAndPanels()
        {
            _editorPanelInfo.Show = false;
            _showSelectTermPanel = true;
            this.pnlMainContainer.Visible = true;

            // Without saved splitter information the current split is kept.
            if (!_splitterDistanceRestoreInfo.IsEmpty)
            {
                // The saved distance is asked for with the window's width but checked against the
                // container's width and the panels' minimum sizes: with a 1000-pixel container and
                // minimum sizes of 25, only distances from 25 to 975 are applied, and any other
                // value leaves the split as it is.
                int distance = _splitterDistanceRestoreInfo.GetSplitterDistanceToRestore(this.Width);
                if (distance >= this.pnlMainContainer.Panel1MinSize
                    && distance <= this.pnlMainContainer.Width - this.pnlMainContainer.Panel2MinSize)
                {
                    this.pnlMainContainer.SplitterDistance = distance;
                }
            }

            // Triggers OnPanel2Layout, which shows the select-term request because the editor flag
            // is off and _showSelectTermPanel is on.
            this.pnlMainContainer.Panel2.PerformLayout();
        }

        /// <summary>
        /// Until a project is open and the licence state is known, the project and licence
        /// commands are off.
        /// </summary>
        private void InitialDisableToolbarMenus()
        {
            // OnProjectClosed handles the project commands; the licence items then stay off, with
            // Deactivate hidden, until SetUserRegisteredStatus turns one of them on.
            this.OnProjectClosed();
            this.menuHelpRegister.Enabled = false;
            this.menuHelpDeactivate.Enabled = false;
            this.menuHelpDeactivate.Visible = false;
        }

        /// <summary>
        /// Offers Register to an unregistered user and Deactivate license to a registered one.
        /// </summary>
        private void SetUserRegisteredStatus(bool registered)
        {
            // After this call exactly one of the two items is visible and enabled.
            this.menuHelpRegister.Visible = !registered;
            this.menuHelpRegister.Enabled = !registered;
            this.menuHelpDeactivate.Visible = registered;
            this.menuHelpDeactivate.Enabled = registered;
        }

        /// <summary>
        /// The commands that work on the project or on the selected terms are on only when they
        /// have something to work on.
        /// </summary>
        private void UpdateCommandStates()
        {
            // While a long operation runs every command here is off, even with a project open.
            bool projectOpen = _termbaseManager != null && !_performingLongOperation;
            // HasSelectedTerms is asked only when a project is open.
            bool hasSelection = projectOpen && HasSelectedTerms();

            this.menuProjectUpdateTermbase.Enabled = projectOpen;
            this.toolStripButtonUpdateTermbase.Enabled = projectOpen;
            this.toolStripButtonApply.Enabled = hasSelection;
            this.menuEditApplyPatterns.Enabled = hasSelection;
            this.menuContextApplyPatterns.Enabled = hasSelection;
            this.menuEditDoNotUpdate.Enabled = hasSelection;
            this.menuContextDoNotUpdate.Enabled = hasSelection;
        }

        #endregion

        #region Editors and viewers

        /// <summary>
        /// The suggestion viewers in the order they are shown, each tied to one pattern source.
        /// </summary>
        private MorphologyPatternSuggestion[] GetSuggestionViewers()
        {
            // The order must match GetSuggestionViewerTitles, the Tag assignments in
            // InitializeViewersAndEditors and the shown flags in OnEditorsPanelLayout, which all
            // pair entries by index.
            return new[]
            {
                this.suggestionViewer1, this.suggestionViewer2, this.suggestionViewer3,
                this.suggestionViewer4, this.suggestionViewer5, this.suggestionViewer6
            };
        }

        /// <summary>
        /// The title label of each suggestion viewer.
        /// </summary>
        private (ImageLabel Title, MorphologyPatternSuggestion Viewer)[] GetSuggestionViewerTitles()
        {
            // Builds a new array on each call; index i names the same viewer as in
            // GetSuggestionViewers.
            return new (ImageLabel, MorphologyPatternSuggestion)[]
            {
                (this.lblDatabaseSuggestionTitle, this.suggestionViewer1),
                (this.lblOpenAiSuggestionTitle, this.suggestionViewer2),
                (this.lblMorpherSuggestionTitle, this.suggestionViewer3),
                (this.lblHunspellSuggestionTitle, this.suggestionViewer4),
                (this.lblAcronymSuggestionTitle, this.suggestionViewer5),
                (this.lblTermbasePatternTitle, this.suggestionViewer6)
            };
        }

        /// <summary>
        /// Gives the editors and viewers the window's tooltip, the title labels their source
        /// icons, and ties each viewer to its source (kept in its Tag). All start hidden.
        /// </summary>
        private void InitializeViewersAndEditors()
        {
            this.singleWordTermEditor.ToolTip = this.toolTip1;
            this.multiWordTermEditor.ToolTip = this.toolTip1;

            foreach (MorphologyPatternSuggestion viewer in GetSuggestionViewers())
            {
                viewer.ToolTip = this.toolTip1;
                viewer.Visible = false;
            }

            // These Tags are starting values: ShowSuggestion overwrites a viewer's Tag with the
            // source of the suggestion it shows, so the first viewer can end up holding
            // DatabaseFuzzy.
            this.suggestionViewer1.Tag = TermAppSuggestionSource.Database;
            this.suggestionViewer2.Tag = TermAppSuggestionSource.OpenAI;
            this.suggestionViewer3.Tag = TermAppSuggestionSource.Morpher;
            this.suggestionViewer4.Tag = TermAppSuggestionSource.Hunspell;
            this.suggestionViewer5.Tag = TermAppSuggestionSource.Acronym;
            // The termbase pattern viewer has no suggestion source.
            this.suggestionViewer6.Tag = TermAppSuggestionSource.None;

            this.lblDatabaseSuggestionTitle.Image = this.imgListSmallIcons.Images["saved"];
            this.lblOpenAiSuggestionTitle.Image = this.imgListSmallIcons.Images["ai"];
            this.lblMorpherSuggestionTitle.Image = this.imgListSmallIcons.Images["morpher"];
            this.lblHunspellSuggestionTitle.Image = this.imgListSmallIcons.Images["hunspell"];
            this.lblAcronymSuggestionTitle.Image = this.imgListSmallIcons.Images["acronym"];
            this.lblTermbasePatternTitle.Image = this.imgListSmallIcons.Images["tb"];
            foreach (var pair in GetSuggestionViewerTitles())
            {
                // Title labels take the editor title's padding so their text lines up with it.
                pair.Title.Padding = this.lblEditorTitle.Padding;
                pair.Title.Visible = false;
            }

            this.singleWordTermEditor.Visible = false;
            this.multiWordTermEditor.Visible = false;

            // Replaced on each call, so any flags set before are lost; the show and hide methods,
            // ShowSelectedTerm and both layout handlers all read this object.
            _editorPanelInfo = new EditorPanelInfo();
        }

        /// <summary>
        /// Shows the selected term in the single-word editor (one editable word component) or
        /// the multi-word editor, with the termbase pattern and the suggestions of each source
        /// in the viewers. With no term or several terms selected, asks for a single term.
        /// </summary>
        private void ShowSelectedTerm()
        {
            // With no project open there is nothing to show, and the panel is left as it is.
            if (_termbaseManager == null)
            {
                return;
            }

            List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms = GetSelectedTerms();
            // Zero or several selected rows hide the editors; three rows bring up the
            // multiple-selection message, none brings up the request to select a term.
            if (selectedTerms.Count != 1)
            {
                _editorPanelInfo.Show = false;
                _showSelectTermPanel = true;
                this.lblSelectRow.Text = selectedTerms.Count > 1
                    ? Properties.Resources.MainWindow_Message_MultipleTermsSelected
                    : Properties.Resources.MainWindow_Message_SelectTerm;
                // Lays out Panel2 again so the request replaces the editors at once.
                this.pnlMainContainer.Panel2.PerformLayout();
                return;
            }

            TermbaseManagerTermInfo info = selectedTerms[0].Item1;
            TermAppCatTool catTool = _termbaseManager.CatTool;

            // Set only while the editors and viewers are being filled, so changes made by SetTerm
            // can be told apart from user edits; the finally block clears it even if a call
            // throws.
            _ignoreEditorChangedEvent = true;
            try
            {
                // Only a term with exactly one editable word goes to the single-word editor; a
                // term with two editable words, or with none, goes to the multi-word editor.
                _editorPanelInfo.ShowMultiWordEditor = info.NewTerm.GetEditableWordCount() != 1;
                TermTextMorphologyInfo morphologyInfo = info.GetActiveSuggestionMorphologyInfo();
                if (_editorPanelInfo.ShowMultiWordEditor)
                {
                    this.multiWordTermEditor.SetTerm(info.NewTerm, info.NewMatchingMode, morphologyInfo);
                }
                else
                {
                    this.singleWordTermEditor.SetTerm(info.NewTerm, info.NewMatchingMode, morphologyInfo);
                }

                // The source icon index worked out for the term is turned into its tip text.
                this.lblEditorTitlePatternSource.Text = GetDesiredTermPatternSourceTip(GetDesiredTermPatternSourceIconIndex(info));

                // An exact database suggestion wins; the fuzzy one is used only when there is no
                // exact one.
                TermbaseManagerSuggestion database = info.GetSuggestion(TermAppSuggestionSource.Database)
                    ?? info.GetSuggestion(TermAppSuggestionSource.DatabaseFuzzy);
                // Each flag is true only when the source gave a suggestion; a viewer with none
                // keeps its old content but is hidden by OnEditorsPanelLayout.
                _editorPanelInfo.ShowDatabaseSuggestion = ShowSuggestion(this.suggestionViewer1, database);
                _editorPanelInfo.ShowAiSuggestion = ShowSuggestion(this.suggestionViewer2, info.GetSuggestion(TermAppSuggestionSource.OpenAI));
                _editorPanelInfo.ShowMorpherSuggestion = ShowSuggestion(this.suggestionViewer3, info.GetSuggestion(TermAppSuggestionSource.Morpher));
                _editorPanelInfo.ShowHunspellSuggestion = ShowSuggestion(this.suggestionViewer4, info.GetSuggestion(TermAppSuggestionSource.Hunspell));
                _editorPanelInfo.ShowAcronymSuggestion = ShowSuggestion(this.suggestionViewer5, info.GetSuggestion(TermAppSuggestionSource.Acronym));
                // The fuzzy icon appears only when the fuzzy fallback above was used.
                this.lblDatabaseSuggestionTitle.Image = this.imgListSmallIcons.Images[
                    database != null && database.Source == TermAppSuggestionSource.DatabaseFuzzy ? "saved-fuzzy" : "saved"];

                // The termbase pattern is always shown.
                this.suggestionViewer6.SetTerm(info.OldTerm, info.OldMatchingMode, catTool, null);
            }
            finally
            {
                _ignoreEditorChangedEvent = false;
            }

            // Panel2's layout then shows pnlEditors, and the editors panel's own layout stacks its
            // controls from the flags set above.
            _editorPanelInfo.Show = true;
            _showSelectTermPanel = false;
            this.pnlMainContainer.Panel2.PerformLayout();
            this.pnlEditors.PerformLayout();
        }

        /// <summary>
        /// Returns whether the viewer should be shown; on null it returns false and leaves the
        /// viewer and its Tag untouched.
        /// </summary>
        private bool ShowSuggestion(MorphologyPatternSuggestion viewer, TermbaseManagerSuggestion suggestion)
        {
            if (suggestion == null)
            {
                return false;
            }

            viewer.Tag = suggestion.Source;
            viewer.SetTerm(suggestion.Pattern, suggestion.MatchingMode, _termbaseManager.CatTool, suggestion.MorphologyInfo);
            return true;
        }

        /// <summary>
        /// Shows either the editors or the request to select a term in the right-hand panel, and
        /// centres the operation panel over the window while a long operation runs.
        /// </summary>
        private void OnPanel2Layout(object sender, LayoutEventArgs e)
        {
            SplitterPanel panel = this.pnlMainContainer.Panel2;

            this.pnlEditors.Visible = _editorPanelInfo.Show;
            // The editors and the select-term request never show together; the request shows only
            // when the editors are hidden and its flag is on.
            this.pnlSelectRow.Visible = !_editorPanelInfo.Show && _showSelectTermPanel;

            if (this.pnlSelectRow.Visible)
            {
                // The request box is at most 400 pixels wide, 20 less than the panel, never
                // negative, and centred: a 300-pixel panel gives width 280 at left 10, a
                // 1000-pixel panel gives width 400 at left 300.
                int width = System.Math.Max(0, System.Math.Min(panel.ClientSize.Width - 20, 400));
                // The height is three label lines, and at least 60 pixels.
                int height = System.Math.Max(this.lblSelectRow.PreferredHeight * 3, 60);
                this.pnlSelectRow.SetBounds((panel.ClientSize.Width - width) / 2, (panel.ClientSize.Height - height) / 2, width, height);
                this.lblSelectRow.SetBounds(0, 0, this.pnlSelectRow.ClientSize.Width, this.pnlSelectRow.ClientSize.Height);
            }

            this.pnlPerformingOperation.Visible = _showPerformingOperationPanel;
            if (_showPerformingOperationPanel)
            {
                // The operation panel is centred over the whole window's client area rather than
                // Panel2, with 40 pixels of slack: a 1200-pixel client area gives width 400 at
                // left 400.
                int width = System.Math.Max(0, System.Math.Min(this.ClientSize.Width - 40, 400));
                int height = System.Math.Max(this.lblPerformingOperation.PreferredHeight * 3, 60);
                this.pnlPerformingOperation.SetBounds((this.ClientSize.Width - width) / 2, (this.ClientSize.Height - height) / 2, width, height);
                this.lblPerformingOperation.SetBounds(0, 0, this.pnlPerformingOperation.ClientSize.Width, this.pnlPerformingOperation.ClientSize.Height);
                // Brought to the front so it sits above the grid and the editors.
                this.pnlPerformingOperation.BringToFront();
            }
        }

        /// <summary>
        /// Stacks the editor title, the pattern source, the editor and the shown viewers with their
        /// titles at the width of the editors panel.
        /// </summary>
        private void OnEditorsPanelLayout(object sender, LayoutEventArgs e)
        {
            // Nothing is placed while the editors panel is hidden.
            if (!_editorPanelInfo.Show)
            {
                return;
            }

            const int Margin = 5;
            const int Gap = 6;

            // AutoScrollPosition is zero or negative once scrolled, so adding it moves every
            // control up or left by the scrolled amount and keeps positions relative to the
            // scrolled content.
            int left = Margin + this.pnlEditors.AutoScrollPosition.X;
            int top = Margin + this.pnlEditors.AutoScrollPosition.Y;
            // The width never drops below the multi-word editor's minimum: with a 300-pixel client
            // area and a 400-pixel minimum, everything is laid out 400 pixels wide, wider than the
            // panel.
            int width = System.Math.Max(this.pnlEditors.ClientSize.Width - 2 * Margin, this.multiWordTermEditor.MinimumSize.Width);

            this.lblEditorTitle.SetBounds(left, top, width, this.lblEditorTitle.PreferredHeight);
            top = this.lblEditorTitle.Bottom + Gap;

            this.lblEditorTitlePattern.Location = new Point(left, top);
            int sourceLeft = this.lblEditorTitlePattern.Right + Gap;
            // The source label takes the rest of the row to the right of the pattern label,
            // floored at zero when the row is full.
            this.lblEditorTitlePatternSource.SetBounds(sourceLeft, top,
                System.Math.Max(0, left + width - sourceLeft), this.lblEditorTitlePattern.Height);
            top = this.lblEditorTitlePattern.Bottom + Gap;

            Control editor = _editorPanelInfo.ShowMultiWordEditor ? (Control)this.multiWordTermEditor : this.singleWordTermEditor;
            Control otherEditor = _editorPanelInfo.ShowMultiWordEditor ? (Control)this.singleWordTermEditor : this.multiWordTermEditor;
            // Hiding the other editor here means a switch between single-word and multi-word terms
            // never leaves both visible.
            otherEditor.Visible = false;
            editor.Visible = true;
            // Only the width changes; the editor keeps its own height.
            editor.SetBounds(left, top, width, editor.Height);
            // A double gap separates the editor from the viewers.
            top = editor.Bottom + Gap * 2;

            // Entries line up by index with GetSuggestionViewerTitles; the last is always true
            // because the termbase pattern is always shown.
            bool[] shown =
            {
                _editorPanelInfo.ShowDatabaseSuggestion, _editorPanelInfo.ShowAiSuggestion,
                _editorPanelInfo.ShowMorpherSuggestion, _editorPanelInfo.ShowHunspellSuggestion,
                _editorPanelInfo.ShowAcronymSuggestion, true
            };

            var pairs = GetSuggestionViewerTitles();
            for (int i = 0; i < pairs.Length; i++)
            {
                // Hidden pairs take no space, so the shown viewers close up under each other.
                pairs[i].Title.Visible = shown[i];
                pairs[i].Viewer.Visible = shown[i];
                if (!shown[i])
                {
                    continue;
                }

                pairs[i].Title.SetBounds(left, top, width, pairs[i].Title.PreferredHeight);
                // Each title sits 2 pixels above its viewer, which keeps its own height.
                top = pairs[i].Title.Bottom + 2;
                pairs[i].Viewer.SetBounds(left, top, width, pairs[i].Viewer.Height);
                top = pairs[i].Viewer.Bottom + Gap;
            }
        }

        #endregion
    }
}
