using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TenTec.Windows.iGridLib;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.MemoQ;
using JaldeNia.CAT.Memsource;
using JaldeNia.Languages;
using JaldeNia.Morphology;
using JaldeNia.UI;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region Grid

        /// <summary>
        /// Creates the grid columns in the order of the ColIndex* constants, the cell styles of
        /// the data and grouping rows, and hooks the grid events.
        /// </summary>
        private void InitializeGrid(iGrid grid)
        {
            grid.BeginUpdate();
            try
            {
                grid.RowMode = true;
                grid.RowHeader.Visible = false;
                grid.SelectionMode = iGSelectionMode.MultiExtended;
                grid.ProcessTab = false;
                grid.ImageList = this.imgListSmallIcons;

                _defaultCellStyle.TextAlign = iGContentAlignment.MiddleLeft;
                _defaultCellStyle.ReadOnly = iGBool.True;
                _defaultCellStyle.TextFormatFlags = iGStringFormatFlags.NoPrefix | iGStringFormatFlags.NoWrap;

                // The pattern columns show the term text; the font is the grid's.
                this.iGrid1RowTextColCellStyle.TextAlign = iGContentAlignment.MiddleLeft;
                this.iGrid1RowTextColCellStyle.ReadOnly = iGBool.True;
                this.iGrid1RowTextColCellStyle.TextFormatFlags = iGStringFormatFlags.NoPrefix | iGStringFormatFlags.NoWrap;

                var changedCellStyle = _defaultCellStyle.Clone();
                changedCellStyle.TextAlign = iGContentAlignment.MiddleCenter;

                var updateCellStyle = new iGCellStyle(true)
                {
                    Type = iGCellType.Check,
                    ReadOnly = iGBool.False,
                    TextAlign = iGContentAlignment.MiddleCenter
                };

                // Language rows show the flag of the language, type rows the matching mode.
                _langGroupingRowCellStyle = new iGCellStyle(true)
                {
                    ImageList = this.imgListFlags,
                    Font = new Font(grid.Font, FontStyle.Bold),
                    BackColor = SystemColors.ControlLight,
                    ReadOnly = iGBool.True
                };
                _typeGroupingRowCellStyle = new iGCellStyle(true)
                {
                    BackColor = SystemColors.Control,
                    ReadOnly = iGBool.True
                };

                AddGridColumn(grid, "changed", string.Empty, changedCellStyle, 24);
                AddGridColumn(grid, "update", Properties.Resources.MainWindow_Column_Update, updateCellStyle, 70);
                AddGridColumn(grid, "desiredpattern", Properties.Resources.MainWindow_Column_DesiredPattern, this.iGrid1RowTextColCellStyle, 200);
                AddGridColumn(grid, "desiredtype", Properties.Resources.MainWindow_Column_MatchingType, _defaultCellStyle, 130);
                AddGridColumn(grid, "desiredsource", Properties.Resources.MainWindow_Column_Source, _defaultCellStyle, 60);
                AddGridColumn(grid, "existingpattern", Properties.Resources.MainWindow_Column_ExistingPattern, this.iGrid1RowTextColCellStyle, 200);
                AddGridColumn(grid, "existingtype", Properties.Resources.MainWindow_Column_MatchingType, _defaultCellStyle, 130);
                AddGridColumn(grid, "issues", Properties.Resources.MainWindow_Column_Issues, _defaultCellStyle, 60);
            }
            finally
            {
                grid.EndUpdate();
            }

            GridHelpers.SetModernSelectionHighlightColor(grid);

            grid.SelectionChanged += OnGridSelectionChanged;
            grid.RequestCellToolTipText += OnGridRequestCellToolTipText;
            grid.AfterCommitEdit += OnGridAfterCommitEdit;
        }

        private static void AddGridColumn(iGrid grid, string key, string text, iGCellStyle cellStyle, int width)
        {
            iGCol col = grid.Cols.Add(key, text);
            col.CellStyle = cellStyle;
            col.AllowMoving = false;
            col.AllowGrouping = false;
            col.AllowSizing = true;
            col.Width = width;
        }

        /// <summary>
        /// Fills the grid with the terms of the open project: a row for each language (with its
        /// flag), under it a row for each initial matching type of its terms, and under that the terms. The
        /// status counter is built anew, and every term starts with its Update box ticked.
        /// </summary>
        private void FillGrid()
        {
            TermAppCatTool catTool = _termbaseManager.CatTool;
            _statusCounter = new StatusCounter<int, TermPatternUpdateTypeEx>();

            this.ctlGrid.BeginUpdate();
            try
            {
                this.ctlGrid.Rows.Clear();

                foreach (string langCode in _termbaseManager.GetTermLanguages())
                {
                    List<TermbaseManagerTermInfo> langTerms = _termbaseManager.GetTerms(null, langCode).ToList();
                    if (langTerms.Count == 0)
                    {
                        continue;
                    }

                    iGRow langRow = this.ctlGrid.Rows.Add();
                    langRow.Type = iGRowType.AutoGroupRow;
                    langRow.Cells[0].Style = _langGroupingRowCellStyle;
                    // A memoQ Excel termbase gives the program's own language codes, the others their tool's.
                    langRow.Cells[0].Value = TermAppResourceHelpers.GetLocalizedLanguageName(langCode, _termbaseManager is MemoqExcelTermbaseManager, catTool, langCode);
                    langRow.Cells[0].ImageIndex = GetLanguageFlagIndex(langCode, catTool);

                    foreach (FlatTbMatchingMode mode in langTerms.Select(t => t.OldMatchingMode).Distinct().OrderBy(m => m))
                    {
                        List<TermbaseManagerTermInfo> terms = langTerms.Where(t => t.OldMatchingMode == mode).ToList();
                        if (terms.Count == 0)
                        {
                            continue;
                        }

                        iGRow typeRow = this.ctlGrid.Rows.Add();
                        typeRow.Type = iGRowType.AutoGroupRow;
                        typeRow.Cells[0].Style = _typeGroupingRowCellStyle;
                        typeRow.Cells[0].Value = GetMatchingModeGridLabel(mode, catTool);

                        foreach (TermbaseManagerTermInfo info in terms)
                        {
                            iGRow row = this.ctlGrid.Rows.Add();
                            row.Cells[0].AuxValue = info;
                            row.Cells[ColIndexUpdate].Value = true;
                            UpdateGridRow(row, info);
                        }
                    }
                }
            }
            finally
            {
                this.ctlGrid.EndUpdate();
            }

            UpdateStatusBar();
        }

        /// <summary>
        /// Shows the term's current values in its grid row and records its status.
        /// </summary>
        private void UpdateGridRow(iGRow row, TermbaseManagerTermInfo info)
        {
            TermAppCatTool catTool = _termbaseManager.CatTool;

            row.Cells[ColIndexChanged].Value = info.IsUpdated ? CellValueChanged : string.Empty;
            row.Cells[ColIndexDesiredTermPattern].Value = info.NewTerm?.Text;
            row.Cells[ColIndexDesiredTermPatternType].Value = GetMatchingModeGridLabel(info.NewMatchingMode, catTool);
            row.Cells[ColIndexDesiredTermPatternSource].ImageIndex = GetDesiredTermPatternSourceIconIndex(info);
            row.Cells[ColIndexExistingTermPattern].Value = info.OldTerm?.Text;
            row.Cells[ColIndexExistingTermPatternType].Value = GetMatchingModeGridLabel(info.OldMatchingMode, catTool);

            // A pattern whose inflections show a problem gets the warning icon; its tip is kept
            // for the tooltip.
            DetailsIconType detailsIconType;
            string tip = AppHelpers.GetTermMorphologyEditorTip(info.NewTerm, info.GetActiveSuggestionMorphologyInfo(), out detailsIconType);
            bool hasIssues = detailsIconType == DetailsIconType.DetailsWithExclamation;
            row.Cells[ColIndexIssues].ImageIndex = hasIssues ? ImageIndexWarning : -1;
            row.Cells[ColIndexIssues].AuxValue = hasIssues ? tip : null;

            _statusCounter?.SetStatus(info.Id,
                AppHelpers.GetTermPatternUpdateTypeEx(info.GetPatternUpdateType(), IsRowUpdateSet(row)));
        }

        private static bool IsRowUpdateSet(iGRow row)
        {
            return row.Cells[ColIndexUpdate].Value is bool update && update;
        }

        /// <summary>
        /// The icon of the source of the desired pattern: the suggestion engine it came from, in
        /// its "modified" form once the user has changed it. A pattern edited from the termbase
        /// pattern has the source TermEditor.
        /// </summary>
        private static int GetDesiredTermPatternSourceIconIndex(TermbaseManagerTermInfo info)
        {
            bool modified = info.IsInitialSuggestionModified;

            switch (info.NewTermSource)
            {
                case TermAppSuggestionSource.None:
                    return ImageIndexTb;
                case TermAppSuggestionSource.TermEditor:
                    return modified ? ImageIndexTbModified : ImageIndexTb;
                case TermAppSuggestionSource.Hunspell:
                    return modified ? ImageIndexHunspellModified : ImageIndexHunspell;
                case TermAppSuggestionSource.Morpher:
                    return modified ? ImageIndexMorpherModified : ImageIndexMorpher;
                case TermAppSuggestionSource.Acronym:
                    return modified ? ImageIndexAcronymModified : ImageIndexAcronym;
                case TermAppSuggestionSource.Database:
                    return modified ? ImageIndexSavedModified : ImageIndexSaved;
                case TermAppSuggestionSource.DatabaseFuzzy:
                    return modified ? ImageIndexSavedFuzzyModified : ImageIndexSavedFuzzy;
                case TermAppSuggestionSource.OpenAI:
                    return modified ? ImageIndexOpenAiModified : ImageIndexOpenAi;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Index in imgListFlags of the flag of a termbase language, or -1 for a language that
        /// has no flag (the flags are those of the languages with morphology support).
        /// </summary>
        private int GetLanguageFlagIndex(string langCode, TermAppCatTool catTool)
        {
            IBasicLanguageInfo info = null;
            if (catTool == TermAppCatTool.MemoQ)
            {
                info = new MemoqBasicLanguageInfoProvider(new TermAppLanguageInfoProvider()).GetInfo(langCode);
            }
            else if (catTool == TermAppCatTool.Memsource)
            {
                info = new MemsourceBasicLanguageInfoProvider(new TermAppLanguageInfoProvider()).GetInfo(langCode);
            }

            if (info == null || string.IsNullOrEmpty(info.Code))
            {
                return -1;
            }

            string key;
            switch (info.Code.ToLowerInvariant())
            {
                case "sq": key = "albania"; break;
                case "pt-br": key = "brazil"; break;
                case "bg": key = "bulgaria"; break;
                case "hr": key = "croatia"; break;
                case "cs": key = "czech-republic"; break;
                case "et": key = "estonia"; break;
                case "fr": key = "france"; break;
                case "ka": key = "georgia"; break;
                case "it": key = "italy"; break;
                case "kk": key = "kazakhstan"; break;
                case "lv": key = "latvia"; break;
                case "lt": key = "lithuania"; break;
                case "nl": key = "netherlands"; break;
                case "pl": key = "poland"; break;
                case "pt-pt": key = "portugal"; break;
                case "ro": key = "romania"; break;
                case "ru": key = "russia"; break;
                case "sk": key = "slovakia"; break;
                case "sl": key = "slovenia"; break;
                case "es": key = "spain"; break;
                case "tr": key = "turkey"; break;
                case "uk": key = "ukraine"; break;
                case "cy": key = "wales"; break;
                default: return -1;
            }

            return this.imgListFlags.Images.IndexOfKey(key);
        }

        /// <summary>
        /// Ids of the terms mapped to the state of their Update box, as Write, HasUpdatedTerms
        /// and CountUpdatedTerms take them.
        /// </summary>
        private Dictionary<int, bool> GetUpdateSettings()
        {
            var updateSettings = new Dictionary<int, bool>();

            foreach (iGRow row in this.ctlGrid.Rows)
            {
                if (row.Type == iGRowType.Data && row.Cells[0].AuxValue is TermbaseManagerTermInfo info)
                {
                    updateSettings[info.Id] = IsRowUpdateSet(row);
                }
            }

            return updateSettings;
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            ShowSelectedTerm();
            UpdateCommandStates();
        }

        private void OnGridRequestCellToolTipText(object sender, iGRequestCellToolTipTextEventArgs e)
        {
            iGRow row = this.ctlGrid.Rows[e.RowIndex];
            if (row.Type != iGRowType.Data)
            {
                return;
            }

            if (e.ColIndex == ColIndexDesiredTermPatternSource)
            {
                e.Text = GetDesiredTermPatternSourceTip(row.Cells[ColIndexDesiredTermPatternSource].ImageIndex);
            }
            else if (e.ColIndex == ColIndexIssues)
            {
                e.Text = row.Cells[ColIndexIssues].AuxValue as string ?? string.Empty;
            }
        }

        private void OnGridAfterCommitEdit(object sender, iGAfterCommitEditEventArgs e)
        {
            // Only the Update box can be edited.
            if (e.ColIndex != ColIndexUpdate || e.RowIndex >= this.ctlGrid.Rows.Count)
            {
                return;
            }

            iGRow row = this.ctlGrid.Rows[e.RowIndex];
            if (row.Cells[0].AuxValue is TermbaseManagerTermInfo info)
            {
                UpdateGridRow(row, info);
                UpdateStatusBar();
            }
        }

        #endregion

        #region Status bar

        /// <summary>
        /// Shows whether there are unsaved changes, how many terms an update would write, and how
        /// many terms have a suggested, a user or the initial pattern.
        /// </summary>
        private void UpdateStatusBar()
        {
            if (_termbaseManager == null || _statusCounter == null)
            {
                ClearStatusBar();
                return;
            }

            int suggestedUpdate = _statusCounter.GetCount(TermPatternUpdateTypeEx.SuggestedPatternUpdate);
            int suggestedNoUpdate = _statusCounter.GetCount(TermPatternUpdateTypeEx.SuggestedPatternNoUpdate);
            int userUpdate = _statusCounter.GetCount(TermPatternUpdateTypeEx.UserPatternUpdate);
            int userNoUpdate = _statusCounter.GetCount(TermPatternUpdateTypeEx.UserPatternNoUpdate);
            int initial = _statusCounter.GetCount(TermPatternUpdateTypeEx.InitialPattern);

            bool hasChanges = suggestedUpdate + userUpdate > 0;
            this.statusPanelChanges.Text = hasChanges ? Properties.Resources.MainWindow_Status_UnsavedChanges : string.Empty;
            this.statusPanelChanges.BorderSides = hasChanges ? ToolStripStatusLabelBorderSides.Right : 0;

            this.statusPanelChangedTermCount.Text = string.Format(Properties.Resources.MainWindow_Status_TermsToUpdateTemplate,
                suggestedUpdate + userUpdate);
            this.statusPanelChangedTermCount.BorderSides = ToolStripStatusLabelBorderSides.Right;

            this.statusPanelCompleteTermCount.Text = string.Format(Properties.Resources.MainWindow_Status_TermCountTemplate,
                _statusCounter.Count, suggestedUpdate + suggestedNoUpdate, userUpdate + userNoUpdate, initial);
        }

        #endregion

        #region Context menu

        /// <summary>
        /// Adds a separator after the two fixed items and one hidden item for each matching mode;
        /// OnContextMenuOpening shows the items of the modes the selected terms allow.
        /// </summary>
        private void AddDynamicContextMenuItems(ContextMenuStrip menu)
        {
            menu.Items.Insert(2, new ToolStripSeparator { Visible = false });

            foreach (string tag in new[] { MatchingModeExactKey, MatchingModeHalfPrefixKey, MatchingModeCustomKey, MatchingModeFuzzyKey })
            {
                var item = new ToolStripMenuItem { Tag = tag, Visible = false };
                item.Click += OnMatchingModeContextMenuItemClick;
                menu.Items.Add(item);
            }
        }

        /// <summary>
        /// Shows the context menu item of a matching mode with the given text, adding it if the
        /// menu has none with that tag.
        /// </summary>
        private void DisplayDynamicContextMenuItem(ContextMenuStrip menu, string text, string tag)
        {
            ToolStripMenuItem item = menu.Items.OfType<ToolStripMenuItem>()
                .FirstOrDefault(mi => (mi.Tag as string) == tag);

            if (item == null)
            {
                item = new ToolStripMenuItem { Tag = tag };
                item.Click += OnMatchingModeContextMenuItemClick;
                menu.Items.Add(item);
            }

            item.Text = text;
            item.Visible = true;
        }

        /// <summary>
        /// The matching modes the selected terms can be given: the modes the editors offer for
        /// the project's CAT tool. Empty when no term is selected.
        /// </summary>
        private List<FlatTbMatchingMode> GetSelectableMatchingModes(List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms)
        {
            var modes = new List<FlatTbMatchingMode>();

            if (_termbaseManager == null || selectedTerms == null || selectedTerms.Count == 0)
            {
                return modes;
            }

            if (_termbaseManager.CatTool == TermAppCatTool.MemoQ)
            {
                modes.Add(FlatTbMatchingMode.HalfPrefix);
                modes.Add(FlatTbMatchingMode.Custom);
                if (!_termbaseManager.UseBasicMatchingModes)
                {
                    modes.Add(FlatTbMatchingMode.NoPrefix);
                    modes.Add(FlatTbMatchingMode.Prefix);
                }
            }
            else if (_termbaseManager.CatTool == TermAppCatTool.Memsource)
            {
                modes.Add(FlatTbMatchingMode.HalfPrefix);
                modes.Add(FlatTbMatchingMode.Custom);
                modes.Add(FlatTbMatchingMode.NoPrefix);
            }

            return modes;
        }

        /// <summary>
        /// Gives the selected terms a matching mode and a pattern that fits it: the fuzzy symbols
        /// are removed for every mode but Custom; for Custom a term without them gets them from
        /// the inflections of its suggestion.
        /// </summary>
        private void SetTermMatchingModes(List<Tuple<TermbaseManagerTermInfo, iGRow>> selectedTerms, FlatTbMatchingMode matchingMode)
        {
            TermAppCatTool catTool = _termbaseManager.CatTool;

            foreach (var selectedTerm in selectedTerms)
            {
                TermbaseManagerTermInfo info = selectedTerm.Item1;
                TermText term = info.NewTerm.Clone();

                if (matchingMode != FlatTbMatchingMode.Custom)
                {
                    term.RemoveFuzzySymbols(catTool);
                }
                else if (term.GetMatchingMode(catTool) != FlatTbMatchingMode.Custom)
                {
                    TermTextMorphologyInfo morphologyInfo = info.GetActiveSuggestionMorphologyInfo()
                        ?? info.GetAllSuggestions().Select(s => s.MorphologyInfo).FirstOrDefault(mi => mi != null);
                    if (morphologyInfo != null)
                    {
                        AppHelpers.AddSpecialSymbols(term, catTool, morphologyInfo, out _);
                        AppHelpers.FixPipePositions(term, catTool);
                    }
                }

                _termbaseManager.UpdateTerm(info.Id, term, matchingMode);
                if (info.NewTermSource == TermAppSuggestionSource.None)
                {
                    info.NewTermSource = TermAppSuggestionSource.TermEditor;
                }

                UpdateGridRow(selectedTerm.Item2, info);
            }

            UpdateStatusBar();
            ShowSelectedTerm();
        }

        #endregion
    }
}
