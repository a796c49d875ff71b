/*
 * Runs a six-page modal wizard that collects a CAT tool, a termbase file, the languages to
 * process, general and per-language options, Morpher account settings when any language uses that
 * engine, and a review summary, then closes itself with DialogResult.OK. Next and Previous switch
 * on _pageIndex, and each Advance method validates the current input, caches what it reads from
 * the file on the tool's FileUniquenessData, calls MoveToPage and then fills the new page. Option
 * values live in PropertyBag fields keyed by name, so they survive moving back and forth between
 * pages. _ignoreEvents keeps handlers from reacting while code sets controls. Most controls are
 * positioned by hand in the Layout handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using System.Windows.Forms;
using ListItem = JaldeNia.UI.ListItem;

using JaldeNia;
using JaldeNia.CAT;
using JaldeNia.CAT.MemoQ;
using JaldeNia.CAT.Memsource;
using JaldeNia.Collections;
using JaldeNia.Languages;
using JaldeNia.IO;
using JaldeNia.UI;
using JaldeNia.Office.Excel;
using JaldeNia.Office;
using JaldeNia.Math;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;

namespace TME {
    /// <summary>
    /// Callers read the outcome through the public properties. These query the live controls each
    /// time they are read, so they reflect whatever the pages last held. SelectedFilePath, and the
    /// Excel properties built on it, report nothing while page 0 is showing.
    /// </summary>
    public class NewProjectWizard : Form {
        /// <summary>
        /// Index of the currently visible wizard page.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Holds the information about the uploaded memoQ termbase.
        /// Prevents re-uploads.
        /// </summary>
        private FileUniquenessData _memoqTermbaseFile;
        /// <summary>
        /// Holds the information about the uploaded Memsource termbase.
        /// Prevents re-uploads.
        /// </summary>
        private FileUniquenessData _memsourceTermbaseFile;

        /// <summary>
        /// Set while code fills or restores controls, so that OnLanguageListChange and
        /// OnCheckboxOptionChanged return at once instead of treating the change as user input.
        /// </summary>
        private bool _ignoreEvents;

        /// <summary>
        /// Hold settings related to memoQ CSV files.
        /// </summary>
        private PropertyBag _memoqOptions;
        /// <summary>
        /// Hold settings related to Memsource files.
        /// </summary>
        private PropertyBag _memsourceOptions;
        /// <summary>
        /// Hold settings related to languages.
        /// </summary>
        private PropertyBag _langOptions;

        /// <summary>
        /// True if the currently opened termbase file requires morphology engines.
        /// </summary>
        private bool _needMorpherPage;

        /// <summary>
        /// Holds environment delimiter matches
        /// </summary>
        private Tuple<List<string>, List<string>, List<string>> _delimiterMatches;

        /// <summary>
        /// Set just before the wizard closes itself by assigning DialogResult, on Finish or on a
        /// confirmed Cancel, so OnFormClosing skips the confirmation prompt for that close.
        /// </summary>
        private bool _closingFromCode;

        /// <summary>
        /// Key suffixes for _langOptions. Each is appended to a language code, so for code "de" the
        /// engine setting is stored under "de_engine". NeedMorpherSettingsPage finds engine entries
        /// by the "_engine" ending alone.
        /// </summary>
        private const string LangSetting_AcronymMorphing = "_acronyms";
        private const string LangSetting_Engine = "_engine";
        private const string LangSetting_NoApplySuggestions = "_noapplysuggestions";
        private const string LangSetting_NoExactHunspell = "_noexacthunspell";

        /// <summary>
        /// Layout spacing in pixels used by the Layout handlers. Every padding is 8, and the large
        /// vertical spacing of 16 separates blocks such as the title label and the first option
        /// row.
        /// </summary>
        private const int PanelTopPadding = 8;
        private const int PanelBottomPadding = 8;
        private const int PanelLeftPadding = 8;
        private const int PanelRightPadding = 8;
        private const int TopPadding = 8;
        private const int BottomPadding = 8;
        private const int LeftPadding = 8;
        private const int RightPadding = 8;
        private const int PanelControlNormalVerticalSpacing = 8;
        private const int PanelControlLargeVerticalSpacing = 16;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlCatToolSelector;
        private System.Windows.Forms.PictureBox picMemoq;
        private System.Windows.Forms.PictureBox picMemsource;
        private System.Windows.Forms.Panel pnlTopBar;
        private System.Windows.Forms.Label lblWizardCaption;
        private System.Windows.Forms.Label lblMemsource;
        private System.Windows.Forms.Label lblMemoq;
        private System.Windows.Forms.RadioButton optMemsource;
        private System.Windows.Forms.RadioButton optMemoq;
        private System.Windows.Forms.PictureBox picHeaderImage;
        private System.Windows.Forms.Label lblCatToolSelectionTitle;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private JaldeNia.UI.HorizontalSeparator sepButtons;
        private System.Windows.Forms.Panel pnlTermbaseSelector;
        private XlColumnSelector ctlExcelColumnSelector;
        private System.Windows.Forms.Button btnFileLocation;
        private System.Windows.Forms.TextBox txtFileLocation;
        private System.Windows.Forms.Label lblFileLocation;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Panel pnlLanguageSelector;
        private System.Windows.Forms.CheckedListBox lstLanguages;
        private System.Windows.Forms.Label lblLanguages;
        private System.Windows.Forms.Panel pnlOptions;
        private System.Windows.Forms.GroupBox grpOptionsGeneral;
        private System.Windows.Forms.CheckBox chkEditCustomTerms;
        private System.Windows.Forms.ToolTip tltTooltipService;
        private System.Windows.Forms.Label lblOptions;
        private System.Windows.Forms.CheckBox chkProcessExact;
        private System.Windows.Forms.CheckBox chkProcessFuzzyMemoq;
        private System.Windows.Forms.Button btnOptionSplitTermsPreview;
        private System.Windows.Forms.ComboBox cboOptionSplitTermsBy;
        private System.Windows.Forms.CheckBox chkSeparateTerms;
        private System.Windows.Forms.GroupBox grpOptionsLanguage;
        private JaldeNia.UI.VerticalStackPanel pnlLangOptionsContainer;
        private System.Windows.Forms.Panel pnlMorpherSettings;
        private System.Windows.Forms.Label lblMorpherSettings;
        private System.Windows.Forms.Button btnMorpherConfigure;
        private System.Windows.Forms.RadioButton optMorpherManualRetry;
        private System.Windows.Forms.RadioButton optMorpherAutomaticRetry;
        private System.Windows.Forms.ComboBox cboMorpherUser;
        private System.Windows.Forms.Label lblMorpherUser;
        private System.Windows.Forms.Panel pnlFinish;
        private System.Windows.Forms.TextBox txtReviewSettings;
        private System.Windows.Forms.Label lblReviewSettings;
        private System.Windows.Forms.Label lblMorpherUsageQuota;
        private System.Windows.Forms.LinkLabel lnkHowToExport;

        /// <summary>
        /// Order matters here. InitializeComponent creates the controls that localization and the
        /// font changes touch, and every page panel is hidden until OnLoad calls MoveToPage(0).
        /// Event handlers are attached last, so the setup above does not trigger them.
        /// </summary>
        public NewProjectWizard() {
            InitializeComponent();
            LocalizeUi();
            UpdateExportInstructionsLinkText();

            picHeaderImage.Image = Properties.Resources.wizard;

            ChangeOptionbuttonFonts();
            ChangeWizardHeaderFonts();

            // memoQ is the default tool. This runs before OnCatToolChanged is attached, so the
            // handler does not fire for it.
            optMemoq.Checked = true;

            HideAllPageContainers();

            // These handlers position the page panels and the top bar whenever their Layout event
            // fires, which happens on resize and whenever code calls PerformLayout on them.
            pnlCatToolSelector.Layout += OnCatToolSelectorPanelLayout;
            pnlTermbaseSelector.Layout += OnTermbaseSelectorPanelLayout;
            pnlLanguageSelector.Layout += OnLanguageSelectorPanelLayout;
            pnlOptions.Layout += OnOptionsPanelLayout;
            pnlMorpherSettings.Layout += OnMorpherSettingsPanelLayout;
            pnlFinish.Layout += OnFinishPanelLayout;

            pnlTopBar.Layout += OnTopBarPanelLayout;

            lnkHowToExport.LinkClicked += OnExportTermbaseInstructionsLinkClicked;

            // CheckedChanged fires both when optMemoq becomes checked and when it is cleared.
            // Picking optMemsource therefore also reaches OnCatToolChanged through this single
            // subscription.
            optMemoq.CheckedChanged += OnCatToolChanged;

            // The logo pictures and labels act as larger click targets that only check the
            // matching radio button.
            picMemoq.Click += OnMemoqSelect;
            lblMemsource.Click += OnMemsourceSelect;
            lblMemoq.Click += OnMemoqSelect;
            picMemsource.Click += OnMemsourceSelect;

            btnFileLocation.Click += OnTermbaseFileSelectButtonClick;

            // ItemCheck fires before the check state changes, and OnLanguageListChange relies on
            // that when it counts checked items.
            lstLanguages.ItemCheck += OnLanguageListChange;

            btnOptionSplitTermsPreview.Click += OnPreviewDelimiterMatchesButtonClick;
            // Keeps '|' from being typed into the delimiter box; see OnSplitDelimiterListKeyPress.
            cboOptionSplitTermsBy.KeyPress += OnSplitDelimiterListKeyPress;
            chkSeparateTerms.CheckedChanged += OnCheckboxOptionChanged;
            chkProcessExact.CheckedChanged += OnCheckboxOptionChanged;
            chkProcessFuzzyMemoq.CheckedChanged += OnCheckboxOptionChanged;
            chkEditCustomTerms.CheckedChanged += OnCheckboxOptionChanged;

            btnMorpherConfigure.Click += OnConfigureMorpherUsersButtonClick;

            btnHelp.Click += OnHelpButtonClick;
            btnCancel.Click += OnCancelButtonClick;
            btnNext.Click += OnNextButtonClick;
            btnPrev.Click += OnPreviousButtonClick;
        }

        /// <summary>
        /// Plain accessor for _pageIndex: 0 tool, 1 termbase file, 2 languages, 3 options, 4
        /// Morpher settings, 5 review. Setting it does not change the visible panel; only
        /// MoveToPageSimple updates both together.
        /// </summary>
        public int PageIndex {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Gets the selected CAT tool.
        /// </summary>
        public TermAppCatTool SelectedTool {
            // Anything other than a checked optMemoq counts as Memsource, so the result is always
            // one of these two values.
            get {
                return optMemoq.Checked ? TermAppCatTool.MemoQ : TermAppCatTool.Memsource;
            }
        }

        /// <summary>
        /// The path to the selected termbase file.
        /// </summary>
        public string SelectedFilePath {
            // txtFileLocation is read-only and is filled only from the open-file dialog or from
            // the stored FileUniquenessData paths, so its text is either empty or a chosen path.
            get {
                // No need to check what is supported on the current page.
                // The relevant UI controls won't update unless this is the correct page.
                if (_pageIndex < 1) {
                    return string.Empty;
                } else {
                    return txtFileLocation.Text;
                }
            }
        }

        /// <summary>
        /// Gets the selected languages to process.
        /// </summary>
        public List<string> SelectedLanguages {
            // Collects ExtraData1 of each checked ListItem and skips entries of any other type. It
            // sorts the codes case-insensitively with the invariant culture, so the order is
            // alphabetical rather than list order. GetSelectedLanguagesString joins this result,
            // so the sort also makes the delimiter cache key independent of list order.
            get {
                List<string> items = new List<string>();

                foreach (object obj in lstLanguages.CheckedItems) {
                    ListItem item = obj as ListItem;

                    if (item != null) {
                        items.Add(item.ExtraData1);
                    }
                }

                items.Sort(StringComparer.InvariantCultureIgnoreCase);

                return items;
            }
        }

        /// <summary>
        /// Non-null only for the MemoQ tool with an Excel file. It returns null for CSV, for
        /// Memsource, and on page 0, where the path reads as empty.
        /// </summary>
        public List<ColumnLanguageMapping> ExcelColumnLanguageMappings {
            get {
                if (SelectedTool == TermAppCatTool.MemoQ && AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    return ctlExcelColumnSelector.GetLanguageMappings();
                }
                return null;
            }
        }

        /// <summary>
        /// Mirrors ExcelColumnLanguageMappings: it is false whenever that property would be null.
        /// </summary>
        public bool ExcelFirstRowHasColumnNames {
            get {
                if (SelectedTool == TermAppCatTool.MemoQ && AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    return ctlExcelColumnSelector.FirstRowHasColumnNames;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds one LanguageOptions per LanguageOptionsSelector currently on the options page,
        /// keyed case-insensitively by its LanguageCode. The values come from the selectors
        /// themselves, not from _langOptions, so the result stays empty until
        /// SetupLanguageOptionsPanel has run on the way to page 3. Dictionary.Add throws if two
        /// selectors carry the same code.
        /// </summary>
        public Dictionary<string, LanguageOptions> SelectedLanguageOptions {
            get {
                Dictionary<string, LanguageOptions> options = new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase);

                foreach (LanguageOptionsSelector lang in pnlLangOptionsContainer.Controls.OfType<LanguageOptionsSelector>()) {
                    LanguageOptions langOptions = new LanguageOptions {
                        LanguageCode = lang.LanguageCode,
                        AcronymMorphing = lang.AcronymMorphing,
                        MorphologyEngines = lang.MorphologyEngines,
                        NoApplySuggestions = lang.NoApplySuggestions,
                        NoExactHunspell = lang.NoExactHunspell
                    };

                    options.Add(langOptions.LanguageCode, langOptions);
                }

                return options;
            }
        }

        /// <summary>
        /// Returns flags that depend on tool and format, with keys compared case-insensitively.
        /// MemoQ CSV gets three booleans, MemoQ Excel gets only SplitTermTextDelimiter, and
        /// Memsource gets two booleans. A MemoQ file that is neither CSV nor Excel yields an empty
        /// dictionary. The values are read from the check boxes, not from the option bags.
        /// </summary>
        public Dictionary<string, object> AdditionalOptions {
            get {
                Dictionary<string, object> opts = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                TermAppCatTool tool = SelectedTool;
                string filePath = SelectedFilePath;

                if (tool == TermAppCatTool.MemoQ) {
                    if (AppHelpers.IsCsvFile(filePath)) {
                        // MemoQ CSV files.
                        opts.Add("ProcessCustom", chkEditCustomTerms.Checked);
                        opts.Add("ProcessFuzzyMemoq", chkProcessFuzzyMemoq.Checked);
                        opts.Add("ProcessExact", chkProcessExact.Checked);

                    } else if (AppHelpers.IsExcelFile(filePath, true)) {
                        // MemoQ Excel files.
                        opts.Add("SplitTermTextDelimiter", string.Empty);
                        // The delimiter is passed on only when the scan found at least one
                        // delimited cell, splitting is checked, and the box does not hold just
                        // '|'. Example: the scan found two ';' cells, the box is checked and shows
                        // ";", so ";" is returned. If the box is unchecked, the empty string added
                        // above stays.
                        if(_delimiterMatches != null
                            && _delimiterMatches.Item1 != null && _delimiterMatches.Item2 != null && _delimiterMatches.Item3 != null
                            && _delimiterMatches.Item1.Count + _delimiterMatches.Item2.Count + _delimiterMatches.Item3.Count > 0
                            && chkSeparateTerms.Checked
                            && cboOptionSplitTermsBy.Text.Trim() != "|") {
                                opts["SplitTermTextDelimiter"] = cboOptionSplitTermsBy.Text;
                            }
                    }

                } else if (tool == TermAppCatTool.Memsource) {
                    // Memsource Excel files.
                    opts.Add("ProcessCustom", chkEditCustomTerms.Checked);
                    opts.Add("ProcessExact", chkProcessExact.Checked);
                }

                return opts;
            }
        }

        /// <summary>
        /// Index 0 is the anonymous placeholder added by UpdateMorpherUserList. The test
        /// SelectedIndex &gt; 0 makes that entry, like no selection (-1), yield an empty name. The
        /// result is also empty when the Morpher page is not needed, whatever the combo holds.
        /// </summary>
        public string MorpherUser {
            get {
                string user = string.Empty;

                if (_needMorpherPage && cboMorpherUser.Items.Count > 0 && cboMorpherUser.SelectedIndex > 0) {
                    ListItem item = cboMorpherUser.SelectedItem as ListItem;

                    if (item != null) {
                        user = item.Text;
                    }
                }

                return user;
            }
        }

        /// <summary>
        /// False whenever the Morpher page is not needed. Otherwise it follows the radio button,
        /// which InitializeComponent leaves checked.
        /// </summary>
        public bool MorpherAutoRetry {
            get {
                return _needMorpherPage && optMorpherAutomaticRetry.Checked;
            }
        }

        /// <summary>
        /// Holds the result of the last run of NeedMorpherSettingsPage with moveForward true. That
        /// happens on Next from the options page and inside GetStepNumber for pages 4 and 5.
        /// </summary>
        public bool UseMorpher {
            get { return _needMorpherPage; }
        }

        #region Overridden Methods

        /// <summary>
        /// Showing page 0 before base.OnLoad sets the caption, buttons and visible panel before
        /// Load subscribers run and before the form first appears. The constructor left every panel
        /// hidden.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            MoveToPage(0);

            base.OnLoad(e);
        }

        /// <summary>
        /// Only user-initiated closes that are not flagged by _closingFromCode go through
        /// ConfirmClosing, and answering No cancels the close. Closes for other reasons pass
        /// straight through.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (e.CloseReason == CloseReason.UserClosing && !_closingFromCode) {
                if (!ConfirmClosing()) {
                    e.Cancel = true;
                }
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Disposes the component container, which owns the tooltip component created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event Handlers

        private void OnHelpButtonClick(object sender, EventArgs e) {
            AppHelpers.OpenProductDocumentation();
        }

        /// <summary>
        /// A declined confirmation leaves the wizard open. Otherwise the flag is set before
        /// DialogResult, because assigning DialogResult on a modal form closes it. OnFormClosing
        /// must already see the flag so that it does not ask a second time.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e) {
            if (!ConfirmClosing()) {
                return;
            }

            _closingFromCode = true;
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void OnMemoqSelect(object sender, EventArgs e) {
            optMemoq.Checked = true;
        }

        private void OnMemsourceSelect(object sender, EventArgs e) {
            optMemsource.Checked = true;
        }

        /// <summary>
        /// Rejects '|' typed into the delimiter box; the rest of the class treats a box whose
        /// trimmed text is "|" as having no delimiter. KeyPress does not see pasted text, and
        /// AdditionalOptions and PrepareFinishPage still compare against "|".
        /// </summary>
        private void OnSplitDelimiterListKeyPress(object sender, KeyPressEventArgs e) {
            if(e.KeyChar == '|') {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lets the user pick a termbase and decides whether Next may be enabled. MemoQ accepts
        /// CSV, TXT and Excel extensions, while Memsource accepts only Excel. Picking a file
        /// replaces the tool's FileUniquenessData and drops any properties cached on the old one,
        /// so the next Advance step parses the file again. A cancelled dialog leaves the path, the
        /// cache and the buttons unchanged.
        /// </summary>
        private void OnTermbaseFileSelectButtonClick(object sender, EventArgs e) {
            if (SelectedTool == TermAppCatTool.MemoQ) {
                openFileDialog1.Filter = string.Format(
                    "{0}|*.csv;*.txt;*.xlsx;*.xls|{1}|*.csv;*.txt|{2}|*.xlsx;*.xls",
                    Properties.Resources.Wizard_MemoqSupportedFiles_FilterName,
                    Properties.Resources.Wizard_MemoqSupportedFiles_CSV_FilterName,
                    Properties.Resources.Wizard_MemoqSupportedFiles_Excel_FilterName);
            } else {
                openFileDialog1.Filter = string.Format(
                    "{0}|*.xlsx;*.xls",
                    Properties.Resources.Wizard_MemsourceSupportedFiles_Excel_FilterName);
            }
            openFileDialog1.CheckFileExists = true;
            // Clears the name so the dialog does not prefill the "openFileDialog1" text that
            // InitializeComponent assigns.
            openFileDialog1.FileName = "";

            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                txtFileLocation.Text = openFileDialog1.FileName;
                if (SelectedTool == TermAppCatTool.MemoQ) {
                    _memoqTermbaseFile = new FileUniquenessData(openFileDialog1.FileName);
                } else {
                    _memsourceTermbaseFile = new FileUniquenessData(openFileDialog1.FileName);
                }

                // Laying out the termbase page again recomputes whether the Excel column selector
                // is visible for the new path.
                pnlTermbaseSelector.PerformLayout();

                // Assume the termbase is invalid.
                bool isValid = false;

                // This handler only runs on page 1, so SelectedFilePath returns the text just set.
                // For MemoQ Excel files the column selector loads the workbook, and its return
                // value decides validity. COM failures and other exceptions are shown in a message
                // box and leave isValid false, which disables Next.
                if (SelectedTool == TermAppCatTool.MemoQ && AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    SetupColumnSelector();
                    try {
                        isValid = ctlExcelColumnSelector.LoadExcelFile(SelectedFilePath, "");

                    } catch (COMException ex) {
                        MessageBox.Show(
                            OfficeHelpers.GetFormattedComExceptionString(ex, Properties.Resources.Wizard_Error_LoadTermbaseFile_ComError),
                            Properties.Resources.AppTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                    } catch (Exception ex) {
                        MessageBox.Show(
                            ex.Message,
                            Properties.Resources.AppTitle,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                    } finally {
                        btnNext.Enabled = SelectedFilePath != string.Empty && isValid;
                    }

                } else {
                    // If the location of the termbase is specified, enable the Next button.
                    isValid = File.Exists(SelectedFilePath);
                }

                // For CSV files and Memsource workbooks, validity here is only File.Exists; their
                // content is parsed later in AdvanceToLanguageSelector. Example: an existing MemoQ
                // CSV path enables Next even if the file turns out to contain no languages.
                btnNext.Enabled = SelectedFilePath != string.Empty && isValid;
            }
        }

        /// <summary>
        /// Dispatches on the current page. Each case either returns without moving when its input
        /// is missing, or calls an Advance method that validates further and may stay on the page
        /// after showing an error. An index outside 0–5 does nothing.
        /// </summary>
        private void OnNextButtonClick(object sender, EventArgs e) {
            switch (_pageIndex) {
                default: {
                    break;
                }

                case 0: {
                    AdvanceToTermbaseSelector();
                    break;
                }

                case 1: {
                    if (SelectedFilePath == string.Empty) {
                        return;
                    }

                    AdvanceToLanguageSelector();
                    break;
                }

                case 2: {
                    if (lstLanguages.CheckedItems.Count == 0) {
                        return;
                    }

                    AdvanceToOptionsSelector();
                    break;
                }

                // The Morpher page is included only if some stored engine setting has the Morpher
                // flag. This call also refreshes _needMorpherPage, which the review page,
                // UseMorpher and Previous rely on.
                case 3: {
                    if (NeedMorpherSettingsPage(true)) {
                        AdvanceToMorpherSettings();
                    } else {
                        AdvanceToFinishPage();
                    }

                    break;
                }

                case 4: {
                    AdvanceToFinishPage();
                    break;
                }

                // Finish: assigning DialogResult closes the modal form, and _closingFromCode keeps
                // OnFormClosing from asking for confirmation.
                case 5: {
                    _closingFromCode = true;
                    DialogResult = DialogResult.OK;
                    break;
                }
            }
        }

        /// <summary>
        /// Steps back one page, except that the review page skips the Morpher page when it was not
        /// shown. Example: moving from options (3) to review (5) without Morpher, Previous goes
        /// from 5 to 3. Earlier pages are only shown again by MoveToPage, not refilled, so their
        /// controls keep what the user left.
        /// </summary>
        private void OnPreviousButtonClick(object sender, EventArgs e) {
            if (_pageIndex == 5 && !NeedMorpherSettingsPage(false)) {
                MoveToPage(_pageIndex - 2);

            } else {
                MoveToPage(_pageIndex - 1);
            }
        }

        /// <summary>
        /// Copies the four settings of the changed selector into _langOptions, under the language
        /// code plus each suffix, and creates the bag on first use. Engine flags are stored as int.
        /// These entries outlive the selector: SetupLanguageOptionsPanel reads them back when the
        /// page is rebuilt, and NeedMorpherSettingsPage scans the engine entries.
        /// </summary>
        private void OnLanguageOptionsChanged(object sender, EventArgs eventArgs) {
            LanguageOptionsSelector langOptionsSelector = sender as LanguageOptionsSelector;
            if (langOptionsSelector == null) {
                return;
            }

            string code = langOptionsSelector.LanguageCode;
            if (_langOptions == null) {
                _langOptions = new PropertyBag();
            }

            _langOptions[code + LangSetting_Engine] = (int)langOptionsSelector.MorphologyEngines;
            _langOptions[code + LangSetting_AcronymMorphing] = langOptionsSelector.AcronymMorphing;
            _langOptions[code + LangSetting_NoApplySuggestions] = langOptionsSelector.NoApplySuggestions;
            _langOptions[code + LangSetting_NoExactHunspell] = langOptionsSelector.NoExactHunspell;
        }

        /// <summary>
        /// ItemCheck is raised before the new state applies, so CheckedItems still counts the item
        /// being cleared. Unchecking therefore keeps Next enabled only if more than one item is
        /// currently checked. Example: with two checked and one cleared, Count is 2, so Next stays
        /// enabled; with one checked and cleared, Count is 1, so Next is disabled.
        /// </summary>
        private void OnLanguageListChange(object sender, ItemCheckEventArgs e) {
            if (_ignoreEvents) {
                return;
            }

            if (e.NewValue == CheckState.Checked) {
                btnNext.Enabled = true;
            } else {
                btnNext.Enabled = lstLanguages.CheckedItems.Count > 1;
            }
        }

        /// <summary>
        /// Stores the toggled check box into the option bag of the current tool and format, under
        /// the same keys the PrepareOptionsPage_ methods restore from. Check boxes that the current
        /// format does not use are ignored. For the MemoQ Excel split check box, it also enables or
        /// disables the delimiter box and the preview button to match.
        /// </summary>
        private void OnCheckboxOptionChanged(object sender, EventArgs e) {
            if (_ignoreEvents) {
                return;
            }

            if (SelectedTool == TermAppCatTool.MemoQ) {
                // memoQ options.
                if (AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    // Excel file.
                    if (sender == chkSeparateTerms) {
                        UpdatePropertyBagOption(_memoqOptions, "split", chkSeparateTerms.Checked);
                        btnOptionSplitTermsPreview.Enabled = cboOptionSplitTermsBy.Enabled = chkSeparateTerms.Checked;
                    }

                } else if (AppHelpers.IsCsvFile(SelectedFilePath)) {
                    // CSV file.
                    if (sender == chkEditCustomTerms) {
                        UpdatePropertyBagOption(_memoqOptions, "editcustom", chkEditCustomTerms.Checked);

                    } else if (sender == chkProcessFuzzyMemoq) {
                        UpdatePropertyBagOption(_memoqOptions, "processfuzzy", chkProcessFuzzyMemoq.Checked);

                    } else if (sender == chkProcessExact) {
                        UpdatePropertyBagOption(_memoqOptions, "processexact", chkProcessExact.Checked);
                    }
                }

            } else {
                // Memsource options.
                if (sender == chkEditCustomTerms) {
                    UpdatePropertyBagOption(_memsourceOptions, "editcustom", chkEditCustomTerms.Checked);

                } else if (sender == chkProcessExact) {
                    UpdatePropertyBagOption(_memsourceOptions, "processexact", chkProcessExact.Checked);
                }
            }
        }

        /// <summary>
        /// Hands the cached scan results (cells containing ';', ',' and '/' respectively) to a
        /// modal preview, then disposes the dialog.
        /// </summary>
        private void OnPreviewDelimiterMatchesButtonClick(object sender, EventArgs e) {
            DelimiterMatchesPreview dmp = new DelimiterMatchesPreview();
            dmp.DelimiterMatches = _delimiterMatches;
            dmp.ShowDialog();
            if(!dmp.IsDisposed) {
                dmp.Dispose();
            }
        }

        /// <summary>
        /// Opens the settings dialog on its "morpher" tab. Only an OK result rebuilds the account
        /// list. The rebuild also resets the selection to the first primary account, so a choice
        /// made before opening the dialog is not kept.
        /// </summary>
        private void OnConfigureMorpherUsersButtonClick(object sender, EventArgs e) {
            SettingsDialogue dlg = new SettingsDialogue();
            dlg.ActivateTab("morpher");
            dlg.StartPosition = FormStartPosition.CenterParent;

            DialogResult dr = dlg.ShowDialog();
            dlg.Dispose();

            if (dr == DialogResult.OK) {
                // User may have changed the settings, need to update control.
                UpdateMorpherUserList();
            }
        }

        /// <summary>
        /// Keeps the export-instructions link caption in step with the selected tool.
        /// </summary>
        private void OnCatToolChanged(object sender, EventArgs e) {
            UpdateExportInstructionsLinkText();
        }

        /// <summary>
        /// Builds and shows a modal help box with the export steps and screenshots for the selected
        /// tool. Each picture is a new Bitmap built from a resource image. For a tool value other
        /// than the two handled, the box opens empty.
        /// </summary>
        private void OnExportTermbaseInstructionsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            TermAppCatTool tool = SelectedTool;

            HelpBox hb = new HelpBox();
            hb.Size = new System.Drawing.Size(700, 500);
            hb.BackColor = SystemColors.Window;
            hb.DisplayDoNotShowThisMessageCheckbox = false;

            const int padding = 3;
            if (tool == TermAppCatTool.MemoQ) {
                hb.Text = Properties.Resources.Help_MemoqExport_Title;

                hb.AddLabel(Properties.Resources.Help_MemoqExport_Title, true, false, 2, padding, padding);
                hb.AddLabel(Properties.Resources.Help_MemoqExport_Step0, false, true, 1, padding, padding);
                hb.AddLabel(Properties.Resources.Help_MemoqExport_Description, false, false, 0, padding, padding);
                hb.AddPictureBox(new Bitmap(Properties.Resources.memoq_export), padding, padding);

            } else if (tool == TermAppCatTool.Memsource) {
                hb.Text = Properties.Resources.Help_MemsourceExport_Title;

                hb.AddLabel(Properties.Resources.Help_MemsourceExport_Title, true, false, 2, padding, padding);
                hb.AddLabel(Properties.Resources.Help_MemsourceExport_Step0, false, true, 1, padding, padding);
                hb.AddLabel(Properties.Resources.Help_MemsourceExport_Step1, false, false, 0, padding, padding);
                hb.AddPictureBox(new Bitmap(Properties.Resources.memsource_export1), padding, padding);
                hb.AddLabel(Properties.Resources.Help_MemsourceExport_Step2, false, false, 0, padding, padding);
                hb.AddPictureBox(new Bitmap(Properties.Resources.memsource_export2), padding, padding);
            }

            hb.ShowDialog();
            if (hb != null) {
                hb.Dispose();
            }
        }

        /// <summary>
        /// The link is AutoSize and is pinned to the panel bottom using its Height in
        /// OnCatToolSelectorPanelLayout. A new caption can change its size, so the panel is laid
        /// out again to keep the link on the bottom edge.
        /// </summary>
        private void UpdateExportInstructionsLinkText() {
            lnkHowToExport.Text = SelectedTool == TermAppCatTool.MemoQ ? Properties.Resources.Help_MemoqExport_Title : Properties.Resources.Help_MemsourceExport_Title;
            pnlCatToolSelector.PerformLayout();
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Replaces the captions set in InitializeComponent with resource strings.
        /// PrepareFinishPage reuses the check box captions set here as line labels in the review
        /// text.
        /// </summary>
        private void LocalizeUi() {
            this.Text = Properties.Resources.Wizard_Title;

            btnHelp.Text = Properties.Resources.Button_Help;
            btnCancel.Text = Properties.Resources.Button_Cancel;
            btnNext.Text = Properties.Resources.Wizard_Button_Next;
            btnPrev.Text = Properties.Resources.Wizard_Button_Previous;

            lblCatToolSelectionTitle.Text = Properties.Resources.Wizard_SelectCatTool;
            btnFileLocation.Text = Properties.Resources.Wizard_SelectTermbase_Button;
            lblFileLocation.Text = Properties.Resources.Wizard_SelectTermbase_Label;

            lblLanguages.Text = Properties.Resources.Wizard_SelectLanguages_Label;
            grpOptionsLanguage.Text = Properties.Resources.Wizard_LanguageOptions;

            grpOptionsGeneral.Text = Properties.Resources.Wizard_GeneralOptions;
            btnOptionSplitTermsPreview.Text = Properties.Resources.Wizard_SplitDelimiter_Preview_Button;
            chkSeparateTerms.Text = Properties.Resources.Wizard_SplitDelimiter_Checkbox;
            chkProcessExact.Text = Properties.Resources.Wizard_ProcessExact_Label;
            chkProcessFuzzyMemoq.Text = Properties.Resources.Wizard_ProcessFuzzyMemoq_Label;
            chkEditCustomTerms.Text = Properties.Resources.Wizard_ProcessCustom_Label;
            lblOptions.Text = Properties.Resources.Wizard_AdditionalOptions_Label;

            lblMorpherUsageQuota.Text = Properties.Resources.Wizard_MorpherQuotaOptions_Label;
            btnMorpherConfigure.Text = Properties.Resources.Wizard_ConfigureMorpherAccounts_Button;
            optMorpherManualRetry.Text = Properties.Resources.Wizard_MorpherQuotaOptions_ManualRetryOption;
            optMorpherAutomaticRetry.Text = Properties.Resources.Wizard_MorpherQuotaOptions_AutoRetryOption;
            lblMorpherUser.Text = Properties.Resources.Wizard_MorpherQuotaOptions_InitialUserAccountLabel;
            lblMorpherSettings.Text = Properties.Resources.Wizard_MorpherQuotaOptions_SettingsLabel;

            lblReviewSettings.Text = Properties.Resources.Wizard_ReviewSettings_Label;
        }

        /// <summary>
        /// On page 0 nothing has been entered yet, so closing proceeds without a prompt. On any
        /// later page the user must answer Yes.
        /// </summary>
        private bool ConfirmClosing() {
            // Do not ask question if there is nothing to lose.
            if (PageIndex == 0) {
                return true;
            }

            return MessageBox.Show(
                Properties.Resources.Wizard_ClosingConfirmation,
                Properties.Resources.AppTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Both tool labels share one bold Font derived from the form font.
        /// </summary>
        private void ChangeOptionbuttonFonts() {
            Font fntLabel = new Font(this.Font, FontStyle.Bold);

            lblMemoq.Font = fntLabel;
            lblMemsource.Font = fntLabel;
        }

        /// <summary>
        /// The header caption uses the form's font family, 3 points larger and bold. Its height
        /// feeds the top bar height in OnLayout.
        /// </summary>
        private void ChangeWizardHeaderFonts() {
            Font fntLabel = new Font(this.Font.FontFamily, this.Font.Size + 3.0f, FontStyle.Bold);

            lblWizardCaption.Font = fntLabel;
        }

        /// <summary>
        /// Hides all page containers.
        /// </summary>
        private void HideAllPageContainers() {
            // The six panels share the same bounds (see OnLayout). Hiding them all before one is
            // shown leaves a single page visible.
            pnlTermbaseSelector.Visible = false;
            pnlCatToolSelector.Visible = false;
            pnlLanguageSelector.Visible = false;
            pnlOptions.Visible = false;
            pnlMorpherSettings.Visible = false;
            pnlFinish.Visible = false;
        }

        /// <summary>
        /// Fills the options page for the current tool and format after MoveToPage(3). A MemoQ path
        /// that is neither Excel nor CSV leaves the controls as they are.
        /// </summary>
        private void PrepareOptionsPage() {
            if (SelectedTool == TermAppCatTool.MemoQ) {
                if (AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    PrepareOptionsPage_MemoqExcel();

                } else if (AppHelpers.IsCsvFile(SelectedFilePath)) {
                    PrepareOptionsPage_MemoqCSV();
                }

            } else {
                PrepareOptionsPage_MemsourceExcel();
            }
        }

        /// <summary>
        /// Runs on every visit, so the list reflects accounts added in the settings dialog since
        /// the last visit.
        /// </summary>
        private void PrepareMorpherSettingsPage() {
            UpdateMorpherUserList();
        }

        /// <summary>
        /// Rebuilds the account combo: an anonymous placeholder at index 0, then every configured
        /// user with a non-empty name that passes IsValid. The first primary user becomes the
        /// selection, otherwise the placeholder does. primaryUserListIndex takes Items.Count just
        /// before that user is added, which is its coming index and can never be 0. Example: users
        /// A (invalid), B, C (primary) and D (primary) give placeholder, B, C, D, and C is selected
        /// at index 2.
        /// </summary>
        private void UpdateMorpherUserList() {
            cboMorpherUser.Items.Clear();

            List<MorpherUser> users = AppProperties.Instance.MorpherUsers;

            cboMorpherUser.Items.Add(new ListItem(string.Format("< {0} >", Properties.Resources.Morpher_AnonymousUser)));

            int primaryUserListIndex = 0;
            foreach (MorpherUser u in users) {
                if (!string.IsNullOrEmpty(u.Name) && u.IsValid()) {
                    if (u.Primary && primaryUserListIndex == 0) {
                        primaryUserListIndex = cboMorpherUser.Items.Count;
                    }

                    cboMorpherUser.Items.Add(new ListItem(u.Name));
                }
            }

            cboMorpherUser.SelectedIndex = primaryUserListIndex;
        }

        /// <summary>
        /// Writes a plain-text summary of every choice into the review box. Language names are
        /// resolved with a provider that matches how the codes were produced. Memsource and MemoQ
        /// CSV codes use the tool's own provider. MemoQ Excel codes use
        /// TermAppLanguageInfoProvider, which addonProvider signals to GetLocalizedLanguageName.
        /// Codes without info or without a name are left out.
        /// </summary>
        private void PrepareFinishPage() {
            // Sizes the box to fill the panel below its top, with equal left and right insets.
            // OnFinishPanelLayout sets its bounds again whenever the panel is laid out.
            txtReviewSettings.Width = pnlFinish.ClientSize.Width - txtReviewSettings.Left * 2;
            txtReviewSettings.Height = pnlFinish.ClientSize.Height - txtReviewSettings.Top - txtReviewSettings.Margin.Bottom;

            // Termbase info.
            TermAppCatTool tool = SelectedTool;
            string filePath = SelectedFilePath;

            // Show selected languages.
            IBasicLanguageInfoProvider languageProvider = null;
            bool addonProvider = false;

            if (tool == TermAppCatTool.Memsource) {
                languageProvider = new JaldeNia.CAT.Memsource.MemsourceBasicLanguageInfoProvider();

            } else if (tool == TermAppCatTool.MemoQ) {
                if (AppHelpers.IsCsvFile(filePath)) {
                    languageProvider = new JaldeNia.CAT.MemoQ.MemoqBasicLanguageInfoProvider();

                } else {
                    languageProvider = new TermAppLanguageInfoProvider();
                    addonProvider = true;
                }

            } else {
                throw new InvalidOperationException("Invalid CAT tool value.");
            }

            StringBuilder sb = new StringBuilder();

            // Only MemoQ gets the first literal; every other tool value is shown with the second.
            string catTool = tool == TermAppCatTool.MemoQ ? "memoQ" : "Phrase TMS";
            sb.AppendLine(string.Format(Properties.Resources.Wizard_SelectedCatTool, catTool));

            // The format token is the CSV one only for MemoQ CSV files, and any Excel path gets
            // the Excel token. Anything else leaves the token empty, so the file line shows no
            // format.
            string fileFormatToken = string.Empty;
            if (tool == TermAppCatTool.MemoQ && AppHelpers.IsCsvFile(filePath)) {
                fileFormatToken = Properties.Resources.FileFormat_MemoqCSV;

            } else if (AppHelpers.IsExcelFile(filePath, true)) {
                fileFormatToken = Properties.Resources.FileFormat_MsExcel;
            }
            sb.AppendLine(string.Format(Properties.Resources.Wizard_SelectedFile, filePath, fileFormatToken));

            List<string> langs = new List<string>();

            foreach (string code in SelectedLanguages) {
                IBasicLanguageInfo langInfo = languageProvider.GetInfo(code);
                if (langInfo != null) {
                    string langName = TermAppResourceHelpers.GetLocalizedLanguageName(langInfo.Code, addonProvider, tool, langInfo.Name);

                    if (!string.IsNullOrEmpty(langName)) {
                        langs.Add(langName);
                    }
                }
            }

            sb.AppendLine(string.Format(Properties.Resources.Wizard_SelectedLanguages, string.Join(", ", langs)));

            // Term processing settings.
            if (tool == TermAppCatTool.MemoQ) {
                // General options mirror AdditionalOptions: three check boxes for MemoQ CSV, two
                // for Memsource. For MemoQ Excel only the split setting is listed, and only when
                // the scan found delimiter matches. The delimiter line follows only if splitting
                // is checked and the box is not just "|".
                if (AppHelpers.IsCsvFile(filePath)) {
                    // MemoQ CSV files.
                    sb.AppendLine();
                    sb.AppendLine(Properties.Resources.Wizard_GeneralOptions);
                    sb.AppendLine(chkEditCustomTerms.Text + " - " + AppHelpers.BoolToLocalizedString(chkEditCustomTerms.Checked));
                    sb.AppendLine(chkProcessFuzzyMemoq.Text + " - " + AppHelpers.BoolToLocalizedString(chkProcessFuzzyMemoq.Checked));
                    sb.AppendLine(chkProcessExact.Text + " - " + AppHelpers.BoolToLocalizedString(chkProcessExact.Checked));

                } else if (AppHelpers.IsExcelFile(filePath, true)) {
                    // MemoQ Excel files.
                    if(_delimiterMatches != null
                        && _delimiterMatches.Item1 != null && _delimiterMatches.Item2 != null && _delimiterMatches.Item3 != null
                        && _delimiterMatches.Item1.Count + _delimiterMatches.Item2.Count + _delimiterMatches.Item3.Count > 0) {

                        sb.AppendLine(Properties.Resources.Wizard_SplitTermText + " - " + AppHelpers.BoolToLocalizedString(chkSeparateTerms.Checked));
                        if(chkSeparateTerms.Checked && cboOptionSplitTermsBy.Text.Trim() != "|") {
                            sb.AppendLine(Properties.Resources.Wizard_SplitTermText_Delimiter + " - " + cboOptionSplitTermsBy.Text);
                        }
                    }
                }

            } else if (tool == TermAppCatTool.Memsource) {
                // Memsource Excel files.
                sb.AppendLine();
                sb.AppendLine(Properties.Resources.Wizard_GeneralOptions);
                sb.AppendLine(chkEditCustomTerms.Text + " - " + AppHelpers.BoolToLocalizedString(chkEditCustomTerms.Checked));
                sb.AppendLine(chkProcessExact.Text + " - " + AppHelpers.BoolToLocalizedString(chkProcessExact.Checked));
            }

            sb.AppendLine();
            sb.AppendLine(Properties.Resources.Wizard_LanguageOptions);

            // Adds one line per selector on the options page, in panel order, with the engines
            // joined by " + ".
            foreach (LanguageOptionsSelector l in pnlLangOptionsContainer.Controls.OfType<LanguageOptionsSelector>()) {
                sb.AppendLine(string.Format(
                    "{0}: {1} – {2}, {3} – {4}, {5} – {6}, {7} – {8}",
                    l.LanguageName,
                    Properties.Resources.Settings_MorphologyEngine, LanguageOptions.MorphologyEngineToString(l.MorphologyEngines, " + ", true),
                    Properties.Resources.Settings_AcronymMorphing, AppHelpers.BoolToLocalizedString(l.AcronymMorphing),
                    Properties.Resources.Settings_NoApplySuggestions, AppHelpers.BoolToLocalizedString(l.NoApplySuggestions),
                    Properties.Resources.Settings_NoExactHunspell, AppHelpers.BoolToLocalizedString(l.NoExactHunspell)));
            }

            // This section appears only when the Morpher page was part of the path. The account
            // line uses the combo item's text, so the anonymous placeholder is printed by its
            // caption, although MorpherUser returns an empty string for it.
            if (_needMorpherPage) {
                sb.AppendLine();
                sb.AppendLine(Properties.Resources.Wizard_MorpherSettingsCaption);
                ListItem item = cboMorpherUser.SelectedItem as ListItem;
                sb.AppendLine(string.Format(Properties.Resources.Settings_MorpherAccount, (item == null ? string.Empty : item.Text)));

                if (optMorpherAutomaticRetry.Checked) {
                    sb.AppendLine(Properties.Resources.Settings_MorpherQuota_Cycle);
                } else {
                    sb.AppendLine(Properties.Resources.Settings_MorpherQuota_Prompt);
                }
            }

            txtReviewSettings.Text = sb.ToString();
        }

        /// <summary>
        /// Rebuilds the delimiter list from the scan, listing only the delimiters that occur, in
        /// the order ';', '/', ','. It then restores the split check box from _memoqOptions. A null
        /// scan, or one without matches, leaves the split check box untouched, and
        /// OnOptionsPanelLayout hides the general group in that case.
        /// </summary>
        private void PrepareOptionsPage_MemoqExcel() {
            bool containsDelimitedData = false;

            // Setup split terms settings.
            if (_delimiterMatches != null && _delimiterMatches.Item1 != null && _delimiterMatches.Item2 != null && _delimiterMatches.Item3 != null) {
                _ignoreEvents = true;

                // Populate delimiter list.
                string text = cboOptionSplitTermsBy.Text.Trim();
                // The trimmed previous text is kept before Clear, so a delimiter chosen on an
                // earlier visit survives the rebuild.
                cboOptionSplitTermsBy.Items.Clear();

                if (_delimiterMatches.Item1.Count > 0) {
                    cboOptionSplitTermsBy.Items.Add(";");
                    containsDelimitedData = true;
                }

                if (_delimiterMatches.Item3.Count > 0) {
                    cboOptionSplitTermsBy.Items.Add("/");
                    containsDelimitedData = true;
                }

                if (_delimiterMatches.Item2.Count > 0) {
                    cboOptionSplitTermsBy.Items.Add(",");
                    containsDelimitedData = true;
                }

                // Set value.
                if (cboOptionSplitTermsBy.Items.Count > 0) {
                    // The old text is restored even if it is no longer in the rebuilt list; an
                    // empty or "|" text falls back to the first listed delimiter. Example: old
                    // text "," with only ';' found shows ","; old text "" shows ";".
                    if (text != string.Empty && text != "|") {
                        cboOptionSplitTermsBy.Text = text;

                    } else {
                        cboOptionSplitTermsBy.Text = cboOptionSplitTermsBy.Items[0].ToString();
                    }
                }

                _ignoreEvents = false;
            }

            // Only show the controls if matches are available.
            if (containsDelimitedData) {
                _ignoreEvents = true;
                if (_memoqOptions == null) {
                    _memoqOptions = new PropertyBag();
                }

                // A missing "split" entry defaults to false and is written back, so later reads
                // find a stored value.
                bool value = false;
                object prop_value = _memoqOptions["split"];

                if (prop_value != null) {
                    value = (bool)prop_value;

                } else {
                    _memoqOptions["split"] = value;
                }

                chkSeparateTerms.Checked = value;

                // The delimiter box and the preview button follow the restored check box, because
                // OnCheckboxOptionChanged is suppressed during this method.
                btnOptionSplitTermsPreview.Enabled = cboOptionSplitTermsBy.Enabled = chkSeparateTerms.Checked;
                _ignoreEvents = false;
            }
        }

        /// <summary>
        /// Sets the MemoQ tooltips on the three CSV check boxes and restores them from
        /// _memoqOptions. Each missing entry defaults to false, and that default is stored. The
        /// keys match those OnCheckboxOptionChanged writes, so a value toggled earlier reappears
        /// when the page is revisited.
        /// </summary>
        private void PrepareOptionsPage_MemoqCSV() {
            tltTooltipService.SetToolTip(
                chkEditCustomTerms,
                Properties.Resources.Wizard_OptionTooltip_EditCustom_Memoq);

            tltTooltipService.SetToolTip(
                chkProcessFuzzyMemoq,
                Properties.Resources.Wizard_OptionTooltip_EditFuzzy_Memoq);

            tltTooltipService.SetToolTip(
                chkProcessExact,
                Properties.Resources.Wizard_OptionTooltip_EditExact_Memoq);

            _ignoreEvents = true;

            if (_memoqOptions == null) {
                _memoqOptions = new PropertyBag();
            }

            bool value = false;
            object prop_value = _memoqOptions["editcustom"];

            if (prop_value != null) {
                value = (bool)prop_value;

            } else {
                _memoqOptions["editcustom"] = value;
            }

            chkEditCustomTerms.Checked = value;

            value = false;
            prop_value = _memoqOptions["processfuzzy"];

            if (prop_value != null) {
                value = (bool)prop_value;

            } else {
                _memoqOptions["processfuzzy"] = value;
            }

            chkProcessFuzzyMemoq.Checked = value;

            value = false;
            prop_value = _memoqOptions["processexact"];

            if (prop_value != null) {
                value = (bool)prop_value;

            } else {
                _memoqOptions["processexact"] = value;
            }

            chkProcessExact.Checked = value;

            _ignoreEvents = false;
        }

        /// <summary>
        /// Same as the MemoQ CSV version, but with the Memsource tooltips, two check boxes and
        /// _memsourceOptions. This keeps the two tools' choices separate when the user switches
        /// tools.
        /// </summary>
        private void PrepareOptionsPage_MemsourceExcel() {
            tltTooltipService.SetToolTip(
                chkEditCustomTerms,
                Properties.Resources.Wizard_OptionTooltip_EditCustom_Memsource);

            tltTooltipService.SetToolTip(
                chkProcessExact,
                Properties.Resources.Wizard_OptionTooltip_EditExact_Memsource);

            _ignoreEvents = true;

            if (_memsourceOptions == null) {
                _memsourceOptions = new PropertyBag();
            }

            bool value = false;
            object prop_value = _memsourceOptions["editcustom"];

            if (prop_value != null) {
                value = (bool)prop_value;

            } else {
                _memsourceOptions["editcustom"] = value;
            }

            chkEditCustomTerms.Checked = value;

            value = false;
            prop_value = _memsourceOptions["processexact"];

            if (prop_value != null) {
                value = (bool)prop_value;

            } else {
                _memsourceOptions["processexact"] = value;
            }

            chkProcessExact.Checked = value;

            _ignoreEvents = false;
        }

        /// <summary>
        /// Prepares the column selector before each workbook load. The language provider is created
        /// only once, and LoadedRowCount is set to -1, replacing the 50 given in
        /// InitializeComponent.
        /// </summary>
        private void SetupColumnSelector() {
            if (ctlExcelColumnSelector.LanguageInfoProvider == null) {
                ctlExcelColumnSelector.LanguageInfoProvider = new TermAppLanguageInfoProvider();
            }

            ctlExcelColumnSelector.LoadedRowCount = -1;
        }

        /// <summary>
        /// Computes the step number shown in the caption. It counts from 1 and skips the Morpher
        /// page when that page is not used. Pages 0–3 are steps 1–4, and page 4 is step 5. Page 5
        /// is step 6 with the Morpher page and step 5 without it. The call re-evaluates
        /// NeedMorpherSettingsPage(true), which also updates _needMorpherPage.
        /// </summary>
        private int GetStepNumber() {
            if (_pageIndex <= 3) {
                return _pageIndex + 1;
            }

            if (NeedMorpherSettingsPage(true)) {
                return _pageIndex + 1;

            } else {
                return _pageIndex;
            }
        }

        /// <summary>
        /// Fills the language list with every language of the chosen file, all checked, and enables
        /// Next when at least one was added. MemoQ Excel languages come from the column bindings.
        /// CSV and Memsource languages come from the "languages" list that
        /// AdvanceToLanguageSelector cached on the tool's FileUniquenessData.
        /// </summary>
        private void LoadLanguageList() {
            _ignoreEvents = true;
            lstLanguages.Items.Clear();

            if (SelectedTool == TermAppCatTool.MemoQ) {
                if (AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    List<ColumnLanguageMapping> bindings = ctlExcelColumnSelector.GetLanguageMappings();

                    if (bindings != null && bindings.Count > 0) {
                        LoadLanguageListFromColumnBindings(bindings);
                    }

                } else if (AppHelpers.IsCsvFile(SelectedFilePath)) {
                    if (_memoqTermbaseFile == null) {
                        return;
                    }

                    // The cast `as List<string>` turns a value of any other type into null, which
                    // LoadLanguageListFromList ignores.
                    object val = _memoqTermbaseFile.GetCustomProperty("languages");
                    if (val != null) {
                        LoadLanguageListFromList(val as List<string>, TermAppCatTool.MemoQ);
                    }
                }

            } else if (SelectedTool == TermAppCatTool.Memsource) {
                if (_memsourceTermbaseFile == null) {
                    return;
                }

                object val = _memsourceTermbaseFile.GetCustomProperty("languages");
                if (val != null) {
                    LoadLanguageListFromList(val as List<string>, TermAppCatTool.Memsource);
                }
            }

            _ignoreEvents = false;
            // Next depends only on whether any language was listed, since every added item starts
            // checked.
            btnNext.Enabled = lstLanguages.Items.Count > 0;
        }

        /// <summary>
        /// Adds one checked item per distinct language code in the column bindings, named through
        /// TermAppLanguageInfoProvider. Codes the provider does not know, and names that resolve
        /// empty, are skipped. Example: columns B and C bound to the same code give a single item.
        /// </summary>
        private void LoadLanguageListFromColumnBindings(List<ColumnLanguageMapping> bindings) {
            if (bindings == null) {
                return;
            }

            IEnumerable<string> langCodes = bindings.Select(binding => binding.LanguageCode).Distinct();
            TermAppLanguageInfoProvider provider = new TermAppLanguageInfoProvider();

            foreach (string code in langCodes) {
                IExtendedLanguageInfo info = provider.GetInfo(code);

                if (info != null) {
                    string langName = TermAppResourceHelpers.GetLocalizedLanguageName(info.Code, true, TermAppCatTool.MemoQ, info.Name);

                    if (!string.IsNullOrEmpty(langName)) {
                        lstLanguages.Items.Add(new ListItem(langName, 0, info.Code, info.Code), true);
                    }
                }
            }
        }

        /// <summary>
        /// Each file code passes three lookups: the tool's provider gives its info, GetMappingCode
        /// maps it to a TermAppLanguageInfoProvider code, and that provider must know the mapped
        /// code. A code that fails any step, or whose localized name is empty, is skipped. Each
        /// item keeps both the tool code and the mapped code.
        /// </summary>
        private void LoadLanguageListFromList(List<string> languages, TermAppCatTool catTool) {
            if (languages == null) {
                return;
            }

            CatBasicLanguageInfoProvider catProvider = null;
            if (catTool == TermAppCatTool.MemoQ) {
                catProvider = new JaldeNia.CAT.MemoQ.MemoqBasicLanguageInfoProvider();

            } else if (catTool == TermAppCatTool.Memsource) {
                catProvider = new JaldeNia.CAT.Memsource.MemsourceBasicLanguageInfoProvider();

            } else {
                throw new InvalidOperationException("Invalid CAT tool value.");
            }

            TermAppLanguageInfoProvider addonProvider = new TermAppLanguageInfoProvider();

            foreach (string code in languages) {
                IBasicLanguageInfo catInfo = catProvider.GetInfo(code);

                if (catInfo != null) {
                    string mappedCode = catProvider.GetMappingCode(catInfo.Code);

                    if (!string.IsNullOrEmpty(mappedCode)) {
                        IExtendedLanguageInfo addonInfo = addonProvider.GetInfo(mappedCode);

                        if (addonInfo != null) {
                            string langName = TermAppResourceHelpers.GetLocalizedLanguageName(catInfo.Code, false, catTool, catInfo.Name);

                            if (!string.IsNullOrEmpty(langName)) {
                                lstLanguages.Items.Add(new ListItem(langName, 0, catInfo.Code, addonInfo.Code), true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the comma-joined, sorted selection, such as "de,ru". AdvanceToOptionsSelector
        /// uses it as the cache key for delimiter scans.
        /// </summary>
        private string GetSelectedLanguagesString() {
            return string.Join(",", SelectedLanguages.ToArray());
        }
        
        /// <summary>
        /// Scans the loaded worksheet rows for cells that contain ';', ',' or '/' in columns bound
        /// to checked languages, and returns those cells per delimiter in Item1, Item2 and Item3. A
        /// cell with several delimiters lands in several lists. Returns null when there are no
        /// bindings, no loaded data, or no rows after the optional header row.
        /// </summary>
        private Tuple<List<string>, List<string>, List<string>> FindDelimiterMatches() {
            Tuple<List<string>, List<string>, List<string>> matches = null;

            List<int> columnIndexes = new List<int>();
            // Holds the codes of the checked languages; a column binding counts only if its
            // language is among them.
            Dictionary<string, List<int>> langMap = new Dictionary<string, List<int>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (object obj in lstLanguages.CheckedItems) {
                ListItem item = obj as ListItem;
                if (item != null) {
                    langMap.Add(item.ExtraData1, new List<int>());
                }
            }

            List<ColumnLanguageMapping> bindings = ctlExcelColumnSelector.GetLanguageMappings();
            if (bindings == null) {
                return null;
            }

            foreach (ColumnLanguageMapping clm in bindings) {
                List<int> indexes = null;
                if (langMap.TryGetValue(clm.LanguageCode, out indexes)) {
                    indexes.Add(clm.ColumnIndex);
                    columnIndexes.Add(clm.ColumnIndex);
                }
            }

            List<string> lst1 = new List<string>();
            List<string> lst2 = new List<string>();
            List<string> lst3 = new List<string>();

            // Extract parts.
            ExcelData data = ctlExcelColumnSelector.LoadedData;
            if (data != null) {
                string token = null;
                int index = 0;

                // Populate sparse selector.
                Dictionary<int, int> map = new Dictionary<int, int>();
                // Loaded columns may be sparse, so each sheet column index is translated to its
                // position in a row's cell array. Bound columns absent from the loaded data are
                // skipped below.
                foreach (ExcelColumn col in data.Columns) {
                    map.Add(col.Index, col.ArrayIndex);
                }

                // Analyze.
                int firstRow = 0;
                // The header row is excluded so that column names are not reported as delimited
                // terms. Example: a header plus 10 rows scans rows 1–10; a header alone leaves no
                // data rows and gives a null result.
                if (ctlExcelColumnSelector.FirstRowHasColumnNames) {
                    firstRow = 1;
                }

                if (data.Rows.Count > firstRow) {
                    for (int i = firstRow; i < data.Rows.Count; i++) {
                        ExcelRow row = data.Rows[i];

                        // Each row is checked once for every bound column of a checked language.
                        for (int j = 0; j < columnIndexes.Count; j++) {
                            if (map.TryGetValue(columnIndexes[j], out index)) {
                                token = row.CellValueString(index);

                                if (ContainsTermDelimiter(token, ";")) {
                                    lst1.Add(token);
                                }

                                if (ContainsTermDelimiter(token, ",")) {
                                    lst2.Add(token);
                                }

                                if (ContainsTermDelimiter(token, "/")) {
                                    lst3.Add(token);
                                }
                            }
                        }
                    }

                    // The tuple is created even when all three lists are empty; callers test the
                    // counts to decide whether splitting is offered.
                    matches = new Tuple<List<string>, List<string>, List<string>>(lst1, lst2, lst3);
                }
            }
            return matches;
        }

        /// <summary>
        /// True when the delimiter occurs somewhere other than as the final character. Example:
        /// "a;b" has ';' at 1, which is less than length−1 = 2, so true. "ab;" has it only at 2;
        /// the next search from 3 fails, so false. Blank text or a blank delimiter gives false. The
        /// test uses the start position, which equals the end for single-character delimiters.
        /// </summary>
        private bool ContainsTermDelimiter(string haystack, string delimiter) {
            // The delimiter cannot be the last character.
            if (string.IsNullOrWhiteSpace(haystack)) {
                return false;
            }

            if (string.IsNullOrWhiteSpace(delimiter)) {
                return false;
            }

            int index = haystack.IndexOf(delimiter, 0, StringComparison.Ordinal);
            if (index >= 0) {
                while (index >= 0) {
                    if (index < haystack.Length - 1) {
                        return true;
                    }

                    index = haystack.IndexOf(delimiter, index + 1, StringComparison.Ordinal);
                }
            }

            return false;
        }

        #region Page advancement

        /// <summary>
        /// On leaving the language page for a MemoQ Excel file, the delimiter scan comes from the
        /// cache on _memoqTermbaseFile or from a fresh scan. Then the per-language selectors are
        /// rebuilt, page 3 is shown, and the general options are filled. PrepareOptionsPage runs
        /// last because it reads the _delimiterMatches set above.
        /// </summary>
        private void AdvanceToOptionsSelector() {
            if (lstLanguages.CheckedItems.Count == 0) {
                return;
            }

            // Perform parsing of term languages.
            if (SelectedTool == TermAppCatTool.MemoQ && AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                if (_memoqTermbaseFile == null) {
                    _memoqTermbaseFile = new FileUniquenessData(SelectedFilePath);
                }

                const string delim_languages = "delim_languages";
                const string delim_matches = "delim_matches";

                // Find delimiters in termbase Excel file.
                string selLang = GetSelectedLanguagesString();

                object oldLang = _memoqTermbaseFile.GetCustomProperty(delim_languages);
                object oldResults = _memoqTermbaseFile.GetCustomProperty(delim_matches);

                // A rescan happens when nothing is cached, when the language string differs, or
                // when the file was modified. Example: "de,ru" is cached and the user clears ru,
                // so "de" differs and the sheet is rescanned. A null scan result is cached as null
                // and is therefore rescanned on every visit.
                if (oldLang == null || oldResults == null
                    || !string.Equals(selLang, (string)oldLang, StringComparison.OrdinalIgnoreCase)
                    || _memoqTermbaseFile.IsModified()) {

                        // File has not been investigated or language set or file has been modified
                        Tuple<List<string>, List<string>, List<string>> delims = FindDelimiterMatches();
                        _memoqTermbaseFile.RefreshFileInfo();
                        _memoqTermbaseFile.SetCustomProperty(delim_languages, selLang);
                        _memoqTermbaseFile.SetCustomProperty(delim_matches, delims);
                        _delimiterMatches = delims;

                } else {
                    // Reuses the tuple cached for the same language set on an unchanged file.
                    _delimiterMatches = (Tuple<List<string>, List<string>, List<string>>)oldResults;
                }
            }

            SetupLanguageOptionsPanel();
            MoveToPage(3);
            PrepareOptionsPage();
        }

        private void AdvanceToMorpherSettings() {
            MoveToPage(4);
            PrepareMorpherSettingsPage();
        }

        private void AdvanceToFinishPage() {
            MoveToPage(5);
            PrepareFinishPage();
        }

        /// <summary>
        /// Determines if the wizard should contain Morpher settings page.
        /// </summary>
        /// <param name="moveForward">True if the wizard is asking this because the user clicked Next button; or false if the user clicked the Previous button.</param>
        /// <returns>True if the wizard should have Morpher settings page; otherwise false.</returns>
        private bool NeedMorpherSettingsPage(bool moveForward) {
            // Going back reuses the result of the last forward evaluation instead of scanning
            // again.
            if (!moveForward) {
                // User moved backwards.
                return _needMorpherPage;
            }

            // Moving forward, the result is true if any stored engine entry in _langOptions has
            // the Morpher bit set, alone or with other engines; the test masks the stored int with
            // that flag. SetupLanguageOptionsPanel writes an engine entry for every language it
            // shows, so languages that take Morpher from app-wide settings count even if never
            // edited.
            _needMorpherPage = false;
            if (_langOptions != null) {
                // Existing user config contains modified settings.
                Dictionary<string, object> props = _langOptions.Properties;
                if (props != null) {
                    foreach (KeyValuePair<string, object> kvp in props) {
                        if (kvp.Key.EndsWith(LangSetting_Engine)) {
                            object val = kvp.Value;
                            if (val != null && ((int)val & (int)MorphologyEngine.Morpher) == (int)MorphologyEngine.Morpher) {
                                _needMorpherPage = true;
                                break;
                            }
                        }
                    }
                }
            }

            return _needMorpherPage;
        }

        /// <summary>
        /// For each setting, a value stored in _langOptions during this wizard run wins, then the
        /// app-wide LanguageOptions for the code; otherwise the selector keeps its own default.
        /// Without a bag, only the app-wide settings apply.
        /// </summary>
        private void SetupLanguageOptionsSelector(LanguageOptionsSelector langOptionsSelector) {
            if (langOptionsSelector == null) {
                return;
            }

            Dictionary<string, LanguageOptions> langSettings = AppProperties.Instance.LanguageOptions;
            string langCode = langOptionsSelector.LanguageCode;

            // See if this language was modified during wizard operation.
            if (_langOptions != null) {
                object val = _langOptions[langCode + LangSetting_Engine];
                LanguageOptions opts;
                if (val != null) {
                    langOptionsSelector.MorphologyEngines = (MorphologyEngine)val;

                } else if (langSettings != null && langSettings.TryGetValue(langCode, out opts)) {
                    langOptionsSelector.MorphologyEngines = opts.MorphologyEngines;
                }

                val = _langOptions[langCode + LangSetting_AcronymMorphing];
                if (val != null) {
                    langOptionsSelector.AcronymMorphing = (bool)val;

                } else if (langSettings != null && langSettings.TryGetValue(langCode, out opts)) {
                    langOptionsSelector.AcronymMorphing = opts.AcronymMorphing;
                }

                val = _langOptions[langCode + LangSetting_NoApplySuggestions];
                if (val != null) {
                    langOptionsSelector.NoApplySuggestions = (bool)val;

                } else if (langSettings != null && langSettings.TryGetValue(langCode, out opts)) {
                    langOptionsSelector.NoApplySuggestions = opts.NoApplySuggestions;
                }

                val = _langOptions[langCode + LangSetting_NoExactHunspell];
                if (val != null) {
                    langOptionsSelector.NoExactHunspell = (bool)val;

                } else {
                    LanguageOptions opts2;
                    if (langSettings != null && langSettings.TryGetValue(langCode, out opts2)) {
                        langOptionsSelector.NoExactHunspell = opts2.NoExactHunspell;
                    }
                }
            } else {
                LanguageOptions opt;
                if (langSettings != null && langSettings.TryGetValue(langCode, out opt)) {
                    langOptionsSelector.MorphologyEngines = opt.MorphologyEngines;
                    langOptionsSelector.AcronymMorphing = opt.AcronymMorphing;
                    langOptionsSelector.NoApplySuggestions = opt.NoApplySuggestions;
                    langOptionsSelector.NoExactHunspell = opt.NoExactHunspell;
                }
            }
        }

        /// <summary>
        /// Rebuilds one LanguageOptionsSelector per selected language on the options page. Selected
        /// codes are first converted to TermAppLanguageInfoProvider codes: directly for MemoQ
        /// Excel, through GetMappingCode for CSV and Memsource. Each selector is restored by
        /// SetupLanguageOptionsSelector and then written back to _langOptions, so every shown
        /// language has stored entries.
        /// </summary>
        private void SetupLanguageOptionsPanel() {
            pnlLangOptionsContainer.HorizontalSeparators = true;
            pnlLangOptionsContainer.Controls.Clear();

            List<string> langs = SelectedLanguages;

            if (langs.Count > 0) {
                TermAppCatTool tool = SelectedTool;
                string filePath = SelectedFilePath;

                // Show selected languages.
                IBasicLanguageInfoProvider languageProvider = null;
                bool addonProvider = false;

                if (tool == TermAppCatTool.Memsource) {
                    languageProvider = new JaldeNia.CAT.Memsource.MemsourceBasicLanguageInfoProvider();

                } else if (tool == TermAppCatTool.MemoQ) {
                    if (AppHelpers.IsCsvFile(filePath)) {
                        languageProvider = new JaldeNia.CAT.MemoQ.MemoqBasicLanguageInfoProvider();

                    } else {
                        languageProvider = new TermAppLanguageInfoProvider();
                        addonProvider = true;
                    }

                } else {
                    throw new InvalidOperationException("Invalid CAT tool value.");
                }

                List<string> langCodes = new List<string>();
                foreach (string code in langs) {
                    IBasicLanguageInfo langInfo = languageProvider.GetInfo(code);

                    if (langInfo != null) {
                        if (addonProvider) {
                            langCodes.Add(langInfo.Code);

                        } else {
                            string mappedCode = ((CatBasicLanguageInfoProvider)languageProvider).GetMappingCode(langInfo.Code);

                            if (!string.IsNullOrEmpty(mappedCode)) {
                                langCodes.Add(mappedCode);
                            }
                        }
                    }
                }

                // From here on, every code is a TermAppLanguageInfoProvider code, so that provider
                // resolves them for every tool.
                if (!addonProvider) {
                    languageProvider = new TermAppLanguageInfoProvider();
                }

                // Distinct avoids two selectors for one language when different file codes map to
                // the same code.
                foreach (string code in langCodes.Distinct()) {
                    IBasicLanguageInfo langInfo = languageProvider.GetInfo(code);

                    if (langInfo != null) {
                        LanguageOptionsSelector selector = new LanguageOptionsSelector();
                        selector.LanguageName = TermAppResourceHelpers.GetLocalizedLanguageName(langInfo.Code, true, tool, langInfo.Name);
                        selector.LanguageCode = langInfo.Code;
                        selector.OptionsChanged += OnLanguageOptionsChanged;

                        SetupLanguageOptionsSelector(selector);

                        if (_langOptions == null) {
                            _langOptions = new PropertyBag();
                        }

                        _langOptions[langInfo.Code + LangSetting_Engine] = (int)selector.MorphologyEngines;
                        _langOptions[langInfo.Code + LangSetting_AcronymMorphing] = selector.AcronymMorphing;
                        _langOptions[langInfo.Code + LangSetting_NoApplySuggestions] = selector.NoApplySuggestions;
                        _langOptions[langInfo.Code + LangSetting_NoExactHunspell] = selector.NoExactHunspell;

                        // The stack panel places it; Mono's auto-scroll leaves fill-docked
                        // children out of the scrollable height, top-docked ones not.
                        selector.Dock = DockStyle.Top;

                        pnlLangOptionsContainer.Controls.Add(selector);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the chosen file before the language page. MemoQ Excel needs at least one
        /// column bound to a language, otherwise an error is shown. CSV and Memsource files are
        /// parsed for their language codes only on the first visit or when the file changed, and
        /// the outcome is cached as "correct" and "languages". The page changes only for a correct
        /// file; parse exceptions go to the AppHelpers handlers, and the wizard stays on page 1.
        /// </summary>
        private void AdvanceToLanguageSelector() {
            if (SelectedTool == TermAppCatTool.MemoQ) {
                if (AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    if (_memoqTermbaseFile == null) {
                        _memoqTermbaseFile = new FileUniquenessData(SelectedFilePath);
                    }

                    List<ColumnLanguageMapping> bindings = ctlExcelColumnSelector.GetLanguageMappings();

                    if (bindings == null || bindings.Count == 0) {
                        MessageBox.Show(Properties.Resources.Wizard_NoLanguagesSelected, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    MoveToPage(2);
                    LoadLanguageList();

                } else if (AppHelpers.IsCsvFile(SelectedFilePath)) {
                    try {
                        if (_memoqTermbaseFile == null) {
                            _memoqTermbaseFile = new FileUniquenessData(SelectedFilePath);
                        }

                        object prop = _memoqTermbaseFile.GetCustomProperty("correct");
                        // A MemoQ CSV file counts as correct if it has at least one language. A
                        // file without languages keeps the wizard on this page, with no message
                        // shown here.
                        if (prop == null || !(bool)prop || _memoqTermbaseFile.IsModified()) {
                            List<string> langs = JaldeNia.CAT.MemoQ.MemoqCsvFlatTb.GetFileLanguageCodes(SelectedFilePath);

                            prop = (langs != null && langs.Count > 0);

                            _memoqTermbaseFile.RefreshFileInfo();
                            _memoqTermbaseFile.SetCustomProperty("correct", prop);
                            _memoqTermbaseFile.SetCustomProperty("languages", langs);
                        }

                        if ((bool)prop) {
                            MoveToPage(2);
                            LoadLanguageList();
                        }

                    } catch (JaldeNia.CAT.MemoQ.MemoqCsvFlatTbException ex) {
                        AppHelpers.HandleMemoqException(ex, SelectedFilePath);
                    }
                }

            } else if (SelectedTool == TermAppCatTool.Memsource) {
                if (SelectedFilePath == string.Empty) {
                    return;
                }

                try {
                    if (_memsourceTermbaseFile == null) {
                        _memsourceTermbaseFile = new FileUniquenessData(SelectedFilePath);
                    }

                    object prop = _memsourceTermbaseFile.GetCustomProperty("correct");
                    if (prop == null || !(bool)prop || _memsourceTermbaseFile.IsModified()) {
                        List<string> langs = JaldeNia.CAT.Memsource.MemsourceExcelFlatTb.GetFileLanguageCodes(SelectedFilePath);

                        // Memsource needs at least two languages. One or none shows an error, and
                        // the file is cached as incorrect.
                        if (langs != null && langs.Count > 1) {
                            prop = true;

                        } else {
                            prop = false;
                            MessageBox.Show(Properties.Resources.MemsourceError_TooFewLanguages, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        _memsourceTermbaseFile.RefreshFileInfo();
                        _memsourceTermbaseFile.SetCustomProperty("correct", prop);
                        _memsourceTermbaseFile.SetCustomProperty("languages", langs);
                    }

                    if ((bool)prop) {
                        MoveToPage(2);
                        LoadLanguageList();
                    }

                } catch (JaldeNia.CAT.Memsource.MemsourceExcelFlatTbException ex) {
                    AppHelpers.HandleMemsourceException(ex, SelectedFilePath);

                } catch (COMException ex) {
                    MessageBox.Show(
                        OfficeHelpers.GetFormattedComExceptionString(ex, Properties.Resources.Wizard_Error_LoadTermbaseFile_ComError),
                        Properties.Resources.AppTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Restores the path chosen earlier for the selected tool, so switching tools shows each
        /// tool's own file. MoveToPage sets _pageIndex to 1 before UpdateButtons reads
        /// SelectedFilePath; at index 0 the path would read as empty. The column selector is shown
        /// only for a MemoQ Excel path.
        /// </summary>
        private void AdvanceToTermbaseSelector() {
            if (SelectedTool == TermAppCatTool.MemoQ) {
                txtFileLocation.Text = _memoqTermbaseFile != null ? _memoqTermbaseFile.FilePath : string.Empty;

            } else {
                txtFileLocation.Text = _memsourceTermbaseFile != null ? _memsourceTermbaseFile.FilePath : string.Empty;
            }

            MoveToPage(1);

            bool visible = SelectedTool == TermAppCatTool.MemoQ && SelectedFilePath != string.Empty && AppHelpers.IsExcelFile(SelectedFilePath, true);
            ctlExcelColumnSelector.Visible = visible;
        }

        #endregion

        /// <summary>
        /// Moves the wizard to a specific step.
        /// </summary>
        /// <param name="newPage">New page index.</param>
        private void MoveToPage(int newPage) {
            // Every case first makes the panel current through MoveToPageSimple, so GetStepNumber
            // and SelectedFilePath see the new index; then it sets the buttons and the step
            // caption. Previous is hidden only on page 0, Next starts disabled only on page 1
            // without a path, and page 5 turns Next into a bold Finish button. Other indexes only
            // lay out the top bar again.
            switch (newPage) {
                case 0: {
                    MoveToPageSimple(pnlCatToolSelector, 0);
                    UpdateButtons(false, true, Properties.Resources.Wizard_Button_Next);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_ToolSelection, GetStepNumber());
                    break;
                }

                case 1: {
                    MoveToPageSimple(pnlTermbaseSelector, 1);
                    UpdateButtons(true, SelectedFilePath != string.Empty, Properties.Resources.Wizard_Button_Next);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_TermbaseSelection, GetStepNumber());
                    break;
                }

                case 2: {
                    MoveToPageSimple(pnlLanguageSelector, 2);
                    UpdateButtons(true, true, Properties.Resources.Wizard_Button_Next);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_LanguageSelection, GetStepNumber());
                    break;
                }

                case 3: {
                    MoveToPageSimple(pnlOptions, 3);
                    UpdateButtons(true, true, Properties.Resources.Wizard_Button_Next);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_OptionsSelection, GetStepNumber());
                    break;
                }

                case 4: {
                    MoveToPageSimple(pnlMorpherSettings, 4);
                    UpdateButtons(true, true, Properties.Resources.Wizard_Button_Next);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_MorpherSettings, GetStepNumber());
                    break;
                }

                case 5: {
                    MoveToPageSimple(pnlFinish, 5);
                    UpdateButtons(true, true, Properties.Resources.Wizard_Button_Finish, true);
                    lblWizardCaption.Text = string.Format(Properties.Resources.Wizard_StepTitle_Finish, GetStepNumber());
                    break;
                }
            }

            // The new caption may wrap to a different height, so the top bar is laid out again to
            // recentre it.
            pnlTopBar.PerformLayout();
        }

        /// <summary>
        /// Moves to a specific page and shows the provided content panel.
        /// </summary>
        /// <param name="panel">Content panel to show.</param>
        /// <param name="newPageIndex">New page index.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        private void MoveToPageSimple(Panel panel, int newPageIndex) {
            // Throws on a null panel or a negative index; indexes above 5 are accepted.
            if (panel == null) {
                throw new ArgumentNullException("panel");
            }

            if (newPageIndex < 0) {
                throw new ArgumentOutOfRangeException("newPageIndex");
            }

            HideAllPageContainers();
            panel.Visible = true;
            // BringToFront keeps the page above the overlapping hidden panels in z-order.
            panel.BringToFront();
            _pageIndex = newPageIndex;
        }

        /// <summary>
        /// Updates the state of the wizard buttons.
        /// </summary>
        /// <param name="showPrevious">True to show Previous button; false to hide it.</param>
        /// <param name="enableNext">True to enable Next button; false to disable it.</param>
        /// <param name="nextButtonCaption">Caption for the Next button.</param>
        private void UpdateButtons(bool showPrevious, bool enableNext, string nextButtonCaption, bool showFinishButton = false) {
            // The buttons are laid out again because a new caption can change their autosized
            // widths.
            btnPrev.Visible = showPrevious;
            btnNext.Enabled = enableNext;
            btnNext.Text = nextButtonCaption;

            if (showFinishButton) {
                btnNext.Font = new Font(this.btnPrev.Font, FontStyle.Bold);

            } else {
                btnNext.Font = this.btnPrev.Font;
            }

            LayoutButtons();
        }

        /// <summary>
        /// A null bag or name is ignored, so toggles made before a PrepareOptionsPage_ method
        /// created the bag are not stored.
        /// </summary>
        private void UpdatePropertyBagOption(PropertyBag propBag, string optionName, bool newValue) {
            if (propBag == null) {
                return;
            }

            if (optionName == null) {
                return;
            }

            propBag[optionName] = newValue;
        }

        #region Panel layout

        /// <summary>
        /// Lays out the form in this order: caption width limit, top bar, buttons, separator, then
        /// the shared bounds of every page panel between the top bar and the separator. The buttons
        /// come before the separator because its position is computed from btnHelp.Top.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent) {
            lblWizardCaption.MaximumSize = new Size(ClientSize.Width - LeftPadding - RightPadding - picHeaderImage.Width - 35, 0);

            const int minTopBarHeight = 90;
            // The top bar is as tall as the taller of caption and header image plus 30, but at
            // least 90. Example: a 25-pixel caption and a 48-pixel image give 78, so the bar is
            // 90; a caption wrapped to 80 gives 110.
            int topBarHeight = MathHelpers.Max(minTopBarHeight, Math.Max(lblWizardCaption.Height, picHeaderImage.Height) + 30);

            pnlTopBar.Location = new Point(0, 0);
            pnlTopBar.Size = new Size(ClientSize.Width, topBarHeight);
            pnlTopBar.PerformLayout();

            LayoutButtons();

            sepButtons.Location = new Point(LeftPadding, btnHelp.Top - btnHelp.Margin.Top - sepButtons.Margin.Bottom - sepButtons.Height);
            sepButtons.Width = ClientSize.Width - LeftPadding - RightPadding;

            Point panelLocation = new Point(0, pnlTopBar.Bottom);
            // All six panels get identical bounds, so paging only needs to toggle visibility.
            Size panelSize = new Size(ClientSize.Width, sepButtons.Top - sepButtons.Margin.Top - panelLocation.Y);

            Panel[] pages = new Panel[] { pnlCatToolSelector, pnlTermbaseSelector, pnlLanguageSelector, pnlOptions, pnlMorpherSettings, pnlFinish };
            foreach (Panel p in pages) {
                p.Location = panelLocation;
                p.Size = panelSize;
            }

            base.OnLayout(levent);
        }

        /// <summary>
        /// Lay out the buttons at the bottom of the form.
        /// </summary>
        private void LayoutButtons() {
            // Width between the group left and right insets divided by button count + margin width * 3.
            ControlLayoutHelpers.AutosizeSinglelineButtonsSameWidth(new Button[] { btnPrev, btnNext, btnCancel, btnHelp }, (ClientSize.Width - LeftPadding - RightPadding - btnPrev.Margin.Horizontal * 4) / 4, 100, true);

            // At the 826-pixel client width set in InitializeComponent, with the default button
            // margin of 3 per side, each button may be up to (826 − 8 − 8 − 6·4) / 4 = 196 pixels
            // wide. The buttons are then placed right to left from Help in the bottom-right
            // corner, separated by the two facing margins.
            btnHelp.Location = new Point(ClientSize.Width - RightPadding - btnHelp.Width, ClientSize.Height - BottomPadding - btnHelp.Height);
            btnCancel.Location = new Point(btnHelp.Left - btnHelp.Margin.Left - btnCancel.Margin.Right - btnCancel.Width, btnHelp.Top);
            btnNext.Location = new Point(btnCancel.Left - btnCancel.Margin.Left - btnNext.Margin.Right - btnNext.Width, btnHelp.Top);
            btnPrev.Location = new Point(btnNext.Left - btnNext.Margin.Left - btnPrev.Margin.Right - btnPrev.Width, btnHelp.Top);
        }

        private void OnTopBarPanelLayout(object sender, LayoutEventArgs e) {
            lblWizardCaption.MaximumSize = new Size(ClientSize.Width - LeftPadding - RightPadding - picHeaderImage.Width - 35, 0);

            // The image sits at the left and the caption 35 pixels right of it, both centred
            // vertically. Example: a 90-pixel bar and a 48-pixel image put the image top at 21.
            picHeaderImage.Location = new Point(LeftPadding, (pnlTopBar.Height - picHeaderImage.Height) / 2);
            lblWizardCaption.Location = new Point(picHeaderImage.Right + 35, (pnlTopBar.Height - lblWizardCaption.Height) / 2);
        }

        /// <summary>
        /// Lays out the tool page: the title at the top, then an optMemoq row and an optMemsource
        /// row, and the export link pinned to the bottom. Each row holds a radio button, a label
        /// and a logo aligned right. Both rows are as tall as the tallest of the two measured
        /// labels and the two logos.
        /// </summary>
        private void OnCatToolSelectorPanelLayout(object sender, LayoutEventArgs e) {
            lblCatToolSelectionTitle.MaximumSize = new Size(pnlCatToolSelector.ClientSize.Width - LeftPadding - RightPadding, 0);

            lblCatToolSelectionTitle.Location = new Point(LeftPadding, TopPadding);

            Size logoSize = picMemoq.Size; // Both have same size.
            int memoqLabelWidth = pnlCatToolSelector.ClientSize.Width - LeftPadding - RightPadding - logoSize.Width
                - (picMemoq.Width + picMemoq.Margin.Right + lblMemoq.Margin.Left) - 20;
            int memsourceLabelWidth = pnlCatToolSelector.ClientSize.Width - LeftPadding - RightPadding - logoSize.Width
                - (picMemsource.Width + picMemsource.Margin.Right + lblMemsource.Margin.Left) - 20;

            Size memoqLabelSize = TextRenderer.MeasureText(lblMemoq.Text, lblMemoq.Font, new Size(memoqLabelWidth, 0), TextFormatFlags.Default);
            // The Memsource label is measured with lblMemoq.Font. ChangeOptionbuttonFonts gives
            // both labels the same bold font, so the measurement matches.
            Size memsourceLabelSize = TextRenderer.MeasureText(lblMemsource.Text, lblMemoq.Font, new Size(memsourceLabelWidth, 0), TextFormatFlags.Default);
            
            int controlHeight = MathHelpers.Max(memoqLabelSize.Height, memsourceLabelSize.Height, picMemoq.Height, picMemsource.Height);

            lblMemoq.Size = new System.Drawing.Size(memoqLabelWidth, controlHeight);
            lblMemsource.Size = new System.Drawing.Size(memsourceLabelWidth, controlHeight);

            optMemoq.Size = optMemsource.Size = new Size(logoSize.Width, controlHeight);
            optMemoq.Location = new Point(LeftPadding, lblCatToolSelectionTitle.Bottom + PanelControlLargeVerticalSpacing);
            lblMemoq.Location = new Point(optMemoq.Right, lblCatToolSelectionTitle.Bottom + PanelControlLargeVerticalSpacing);
            picMemoq.Location = new Point(pnlCatToolSelector.ClientSize.Width - picMemoq.Margin.Right - picMemoq.Width - 20, lblCatToolSelectionTitle.Bottom + PanelControlLargeVerticalSpacing + (controlHeight - picMemoq.Height) / 2);

            optMemsource.Location = new Point(LeftPadding, lblMemoq.Bottom + PanelControlLargeVerticalSpacing);
            lblMemsource.Location = new Point(optMemsource.Right, lblMemoq.Bottom + PanelControlLargeVerticalSpacing);
            picMemsource.Location = new Point(pnlCatToolSelector.ClientSize.Width - picMemsource.Margin.Right - picMemsource.Width - 20, lblMemoq.Bottom + PanelControlLargeVerticalSpacing + (controlHeight - picMemsource.Height) / 2);

            lnkHowToExport.MaximumSize = new Size(pnlCatToolSelector.ClientSize.Width - LeftPadding - RightPadding, 0);
            lnkHowToExport.Location = new Point(LeftPadding, pnlCatToolSelector.ClientSize.Height - BottomPadding - lnkHowToExport.Height);
        }

        /// <summary>
        /// The browse button autosizes to at most a third of the panel width, and the text box
        /// fills the rest of its row; both are centred on the taller of the two. The column
        /// selector fills the remaining height below and is shown only for a MemoQ Excel path.
        /// </summary>
        private void OnTermbaseSelectorPanelLayout(object sender, LayoutEventArgs e) {
            lblFileLocation.MaximumSize = new Size(pnlTermbaseSelector.ClientSize.Width - LeftPadding - RightPadding, 0);

            lblFileLocation.Location = new Point(LeftPadding, TopPadding);
            ControlLayoutHelpers.AutosizeSinglelineButton(btnFileLocation, pnlTermbaseSelector.ClientSize.Width / 3, 100, true);

            int maxHeight = Math.Max(btnFileLocation.Height, txtFileLocation.Height);

            txtFileLocation.Location = new Point(LeftPadding, lblFileLocation.Bottom + TopPadding + (maxHeight - txtFileLocation.Height) / 2);
            txtFileLocation.Width = pnlTermbaseSelector.ClientSize.Width - LeftPadding - RightPadding - btnFileLocation.Width - btnFileLocation.Margin.Left - txtFileLocation.Margin.Right - txtFileLocation.Left;
            btnFileLocation.Location = new Point(pnlTermbaseSelector.ClientSize.Width - RightPadding - btnFileLocation.Width, lblFileLocation.Bottom + TopPadding + (maxHeight - btnFileLocation.Height) / 2);

            List<Control> fileRowControls = new List<Control> { txtFileLocation, btnFileLocation };
            Control bottomMostControl = ControlLayoutHelpers.GetBottomMostControl(fileRowControls, true);

            bool visible = SelectedTool == TermAppCatTool.MemoQ && SelectedFilePath != string.Empty && AppHelpers.IsExcelFile(SelectedFilePath, true);
            ctlExcelColumnSelector.Visible = visible;
            ctlExcelColumnSelector.Location = new Point(LeftPadding, bottomMostControl.Bottom + PanelControlLargeVerticalSpacing);
            ctlExcelColumnSelector.Size = new Size(pnlTermbaseSelector.ClientSize.Width - LeftPadding - RightPadding, pnlTermbaseSelector.ClientSize.Height - BottomPadding - ctlExcelColumnSelector.Top);
        }

        /// <summary>
        /// The language list takes half the panel width and all the remaining height.
        /// </summary>
        private void OnLanguageSelectorPanelLayout(object sender, LayoutEventArgs e) {
            lblLanguages.MaximumSize = new Size(pnlLanguageSelector.ClientSize.Width - LeftPadding - RightPadding, 0);

            lblLanguages.Location = new Point(LeftPadding, TopPadding);
            lstLanguages.Location = new Point(LeftPadding, lblLanguages.Bottom + TopPadding);
            lstLanguages.Size = new Size((pnlLanguageSelector.ClientSize.Width - LeftPadding - RightPadding) / 2, pnlLanguageSelector.ClientSize.Height - BottomPadding - lstLanguages.Top);
        }

        /// <summary>
        /// Uses one of three layouts. MemoQ Excel shows only the split controls, and only when the
        /// scan found matches; otherwise the general group is hidden and the language group moves
        /// up into its place. MemoQ CSV stacks three check boxes, and Memsource stacks two. The
        /// general group shrinks to fit its last control, and the language group takes the height
        /// left below it.
        /// </summary>
        private void OnOptionsPanelLayout(object sender, LayoutEventArgs e) {
            lblOptions.MaximumSize = new Size(pnlOptions.ClientSize.Width - LeftPadding - RightPadding, 0);

            lblOptions.Location = new Point(LeftPadding, TopPadding);
            grpOptionsGeneral.Location = new Point(LeftPadding, lblOptions.Bottom + PanelControlLargeVerticalSpacing);
            grpOptionsGeneral.Width = pnlOptions.ClientSize.Width - LeftPadding - RightPadding;

            if (SelectedTool == TermAppCatTool.MemoQ) {
                if (AppHelpers.IsExcelFile(SelectedFilePath, true)) {
                    bool contentExists = false;
                    if (_delimiterMatches != null && _delimiterMatches.Item1 != null && _delimiterMatches.Item2 != null && _delimiterMatches.Item3 != null) {
                        if (_delimiterMatches.Item1.Count > 0 || _delimiterMatches.Item2.Count > 0 || _delimiterMatches.Item3.Count > 0) {
                            contentExists = true;
                        }
                    }

                    grpOptionsGeneral.Visible = contentExists;

                    if (contentExists) {
                        // Show the split terms options only.
                        chkEditCustomTerms.Visible = false;
                        chkProcessExact.Visible = false;
                        chkProcessFuzzyMemoq.Visible = false;

                        chkSeparateTerms.Location = new Point(LeftPadding, ControlLayoutHelpers.GroupBoxTopPadding(grpOptionsGeneral) + TopPadding);

                        ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkSeparateTerms, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                        chkSeparateTerms.Visible = true;

                        cboOptionSplitTermsBy.Location = new Point(chkSeparateTerms.Left + 25, chkSeparateTerms.Bottom + chkSeparateTerms.Margin.Bottom + cboOptionSplitTermsBy.Margin.Top);
                        cboOptionSplitTermsBy.Visible = true;

                        ControlLayoutHelpers.AutosizeSinglelineButton(btnOptionSplitTermsPreview, grpOptionsGeneral.ClientSize.Width - RightPadding - cboOptionSplitTermsBy.Right - cboOptionSplitTermsBy.Margin.Right - cboOptionSplitTermsBy.Margin.Left, 100, true);
                        btnOptionSplitTermsPreview.Location = new Point(cboOptionSplitTermsBy.Right + cboOptionSplitTermsBy.Margin.Right + btnOptionSplitTermsPreview.Margin.Left, cboOptionSplitTermsBy.Top + (cboOptionSplitTermsBy.Height - btnOptionSplitTermsPreview.Height) / 2);
                        btnOptionSplitTermsPreview.Visible = true;

                        List<Control> splitControls = new List<Control> { cboOptionSplitTermsBy, btnOptionSplitTermsPreview };
                        Control bottomMostControl = ControlLayoutHelpers.GetBottomMostControl(splitControls, true);

                        ControlLayoutHelpers.ResizeContainerVerticallyToFitControl(grpOptionsGeneral, bottomMostControl, BottomPadding);

                        grpOptionsLanguage.Location = new Point(LeftPadding, grpOptionsGeneral.Bottom + grpOptionsGeneral.Margin.Bottom + grpOptionsLanguage.Margin.Top);


                    } else {
                        grpOptionsLanguage.Location = grpOptionsGeneral.Location;
                    }

                } else if (AppHelpers.IsCsvFile(SelectedFilePath)) {
                    // CSV has more general options, no extra options.
                    grpOptionsGeneral.Visible = true;

                    chkSeparateTerms.Visible = false;
                    cboOptionSplitTermsBy.Visible = false;
                    btnOptionSplitTermsPreview.Visible = false;

                    chkEditCustomTerms.Location = new Point(LeftPadding, ControlLayoutHelpers.GroupBoxTopPadding(grpOptionsGeneral) + TopPadding);

                    ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkEditCustomTerms, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                    chkEditCustomTerms.Visible = true;

                    chkProcessFuzzyMemoq.Location = new Point(LeftPadding, chkEditCustomTerms.Bottom + chkEditCustomTerms.Margin.Bottom + chkProcessFuzzyMemoq.Margin.Top);

                    ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkProcessFuzzyMemoq, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                    chkProcessFuzzyMemoq.Visible = true;

                    chkProcessExact.Location = new Point(LeftPadding, chkProcessFuzzyMemoq.Bottom + chkProcessFuzzyMemoq.Margin.Bottom + chkProcessExact.Margin.Top);

                    ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkProcessExact, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                    chkProcessExact.Visible = true;

                    ControlLayoutHelpers.ResizeContainerVerticallyToFitControl(grpOptionsGeneral, chkProcessExact, BottomPadding);

                    grpOptionsLanguage.Location = new Point(LeftPadding, grpOptionsGeneral.Bottom + grpOptionsGeneral.Margin.Bottom + grpOptionsLanguage.Margin.Top);
                }

            } else {
                chkSeparateTerms.Visible = false;
                cboOptionSplitTermsBy.Visible = false;
                btnOptionSplitTermsPreview.Visible = false;

                chkProcessFuzzyMemoq.Visible = false;
                chkEditCustomTerms.Location = new Point(LeftPadding, ControlLayoutHelpers.GroupBoxTopPadding(grpOptionsGeneral) + TopPadding);

                ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkEditCustomTerms, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                chkEditCustomTerms.Visible = true;

                chkProcessExact.Location = new Point(LeftPadding, chkEditCustomTerms.Bottom + chkEditCustomTerms.Margin.Bottom + chkProcessExact.Margin.Top);

                ControlLayoutHelpers.AutosizeSinglelineCheckbox(chkProcessExact, grpOptionsGeneral.ClientSize.Width - LeftPadding - RightPadding);
                chkProcessExact.Visible = true;

                ControlLayoutHelpers.ResizeContainerVerticallyToFitControl(grpOptionsGeneral, chkProcessExact, BottomPadding);

                grpOptionsLanguage.Location = new Point(LeftPadding, grpOptionsGeneral.Bottom + grpOptionsGeneral.Margin.Bottom + grpOptionsLanguage.Margin.Top);
            }

            grpOptionsLanguage.Size = new Size(pnlOptions.ClientSize.Width - LeftPadding - RightPadding, pnlOptions.ClientSize.Height - grpOptionsLanguage.Top - BottomPadding);
        }

        /// <summary>
        /// Stacks the title, the account label and combo (half the width), the quota label, the two
        /// retry options and the configure button, each placed below the previous control's bottom.
        /// </summary>
        private void OnMorpherSettingsPanelLayout(object sender, LayoutEventArgs e) {
            Size maxControlSize = new Size(pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding, 0);

            lblMorpherSettings.MaximumSize = maxControlSize;
            lblMorpherSettings.Location = new Point(LeftPadding, TopPadding);

            lblMorpherUser.MaximumSize = maxControlSize;
            lblMorpherUser.Location = new Point(LeftPadding, lblMorpherSettings.Bottom + PanelControlLargeVerticalSpacing);

            cboMorpherUser.Location = new Point(LeftPadding, lblMorpherUser.Bottom + lblMorpherUser.Margin.Bottom + cboMorpherUser.Margin.Top);
            cboMorpherUser.Width = (pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding) / 2;

            lblMorpherUsageQuota.MaximumSize = maxControlSize;
            lblMorpherUsageQuota.Location = new Point(LeftPadding, cboMorpherUser.Bottom + PanelControlLargeVerticalSpacing);

            optMorpherAutomaticRetry.Location = new Point(LeftPadding, lblMorpherUsageQuota.Bottom + lblMorpherUsageQuota.Margin.Bottom + optMorpherAutomaticRetry.Margin.Top);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optMorpherAutomaticRetry, pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding);

            optMorpherManualRetry.Location = new Point(LeftPadding, optMorpherAutomaticRetry.Bottom + optMorpherAutomaticRetry.Margin.Bottom + optMorpherManualRetry.Margin.Top);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optMorpherManualRetry, pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding);

            btnMorpherConfigure.Location = new Point(LeftPadding, optMorpherManualRetry.Bottom + optMorpherManualRetry.Margin.Bottom + btnMorpherConfigure.Margin.Top);
            ControlLayoutHelpers.AutosizeSinglelineButton(btnMorpherConfigure, pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding, (pnlMorpherSettings.ClientSize.Width - LeftPadding - RightPadding) / 2, true);
        }

        /// <summary>
        /// Puts the label on top and lets the read-only review box fill the rest of the panel.
        /// </summary>
        private void OnFinishPanelLayout(object sender, LayoutEventArgs e) {
            lblReviewSettings.MaximumSize = new Size(pnlFinish.ClientSize.Width - LeftPadding - RightPadding, 0);
            lblReviewSettings.Location = new Point(LeftPadding, TopPadding);

            txtReviewSettings.Location = new Point(LeftPadding, lblReviewSettings.Bottom + TopPadding);
            txtReviewSettings.Size = new Size(pnlFinish.ClientSize.Width - LeftPadding - RightPadding, pnlFinish.ClientSize.Height - BottomPadding - txtReviewSettings.Top);
        }

        #endregion

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls with their initial properties and parents. The positions and sizes
        /// set here are starting values that OnLayout and the panel Layout handlers recompute.
        /// Other code depends on these defaults: a read-only txtFileLocation, a LoadedRowCount of
        /// 50 that SetupColumnSelector replaces, a checked optMorpherAutomaticRetry, and an account
        /// combo set to DropDownList, which takes no typed text.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlCatToolSelector = new System.Windows.Forms.Panel();
            this.lnkHowToExport = new System.Windows.Forms.LinkLabel();
            this.lblCatToolSelectionTitle = new System.Windows.Forms.Label();
            this.lblMemsource = new System.Windows.Forms.Label();
            this.lblMemoq = new System.Windows.Forms.Label();
            this.optMemsource = new System.Windows.Forms.RadioButton();
            this.optMemoq = new System.Windows.Forms.RadioButton();
            this.picMemoq = new System.Windows.Forms.PictureBox();
            this.picMemsource = new System.Windows.Forms.PictureBox();
            this.pnlTopBar = new System.Windows.Forms.Panel();
            this.picHeaderImage = new System.Windows.Forms.PictureBox();
            this.lblWizardCaption = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.pnlTermbaseSelector = new System.Windows.Forms.Panel();
            this.ctlExcelColumnSelector = new XlColumnSelector();
            this.btnFileLocation = new System.Windows.Forms.Button();
            this.txtFileLocation = new System.Windows.Forms.TextBox();
            this.lblFileLocation = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.pnlLanguageSelector = new System.Windows.Forms.Panel();
            this.lstLanguages = new System.Windows.Forms.CheckedListBox();
            this.lblLanguages = new System.Windows.Forms.Label();
            this.pnlOptions = new System.Windows.Forms.Panel();
            this.grpOptionsLanguage = new System.Windows.Forms.GroupBox();
            this.pnlLangOptionsContainer = new JaldeNia.UI.VerticalStackPanel();
            this.grpOptionsGeneral = new System.Windows.Forms.GroupBox();
            this.btnOptionSplitTermsPreview = new System.Windows.Forms.Button();
            this.cboOptionSplitTermsBy = new System.Windows.Forms.ComboBox();
            this.chkSeparateTerms = new System.Windows.Forms.CheckBox();
            this.chkProcessExact = new System.Windows.Forms.CheckBox();
            this.chkProcessFuzzyMemoq = new System.Windows.Forms.CheckBox();
            this.chkEditCustomTerms = new System.Windows.Forms.CheckBox();
            this.lblOptions = new System.Windows.Forms.Label();
            this.tltTooltipService = new System.Windows.Forms.ToolTip(this.components);
            this.pnlMorpherSettings = new System.Windows.Forms.Panel();
            this.lblMorpherUsageQuota = new System.Windows.Forms.Label();
            this.btnMorpherConfigure = new System.Windows.Forms.Button();
            this.optMorpherManualRetry = new System.Windows.Forms.RadioButton();
            this.optMorpherAutomaticRetry = new System.Windows.Forms.RadioButton();
            this.cboMorpherUser = new System.Windows.Forms.ComboBox();
            this.lblMorpherUser = new System.Windows.Forms.Label();
            this.lblMorpherSettings = new System.Windows.Forms.Label();
            this.pnlFinish = new System.Windows.Forms.Panel();
            this.txtReviewSettings = new System.Windows.Forms.TextBox();
            this.lblReviewSettings = new System.Windows.Forms.Label();
            this.sepButtons = new JaldeNia.UI.HorizontalSeparator();
            this.pnlCatToolSelector.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMemoq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMemsource)).BeginInit();
            this.pnlTopBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeaderImage)).BeginInit();
            this.pnlTermbaseSelector.SuspendLayout();
            this.pnlLanguageSelector.SuspendLayout();
            this.pnlOptions.SuspendLayout();
            this.grpOptionsLanguage.SuspendLayout();
            this.grpOptionsGeneral.SuspendLayout();
            this.pnlMorpherSettings.SuspendLayout();
            this.pnlFinish.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlCatToolSelector
            // 
            this.pnlCatToolSelector.Controls.Add(this.lnkHowToExport);
            this.pnlCatToolSelector.Controls.Add(this.lblCatToolSelectionTitle);
            this.pnlCatToolSelector.Controls.Add(this.lblMemsource);
            this.pnlCatToolSelector.Controls.Add(this.lblMemoq);
            this.pnlCatToolSelector.Controls.Add(this.optMemsource);
            this.pnlCatToolSelector.Controls.Add(this.optMemoq);
            this.pnlCatToolSelector.Controls.Add(this.picMemoq);
            this.pnlCatToolSelector.Controls.Add(this.picMemsource);
            this.pnlCatToolSelector.Location = new System.Drawing.Point(0, 102);
            this.pnlCatToolSelector.Name = "pnlCatToolSelector";
            this.pnlCatToolSelector.Size = new System.Drawing.Size(694, 343);
            this.pnlCatToolSelector.TabIndex = 1;
            // 
            // lnkHowToExport
            // 
            this.lnkHowToExport.AutoSize = true;
            this.lnkHowToExport.Location = new System.Drawing.Point(11, 309);
            this.lnkHowToExport.Name = "lnkHowToExport";
            this.lnkHowToExport.Size = new System.Drawing.Size(434, 25);
            this.lnkHowToExport.TabIndex = 5;
            this.lnkHowToExport.TabStop = true;
            this.lnkHowToExport.Text = "How to export termbase for Term Morphology Editor";
            // 
            // lblCatToolSelectionTitle
            // 
            this.lblCatToolSelectionTitle.AutoSize = true;
            this.lblCatToolSelectionTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCatToolSelectionTitle.Location = new System.Drawing.Point(10, 11);
            this.lblCatToolSelectionTitle.Name = "lblCatToolSelectionTitle";
            this.lblCatToolSelectionTitle.Size = new System.Drawing.Size(538, 25);
            this.lblCatToolSelectionTitle.TabIndex = 0;
            this.lblCatToolSelectionTitle.Text = "Select the CAT tool where you would like to import your termbase:";
            // 
            // lblMemsource
            // 
            this.lblMemsource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMemsource.Location = new System.Drawing.Point(57, 141);
            this.lblMemsource.Name = "lblMemsource";
            this.lblMemsource.Size = new System.Drawing.Size(225, 48);
            this.lblMemsource.TabIndex = 4;
            this.lblMemsource.Text = "Phrase TMS";
            this.lblMemsource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMemoq
            // 
            this.lblMemoq.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMemoq.Location = new System.Drawing.Point(57, 51);
            this.lblMemoq.Name = "lblMemoq";
            this.lblMemoq.Size = new System.Drawing.Size(243, 56);
            this.lblMemoq.TabIndex = 2;
            this.lblMemoq.Text = "memoQ";
            this.lblMemoq.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // optMemsource
            // 
            this.optMemsource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optMemsource.Location = new System.Drawing.Point(12, 142);
            this.optMemsource.Name = "optMemsource";
            this.optMemsource.Size = new System.Drawing.Size(45, 48);
            this.optMemsource.TabIndex = 3;
            this.optMemsource.TabStop = true;
            this.optMemsource.UseVisualStyleBackColor = true;
            // 
            // optMemoq
            // 
            this.optMemoq.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optMemoq.Location = new System.Drawing.Point(12, 51);
            this.optMemoq.Name = "optMemoq";
            this.optMemoq.Size = new System.Drawing.Size(45, 48);
            this.optMemoq.TabIndex = 1;
            this.optMemoq.TabStop = true;
            this.optMemoq.UseVisualStyleBackColor = true;
            // 
            // picMemoq
            // 
            this.picMemoq.Image = Properties.Resources.memoq_48;
            this.picMemoq.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picMemoq.Location = new System.Drawing.Point(630, 60);
            this.picMemoq.Name = "picMemoq";
            this.picMemoq.Size = new System.Drawing.Size(48, 48);
            this.picMemoq.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMemoq.TabIndex = 1;
            this.picMemoq.TabStop = false;
            // 
            // picMemsource
            // 
            this.picMemsource.Image = Properties.Resources.phrase_48;
            this.picMemsource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picMemsource.Location = new System.Drawing.Point(496, 131);
            this.picMemsource.Name = "picMemsource";
            this.picMemsource.Size = new System.Drawing.Size(182, 48);
            this.picMemsource.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMemsource.TabIndex = 0;
            this.picMemsource.TabStop = false;
            // 
            // pnlTopBar
            // 
            this.pnlTopBar.BackColor = System.Drawing.SystemColors.Window;
            this.pnlTopBar.Controls.Add(this.picHeaderImage);
            this.pnlTopBar.Controls.Add(this.lblWizardCaption);
            this.pnlTopBar.Location = new System.Drawing.Point(0, 0);
            this.pnlTopBar.Name = "pnlTopBar";
            this.pnlTopBar.Size = new System.Drawing.Size(694, 94);
            this.pnlTopBar.TabIndex = 0;
            // 
            // picHeaderImage
            // 
            this.picHeaderImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picHeaderImage.Location = new System.Drawing.Point(14, 16);
            this.picHeaderImage.Name = "picHeaderImage";
            this.picHeaderImage.Size = new System.Drawing.Size(48, 48);
            this.picHeaderImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picHeaderImage.TabIndex = 2;
            this.picHeaderImage.TabStop = false;
            // 
            // lblWizardCaption
            // 
            this.lblWizardCaption.AutoSize = true;
            this.lblWizardCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWizardCaption.Location = new System.Drawing.Point(99, 28);
            this.lblWizardCaption.Name = "lblWizardCaption";
            this.lblWizardCaption.Size = new System.Drawing.Size(59, 25);
            this.lblWizardCaption.TabIndex = 0;
            this.lblWizardCaption.Text = "label1";
            this.lblWizardCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnHelp
            // 
            this.btnHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnHelp.Location = new System.Drawing.Point(725, 468);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(87, 33);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(630, 468);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 33);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            this.btnNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnNext.Location = new System.Drawing.Point(536, 468);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(87, 33);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            // 
            // btnPrev
            // 
            this.btnPrev.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnPrev.Location = new System.Drawing.Point(441, 468);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(87, 33);
            this.btnPrev.TabIndex = 3;
            this.btnPrev.Text = "< Previous";
            this.btnPrev.UseVisualStyleBackColor = true;
            // 
            // pnlTermbaseSelector
            // 
            this.pnlTermbaseSelector.Controls.Add(this.ctlExcelColumnSelector);
            this.pnlTermbaseSelector.Controls.Add(this.btnFileLocation);
            this.pnlTermbaseSelector.Controls.Add(this.txtFileLocation);
            this.pnlTermbaseSelector.Controls.Add(this.lblFileLocation);
            this.pnlTermbaseSelector.Location = new System.Drawing.Point(63, 102);
            this.pnlTermbaseSelector.Name = "pnlTermbaseSelector";
            this.pnlTermbaseSelector.Size = new System.Drawing.Size(694, 341);
            this.pnlTermbaseSelector.TabIndex = 8;
            // 
            // ctlExcelColumnSelector
            // 
            this.ctlExcelColumnSelector.LanguageInfoProvider = null;
            this.ctlExcelColumnSelector.LoadedRowCount = 50;
            this.ctlExcelColumnSelector.Location = new System.Drawing.Point(12, 69);
            this.ctlExcelColumnSelector.MinimumSize = new System.Drawing.Size(408, 197);
            this.ctlExcelColumnSelector.Name = "ctlExcelColumnSelector";
            this.ctlExcelColumnSelector.Size = new System.Drawing.Size(630, 258);
            this.ctlExcelColumnSelector.TabIndex = 3;
            // 
            // btnFileLocation
            // 
            this.btnFileLocation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnFileLocation.Location = new System.Drawing.Point(555, 32);
            this.btnFileLocation.Name = "btnFileLocation";
            this.btnFileLocation.Size = new System.Drawing.Size(87, 31);
            this.btnFileLocation.TabIndex = 2;
            this.btnFileLocation.Text = "Select...";
            this.btnFileLocation.UseVisualStyleBackColor = true;
            // 
            // txtFileLocation
            // 
            this.txtFileLocation.Location = new System.Drawing.Point(14, 34);
            this.txtFileLocation.Name = "txtFileLocation";
            this.txtFileLocation.ReadOnly = true;
            this.txtFileLocation.Size = new System.Drawing.Size(534, 31);
            this.txtFileLocation.TabIndex = 1;
            // 
            // lblFileLocation
            // 
            this.lblFileLocation.AutoSize = true;
            this.lblFileLocation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFileLocation.Location = new System.Drawing.Point(10, 11);
            this.lblFileLocation.Name = "lblFileLocation";
            this.lblFileLocation.Size = new System.Drawing.Size(443, 25);
            this.lblFileLocation.TabIndex = 0;
            this.lblFileLocation.Text = "Select the termbase file that you would like to process:";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // pnlLanguageSelector
            // 
            this.pnlLanguageSelector.Controls.Add(this.lstLanguages);
            this.pnlLanguageSelector.Controls.Add(this.lblLanguages);
            this.pnlLanguageSelector.Location = new System.Drawing.Point(87, 102);
            this.pnlLanguageSelector.Name = "pnlLanguageSelector";
            this.pnlLanguageSelector.Size = new System.Drawing.Size(694, 341);
            this.pnlLanguageSelector.TabIndex = 9;
            // 
            // lstLanguages
            // 
            this.lstLanguages.FormattingEnabled = true;
            this.lstLanguages.Location = new System.Drawing.Point(14, 35);
            this.lstLanguages.Name = "lstLanguages";
            this.lstLanguages.Size = new System.Drawing.Size(406, 144);
            this.lstLanguages.TabIndex = 2;
            // 
            // lblLanguages
            // 
            this.lblLanguages.AutoSize = true;
            this.lblLanguages.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLanguages.Location = new System.Drawing.Point(10, 11);
            this.lblLanguages.Name = "lblLanguages";
            this.lblLanguages.Size = new System.Drawing.Size(349, 25);
            this.lblLanguages.TabIndex = 1;
            this.lblLanguages.Text = "Process terms for the following languages:";
            // 
            // pnlOptions
            // 
            this.pnlOptions.Controls.Add(this.grpOptionsLanguage);
            this.pnlOptions.Controls.Add(this.grpOptionsGeneral);
            this.pnlOptions.Controls.Add(this.lblOptions);
            this.pnlOptions.Location = new System.Drawing.Point(111, 102);
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.Size = new System.Drawing.Size(694, 341);
            this.pnlOptions.TabIndex = 10;
            // 
            // grpOptionsLanguage
            // 
            this.grpOptionsLanguage.Controls.Add(this.pnlLangOptionsContainer);
            this.grpOptionsLanguage.Location = new System.Drawing.Point(14, 238);
            this.grpOptionsLanguage.Name = "grpOptionsLanguage";
            this.grpOptionsLanguage.Size = new System.Drawing.Size(584, 131);
            this.grpOptionsLanguage.TabIndex = 2;
            this.grpOptionsLanguage.TabStop = false;
            this.grpOptionsLanguage.Text = "Language options";
            // 
            // pnlLangOptionsContainer
            // 
            this.pnlLangOptionsContainer.AutoScroll = true;
            this.pnlLangOptionsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLangOptionsContainer.Location = new System.Drawing.Point(3, 27);
            this.pnlLangOptionsContainer.Name = "pnlLangOptionsContainer";
            this.pnlLangOptionsContainer.Size = new System.Drawing.Size(578, 101);
            this.pnlLangOptionsContainer.TabIndex = 0;
            // 
            // grpOptionsGeneral
            // 
            this.grpOptionsGeneral.Controls.Add(this.btnOptionSplitTermsPreview);
            this.grpOptionsGeneral.Controls.Add(this.cboOptionSplitTermsBy);
            this.grpOptionsGeneral.Controls.Add(this.chkSeparateTerms);
            this.grpOptionsGeneral.Controls.Add(this.chkProcessExact);
            this.grpOptionsGeneral.Controls.Add(this.chkProcessFuzzyMemoq);
            this.grpOptionsGeneral.Controls.Add(this.chkEditCustomTerms);
            this.grpOptionsGeneral.Location = new System.Drawing.Point(14, 34);
            this.grpOptionsGeneral.Name = "grpOptionsGeneral";
            this.grpOptionsGeneral.Size = new System.Drawing.Size(584, 194);
            this.grpOptionsGeneral.TabIndex = 1;
            this.grpOptionsGeneral.TabStop = false;
            this.grpOptionsGeneral.Text = "General options";
            // 
            // btnOptionSplitTermsPreview
            // 
            this.btnOptionSplitTermsPreview.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOptionSplitTermsPreview.Location = new System.Drawing.Point(184, 150);
            this.btnOptionSplitTermsPreview.Name = "btnOptionSplitTermsPreview";
            this.btnOptionSplitTermsPreview.Size = new System.Drawing.Size(132, 31);
            this.btnOptionSplitTermsPreview.TabIndex = 5;
            this.btnOptionSplitTermsPreview.Text = "Preview...";
            this.btnOptionSplitTermsPreview.UseVisualStyleBackColor = true;
            // 
            // cboOptionSplitTermsBy
            // 
            this.cboOptionSplitTermsBy.FormattingEnabled = true;
            this.cboOptionSplitTermsBy.Location = new System.Drawing.Point(35, 150);
            this.cboOptionSplitTermsBy.Name = "cboOptionSplitTermsBy";
            this.cboOptionSplitTermsBy.Size = new System.Drawing.Size(140, 33);
            this.cboOptionSplitTermsBy.TabIndex = 4;
            // 
            // chkSeparateTerms
            // 
            this.chkSeparateTerms.AutoSize = true;
            this.chkSeparateTerms.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkSeparateTerms.Location = new System.Drawing.Point(10, 118);
            this.chkSeparateTerms.Name = "chkSeparateTerms";
            this.chkSeparateTerms.Size = new System.Drawing.Size(644, 29);
            this.chkSeparateTerms.TabIndex = 3;
            this.chkSeparateTerms.Text = "Split the text of term columns into separate terms on the following delimiter:";
            this.chkSeparateTerms.UseVisualStyleBackColor = true;
            // 
            // chkProcessExact
            // 
            this.chkProcessExact.AutoSize = true;
            this.chkProcessExact.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkProcessExact.Location = new System.Drawing.Point(10, 86);
            this.chkProcessExact.Name = "chkProcessExact";
            this.chkProcessExact.Size = new System.Drawing.Size(280, 29);
            this.chkProcessExact.TabIndex = 2;
            this.chkProcessExact.Text = "Process terms marked as Exact";
            this.chkProcessExact.UseVisualStyleBackColor = true;
            // 
            // chkProcessFuzzyMemoq
            // 
            this.chkProcessFuzzyMemoq.AutoSize = true;
            this.chkProcessFuzzyMemoq.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkProcessFuzzyMemoq.Location = new System.Drawing.Point(10, 57);
            this.chkProcessFuzzyMemoq.Name = "chkProcessFuzzyMemoq";
            this.chkProcessFuzzyMemoq.Size = new System.Drawing.Size(284, 29);
            this.chkProcessFuzzyMemoq.TabIndex = 1;
            this.chkProcessFuzzyMemoq.Text = "Process terms marked as Fuzzy";
            this.chkProcessFuzzyMemoq.UseVisualStyleBackColor = true;
            // 
            // chkEditCustomTerms
            // 
            this.chkEditCustomTerms.AutoSize = true;
            this.chkEditCustomTerms.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkEditCustomTerms.Location = new System.Drawing.Point(10, 26);
            this.chkEditCustomTerms.Name = "chkEditCustomTerms";
            this.chkEditCustomTerms.Size = new System.Drawing.Size(302, 29);
            this.chkEditCustomTerms.TabIndex = 0;
            this.chkEditCustomTerms.Text = "Process terms marked as Custom";
            this.chkEditCustomTerms.UseVisualStyleBackColor = true;
            // 
            // lblOptions
            // 
            this.lblOptions.AutoSize = true;
            this.lblOptions.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblOptions.Location = new System.Drawing.Point(10, 11);
            this.lblOptions.Name = "lblOptions";
            this.lblOptions.Size = new System.Drawing.Size(244, 25);
            this.lblOptions.TabIndex = 0;
            this.lblOptions.Text = "Configure additional options:";
            // 
            // pnlMorpherSettings
            // 
            this.pnlMorpherSettings.Controls.Add(this.lblMorpherUsageQuota);
            this.pnlMorpherSettings.Controls.Add(this.btnMorpherConfigure);
            this.pnlMorpherSettings.Controls.Add(this.optMorpherManualRetry);
            this.pnlMorpherSettings.Controls.Add(this.optMorpherAutomaticRetry);
            this.pnlMorpherSettings.Controls.Add(this.cboMorpherUser);
            this.pnlMorpherSettings.Controls.Add(this.lblMorpherUser);
            this.pnlMorpherSettings.Controls.Add(this.lblMorpherSettings);
            this.pnlMorpherSettings.Location = new System.Drawing.Point(135, 102);
            this.pnlMorpherSettings.Name = "pnlMorpherSettings";
            this.pnlMorpherSettings.Size = new System.Drawing.Size(694, 341);
            this.pnlMorpherSettings.TabIndex = 11;
            // 
            // lblMorpherUsageQuota
            // 
            this.lblMorpherUsageQuota.AutoSize = true;
            this.lblMorpherUsageQuota.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMorpherUsageQuota.Location = new System.Drawing.Point(10, 105);
            this.lblMorpherUsageQuota.Name = "lblMorpherUsageQuota";
            this.lblMorpherUsageQuota.Size = new System.Drawing.Size(245, 25);
            this.lblMorpherUsageQuota.TabIndex = 3;
            this.lblMorpherUsageQuota.Text = "If the usage quota is reached:";
            // 
            // btnMorpherConfigure
            // 
            this.btnMorpherConfigure.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnMorpherConfigure.Location = new System.Drawing.Point(14, 189);
            this.btnMorpherConfigure.Name = "btnMorpherConfigure";
            this.btnMorpherConfigure.Size = new System.Drawing.Size(306, 31);
            this.btnMorpherConfigure.TabIndex = 6;
            this.btnMorpherConfigure.Text = "Configure user accounts...";
            this.btnMorpherConfigure.UseVisualStyleBackColor = true;
            // 
            // optMorpherManualRetry
            // 
            this.optMorpherManualRetry.AutoSize = true;
            this.optMorpherManualRetry.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optMorpherManualRetry.Location = new System.Drawing.Point(14, 157);
            this.optMorpherManualRetry.Name = "optMorpherManualRetry";
            this.optMorpherManualRetry.Size = new System.Drawing.Size(369, 29);
            this.optMorpherManualRetry.TabIndex = 5;
            this.optMorpherManualRetry.Text = "Prompt me to select another user account";
            this.optMorpherManualRetry.UseVisualStyleBackColor = true;
            // 
            // optMorpherAutomaticRetry
            // 
            this.optMorpherAutomaticRetry.AutoSize = true;
            this.optMorpherAutomaticRetry.Checked = true;
            this.optMorpherAutomaticRetry.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optMorpherAutomaticRetry.Location = new System.Drawing.Point(14, 127);
            this.optMorpherAutomaticRetry.Name = "optMorpherAutomaticRetry";
            this.optMorpherAutomaticRetry.Size = new System.Drawing.Size(450, 29);
            this.optMorpherAutomaticRetry.TabIndex = 4;
            this.optMorpherAutomaticRetry.TabStop = true;
            this.optMorpherAutomaticRetry.Text = "Try connecting using other configured user accounts";
            this.optMorpherAutomaticRetry.UseVisualStyleBackColor = true;
            // 
            // cboMorpherUser
            // 
            this.cboMorpherUser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMorpherUser.FormattingEnabled = true;
            this.cboMorpherUser.Location = new System.Drawing.Point(14, 74);
            this.cboMorpherUser.Name = "cboMorpherUser";
            this.cboMorpherUser.Size = new System.Drawing.Size(440, 33);
            this.cboMorpherUser.TabIndex = 2;
            // 
            // lblMorpherUser
            // 
            this.lblMorpherUser.AutoSize = true;
            this.lblMorpherUser.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMorpherUser.Location = new System.Drawing.Point(10, 51);
            this.lblMorpherUser.Name = "lblMorpherUser";
            this.lblMorpherUser.Size = new System.Drawing.Size(479, 25);
            this.lblMorpherUser.TabIndex = 1;
            this.lblMorpherUser.Text = "Connect to Morpher.ru web service using this user account:";
            // 
            // lblMorpherSettings
            // 
            this.lblMorpherSettings.AutoSize = true;
            this.lblMorpherSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMorpherSettings.Location = new System.Drawing.Point(10, 11);
            this.lblMorpherSettings.Name = "lblMorpherSettings";
            this.lblMorpherSettings.Size = new System.Drawing.Size(412, 25);
            this.lblMorpherSettings.TabIndex = 0;
            this.lblMorpherSettings.Text = "Settings for connection to Morpher.ru web service:";
            // 
            // pnlFinish
            // 
            this.pnlFinish.Controls.Add(this.txtReviewSettings);
            this.pnlFinish.Controls.Add(this.lblReviewSettings);
            this.pnlFinish.Location = new System.Drawing.Point(159, 102);
            this.pnlFinish.Name = "pnlFinish";
            this.pnlFinish.Size = new System.Drawing.Size(694, 341);
            this.pnlFinish.TabIndex = 12;
            // 
            // txtReviewSettings
            // 
            this.txtReviewSettings.Location = new System.Drawing.Point(14, 36);
            this.txtReviewSettings.Multiline = true;
            this.txtReviewSettings.Name = "txtReviewSettings";
            this.txtReviewSettings.ReadOnly = true;
            this.txtReviewSettings.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtReviewSettings.Size = new System.Drawing.Size(419, 172);
            this.txtReviewSettings.TabIndex = 4;
            // 
            // lblReviewSettings
            // 
            this.lblReviewSettings.AutoSize = true;
            this.lblReviewSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblReviewSettings.Location = new System.Drawing.Point(10, 11);
            this.lblReviewSettings.Name = "lblReviewSettings";
            this.lblReviewSettings.Size = new System.Drawing.Size(322, 25);
            this.lblReviewSettings.TabIndex = 3;
            this.lblReviewSettings.Text = "Review the settings for the new project:";
            // 
            // sepButtons
            // 
            this.sepButtons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.sepButtons.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sepButtons.Location = new System.Drawing.Point(137, 456);
            this.sepButtons.MaximumSize = new System.Drawing.Size(32767, 2);
            this.sepButtons.MinimumSize = new System.Drawing.Size(10, 2);
            this.sepButtons.Name = "sepButtons";
            this.sepButtons.Size = new System.Drawing.Size(689, 2);
            this.sepButtons.TabIndex = 2;
            // 
            // NewProjectWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(826, 517);
            this.Controls.Add(this.pnlOptions);
            this.Controls.Add(this.pnlFinish);
            this.Controls.Add(this.pnlMorpherSettings);
            this.Controls.Add(this.pnlLanguageSelector);
            this.Controls.Add(this.sepButtons);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.pnlTopBar);
            this.Controls.Add(this.pnlTermbaseSelector);
            this.Controls.Add(this.pnlCatToolSelector);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "NewProjectWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create new project";
            this.pnlCatToolSelector.ResumeLayout(false);
            this.pnlCatToolSelector.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMemoq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMemsource)).EndInit();
            this.pnlTopBar.ResumeLayout(false);
            this.pnlTopBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHeaderImage)).EndInit();
            this.pnlTermbaseSelector.ResumeLayout(false);
            this.pnlTermbaseSelector.PerformLayout();
            this.pnlLanguageSelector.ResumeLayout(false);
            this.pnlLanguageSelector.PerformLayout();
            this.pnlOptions.ResumeLayout(false);
            this.pnlOptions.PerformLayout();
            this.grpOptionsLanguage.ResumeLayout(false);
            this.grpOptionsGeneral.ResumeLayout(false);
            this.grpOptionsGeneral.PerformLayout();
            this.pnlMorpherSettings.ResumeLayout(false);
            this.pnlMorpherSettings.PerformLayout();
            this.pnlFinish.ResumeLayout(false);
            this.pnlFinish.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
