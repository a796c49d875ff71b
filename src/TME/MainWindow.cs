/*
 * Runs the main editing window: a grid of termbase terms, morphology editors and six suggestion
 * viewers. The constructor wires every toolbar, main-menu and context-menu command to its handler.
 * The open project is held in one termbase manager field. A new project's manager is built from
 * the choices made in a wizard, including an optional rotation of Morpher users. Closing a project
 * drops the manager and the status counter and disables the commands that depend on them. The
 * window's size, maximized state and splitter distance are kept per user in the registry: saved
 * when the user closes the window and restored on load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OpenAI;
using OpenAI.Models;
using TenTec.Windows.iGridLib;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.Memsource;
using JaldeNia.Languages;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Registry;
using JaldeNia.UI;

namespace TME
{
    public partial class MainWindow : Form
    {
        #region Fields

        /// <summary>
        /// Cell styles for grid grouping rows: one for rows grouped by type and one for rows
        /// grouped by language.
        /// </summary>
        private iGCellStyle _typeGroupingRowCellStyle;
        private iGCellStyle _langGroupingRowCellStyle;

        /// <summary>
        /// Zero-based grid column positions. Column 0 is also the cell whose AuxValue carries a
        /// row's TermbaseManagerTermInfo, which is read by GetSelectedTerms, HasSelectedTerms and
        /// HasMultipleSelectedTerms.
        /// </summary>
        private const int ColIndexChanged = 0;
        private const int ColIndexUpdate = 1;
        private const int ColIndexDesiredTermPattern = 2;
        private const int ColIndexDesiredTermPatternType = 3;
        private const int ColIndexDesiredTermPatternSource = 4;
        private const int ColIndexExistingTermPattern = 5;
        private const int ColIndexExistingTermPatternType = 6;
        private const int ColIndexIssues = 7;

        /// <summary>
        /// Upper bound on suggestion viewers; the constructor wires exactly six, suggestionViewer1
        /// to suggestionViewer6.
        /// </summary>
        private const int MaxViewerCount = 6;

        private const string MatchingModeExactKey = "exact";
        private const string MatchingModeHalfPrefixKey = "halfprefix";
        private const string MatchingModeCustomKey = "custom";
        private const string MatchingModeFuzzyKey = "fuzzy";

        /// <summary>
        /// Smallest width and height that SaveFormSizeAndSplitterDistances will write and
        /// RestoreFormSizeAndSplitterDistances will apply. For example, a 480 x 700 window is never
        /// persisted because its width is below 500.
        /// </summary>
        private const int MinWidth = 500;
        private const int MinHeight = 600;

        /// <summary>
        /// Indexes into the small icon list, marking where a term's desired pattern came from. Most
        /// sources have a plain index and a Modified index, and GetDesiredTermPatternSourceTip
        /// turns them into tooltip text.
        /// </summary>
        private const int ImageIndexWarning = 0;
        private const int ImageIndexHunspell = 1;
        private const int ImageIndexHunspellModified = 2;
        private const int ImageIndexMorpher = 3;
        private const int ImageIndexMorpherModified = 4;
        private const int ImageIndexTb = 5;
        private const int ImageIndexTbModified = 6;
        private const int ImageIndexAcronym = 8;
        private const int ImageIndexAcronymModified = 9;
        private const int ImageIndexSaved = 10;
        private const int ImageIndexSavedModified = 11;
        private const int ImageIndexSavedFuzzy = 12;
        private const int ImageIndexSavedFuzzyModified = 13;
        private const int ImageIndexOpenAi = 14;
        private const int ImageIndexOpenAiModified = 15;

        private const string CellValueChanged = "*";

        private bool _ignoreEditorChangedEvent;
        /// <summary>
        /// When true, OnFormClosing skips its user-close handling: no size saving, no update check
        /// and no confirmation.
        /// </summary>
        private bool _closingFromCode;
        private bool _showPerformingOperationPanel;
        private bool _showSelectTermPanel;
        private iGRichTextManager _gridRtfManager;
        /// <summary>
        /// The open project; null when no project is loaded. CreateTermbaseManagerFromWizard builds
        /// it and CloseCurrentProject resets it to null.
        /// </summary>
        private TermbaseManagerBase _termbaseManager;
        private TermMorphologyViewer _morphologyViewer;
        /// <summary>
        /// Per-project status counter, dropped together with the manager in CloseCurrentProject.
        /// </summary>
        private StatusCounter<int, TermPatternUpdateTypeEx> _statusCounter;
        private Dictionary<string, bool> _controlEnabledStates;
        private CancellationTokenSource _cancellationTokenSource;
        private bool _performingLongOperation;
        /// <summary>
        /// While true, OnFormClosing refuses a user close and shows a warning instead of asking for
        /// confirmation.
        /// </summary>
        private bool _updatingTermbase;

        private ToolStrip toolStrip1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuFile;
        private ToolStripMenuItem menuProjectNew;
        private ToolStripMenuItem menuProjectOpen;
        private ToolStripMenuItem menuProjectOpenRecent;
        private ToolStripMenuItem menuProjectClose;
        private ToolStripSeparator menuProjectSep1;
        private ToolStripMenuItem menuProjectSave;
        private ToolStripMenuItem menuProjectSaveAs;
        private ToolStripSeparator menuProjectSep2;
        private ToolStripMenuItem menuProjectDetails;
        private ToolStripSeparator menuProjectSep3;
        private ToolStripMenuItem menuProjectUpdateTermbase;
        private ToolStripSeparator menuProjectSep4;
        private ToolStripMenuItem menuProjectExit;
        private ToolStripMenuItem menuEdit;
        private ToolStripMenuItem menuHelp;
        private ToolStripMenuItem menuEditApplyPatterns;
        private ToolStripMenuItem menuEditLoadPatterns;
        private ToolStripMenuItem menuEditDoNotUpdate;
        private ToolStripSeparator menuEditSep1;
        private ToolStripMenuItem menuEditModifyTerm;
        private ToolStripSeparator menuEditSep2;
        private ToolStripMenuItem menuEditPreferences;
        private ToolStripMenuItem menuHelpWebsite;
        private ToolStripMenuItem menuHelpOnlineDocs;
        private ToolStripSeparator menuHelpSep1;
        private ToolStripMenuItem menuHelpRegister;
        private ToolStripSeparator menuHelpSep2;
        private ToolStripMenuItem menuHelpCheckUpdates;
        private ToolStripSeparator menuHelpSep3;
        private ToolStripMenuItem menuHelpAbout;
        private ImageList imgListFlags;
        private ToolStripButton toolStripButtonNew;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripButton toolStripButtonSave;
        private ToolStripButton toolStripButtonUpdateTermbase;
        private ToolStripSeparator toolStripSep1;
        private ToolStripButton toolStripButtonApply;
        private ToolStripButton toolStripButtonLoadSuggestions;
        private ToolStripButton toolStripButtonEditTerm;
        private ToolStripSeparator toolStripSep2;
        private ToolStripButton toolStripButtonConfig;
        private ToolStripSeparator toolStripSep3;
        private ToolStripButton toolStripButtonHelp;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusPanelChanges;
        private ToolStripStatusLabel statusPanelChangedTermCount;
        private ToolStripStatusLabel statusPanelCompleteTermCount;
        private iGrid ctlGrid;
        private iGCellStyle iGrid1DefaultCellStyle;
        private iGColHdrStyle iGrid1DefaultColHdrStyle;
        private iGCellStyle iGrid1RowTextColCellStyle;
        private ImageList imgListSmallIcons;
        private MouseWheelPanel pnlEditors;
        private SingleWordTermMorphologyEditor singleWordTermEditor;
        private MultiWordTermMorphologyEditor multiWordTermEditor;
        private MorphologyPatternSuggestion suggestionViewer3;
        private MorphologyPatternSuggestion suggestionViewer2;
        private MorphologyPatternSuggestion suggestionViewer1;
        private ToolTip toolTip1;
        private Label lblEditorTitlePatternSource;
        private Label lblEditorTitlePattern;
        private Label lblSelectRow;
        private Panel pnlSelectRow;
        private ImageLabel lblEditorTitle;
        private ImageLabel lblMorpherSuggestionTitle;
        private ImageLabel lblTermbasePatternTitle;
        private ImageLabel lblHunspellSuggestionTitle;
        private ContextMenuStrip gridContextMenu;
        private ToolStripMenuItem menuContextApplyPatterns;
        private ToolStripMenuItem menuContextDoNotUpdate;
        private Panel pnlPerformingOperation;
        private Label lblPerformingOperation;
        private ImageLabel lblAcronymSuggestionTitle;
        private System.Windows.Forms.Timer timer1;
        private ToolStripMenuItem menuHelpDeactivate;
        private ImageLabel lblDatabaseSuggestionTitle;
        private MorphologyPatternSuggestion suggestionViewer4;
        private ToolStripMenuItem menuHelpTroubleshoot;
        private FormProgressIndicator ctlProgressIndicator;
        private SplitContainer pnlMainContainer;
        private MorphologyPatternSuggestion suggestionViewer5;
        private ImageLabel lblOpenAiSuggestionTitle;
        private MorphologyPatternSuggestion suggestionViewer6;

        /// <summary>
        /// Shared default style for grid cells, created with the library's constructor flag set.
        /// </summary>
        private iGCellStyle _defaultCellStyle = new iGCellStyle(true);
        private EditorPanelInfo _editorPanelInfo = new EditorPanelInfo();
        /// <summary>
        /// Starts as Empty. RestoreFormSizeAndSplitterDistances replaces it only when a saved size
        /// was applied and the saved splitter distance reaches Panel1MinSize.
        /// </summary>
        private SplitterDistanceRestoreInfo _splitterDistanceRestoreInfo = SplitterDistanceRestoreInfo.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the form. InitializeComponent must run first because every later step touches the
        /// controls it creates.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            LocalizeUi();

            // Hide the progress indicator label.
            ctlProgressIndicator.Visible = false;

            // This floor is below MinWidth x MinHeight. The restore check therefore compares
            // against the larger of each pair, so a restore needs at least 500 x 600, and a
            // successful restore raises this floor to 500 x 600.
            this.MinimumSize = new Size(400, 300);

            // Add OnTimerTick as the event handler for the Tick event
            this.timer1.Tick += OnTimerTick;

            // Set time, in ms, to display a ToolTip window.
            toolTip1.AutoPopDelay = 15000;

            // Set title bar font.
            SetTitleFont();

            // Set initial layout
            pnlMainContainer.Dock = DockStyle.Fill;
            // Both containers fill their parents, so resizing the window resizes the split view
            // and the editor panel inside it.
            pnlEditors.Dock = DockStyle.Fill;

            AppHelpers.FixControlCursor(this);

            CommonControlHelpers.ConfigureSplitterForVisibility(
                pnlMainContainer, SystemColors.Control);

            // The grid and editor panels stay hidden until a project is loaded;
            // CloseCurrentProject hides them again.
            HideGridAndPanels();

            // Grid initial setup
            InitializeGrid(ctlGrid);

            // Initialize editors and viewers
            this.InitializeViewersAndEditors();

            // Hook up change events
            this.multiWordTermEditor.Changed += MultiWordTermEditorOnChanged;
            // The single-word and multi-word editors each report edits through their own Changed
            // handler.
            this.singleWordTermEditor.Changed += SingleWordTermEditorOnChanged;
            // All six suggestion viewers share one apply handler, which must tell the viewers
            // apart from its sender.
            this.suggestionViewer1.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            this.suggestionViewer2.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            this.suggestionViewer3.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            this.suggestionViewer4.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            this.suggestionViewer5.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            this.suggestionViewer6.ApplyButtonClicked += this.SuggestionViewerOnApplyButtonClicked;
            
            // Hook-up events.
            this.toolStripButtonNew.Click += OnNewProjectButtonClick;
            // Several commands are reachable from the toolbar, the main menu and the grid context
            // menu through the same handler, so enabling and disabling must cover each entry
            // point, as OnProjectClosed does.
            this.toolStripButtonUpdateTermbase.Click += OnUpdateTermbaseButtonClick;
            this.toolStripButtonApply.Click += OnApplyPatternButtonClick;
            this.toolStripButtonConfig.Click += OnPreferencesButtonClick;
            this.toolStripButtonHelp.Click += OnHelpButtonClick;
            this.menuProjectNew.Click += OnNewProjectButtonClick;
            this.menuProjectClose.Click += OnCloseProjectButtonClick;
            this.menuProjectDetails.Click += OnProjectDetailsButtonClick;
            this.menuProjectUpdateTermbase.Click += OnUpdateTermbaseButtonClick;
            this.menuProjectExit.Click += OnExitButtonClick;
            this.menuEditApplyPatterns.Click += OnApplyPatternButtonClick;
            this.menuEditDoNotUpdate.Click += OnChangeUpdateSettingButtonClick;
            this.menuEditPreferences.Click += OnPreferencesButtonClick;
            this.menuHelpWebsite.Click += OnOpenWebsiteButtonClick;
            this.menuHelpOnlineDocs.Click += OnHelpButtonClick;
            this.menuHelpRegister.Click += OnRegisterButtonClick;
            this.menuHelpDeactivate.Click += OnDeactivateLicenseButtonClick;
            this.menuHelpTroubleshoot.Click += OnTroubleMenuClick;
            this.menuHelpCheckUpdates.Click += OnCheckUpdatesButtonClick;
            this.menuHelpAbout.Click += OnAboutButtonClick;
            this.gridContextMenu.Opening += OnContextMenuOpening;
            this.menuContextApplyPatterns.Click += OnApplyPatternButtonClick;
            this.menuContextDoNotUpdate.Click += OnChangeUpdateSettingButtonClick;
            // Layout handlers on the right-hand split panel and on the editor panel handle
            // re-arranging when sizes change.
            this.pnlMainContainer.Panel2.Layout += OnPanel2Layout;
            this.pnlEditors.Layout += OnEditorsPanelLayout;
            this.pnlMainContainer.SplitterMoved += (_, _) => { };

            // The status bar starts empty, with no panel borders, until a project supplies counts.
            ClearStatusBar();

            // Toolbar and menu commands start disabled because no project is open yet.
            InitialDisableToolbarMenus();

            // Initialize the dynamically created context menu items
            AddDynamicContextMenuItems(this.gridContextMenu);
            
            // The window icon comes from the application resources.
            Icon = TME.Properties.Resources.app;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The saved size is restored before base.OnLoad raises the Load event, so Load handlers
        /// see the restored size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.RestoreFormSizeAndSplitterDistances();

            base.OnLoad(e);
        }

        /// <summary>
        /// Only closes started by the user, and not flagged by _closingFromCode, are intercepted.
        /// Every other close reason goes straight to the base handler.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !_closingFromCode)
            {
                // The size is saved before any cancellation decision, so it is written even when
                // the close is then refused.
                this.SaveFormSizeAndSplitterDistances();

                // Do not allow closing while updating termbase (commit transaction) - very important
                if (_updatingTermbase)
                {
                    MessageBox.Show(TME.Properties.Resources.MainWindow_Message_TermbaseUpdateInProgress,
                        TME.Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // This branch runs only while _updatingTermbase is true, so the close is
                    // always cancelled here and an in-progress termbase update cannot be
                    // interrupted.
                    e.Cancel = _updatingTermbase;
                }
                else
                {
                    // If the user declines ConfirmDialogueClose, the window stays open.
                    if (!ConfirmDialogueClose())
                    {
                        e.Cancel = true;
                    }
                }
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs once the form is first displayed: it activates the form, closes the splash form,
        /// then starts the periodic timer.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // Bring form to front
            this.Activate();

            // Close splash form
            SplashForm.CloseForm();

            // Start the timer
            this.timer1.Interval = 500;                     // Timer will tick every 500 ms
            this.timer1.Enabled = true;                     // Enable the timer
            this.timer1.Start();                            // Start the timer

            base.OnShown(e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes the window's normal-state size, its maximized flag and the splitter distance to
        /// the current user's registry.
        /// </summary>
        private void SaveFormSizeAndSplitterDistances()
        {
            // When the window is maximized or minimized, RestoreBounds gives its normal size, so
            // the stored size is not the screen-filling one.
            var currentSize = (this.WindowState == FormWindowState.Normal) ? this.Size : this.RestoreBounds.Size;
            var currentWidth = currentSize.Width;
            var currentHeight = currentSize.Height;

            // A size below the minimum writes nothing, not even the state or the splitter. For
            // example, 1200 x 550 is skipped because 550 is below 600.
            if (currentWidth < MinWidth || currentHeight < MinHeight)
            {
                return;
            }

            RegistryHelpers.SaveIntegerValue(RegistryHive.CurrentUser, "Software\\Term Morphology Editor\\General", "MainDialogHeight", currentHeight);
            RegistryHelpers.SaveIntegerValue(RegistryHive.CurrentUser, "Software\\Term Morphology Editor\\General", "MainDialogWidth", currentWidth);
            // Stored as "maximized" or "normal"; the restore method trims the text and compares it
            // without regard to case.
            var value = this.WindowState == FormWindowState.Maximized ? "maximized" : "normal";
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, "Software\\Term Morphology Editor\\General", "MainDialogState" , value);
            RegistryHelpers.SaveIntegerValue(RegistryHive.CurrentUser, "Software\\Term Morphology Editor\\General", "MainDialogPanel1", this.pnlMainContainer.SplitterDistance);
        }

        /// <summary>
        /// Reads back the values that SaveFormSizeAndSplitterDistances wrote. Keys that are missing
        /// or too small leave the designer size in place.
        /// </summary>
        private void RestoreFormSizeAndSplitterDistances()
        {
            // SetDefaultValue = 0 in order to check that the key exist. If not, keep default values.
            var height = RegistryHelpers.GetIntegerValue(RegistryHive.CurrentUser,
                "Software\\Term Morphology Editor\\General", "MainDialogHeight", 0);
            var width = RegistryHelpers.GetIntegerValue(RegistryHive.CurrentUser,
                "Software\\Term Morphology Editor\\General", "MainDialogWidth", 0);
            var screenState = RegistryHelpers.GetStringValue(RegistryHive.CurrentUser,
                "Software\\Term Morphology Editor\\General", "MainDialogState", "");

            // With the constructor's 400 x 300 floor, the thresholds are 600 high and 500 wide.
            // For example, a stored 1024 x 768 passes, is applied, and then the floor is raised to
            // 500 x 600.
            if (height >= Math.Max(MinHeight, this.MinimumSize.Height)
                && width >= Math.Max(MinWidth, this.MinimumSize.Width))
            {
                this.Size = new Size(width, height);
                this.MinimumSize = new Size(MinWidth, MinHeight);

                // Any other state text, including the empty default, leaves the window state
                // unchanged.
                if (screenState.Trim().Equals("maximized", StringComparison.OrdinalIgnoreCase))
                {
                    this.WindowState = FormWindowState.Maximized;
                }
            }
            else
            {
                // When no size is restored, the splitter is not restored either.
                return;
            }

            // A missing key yields 0.
            var panel1 = RegistryHelpers.GetIntegerValue(RegistryHive.CurrentUser,
                "Software\\Term Morphology Editor\\General", "MainDialogPanel1", 0);
            this.pnlMainContainer.SplitterDistance = panel1;

            // For example, a saved width of 1024 with a splitter distance of 300 (at or above
            // Panel1MinSize) is recorded as the pair (1024, 300) for later use.
            if (panel1 >= this.pnlMainContainer.Panel1MinSize)
            {
                _splitterDistanceRestoreInfo = new SplitterDistanceRestoreInfo(width, panel1);
            }
        }

        /// <summary>
        /// A single bold font, derived from the form font, is shared by every section title label.
        /// </summary>
        private void SetTitleFont()
        {
            var titleFont = new Font(this.Font, FontStyle.Bold);

            this.lblEditorTitle.Font = titleFont;
            this.lblEditorTitlePatternSource.Font = titleFont;
            this.lblDatabaseSuggestionTitle.Font = titleFont;
            this.lblAcronymSuggestionTitle.Font = titleFont;
            this.lblTermbasePatternTitle.Font = titleFont;
            this.lblHunspellSuggestionTitle.Font = titleFont;
            this.lblMorpherSuggestionTitle.Font = titleFont;
            this.lblOpenAiSuggestionTitle.Font = titleFont;
        }

        /// <summary>
        /// Returns null when the wizard is cancelled. Otherwise it returns a manager configured
        /// from the wizard's choices. It throws InvalidOperationException for an unsupported file
        /// format or tool.
        /// </summary>
        private TermbaseManagerBase CreateTermbaseManagerFromWizard()
        {
            // Wizard with the new project configuration
            var wizard = new NewProjectWizard();
            wizard.Size = new Size(715, 570);
            if (wizard.ShowDialog() != DialogResult.OK)
            {
                // Operation cancelled
                wizard.Dispose();
                return null;
            }

            // Parameters from the Wizard
            var selectedTool = wizard.SelectedTool;
            var selectedFile = wizard.SelectedFilePath;
            var selectedLanguages = wizard.SelectedLanguages;
            var excelColumnLanguageMappings = wizard.ExcelColumnLanguageMappings;
            var excelFirstRowHasColumnNames = wizard.ExcelFirstRowHasColumnNames;
            var selectedLanguageOptions = wizard.SelectedLanguageOptions;
            var additionalOptions = wizard.AdditionalOptions;
            var morpherUser = wizard.MorpherUser;
            var morpherAutoRetry = wizard.MorpherAutoRetry;
            var useMorpher = wizard.UseMorpher;

            wizard.Dispose();

            TermbaseManagerBase termbaseManager;

            // Create manager and set specific parameters according to CAT tool
            if (selectedTool == TermAppCatTool.MemoQ)
            {
                // MemoQ
                // The user can upload a Term import/export file from MemoQ or a custom Excel file
                if (AppHelpers.IsExcelFile(selectedFile, true))
                {
                    var memoqTermbaseManager = new MemoqExcelTermbaseManager
                    {
                        FirstRowHasColumnNames = excelFirstRowHasColumnNames,
                        ColumnLanguageMappings = excelColumnLanguageMappings
                    };

                    // AdditionalOptions is optional and its values are cast directly. A missing
                    // key keeps the manager default, and a value of the wrong type throws
                    // InvalidCastException; for example, SplitTermTextDelimiter must hold a
                    // string.
                    if (additionalOptions != null)
                    {
                        if (additionalOptions.TryGetValue("SplitTermTextDelimiter", out var splitTermTextDelimiter))
                        {
                            memoqTermbaseManager.TermSeparator = (string)splitTermTextDelimiter;
                        }
                    }

                    termbaseManager = memoqTermbaseManager;
                }
                else if (AppHelpers.IsCsvFile(selectedFile))
                {
                    var memoqTermbaseManager = new MemoqCsvTermbaseManager();

                    if (additionalOptions != null)
                    {
                        // The out variable processCustom is reused for all three keys.
                        // ProcessFuzzyMemoq maps to the manager's ProcessFuzzy property.
                        if (additionalOptions.TryGetValue("ProcessCustom", out var processCustom))
                        {
                            memoqTermbaseManager.ProcessCustom = (bool)processCustom;
                        }
                        if (additionalOptions.TryGetValue("ProcessExact", out processCustom))
                        {
                            memoqTermbaseManager.ProcessExact = (bool)processCustom;
                        }
                        if (additionalOptions.TryGetValue("ProcessFuzzyMemoq", out processCustom))
                        {
                            memoqTermbaseManager.ProcessFuzzy = (bool)processCustom;
                        }
                    }

                    termbaseManager = memoqTermbaseManager;
                }
                else
                {
                    throw new InvalidOperationException("Incorrect termbase format.");
                }
            }
            else if (selectedTool == TermAppCatTool.Memsource)
            {
                // Memsource
                var memsourceTermbaseManager = new MemsourceExcelTermbaseManager();

                if (additionalOptions != null)
                {
                    if (additionalOptions.TryGetValue("ProcessCustom", out var processCustom))
                    {
                        memsourceTermbaseManager.ProcessCustom = (bool)processCustom;
                    }
                    if (additionalOptions.TryGetValue("ProcessExact", out processCustom))
                    {
                        memsourceTermbaseManager.ProcessExact = (bool)processCustom;
                    }
                }

                termbaseManager = memsourceTermbaseManager;
            }
            else
            {
                // Any tool other than the two handled ones throws.
                throw new InvalidOperationException();
            }

            // Set selected languages
            termbaseManager.SelectedLanguages = selectedLanguages;

            // Set selected languages Options
            termbaseManager.SelectedLanguageOptions = selectedLanguageOptions;

            termbaseManager.FilePath = selectedFile;

            // Use morpher
            termbaseManager.UseMorpher = useMorpher;
            // Set morphology pattern database.
            termbaseManager.SetMorphologyPatternDatabaseOptions(AppHelpers.GetMorphologyPatternDbPath());

            if (useMorpher)
            {
                // Set here the morpher credentials configured in the user preferences window
                var configuredUsers = AppProperties.Instance.MorpherUsers;
                // A new list is filled from the preferences list, so appending the anonymous user
                // does not change the configured list itself.
                var users = new List<MorpherUser>();

                if (configuredUsers != null)
                {
                    users.AddRange(configuredUsers);
                }

                // The anonymous user always are present here
                if (!users.Contains(MorpherUser.GetAnonymousUser()))
                {
                    users.Add(MorpherUser.GetAnonymousUser());
                }

                // Reset all error flags
                users.ForEach(user => user.ClearLastFailureReason());

                // Search custom user
                var user = users.FirstOrDefault(user => user.Name == morpherUser);

                // Anonymous, if not found
                if (user == null)
                {
                    user = MorpherUser.GetAnonymousUser();
                }

                // Create the "Manager"
                var morpherUserSelectionManager = new MorpherUserSelectionManager
                {
                    ConfiguredUsers = users,
                    InitialUser = user,
                    AutoRetry = morpherAutoRetry
                };

                // The first user comes from the selection manager, and the manager is kept on the
                // termbase manager for later user switches.
                termbaseManager.MorpherUser = morpherUserSelectionManager.GetNextUser();
                termbaseManager.MorpherUserSelectionManager = morpherUserSelectionManager;

                termbaseManager.SetMorpherOptions(AppHelpers.GetMorpherDbPath(), true, true);
            }

            return termbaseManager;
        }

        /// <summary>
        /// Maps a pattern-source icon index to its tooltip text. A negative index (no icon), and
        /// any index without a case such as ImageIndexWarning, yields an empty string.
        /// </summary>
        private string GetDesiredTermPatternSourceTip(int iconIndex)
        {
            if (iconIndex < 0)
                return string.Empty;

            switch (iconIndex)
            {
                case ImageIndexTb:
                    return TME.Properties.Resources.PatternSource_Termbase;
                case ImageIndexTbModified:
                    return TME.Properties.Resources.PatternSource_Termbase_Modified;
                case ImageIndexOpenAi:
                    return TME.Properties.Resources.PatternSource_OpenAi;
                case ImageIndexOpenAiModified:
                    return TME.Properties.Resources.PatternSource_OpenAi_Modified;
                case ImageIndexHunspell:
                    return TME.Properties.Resources.PatternSource_Hunspell;
                case ImageIndexHunspellModified:
                    return TME.Properties.Resources.PatternSource_Hunspell_Modified;
                case ImageIndexMorpher:
                    return TME.Properties.Resources.PatternSource_Morpher;
                case ImageIndexMorpherModified:
                    return TME.Properties.Resources.PatternSource_Morpher_Modified;
                case ImageIndexAcronym:
                    return TME.Properties.Resources.PatternSource_Acronym;
                case ImageIndexAcronymModified:
                    return TME.Properties.Resources.PatternSource_Acronym_Modified;
                case ImageIndexSaved:
                    return TME.Properties.Resources.PatternSource_DatabaseExact;
                case ImageIndexSavedFuzzy:
                    return TME.Properties.Resources.PatternSource_DatabaseFuzzy;
                case ImageIndexSavedModified:
                    return TME.Properties.Resources.PatternSource_Database_Modified;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Picks the grid label for a matching mode per tool. For example, Prefix gives the
        /// half-prefix label under Memsource but the fuzzy label under MemoQ. Any other tool yields
        /// an empty string.
        /// </summary>
        private string GetMatchingModeGridLabel(FlatTbMatchingMode matchingMode,
            TermAppCatTool catTool)
        {
            // In the Memsource branch, Custom and NoPrefix have their own labels, and every other
            // mode falls back to the half-prefix label.
            if (catTool == TermAppCatTool.Memsource)
            {
                if (matchingMode == FlatTbMatchingMode.Custom)
                {
                    return TME.Properties.Resources.PatternMatchingMode_Memsource_Custom;
                }

                if (matchingMode == FlatTbMatchingMode.NoPrefix)
                {
                    return TME.Properties.Resources.PatternMatchingMode_Memsource_Exact;
                }

                return TME.Properties.Resources.PatternMatchingMode_Memsource_HalfPrefix;
            }

            if (catTool == TermAppCatTool.MemoQ)
            {
                // In the MemoQ branch, NoPrefix, Custom and Prefix have their own labels, and any
                // other mode falls back to the half-prefix label.
                if (matchingMode == FlatTbMatchingMode.NoPrefix)
                {
                    return TME.Properties.Resources.PatternMatchingMode_Memoq_Exact;
                }

                if (matchingMode == FlatTbMatchingMode.Custom)
                {
                    return TME.Properties.Resources.PatternMatchingMode_Memoq_Custom;
                }

                if (matchingMode == FlatTbMatchingMode.Prefix)
                {
                    return TME.Properties.Resources.PatternMatchingMode_Memoq_Fuzzy;
                }

                return TME.Properties.Resources.PatternMatchingMode_Memoq_HalfPrefix;
            }

            return string.Empty;
        }

        /// <summary>
        /// Tears down the open project in order: it hides the panels, empties the grid, drops the
        /// manager and the counter, then disables the project commands and clears the status bar.
        /// </summary>
        private void CloseCurrentProject()
        {
            HideGridAndPanels();
            this.ctlGrid.Rows.Clear();
            _termbaseManager = null;
            this._statusCounter = null;
            this.OnProjectClosed();
        }

        /// <summary>
        /// Enables only the Close and Details commands, the two that need nothing beyond an open
        /// project.
        /// </summary>
        private void OnProjectOpened()
        {
            this.menuProjectClose.Enabled = true;
            this.menuProjectDetails.Enabled = true;
        }

        /// <summary>
        /// Disables every project-dependent command at each entry point (main menu, toolbar and
        /// context menu) and empties the status bar.
        /// </summary>
        private void OnProjectClosed()
        {
            this.menuProjectClose.Enabled = false;
            this.menuProjectDetails.Enabled = false;
            this.menuProjectUpdateTermbase.Enabled = false;
            this.toolStripButtonUpdateTermbase.Enabled = false;
            this.toolStripButtonApply.Enabled = false;
            this.menuEditApplyPatterns.Enabled = false;
            this.menuContextApplyPatterns.Enabled = false;
            this.menuEditDoNotUpdate.Enabled = false;
            this.menuContextDoNotUpdate.Enabled = false;
            this.ClearStatusBar();
        }

        /// <summary>
        /// Setting BorderSides to 0 removes the separators on the first two panels, so empty panels
        /// show no borders. The third panel's borders are left as they are.
        /// </summary>
        private void ClearStatusBar()
        {
            this.statusPanelChanges.Text = string.Empty;
            this.statusPanelChanges.BorderSides = 0;
            this.statusPanelChangedTermCount.Text = string.Empty;
            this.statusPanelChangedTermCount.BorderSides = 0;
            this.statusPanelCompleteTermCount.Text = string.Empty;
        }

        /// <summary>
        /// Collects the selected data rows whose column-0 AuxValue is a TermbaseManagerTermInfo,
        /// paired with their row so callers can update the grid. Grouping rows and rows without
        /// info are skipped, and the list is empty when nothing qualifies.
        /// </summary>
        private List<Tuple<TermbaseManagerTermInfo, iGRow>> GetSelectedTerms()
        {
            var selectedTerms = new List<Tuple<TermbaseManagerTermInfo, iGRow>>();

            foreach (iGRow row in this.ctlGrid.SelectedRows)
            {
                if (row.Type == iGRowType.Data)
                {
                    var info = row.Cells[0].AuxValue as TermbaseManagerTermInfo;

                    if (info != null)
                    {
                        selectedTerms.Add(new Tuple<TermbaseManagerTermInfo, iGRow>(info, row));
                    }
                }
            }

            return selectedTerms;
        }

        /// <summary>
        /// Uses the same filter as GetSelectedTerms but stops at the first qualifying row instead
        /// of building a list.
        /// </summary>
        private bool HasSelectedTerms()
        {
            foreach (iGRow row in this.ctlGrid.SelectedRows)
            {
                if (row.Type == iGRowType.Data)
                {
                    if (row.Cells[0].AuxValue is TermbaseManagerTermInfo)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Counts qualifying rows and returns as soon as a second one appears. For example, a
        /// selection of one grouping row and one data row returns false.
        /// </summary>
        private bool HasMultipleSelectedTerms()
        {
            var i = 0;

            foreach (iGRow row in this.ctlGrid.SelectedRows)
            {
                if (row.Type == iGRowType.Data)
                {
                    if (row.Cells[0].AuxValue is TermbaseManagerTermInfo)
                    {
                        i++;

                        if (i > 1)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
