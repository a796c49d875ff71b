/*
 * Lets the user edit application settings on four tab pages: database file location and the
 * pattern-saving option, per-language morphology options, a grid of Morpher user accounts, and the
 * OpenAI key, model and prompt. The constructor localizes and lays out the controls, then fills
 * each page from AppProperties.Instance and the registry. It then clears IsDirty and only
 * afterwards attaches the change handlers, so filling never counts as an edit. Edits stay in the
 * controls and in the _languageOptions map until Save validates the OpenAI values, writes the
 * registry option, rebuilds the stored user and language collections and calls SaveFile. IsDirty
 * enables Save and decides whether Cancel or a user close asks before discarding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using TenTec.Windows.iGridLib;
using JaldeNia;
using JaldeNia.Languages;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using JaldeNia.UI;
using ListItem = JaldeNia.UI.ListItem;
using ListHelpers = JaldeNia.UI.ListHelpers;
using GridHelpers = JaldeNia.UI.GridHelpers;
using ControlLayoutHelpers = JaldeNia.UI.ControlLayoutHelpers;

namespace TME
{
	/// <summary>
	/// Settings dialogue
	/// </summary>
	public class SettingsDialogue : Form
	{
		/// <summary>
		/// These must match the order columns are added in InitializeUserAccountsGrid.
		/// </summary>
		private const int COL_USERNAME = 0;
		private const int COL_USERPASS = 1;
		private const int COL_USERTOKEN = 2;
		/// <summary>
		/// The only check-box column. IsRowEmpty and the text-edit branch of
		/// OnBeforeCommitEditUserGrid look only at the three text columns before it.
		/// </summary>
		private const int COL_USERPRIMARY = 3;

		/// <summary>
		/// Shared by the three text columns. InitializeUserAccountsGrid sets its TextAlign before
		/// cloning it, so the check-box style inherits that alignment.
		/// </summary>
		private iGCellStyle _defaultCellStyle = new iGCellStyle(true);
		/// <summary>
		/// Built in InitializeUserAccountsGrid as a clone of _defaultCellStyle with check-box type
		/// and a centred image.
		/// </summary>
		private iGCellStyle _checkboxColStyle;
		/// <summary>
		/// Keyed by localized display name, compared case-insensitively in the current culture. The
		/// list box shows these keys, and OnLanguageSelected and OnLanguageOptionsChanged look
		/// entries up by them. Each value carries its language code, which Save uses as the stored
		/// key.
		/// </summary>
		private System.Collections.Generic.SortedDictionary<string, LanguageOptions> _languageOptions;
		/// <summary>
		/// Starts true. The constructor sets it false once every page is filled, which also
		/// disables Save through the setter.
		/// </summary>
		private bool _isDirty = true;
		/// <summary>
		/// Raw registry value, kept because the combo box folds AskDefaultYes and AskDefaultNo into
		/// Ask, and Save must write those back unchanged.
		/// </summary>
		private DoNotAskMeAgainDialogResult _retrievedValue;
		/// <summary>
		/// Set around code that fills or selects cboSavePatternsInDb, so that its
		/// SelectedIndexChanged handler returns without marking the form dirty.
		/// </summary>
		private bool _changing;

		/// <summary>
		/// Constructor
		/// </summary>
		public SettingsDialogue()
		{
			InitializeComponent();
			// Resource texts go in before layout, because check box and label heights depend on
			// their text.
			LocalizeUi();
			LayoutControls();

			// Always opens on the General page. A caller can switch pages afterwards with
			// ActivateTab.
			tabControl1.SelectTab(0);
			chkStoreDbFilesInProgDir.Checked = AppProperties.Instance.StoreDatabaseFilesInProgramDirectory;

			// The columns must exist before FillUserAccountsGrid writes cells by the COL_ indexes.
			InitializeUserAccountsGrid();
			FillUserAccountsGrid();
			FillLanguageList();
			UpdateSavePatternsList();
			FillOpenAiSettings();
			// Cleared after all filling, so anything the fill steps marked is discarded. The
			// handlers below are attached only now, so they see only user edits.
			IsDirty = false;

			// Each handler only marks the form dirty. Save reads the values back from the
			// controls.
			chkStoreDbFilesInProgDir.CheckedChanged += (sender, args) => { IsDirty = true; };
			cboSavePatternsInDb.SelectedIndexChanged += (sender, args) => {
				if (_changing)
					return;

				IsDirty = true; 
			};
			// TextChanged fires on every keystroke, so typing the original text back still leaves
			// the form dirty.
			txtOpenAiApiKey.TextChanged += (sender, args) => { IsDirty = true; };
			cboOpenAiModel.SelectedIndexChanged += (sender, args) => { IsDirty = true; };
			txtOpenAiPrompt.TextChanged += (sender, args) => { IsDirty = true; };
		}

		/// <summary>
		/// Whether the dialogue holds unsaved changes. Enables the Save button accordingly.
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty; }
			set
			{
				_isDirty = value;
				// Save is enabled exactly while there are unsaved changes.
				btnSave.Enabled = _isDirty;
			}
		}

		/// <summary>
		/// Called to activate a specific dialog page identified by name.
		/// </summary>
		/// <param name="tabName">Name of tab to activate.</param>
		public void ActivateTab(string tabName)
		{
			int index = -1;
			// Matching ignores case. The indexes follow the order InitializeComponent adds the
			// pages. For example, "Morpher" becomes "morpher" and selects index 2, the Morpher
			// page. Any other name, the OpenAI page's included, leaves the current page selected.
			switch (tabName.ToLowerInvariant()) {
				case "general":
					index = 0;
					break;
				case "languages":
					index = 1;
					break;
				case "morpher":
					index = 2;
					break;
			}
			if (index >= 0)
				tabControl1.SelectTab(index);
		}

		private void LocalizeUi()
		{
			// Replaces the texts set in InitializeComponent with localized resources.
			Text = Properties.Resources.ConfigDialog_Title;

			tabGeneralSettings.Text = Properties.Resources.ConfigDialog_General_Tab_Name;
			tabLangSettings.Text = Properties.Resources.ConfigDialog_LanguageSettings_Tab_Name;
			tabMorpherSettings.Text = Properties.Resources.ConfigDialog_MorpherSettings_Tab_Name;
			tabOpenAiSettings.Text = Properties.Resources.ConfigDialog_OpenAiSettings_Tab_Name;

			chkStoreDbFilesInProgDir.Text = Properties.Resources.ConfigDialog_General_OptionUseAppDir_Text;
			toolTip1.SetToolTip(chkStoreDbFilesInProgDir, Properties.Resources.ConfigDialog_General_OptionUseAppDir_Tooltip);
			lblSavePatternsInDb.Text = Properties.Resources.ConfigDialog_General_OptionSavePatterns_Text;

			// Items carry the enum value as an int ItemData, so selection and Save work by value
			// rather than by position.
			_changing = true;
			cboSavePatternsInDb.Items.Clear();
			cboSavePatternsInDb.Items.Add(new JaldeNia.UI.ListItem()
				{
					Text = Properties.Resources.ConfigDialog_General_OptionSavePatterns_Ask,
					ItemData = (int)DoNotAskMeAgainDialogResult.Ask
				});
			cboSavePatternsInDb.Items.Add(new JaldeNia.UI.ListItem()
				{
					Text = Properties.Resources.ConfigDialog_General_OptionSavePatterns_Yes,
					ItemData = (int)DoNotAskMeAgainDialogResult.SilentYes
				});
			cboSavePatternsInDb.Items.Add(new JaldeNia.UI.ListItem()
				{
					Text = Properties.Resources.ConfigDialog_General_OptionSavePatterns_No,
					ItemData = (int)DoNotAskMeAgainDialogResult.SilentNo
				});
			_changing = false;

			// Run after the items are added, since it depends on their localized texts.
			JaldeNia.UI.ListHelpers.CorrectDropDownWidth(cboSavePatternsInDb);

			lblLanguageOptions.Text = Properties.Resources.ConfigDialog_LanguageSettings_Message;
			lblMorpherUserEditorTip.Text = Properties.Resources.ConfigDialog_MorpherSettings_Tip;
			lblMorpherUsers.Text = Properties.Resources.ConfigDialog_MorpherSettings_Message;
			btnAddUser.Text = Properties.Resources.Button_Add;
			btnRemoveUser.Text = Properties.Resources.Button_Remove;
			btnClose.Text = Properties.Resources.Button_Cancel;
			btnSave.Text = Properties.Resources.Button_Save;
			lblOpenAiApiKey.Text = Properties.Resources.ConfigDialog_OpenAiSettings_ApiKey_Label;
			lblOpenAiModel.Text = Properties.Resources.ConfigDialog_OpenAiSettings_Model_Label;
			lblOpenAiPrompt.Text = Properties.Resources.ConfigDialog_OpenAiSettings_Prompt_Label;
			btnOpenAiDefaultPrompt.Text = Properties.Resources.ConfigDialog_OpenAiSettings_DefaultPrompt_Button;

			// Relayout the window to accommodate multi-line text in controls.
			LayoutControls();
		}

		/// <summary>
		/// Reads the pattern-saving option from HKEY_CURRENT_USER and selects the matching combo
		/// item.
		/// </summary>
		private void UpdateSavePatternsList()
		{
			DoNotAskMeAgainDialogResult result = DoNotAskMeAgainMessageBox.GetRegistrySetting(
				RegistryHive.CurrentUser,
				AppProperties.GeneralSettingsRegKeyPath,
				AppProperties.SaveMorphologyPatternsRegValueName
			);
			_retrievedValue = result;

			// Only "Yes" and "No" are stored in the option list. Other values show as "Ask".
			if (result != DoNotAskMeAgainDialogResult.SilentYes && result != DoNotAskMeAgainDialogResult.SilentNo)
				result = DoNotAskMeAgainDialogResult.Ask;
			_changing = true;
			// Selects by ItemData. For example, a stored AskDefaultNo was folded to Ask above, so
			// the Ask item is shown while _retrievedValue still holds AskDefaultNo.
			ListHelpers.SelectItemByItemData(cboSavePatternsInDb, (int)result, true);
			_changing = false;
		}

		/// <summary>
		/// Stacks controls top to bottom after their text may have grown. On General, the check box
		/// wraps to the page width, and the label and combo follow below it. On Morpher, the tip is
		/// pinned to the bottom and the grid fills the space between the top label and the tip.
		/// </summary>
		private void LayoutControls()
		{
			const int kStdMargin = 4;

			// Vertical layout
			ControlLayoutHelpers.AutosizeMultilineCheckbox(chkStoreDbFilesInProgDir, tabGeneralSettings.ClientSize.Width - chkStoreDbFilesInProgDir.Left * 2);
			ControlLayoutHelpers.OffsetDownFromControlEdge(lblSavePatternsInDb, chkStoreDbFilesInProgDir, kStdMargin);
			ControlLayoutHelpers.SetMaximumWidth(lblSavePatternsInDb, tabGeneralSettings.ClientSize.Width - lblSavePatternsInDb.Left * 2);
			ControlLayoutHelpers.OffsetDownFromControlEdge(cboSavePatternsInDb, lblSavePatternsInDb, 0);

			ControlLayoutHelpers.SetMaximumWidth(lblMorpherUsers, tabMorpherSettings.ClientSize.Width - lblMorpherUsers.Left * 2);
			ControlLayoutHelpers.SetMaximumWidth(lblMorpherUserEditorTip, tabMorpherSettings.ClientSize.Width - lblMorpherUserEditorTip.Left * 2);
			ControlLayoutHelpers.OffsetUpFromContainerEdge(lblMorpherUserEditorTip, tabMorpherSettings, kStdMargin);
			ctlUserAccounts.Top = lblMorpherUsers.Bottom + lblMorpherUsers.Margin.Bottom + kStdMargin;
			// The height is whatever remains between the grid top and the tip, less the tip's top
			// margin and kStdMargin.
			ctlUserAccounts.Height = lblMorpherUserEditorTip.Top - lblMorpherUserEditorTip.Margin.Top - ctlUserAccounts.Top - kStdMargin;

			// The Add button lines up with the grid top, and Remove sits directly below it.
			btnAddUser.Top = ctlUserAccounts.Top;
			ControlLayoutHelpers.OffsetDownFromControlEdge(btnRemoveUser, btnAddUser, 0);
		}

		private void FillLanguageList()
		{
			lstLanguages.Items.Clear();
			var languageOptions = AppProperties.Instance.LanguageOptions;

			TermAppLanguageInfoProvider provider = new TermAppLanguageInfoProvider();
			var langs = provider.GetAll();

			// build map for quick lookup of languages
			this._languageOptions = new System.Collections.Generic.SortedDictionary<string, LanguageOptions>(
				StringComparer.CurrentCultureIgnoreCase);
			
			foreach (IExtendedLanguageInfo lang in langs) {
				// The localized name becomes the dictionary key. Add throws if two languages give
				// the same name under this comparer.
				string key = TermAppResourceHelpers.GetLocalizedLanguageName(lang.Code,
				                                                             true,
				                                                             TermAppCatTool.None,
				                                                             lang.Name);
				// Every language from the provider gets an entry. A language with no stored
				// options gets one holding only its code.
				LanguageOptions languageOption = new LanguageOptions();

				languageOption.LanguageCode = lang.Code;
				LanguageOptions temp;
				if (languageOptions != null && languageOptions.TryGetValue(lang.Code, out temp)) {
					// The four fields are copied into the new object rather than reusing temp, so
					// edits here touch the stored options only when Save replaces them.
					languageOption.MorphologyEngines = temp.MorphologyEngines;
					languageOption.AcronymMorphing = temp.AcronymMorphing;
					languageOption.NoApplySuggestions = temp.NoApplySuggestions;
					languageOption.NoExactHunspell = temp.NoExactHunspell;
				}
				_languageOptions.Add(key, languageOption);
			}

			// SortedDictionary enumerates in key order, so the list is alphabetical by localized
			// name.
			foreach (var kvp in _languageOptions) {
				lstLanguages.Items.Add(new ListItem(kvp.Key));
			}

			if (lstLanguages.Items.Count > 0) {
				// This raises SelectedIndexChanged, so OnLanguageSelected loads the first language
				// into the selector.
				lstLanguages.SelectedIndex = 0;
				ctlLanguageOptions.Visible = true;
			}
			else {
				ctlLanguageOptions.Visible = false;
			}
		}

		private void FillOpenAiSettings()
		{
			txtOpenAiApiKey.Text = AppProperties.Instance.OpenAiApiKey;

			// A null or empty stored model falls back to the default model name.
			string model = string.IsNullOrEmpty(AppProperties.Instance.OpenAiModel) ? OpenAiHelpers.GetDefaultModelName() : AppProperties.Instance.OpenAiModel;
			cboOpenAiModel.Items.Clear();
			cboOpenAiModel.Items.AddRange(OpenAiHelpers.GetAvailableModelList());
			// A model set outside the list is offered as well, so Save keeps it.
			if (!cboOpenAiModel.Items.Contains(model))
				cboOpenAiModel.Items.Add(model);
			// SelectedItem matches by Equals, and the check above ensures the string is among the
			// items.
			cboOpenAiModel.SelectedItem = model;

			txtOpenAiPrompt.Text = AppProperties.Instance.OpenAiPromptTemplate;
		}

		private void OnOpenAiDefaultPromptButtonClick(object sender, EventArgs e)
		{
			// If the text actually changes, the TextChanged handler marks the form dirty. The
			// prompt is validated only at Save.
			txtOpenAiPrompt.Text = OpenAiHelpers.DefaultPrompt;
		}

		private void InitializeUserAccountsGrid()
		{
			// setup the grid
			ctlUserAccounts.RowResizeMode = iGRowResizeMode.AllRows;
			ctlUserAccounts.RowHeader.Visible = true;
			ctlUserAccounts.RowHeader.Appearance = iGControlPaintAppearance.Flat3D;

			try {
				// The finally below ends the update even if column setup throws, so the grid is
				// not left suspended.
				ctlUserAccounts.BeginUpdate();

				_defaultCellStyle.TextAlign = iGContentAlignment.TopLeft;

				// Cloned after TextAlign is set, so the check-box style keeps TopLeft text
				// alignment and overrides only the cell type and image alignment.
				_checkboxColStyle = _defaultCellStyle.Clone();
				_checkboxColStyle.Type = iGCellType.Check;
				_checkboxColStyle.ImageAlign = iGContentAlignment.MiddleCenter;

				// add columns
				iGCol col;

				// The width left for columns after the scroll bar, the row header and 4 pixels.
				// For example, a 583-pixel client with a 17-pixel bar and a 20-pixel header gives
				// 542. The columns then get 163, 108 and 163, and the last column takes the
				// remaining 108.
				int totalWidth = ctlUserAccounts.ClientRectangle.Width
						- ctlUserAccounts.VScrollBar.Width
						- 4
						- ctlUserAccounts.RowHeader.Width;

				// The order of these Add calls fixes the column indexes the COL_ constants name.
				col = ctlUserAccounts.Cols.Add("username", Properties.Resources.ConfigDialog_UserTable_UserName);
				col.CellStyle = _defaultCellStyle;
				col.SortType = iGSortType.None;
				col.AllowMoving = false;
				col.AllowGrouping = false;
				col.MinWidth = 60;
				col.Width = Convert.ToInt32(totalWidth * 0.30);
				col.ColHdrStyle.TextAlign = iGContentAlignment.MiddleCenter;

				col = ctlUserAccounts.Cols.Add("userpassword", Properties.Resources.ConfigDialog_UserTable_Password);
				col.CellStyle = _defaultCellStyle;
				col.SortType = iGSortType.None;
				col.AllowMoving = false;
				col.AllowGrouping = false;
				col.MinWidth = 60;
				col.Width = Convert.ToInt32(totalWidth * 0.20);
				col.ColHdrStyle.TextAlign = iGContentAlignment.MiddleCenter;

				col = ctlUserAccounts.Cols.Add("token", Properties.Resources.ConfigDialog_UserTable_Token);
				col.CellStyle = _defaultCellStyle;
				col.SortType = iGSortType.None;
				col.AllowMoving = false;
				col.AllowGrouping = false;
				col.MinWidth = 60;
				col.Width = Convert.ToInt32(totalWidth * 0.30);
				col.ColHdrStyle.TextAlign = iGContentAlignment.MiddleCenter;

				// The last column takes up the rest of the available width.
				col = ctlUserAccounts.Cols.Add("primary", Properties.Resources.ConfigDialog_UserTable_Primary);
				col.CellStyle = _checkboxColStyle;
				col.SortType = iGSortType.None;
				col.AllowMoving = false;
				col.AllowGrouping = false;
				col.MinWidth = 60;
				// Taking the remainder absorbs rounding, so the four widths add up to totalWidth
				// unless MinWidth enlarges one.
				col.Width = totalWidth - ctlUserAccounts.Cols[COL_USERNAME].Width
								       - ctlUserAccounts.Cols[COL_USERPASS].Width
							           - ctlUserAccounts.Cols[COL_USERTOKEN].Width;
				col.ColHdrStyle.TextAlign = iGContentAlignment.MiddleCenter;
			}
			finally {
				ctlUserAccounts.EndUpdate();
			}

			// update auto-size rows and cols depending on available space
			ctlUserAccounts.DefaultRow.Height = ctlUserAccounts.GetPreferredRowHeight(true, true);
			ctlUserAccounts.AutoResizeCols = true;
		}

		/// <summary>
		/// Adds one row per stored user whose name is not string.Empty. A null or empty list leaves
		/// the grid empty. Only the first user flagged Primary gets its box checked, so the grid
		/// starts with at most one primary row.
		/// </summary>
		private void FillUserAccountsGrid()
		{
			var users = AppProperties.Instance.MorpherUsers;
			if (users != null && users.Count > 0) {
				int primaryRow = -1;
				try {
					ctlUserAccounts.BeginUpdate();

					foreach (MorpherUser user in users) {
						if (user.Name == string.Empty)
							continue;

						iGRow row = ctlUserAccounts.Rows.Add();
						row.Cells[COL_USERNAME].Value = user.Name;
						row.Cells[COL_USERPASS].Value = user.Password;
						row.Cells[COL_USERTOKEN].Value = user.Token;

						if (user.Primary && primaryRow == -1)
							primaryRow = row.Index;
					}

					// Checked after the loop, once the first primary's row index is known.
					if (primaryRow >= 0) {
						iGRow row = ctlUserAccounts.Rows[primaryRow];
						row.Cells[COL_USERPRIMARY].Value = true;
					}
				}
				finally {
					ctlUserAccounts.EndUpdate();
				}
			}
		}

		private bool IsRowEmpty(iGRow row)
		{
			// A null row counts as holding data, so callers never treat it as blank.
			if (row == null)
				return false;

			string userName = (row.Cells[COL_USERNAME].Value == null) ? string.Empty : row.Cells[COL_USERNAME].Value.ToString();
			string userPassword = (row.Cells[COL_USERPASS].Value == null) ? string.Empty : row.Cells[COL_USERPASS].Value.ToString();
			string userToken = (row.Cells[COL_USERTOKEN].Value == null) ? string.Empty : row.Cells[COL_USERTOKEN].Value.ToString();

			// Only the three text cells decide emptiness. A row whose only value is a checked
			// primary box still counts as empty.
			return (userName == string.Empty && userPassword == string.Empty && userToken == string.Empty);
		}

		private bool CanCloseDialogue()
		{
			// Returns true without asking when nothing changed. Otherwise it returns true only on
			// Yes, which means the changes are dropped.
			if (!IsDirty)
				return true;

			DialogResult result = MessageBox.Show(
				Properties.Resources.StdDialog_Message_ConfirmCloseUnsavedChanges,
				Properties.Resources.AppTitle, 
				MessageBoxButtons.YesNo, 
				MessageBoxIcon.Question
			);

			// result == DialogResult.No just says don't close, so don't return it (otherwise form will close)
			return (result == DialogResult.Yes);
		}

		/// <summary>
		/// Returns true if any one row is marked as "primary" user, false otherwise. Empty rows are ignored.
		/// </summary>
		private bool UserGridHasPrimaryUsers()
		{
			bool primaryFound = false;

			foreach (iGRow row in ctlUserAccounts.Rows) {
				// A null cell, as in a row added by the Add button, counts as unchecked.
				var v = (bool)(row.Cells[COL_USERPRIMARY].Value ?? false);
				if (v) {
					primaryFound = true;
					break;
				}
			}

			return primaryFound;
		}

		private void OnLanguageOptionsChanged(object sender, EventArgs eventArgs)
		{
			LanguageOptions options;
			// LanguageName holds the display-name key set by OnLanguageSelected. If no entry
			// matches, nothing is copied and IsDirty stays as it was.
			if (_languageOptions != null && _languageOptions.TryGetValue(ctlLanguageOptions.LanguageName, out options)) {
				options.MorphologyEngines = ctlLanguageOptions.MorphologyEngines;
				options.AcronymMorphing = ctlLanguageOptions.AcronymMorphing;
				options.NoApplySuggestions = ctlLanguageOptions.NoApplySuggestions;
				options.NoExactHunspell = ctlLanguageOptions.NoExactHunspell;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Adds a row only if the last row has some text, so repeated clicks reuse one blank row.
		/// Either way, the last row is selected and its user name cell opened for editing.
		/// </summary>
		private void OnAddUserButtonClick(object sender, EventArgs e)
		{
			bool allowAddNewRow = true;

			if (ctlUserAccounts.Rows.Count > 0) {
				iGRow lastRow = ctlUserAccounts.Rows[ctlUserAccounts.Rows.Count - 1];
				allowAddNewRow = !IsRowEmpty(lastRow);
			}

			if (allowAddNewRow) {
				// add new user account
				ctlUserAccounts.Rows.Add();
				// IsDirty will be set to true after the row is populated.
			}

			// focus - - first name
			iGRow addedRow = ctlUserAccounts.Rows[(ctlUserAccounts.Rows.Count - 1)];
			// There is always a last row here, because an empty grid gets one added above.
			addedRow.Selected = true;
			ctlUserAccounts.CurCell = addedRow.Cells[COL_USERNAME];
			ctlUserAccounts.RequestEditCurCell();
		}

		/// <summary>
		/// Acts on the row of the first selected cell. A row with data needs Yes and marks the form
		/// dirty; a blank row goes without asking. For example, with rows A (primary), B and C,
		/// removing A leaves no primary, so B gets checked.
		/// </summary>
		private void OnRemoveUserButtonClick(object sender, EventArgs e)
		{
			if (ctlUserAccounts.Rows.Count > 0 && ctlUserAccounts.SelectedCells.Count > 0) {
				iGRow row = ctlUserAccounts.SelectedCells[0].Row;

				if (!IsRowEmpty(row)) {
					DialogResult msgResult = MessageBox.Show(
						Properties.Resources.ConfigDialog_Message_RemoveUser, 
						Properties.Resources.ConfigDialog_MessageTitle_RemoveUser, 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question
					);

					if (msgResult == DialogResult.No)
						return;

					IsDirty = true;
				}

				// Read before removal, so the check below can tell whether this removal took the
				// only primary.
				bool primaryFound = UserGridHasPrimaryUsers();
				ctlUserAccounts.Rows.RemoveAt(row.Index);

				// Check if we deleted all the primary users. In that case, make the
				// first row primary (of there are more rows)
				if (ctlUserAccounts.Rows.Count > 0) {
					if (primaryFound && !UserGridHasPrimaryUsers()) {
						// Cell [0, COL_USERPRIMARY] is the first remaining row's check box.
						ctlUserAccounts.Cells[0, COL_USERPRIMARY].Value = true; // pick first user account as primary
						IsDirty = true;
					}
				}
			}
		}

		/// <summary>
		/// After a text edit, drops the edited row if all its text cells are now blank. Check-box
		/// edits and negative row indexes are ignored.
		/// </summary>
		private void OnAfterCommitEditUserGrid(object sender, iGAfterCommitEditEventArgs e)
		{
			if (e.ColIndex == COL_USERPRIMARY)
				return;
			if (e.RowIndex < 0)
				return;
			// The last row is kept even when blank, so a new entry can still be typed there.
			if (e.RowIndex == ctlUserAccounts.Rows.Count - 1)
				return;

			// if we're leaving an empty row, then remove it from the grid
			if (IsRowEmpty(ctlUserAccounts.Rows[e.RowIndex])) {
				ctlUserAccounts.Rows.RemoveAt(e.RowIndex);
			}
		}

		/// <summary>
		/// For the primary column, keeps at most one checked row and refuses to clear the only one.
		/// With rows A (checked) and B, checking B clears A, but unchecking A is cancelled. For
		/// text columns, marks the form dirty only if object.Equals finds the new value differs
		/// from the old; null to null is no change, but null to "" is a change.
		/// </summary>
		private void OnBeforeCommitEditUserGrid(object sender, iGBeforeCommitEditEventArgs e)
		{
			if (e.ColIndex == COL_USERPRIMARY) {
				// When dealing with changing primary user accounts:
				// - can't have two primary users
				// - must have primary user if users > 0

				int row = e.RowIndex;
				// With a single row, or no row index, the change is accepted as it stands, so one
				// row may be left unchecked.
				if (row < 0 || ctlUserAccounts.Rows.Count == 1) {
					IsDirty = true;
					return;
				}

				bool makePrimary = true;
				// A null new value counts as unchecking.
				if (e.NewValue == null || !((bool)e.NewValue)) {
					makePrimary = false;
				}

				if (!makePrimary) {
					// See if another row is primary
					bool found = false;

					for (int i = 0; i < ctlUserAccounts.Rows.Count; i++) {
						if (i != row) {
							iGRow otherRow = ctlUserAccounts.Rows[i];
							if (otherRow.Cells[COL_USERPRIMARY].Value != null && (bool)otherRow.Cells[COL_USERPRIMARY].Value) {
								found = true;
								break;
							}
						}
					}

					// if no other row is primary, then don't allow unchecking of checkbox
					if (!found) {
						// Cancelling keeps the box checked and leaves IsDirty untouched.
						e.Result = iGEditResult.Cancel;
						return;
					}

					IsDirty = true;
				}
				else {
					// reset all other rows not to be primary
					IsDirty = true;

					for (int i = 0; i < ctlUserAccounts.Rows.Count; i++) {
						if (i != row) {
							iGRow otherRow = ctlUserAccounts.Rows[i];
							if (otherRow.Cells[COL_USERPRIMARY].Value != null && (bool)otherRow.Cells[COL_USERPRIMARY].Value) {
								// Other rows are cleared by setting their values directly, before
								// this row's new value is stored.
								otherRow.Cells[COL_USERPRIMARY].Value = false;
							}
						}
					}
				}
			}
			else {
				// text changed
				object currentValue = ctlUserAccounts.Cells[e.RowIndex, e.ColIndex].Value;

				// only update if contents changed
				if (!Equals(e.NewValue, currentValue))
					IsDirty = true;
			}
		}

		private void OnSaveButtonClick(object sender, EventArgs e)
		{
			// The OpenAI settings are checked first, so a refused value saves nothing. A blank key
			// is accepted: OpenAI is then not used.
			OpenAiApiKeyCheckStatus keyStatus = OpenAiHelpers.CheckValidApiKey(txtOpenAiApiKey.Text);
			// Any other status brings the OpenAI page forward, warns, and saves nothing.
			if (keyStatus != OpenAiApiKeyCheckStatus.Success && keyStatus != OpenAiApiKeyCheckStatus.Blank) {
				tabControl1.SelectTab(tabOpenAiSettings);
				MessageBox.Show(Properties.Resources.ConfigDialog_OpenAiSettings_Message_IncorrectApiKey,
				                Properties.Resources.AppTitle,
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Warning);
				return;
			}
			// An invalid prompt returns without saving and brings the OpenAI page forward.
			if (!OpenAiHelpers.IsValidPrompt(txtOpenAiPrompt.Text, true)) {
				tabControl1.SelectTab(tabOpenAiSettings);
				return;
			}

			// This changes the in-memory settings only. SaveFile below writes them out.
			AppProperties.Instance.StoreDatabaseFilesInProgramDirectory = chkStoreDbFilesInProgDir.Checked;

			// If nothing is selected, the default is Ask.
			var saveChangesInDbRegResult = (DoNotAskMeAgainDialogResult)ListHelpers.GetSelectedItemData(cboSavePatternsInDb, (int)DoNotAskMeAgainDialogResult.Ask);
			if (saveChangesInDbRegResult == DoNotAskMeAgainDialogResult.Ask) {
				// We don't store that value, so if user had that setting, restore the old value.
				if (_retrievedValue == DoNotAskMeAgainDialogResult.AskDefaultYes || _retrievedValue == DoNotAskMeAgainDialogResult.AskDefaultNo)
					saveChangesInDbRegResult = _retrievedValue;
			}
			// The registry is written at once, apart from SaveFile.
			DoNotAskMeAgainMessageBox.SetRegistrySetting(
				saveChangesInDbRegResult,
				RegistryHive.CurrentUser,
				AppProperties.GeneralSettingsRegKeyPath,
				AppProperties.SaveMorphologyPatternsRegValueName
			);

			// The stored list is rebuilt from scratch: the anonymous user first, then the grid
			// rows in order.
			var users = AppProperties.Instance.MorpherUsers;

			users.Clear();
			users.Add(MorpherUser.GetAnonymousUser());

			if (ctlUserAccounts.Rows.Count > 0) {
				for (int i = 0; i < ctlUserAccounts.Rows.Count; i++) {
					iGRow row = ctlUserAccounts.Rows[i];

					if (!IsRowEmpty(row)) {
						string userName = (row.Cells[COL_USERNAME].Value == null) ? string.Empty : row.Cells[COL_USERNAME].Value.ToString();
						string userPassword = (row.Cells[COL_USERPASS].Value == null) ? string.Empty : row.Cells[COL_USERPASS].Value.ToString();
						string userToken = (row.Cells[COL_USERTOKEN].Value == null) ? string.Empty : row.Cells[COL_USERTOKEN].Value.ToString();
						var userPrimary = (bool)(row.Cells[COL_USERPRIMARY].Value ?? false);

						// A row with only a password or a token is not empty, but it is dropped
						// here for lacking a name.
						if (userName == string.Empty)
							continue;

						users.Add(new MorpherUser(userName, userPassword, userToken, userPrimary));
					}
				}
			}

			// Only the key is trimmed. The model is the combo's text, and the prompt is stored as
			// typed.
			AppProperties.Instance.OpenAiApiKey = txtOpenAiApiKey.Text.Trim();
			AppProperties.Instance.OpenAiModel = cboOpenAiModel.Text;
			AppProperties.Instance.OpenAiPromptTemplate = txtOpenAiPrompt.Text;

			var languageOptions = AppProperties.Instance.LanguageOptions;
			if (_languageOptions != null) {
				languageOptions.Clear();
				foreach (System.Collections.Generic.KeyValuePair<string, LanguageOptions> kvp in _languageOptions) {
					// Stored options are keyed by language code, not by the display name used in
					// the map.
					languageOptions.Add(kvp.Value.LanguageCode, kvp.Value);
				}
			}

			// If SaveFile fails, the dialog stays open and IsDirty stays true, although the
			// in-memory settings and the registry value were already changed above.
			try {
				AppProperties.Instance.SaveFile();
				IsDirty = false;
			}
			catch (Exception ex) {
				MessageBox.Show(string.Format(Properties.Resources.ConfigDialog_Error_SaveChanges, ex.Message),
				                Properties.Resources.AppTitle, 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error
					);
				return;
			}

			// Setting DialogResult closes the modal form. IsDirty is already false, so
			// OnFormClosing does not ask.
			this.DialogResult = DialogResult.OK;
		}

		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			if (!CanCloseDialogue())
				return;

			// Answered; OnFormClosing does not ask again (Mono reports this close as UserClosing).
			IsDirty = false;
			// Closes the modal form with Cancel, leaving AppProperties unchanged.
			this.DialogResult = DialogResult.Cancel;
		}

		// override tabbing at the end of the grid - go to next control on form
		private void OnUserGridKeyDown(object sender, KeyEventArgs e)
		{
			// Tab is always consumed. HandleGridTabKey receives the form's ProcessTabKey and the
			// Shift state, so Shift+Tab moves backwards.
			if (e.KeyCode == Keys.Tab) {
				GridHelpers.HandleGridTabKey(ctlUserAccounts, ProcessTabKey, e.Shift);
				e.Handled = true;
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// Only user-initiated closes can ask. Closes for other reasons, such as Windows
			// shutdown, pass without a prompt.
			if ((e.CloseReason == CloseReason.UserClosing) && !CanCloseDialogue()) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Loads the selected language's entry into the selector, found by the item text, which is
		/// its key. Hides the selector when nothing is selected or no entry matches.
		/// </summary>
		private void OnLanguageSelected(object sender, EventArgs e)
		{
			ListItem item = lstLanguages.SelectedItem as ListItem;

			if (_languageOptions == null || item == null) {
				ctlLanguageOptions.Visible = false;
				return;
			}

			LanguageOptions options;
			if (_languageOptions.TryGetValue(item.Text, out options)) {
				ctlLanguageOptions.LanguageCode = options.LanguageCode;
				ctlLanguageOptions.MorphologyEngines = options.MorphologyEngines;
				// OnLanguageOptionsChanged later uses this name to find the entry to update.
				ctlLanguageOptions.LanguageName = item.Text;
				ctlLanguageOptions.AcronymMorphing = options.AcronymMorphing;
				ctlLanguageOptions.NoApplySuggestions = options.NoApplySuggestions;
				ctlLanguageOptions.NoExactHunspell = options.NoExactHunspell;
			}
			else {
				ctlLanguageOptions.Visible = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components owns toolTip1. The base class disposes the child controls.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and positions every control and wires the event handlers for the list, selector,
		/// grid, buttons and form closing. The pages are added in the order General, Languages,
		/// Morpher, OpenAI, which ActivateTab's indexes follow. Most texts set here are replaced by
		/// LocalizeUi.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabGeneralSettings = new System.Windows.Forms.TabPage();
			this.cboSavePatternsInDb = new System.Windows.Forms.ComboBox();
			this.lblSavePatternsInDb = new System.Windows.Forms.Label();
			this.chkStoreDbFilesInProgDir = new System.Windows.Forms.CheckBox();
			this.tabLangSettings = new System.Windows.Forms.TabPage();
			this.lstLanguages = new System.Windows.Forms.ListBox();
			this.ctlLanguageOptions = new LanguageOptionsSelector();
			this.lblLanguageOptions = new System.Windows.Forms.Label();
			this.tabMorpherSettings = new System.Windows.Forms.TabPage();
			this.lblMorpherUserEditorTip = new System.Windows.Forms.Label();
			this.lblMorpherUsers = new System.Windows.Forms.Label();
			this.btnRemoveUser = new System.Windows.Forms.Button();
			this.btnAddUser = new System.Windows.Forms.Button();
			this.ctlUserAccounts = new TenTec.Windows.iGridLib.iGrid();
			this.iGrid2DefaultCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
			this.iGrid2DefaultColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
			this.btnClose = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.horizontalSeparator1 = new JaldeNia.UI.HorizontalSeparator();
			this.iGrid2RowTextColCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabOpenAiSettings = new System.Windows.Forms.TabPage();
			this.lblOpenAiApiKey = new System.Windows.Forms.Label();
			this.txtOpenAiApiKey = new System.Windows.Forms.TextBox();
			this.lblOpenAiModel = new System.Windows.Forms.Label();
			this.cboOpenAiModel = new System.Windows.Forms.ComboBox();
			this.lblOpenAiPrompt = new System.Windows.Forms.Label();
			this.txtOpenAiPrompt = new System.Windows.Forms.TextBox();
			this.btnOpenAiDefaultPrompt = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabGeneralSettings.SuspendLayout();
			this.tabLangSettings.SuspendLayout();
			this.tabMorpherSettings.SuspendLayout();
			this.tabOpenAiSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlUserAccounts)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabGeneralSettings);
			this.tabControl1.Controls.Add(this.tabLangSettings);
			this.tabControl1.Controls.Add(this.tabMorpherSettings);
			this.tabControl1.Controls.Add(this.tabOpenAiSettings);
			this.tabControl1.Location = new System.Drawing.Point(10, 10);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(698, 300);
			this.tabControl1.TabIndex = 0;
			// 
			// tabGeneralSettings
			// 
			this.tabGeneralSettings.Controls.Add(this.cboSavePatternsInDb);
			this.tabGeneralSettings.Controls.Add(this.lblSavePatternsInDb);
			this.tabGeneralSettings.Controls.Add(this.chkStoreDbFilesInProgDir);
			this.tabGeneralSettings.Location = new System.Drawing.Point(4, 24);
			this.tabGeneralSettings.Name = "tabGeneralSettings";
			this.tabGeneralSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneralSettings.Size = new System.Drawing.Size(690, 272);
			this.tabGeneralSettings.TabIndex = 2;
			this.tabGeneralSettings.Text = "General";
			this.tabGeneralSettings.UseVisualStyleBackColor = true;
			// 
			// cboSavePatternsInDb
			// 
			this.cboSavePatternsInDb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSavePatternsInDb.FormattingEnabled = true;
			this.cboSavePatternsInDb.Location = new System.Drawing.Point(10, 52);
			this.cboSavePatternsInDb.Name = "cboSavePatternsInDb";
			this.cboSavePatternsInDb.Size = new System.Drawing.Size(383, 23);
			this.cboSavePatternsInDb.TabIndex = 2;
			// 
			// lblSavePatternsInDb
			// 
			this.lblSavePatternsInDb.AutoSize = true;
			this.lblSavePatternsInDb.Location = new System.Drawing.Point(7, 33);
			this.lblSavePatternsInDb.Name = "lblSavePatternsInDb";
			this.lblSavePatternsInDb.Size = new System.Drawing.Size(386, 15);
			this.lblSavePatternsInDb.TabIndex = 1;
			this.lblSavePatternsInDb.Text = "Save morphology patterns in database when updating term base files:";
			// 
			// chkStoreDbFilesInProgDir
			// 
			this.chkStoreDbFilesInProgDir.Location = new System.Drawing.Point(7, 7);
			this.chkStoreDbFilesInProgDir.Name = "chkStoreDbFilesInProgDir";
			this.chkStoreDbFilesInProgDir.Size = new System.Drawing.Size(262, 19);
			this.chkStoreDbFilesInProgDir.TabIndex = 0;
			this.chkStoreDbFilesInProgDir.Text = "Store database files in program directory (*)";
			this.toolTip1.SetToolTip(this.chkStoreDbFilesInProgDir, "The application user must have write access to the program directory.");
			this.chkStoreDbFilesInProgDir.UseVisualStyleBackColor = true;
			// 
			// tabLangSettings
			// 
			this.tabLangSettings.Controls.Add(this.lstLanguages);
			this.tabLangSettings.Controls.Add(this.ctlLanguageOptions);
			this.tabLangSettings.Controls.Add(this.lblLanguageOptions);
			this.tabLangSettings.Location = new System.Drawing.Point(4, 24);
			this.tabLangSettings.Name = "tabLangSettings";
			this.tabLangSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabLangSettings.Size = new System.Drawing.Size(690, 272);
			this.tabLangSettings.TabIndex = 0;
			this.tabLangSettings.Text = "Language-specific settings";
			this.tabLangSettings.UseVisualStyleBackColor = true;
			// 
			// lstLanguages
			// 
			this.lstLanguages.FormattingEnabled = true;
			this.lstLanguages.ItemHeight = 15;
			this.lstLanguages.Location = new System.Drawing.Point(7, 22);
			this.lstLanguages.Name = "lstLanguages";
			this.lstLanguages.Size = new System.Drawing.Size(195, 244);
			this.lstLanguages.TabIndex = 1;
			this.lstLanguages.SelectedIndexChanged += new System.EventHandler(this.OnLanguageSelected);
			// 
			// ctlLanguageOptions
			// 
			this.ctlLanguageOptions.AcronymMorphing = false;
			this.ctlLanguageOptions.LanguageCode = "";
			this.ctlLanguageOptions.LanguageName = "";
			this.ctlLanguageOptions.Location = new System.Drawing.Point(208, 22);
			this.ctlLanguageOptions.MinimumSize = new System.Drawing.Size(266, 111);
			this.ctlLanguageOptions.MorphologyEngines = JaldeNia.Morphology.MorphologyEngine.None;
			this.ctlLanguageOptions.Name = "ctlLanguageOptions";
			this.ctlLanguageOptions.NoApplySuggestions = false;
			this.ctlLanguageOptions.NoExactHunspell = false;
			this.ctlLanguageOptions.Size = new System.Drawing.Size(476, 115);
			this.ctlLanguageOptions.TabIndex = 2;
			this.ctlLanguageOptions.OptionsChanged += new System.EventHandler<System.EventArgs>(this.OnLanguageOptionsChanged);
			// 
			// lblLanguageOptions
			// 
			this.lblLanguageOptions.AutoSize = true;
			this.lblLanguageOptions.Location = new System.Drawing.Point(3, 3);
			this.lblLanguageOptions.Name = "lblLanguageOptions";
			this.lblLanguageOptions.Size = new System.Drawing.Size(208, 15);
			this.lblLanguageOptions.TabIndex = 0;
			this.lblLanguageOptions.Text = "Default settings for processing terms:";
			// 
			// tabMorpherSettings
			// 
			this.tabMorpherSettings.Controls.Add(this.lblMorpherUserEditorTip);
			this.tabMorpherSettings.Controls.Add(this.lblMorpherUsers);
			this.tabMorpherSettings.Controls.Add(this.btnRemoveUser);
			this.tabMorpherSettings.Controls.Add(this.btnAddUser);
			this.tabMorpherSettings.Controls.Add(this.ctlUserAccounts);
			this.tabMorpherSettings.Location = new System.Drawing.Point(4, 24);
			this.tabMorpherSettings.Name = "tabMorpherSettings";
			this.tabMorpherSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabMorpherSettings.Size = new System.Drawing.Size(690, 272);
			this.tabMorpherSettings.TabIndex = 1;
			this.tabMorpherSettings.Text = "Morpher web service";
			this.tabMorpherSettings.UseVisualStyleBackColor = true;
			// 
			// lblMorpherUserEditorTip
			// 
			this.lblMorpherUserEditorTip.AutoSize = true;
			this.lblMorpherUserEditorTip.Location = new System.Drawing.Point(3, 248);
			this.lblMorpherUserEditorTip.Name = "lblMorpherUserEditorTip";
			this.lblMorpherUserEditorTip.Size = new System.Drawing.Size(313, 15);
			this.lblMorpherUserEditorTip.TabIndex = 4;
			this.lblMorpherUserEditorTip.Text = "To modify user account information, use the table above.";
			// 
			// lblMorpherUsers
			// 
			this.lblMorpherUsers.AutoSize = true;
			this.lblMorpherUsers.Location = new System.Drawing.Point(3, 3);
			this.lblMorpherUsers.Name = "lblMorpherUsers";
			this.lblMorpherUsers.Size = new System.Drawing.Size(330, 15);
			this.lblMorpherUsers.TabIndex = 0;
			this.lblMorpherUsers.Text = "Connect to Morpher web service using these user accounts:";
			// 
			// btnRemoveUser
			// 
			this.btnRemoveUser.Location = new System.Drawing.Point(592, 58);
			this.btnRemoveUser.Name = "btnRemoveUser";
			this.btnRemoveUser.Size = new System.Drawing.Size(92, 27);
			this.btnRemoveUser.TabIndex = 3;
			this.btnRemoveUser.Text = "Remove";
			this.btnRemoveUser.UseVisualStyleBackColor = true;
			this.btnRemoveUser.Click += new System.EventHandler(this.OnRemoveUserButtonClick);
			// 
			// btnAddUser
			// 
			this.btnAddUser.Location = new System.Drawing.Point(592, 25);
			this.btnAddUser.Name = "btnAddUser";
			this.btnAddUser.Size = new System.Drawing.Size(92, 27);
			this.btnAddUser.TabIndex = 2;
			this.btnAddUser.Text = "Add";
			this.btnAddUser.UseVisualStyleBackColor = true;
			this.btnAddUser.Click += new System.EventHandler(this.OnAddUserButtonClick);
			// 
			// ctlUserAccounts
			// 
			this.ctlUserAccounts.DefaultCol.CellStyle = this.iGrid2DefaultCellStyle;
			this.ctlUserAccounts.DefaultCol.ColHdrStyle = this.iGrid2DefaultColHdrStyle;
			this.ctlUserAccounts.Location = new System.Drawing.Point(3, 25);
			this.ctlUserAccounts.Name = "ctlUserAccounts";
			this.ctlUserAccounts.Size = new System.Drawing.Size(583, 215);
			this.ctlUserAccounts.TabIndex = 1;
			this.ctlUserAccounts.BeforeCommitEdit += new TenTec.Windows.iGridLib.iGBeforeCommitEditEventHandler(this.OnBeforeCommitEditUserGrid);
			this.ctlUserAccounts.AfterCommitEdit += new TenTec.Windows.iGridLib.iGAfterCommitEditEventHandler(this.OnAfterCommitEditUserGrid);
			this.ctlUserAccounts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnUserGridKeyDown);
			// 
			// tabOpenAiSettings
			// 
			this.tabOpenAiSettings.Controls.Add(this.btnOpenAiDefaultPrompt);
			this.tabOpenAiSettings.Controls.Add(this.txtOpenAiPrompt);
			this.tabOpenAiSettings.Controls.Add(this.lblOpenAiPrompt);
			this.tabOpenAiSettings.Controls.Add(this.cboOpenAiModel);
			this.tabOpenAiSettings.Controls.Add(this.lblOpenAiModel);
			this.tabOpenAiSettings.Controls.Add(this.txtOpenAiApiKey);
			this.tabOpenAiSettings.Controls.Add(this.lblOpenAiApiKey);
			this.tabOpenAiSettings.Location = new System.Drawing.Point(4, 24);
			this.tabOpenAiSettings.Name = "tabOpenAiSettings";
			this.tabOpenAiSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabOpenAiSettings.Size = new System.Drawing.Size(690, 272);
			this.tabOpenAiSettings.TabIndex = 3;
			this.tabOpenAiSettings.Text = "OpenAI";
			this.tabOpenAiSettings.UseVisualStyleBackColor = true;
			// 
			// lblOpenAiApiKey
			// 
			this.lblOpenAiApiKey.AutoSize = true;
			this.lblOpenAiApiKey.Location = new System.Drawing.Point(3, 7);
			this.lblOpenAiApiKey.Name = "lblOpenAiApiKey";
			this.lblOpenAiApiKey.Size = new System.Drawing.Size(98, 15);
			this.lblOpenAiApiKey.TabIndex = 0;
			this.lblOpenAiApiKey.Text = "OpenAI API key:";
			// 
			// txtOpenAiApiKey
			// 
			this.txtOpenAiApiKey.Location = new System.Drawing.Point(7, 25);
			this.txtOpenAiApiKey.Name = "txtOpenAiApiKey";
			this.txtOpenAiApiKey.Size = new System.Drawing.Size(677, 21);
			this.txtOpenAiApiKey.TabIndex = 1;
			// 
			// lblOpenAiModel
			// 
			this.lblOpenAiModel.AutoSize = true;
			this.lblOpenAiModel.Location = new System.Drawing.Point(3, 55);
			this.lblOpenAiModel.Name = "lblOpenAiModel";
			this.lblOpenAiModel.Size = new System.Drawing.Size(44, 15);
			this.lblOpenAiModel.TabIndex = 2;
			this.lblOpenAiModel.Text = "Model:";
			// 
			// cboOpenAiModel
			// 
			this.cboOpenAiModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboOpenAiModel.FormattingEnabled = true;
			this.cboOpenAiModel.Location = new System.Drawing.Point(7, 73);
			this.cboOpenAiModel.Name = "cboOpenAiModel";
			this.cboOpenAiModel.Size = new System.Drawing.Size(250, 23);
			this.cboOpenAiModel.TabIndex = 3;
			// 
			// lblOpenAiPrompt
			// 
			this.lblOpenAiPrompt.AutoSize = true;
			this.lblOpenAiPrompt.Location = new System.Drawing.Point(3, 105);
			this.lblOpenAiPrompt.MaximumSize = new System.Drawing.Size(680, 0);
			this.lblOpenAiPrompt.Name = "lblOpenAiPrompt";
			this.lblOpenAiPrompt.Size = new System.Drawing.Size(52, 15);
			this.lblOpenAiPrompt.TabIndex = 4;
			this.lblOpenAiPrompt.Text = "Prompt:";
			// 
			// txtOpenAiPrompt
			// 
			this.txtOpenAiPrompt.Location = new System.Drawing.Point(7, 141);
			this.txtOpenAiPrompt.Multiline = true;
			this.txtOpenAiPrompt.Name = "txtOpenAiPrompt";
			this.txtOpenAiPrompt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtOpenAiPrompt.Size = new System.Drawing.Size(677, 90);
			this.txtOpenAiPrompt.TabIndex = 5;
			// 
			// btnOpenAiDefaultPrompt
			// 
			this.btnOpenAiDefaultPrompt.AutoSize = true;
			this.btnOpenAiDefaultPrompt.Location = new System.Drawing.Point(7, 237);
			this.btnOpenAiDefaultPrompt.Name = "btnOpenAiDefaultPrompt";
			this.btnOpenAiDefaultPrompt.Size = new System.Drawing.Size(120, 27);
			this.btnOpenAiDefaultPrompt.TabIndex = 6;
			this.btnOpenAiDefaultPrompt.Text = "Default prompt";
			this.btnOpenAiDefaultPrompt.UseVisualStyleBackColor = true;
			this.btnOpenAiDefaultPrompt.Click += new System.EventHandler(this.OnOpenAiDefaultPromptButtonClick);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(621, 335);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(87, 27);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Cancel";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.Location = new System.Drawing.Point(527, 335);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(87, 27);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.OnSaveButtonClick);
			// 
			// horizontalSeparator1
			// 
			this.horizontalSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalSeparator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.horizontalSeparator1.Location = new System.Drawing.Point(14, 322);
			this.horizontalSeparator1.MaximumSize = new System.Drawing.Size(32767, 2);
			this.horizontalSeparator1.MinimumSize = new System.Drawing.Size(10, 2);
			this.horizontalSeparator1.Name = "horizontalSeparator1";
			this.horizontalSeparator1.Size = new System.Drawing.Size(695, 2);
			this.horizontalSeparator1.TabIndex = 1;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 15000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// SettingsDialogue
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 375);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.horizontalSeparator1);
			this.Controls.Add(this.tabControl1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialogue";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configuration";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.tabControl1.ResumeLayout(false);
			this.tabGeneralSettings.ResumeLayout(false);
			this.tabGeneralSettings.PerformLayout();
			this.tabLangSettings.ResumeLayout(false);
			this.tabLangSettings.PerformLayout();
			this.tabMorpherSettings.ResumeLayout(false);
			this.tabMorpherSettings.PerformLayout();
			this.tabOpenAiSettings.ResumeLayout(false);
			this.tabOpenAiSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlUserAccounts)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Holds toolTip1 and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabLangSettings;
		private System.Windows.Forms.TabPage tabMorpherSettings;
		private JaldeNia.UI.HorizontalSeparator horizontalSeparator1;
		private System.Windows.Forms.Button btnClose;
		/// <summary>
		/// The column order is fixed by InitializeUserAccountsGrid and named by the COL_ constants.
		/// </summary>
		private TenTec.Windows.iGridLib.iGrid ctlUserAccounts;
		private TenTec.Windows.iGridLib.iGCellStyle iGrid2DefaultCellStyle;
		private TenTec.Windows.iGridLib.iGColHdrStyle iGrid2DefaultColHdrStyle;
		private TenTec.Windows.iGridLib.iGCellStyle iGrid2RowTextColCellStyle;
		private System.Windows.Forms.Label lblLanguageOptions;
		private System.Windows.Forms.Label lblMorpherUsers;
		private System.Windows.Forms.Button btnRemoveUser;
		private System.Windows.Forms.Button btnAddUser;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label lblMorpherUserEditorTip;
		private System.Windows.Forms.ListBox lstLanguages;
		/// <summary>
		/// Shows the options of the language selected in lstLanguages and raises OptionsChanged
		/// when they are edited.
		/// </summary>
		private LanguageOptionsSelector ctlLanguageOptions;
		private System.Windows.Forms.TabPage tabGeneralSettings;
		private System.Windows.Forms.CheckBox chkStoreDbFilesInProgDir;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Items carry DoNotAskMeAgainDialogResult values as int ItemData.
		/// </summary>
		private System.Windows.Forms.ComboBox cboSavePatternsInDb;
		private System.Windows.Forms.Label lblSavePatternsInDb;
		private System.Windows.Forms.TabPage tabOpenAiSettings;
		private System.Windows.Forms.Label lblOpenAiApiKey;
		private System.Windows.Forms.TextBox txtOpenAiApiKey;
		private System.Windows.Forms.Label lblOpenAiModel;
		private System.Windows.Forms.ComboBox cboOpenAiModel;
		private System.Windows.Forms.Label lblOpenAiPrompt;
		private System.Windows.Forms.TextBox txtOpenAiPrompt;
		private System.Windows.Forms.Button btnOpenAiDefaultPrompt;
	}
}
