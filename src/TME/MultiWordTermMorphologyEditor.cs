using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.CAT.FlatTermbases;
using ListItem = JaldeNia.UI.ListItem;
using ListHelpers = JaldeNia.UI.ListHelpers;
using TermText = JaldeNia.Morphology.TermText;
using TermTextPart = JaldeNia.Morphology.TermTextPart;
using TermTextMorphologyInfo = JaldeNia.Morphology.TermTextMorphologyInfo;
using IMouseable = JaldeNia.UI.IMouseable;
using MathHelpers = JaldeNia.Math.MathHelpers;

namespace TME
{
	/// <summary>
	/// Editor of the pattern of a term with more than one processable word component: one row
	/// with a viewer and Expand/Shrink buttons per component, and one matching mode for the term.
	/// </summary>
	public partial class MultiWordTermMorphologyEditor : UserControl
	{
		#region Fields
		private TermAppCatTool _tool;
		private string _detailsIconTip;
		private DetailsIconType _detailsIconType;
		private bool _ignoreControlEvents;
		private ToolTip _toolTip;
		private UiStrings _uiStrings;
		private TermText _termText;
		private bool _useBasicMatchingModes;
		private readonly List<WordRow> _rows = new List<WordRow>();
		private const int DetailsIconSize = 20;
		private const int ButtonWidth = 30;
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="MultiWordTermMorphologyEditor"/> class.
		/// </summary>
		public MultiWordTermMorphologyEditor()
		{
			_uiStrings = new UiStrings(this);
			InitializeComponent();
			UpdateMatchingTypes();

			this.cboMatching.MouseWheel += OnChildMouseWheel;
			this.cboMatching.SelectedIndexChanged += new EventHandler(OnMatchingModeChanged);
		}
		#endregion Constructor

		#region Public Properties
		/// <summary>
		/// Gets or sets the value specifying the CAT tool that is being used by the client application.
		/// </summary>
		[Description("CAT tool whose matching types should be displayed in the morphology editor.")]
		[Category("Behavior")]
		[DefaultValue(TermAppCatTool.None)]
		[Browsable(true)]
		public TermAppCatTool CatTool
		{
			get => _tool;
			set
			{
				if (!Enum.IsDefined(typeof(TermAppCatTool), value))
					throw new ArgumentOutOfRangeException("value");

				if (_tool == value)
					return;

				_tool = value;
				UpdateMatchingTypes();
			}
		}

		/// <summary>
		/// Gets the type of Details image displayed for the whole term.
		/// </summary>
		[Description("Type of Details icon to display in the top right corner of the control.")]
		[Category("Behavior")]
		[DefaultValue(DetailsIconType.None)]
		[Browsable(true)]
		public DetailsIconType DetailsIconType
		{
			get => _detailsIconType;
			private set
			{
				_detailsIconType = value;
				PerformLayout();
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text displayed over the Details icon of the whole term.
		/// </summary>
		[Description("Tooltip text of the Details icon.")]
		[Category("Behavior")]
		[Browsable(false)]
		public string DetailsIconTip
		{
			get => _detailsIconTip ?? string.Empty;
			set
			{
				_detailsIconTip = value;
				if (_toolTip != null)
				{
					_toolTip.SetToolTip(this.picDetails, _detailsIconTip);
					_toolTip.SetToolTip(this.picDetailsExclamation, _detailsIconTip);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ToolTip"/> responsible for displaying tooltips for the inner controls.
		/// </summary>
		[Description("ToolTip control responsible for displaying tooltips for inner controls.")]
		[Category("Behavior")]
		[Browsable(false)]
		public ToolTip ToolTip
		{
			get => _toolTip;
			set
			{
				_toolTip = value;
				if (_toolTip != null)
				{
					_toolTip.SetToolTip(this.picDetails, _detailsIconTip);
					_toolTip.SetToolTip(this.picDetailsExclamation, _detailsIconTip);
					foreach (WordRow row in _rows)
						SetRowTooltips(row);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="UiStrings"/> object responsible for storing localizable strings.
		/// </summary>
		[Browsable(false)]
		public UiStrings LocalizableStrings => _uiStrings;

		/// <summary>
		/// Gets or sets a value specifying whether the basic matching types should be used instead of the complex
		/// matching modes. This applies to MemoQ only.
		/// </summary>
		public bool UseBasicMatchingModes
		{
			get => _useBasicMatchingModes;
			set
			{
				if (_useBasicMatchingModes == value)
					return;

				_useBasicMatchingModes = value;
				UpdateMatchingTypes();
			}
		}
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// Displays the term; a null term clears the editor.
		/// </summary>
		public void SetTerm(TermText term, FlatTbMatchingMode matchingMode, TermTextMorphologyInfo termInfo)
		{
			if (term == null)
			{
				ClearTerm();
				_termText = null;
				return;
			}
			if (!Enum.IsDefined(typeof(FlatTbMatchingMode), matchingMode))
				throw new ArgumentOutOfRangeException("matchingMode");
			if (this._tool == TermAppCatTool.None)
				throw new InvalidOperationException("CAT tool has not been specified.");

			_termText = term;
			DisplayTerm(term, matchingMode, termInfo);
			OnChanged();
		}

		/// <summary>
		/// Gets a copy of the term with the pattern marks of every word component as edited.
		/// </summary>
		public TermText GetTerm()
		{
			if (_termText == null || _termText.Words == null)
				return null;

			TermText result = _termText.Clone();
			FlatTbMatchingMode matchingMode = GetMatchingMode();
			string resultText = string.Empty;
			int rowIndex = 0;
			foreach (TermTextPart word in result.Words)
			{
				if (word.IsProcessable)
				{
					string wordText = string.Empty;
					foreach (TermTextPart part in word.Parts)
					{
						part.Text = GeneratePattern(_rows[rowIndex++].Viewer, matchingMode);
						wordText += part.Text;
					}
					word.Text = wordText;
				}
				resultText += word.Text;
			}
			result.Text = resultText;

			return result;
		}

		/// <summary>
		/// Gets the matching mode selected for the term.
		/// </summary>
		public FlatTbMatchingMode GetMatchingMode()
		{
			return (FlatTbMatchingMode)ListHelpers.GetSelectedItemData(this.cboMatching, 0);
		}

		/// <summary>
		/// Selects the matching mode and moves the variable parts to fit it.
		/// </summary>
		public void SetMatchingMode(FlatTbMatchingMode matchingMode)
		{
			if (_termText == null)
				return;

			this._ignoreControlEvents = true;
			bool selected = ListHelpers.SelectItemByItemData(this.cboMatching, (int)matchingMode, false);
			this._ignoreControlEvents = false;
			if (selected)
			{
				UpdateRows(matchingMode);
				OnChanged();
			}
		}
		#endregion Public Methods

		#region Events
		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected virtual void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the term, its pattern or its matching mode has changed.
		/// </summary>
		public event EventHandler<EventArgs> Changed;
		#endregion Events

		#region Overrides
		protected override void OnLayout(LayoutEventArgs e)
		{
			int width = this.ClientSize.Width;
			int top = 2;

			this.cboMatching.Location = new Point(4, top);
			Point detailsLocation = new Point(this.cboMatching.Right + 4, top + (this.cboMatching.Height - DetailsIconSize) / 2);
			this.picDetails.Location = this.picDetailsExclamation.Location = detailsLocation;
			this.picDetails.Visible = this._detailsIconType == DetailsIconType.Details;
			this.picDetailsExclamation.Visible = this._detailsIconType == DetailsIconType.DetailsWithExclamation;
			top = MathHelpers.Max(this.cboMatching.Bottom, detailsLocation.Y + DetailsIconSize) + 4;

			// Each row: viewer, Expand, Shrink and the component's Details icon.
			int viewerWidth = width - 4 - ButtonWidth * 2 - 4 - 4 - 4 - DetailsIconSize - 4;
			foreach (WordRow row in _rows)
			{
				int rowHeight = row.Viewer.PreferredHeight;
				row.Viewer.Bounds = new Rectangle(4, top, viewerWidth, rowHeight);
				row.ExpandButton.Bounds = new Rectangle(row.Viewer.Right + 4, top, ButtonWidth, rowHeight);
				row.ShrinkButton.Bounds = new Rectangle(row.ExpandButton.Right + 4, top, ButtonWidth, rowHeight);
				row.DetailsIcon.Bounds = new Rectangle(row.ShrinkButton.Right + 4, top + (rowHeight - DetailsIconSize) / 2,
					DetailsIconSize, DetailsIconSize);
				top += rowHeight + 4;
			}

			this.ClientSize = new Size(width, top + 2);
			base.OnLayout(e);
		}
		#endregion Overrides

		#region Private Methods
		private bool ApplyBasicMatchingMode()
		{
			return this._tool == TermAppCatTool.MemoQ && this._useBasicMatchingModes;
		}

		private FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
		{
			if (this.ApplyBasicMatchingMode() && matchingMode != FlatTbMatchingMode.Custom)
				return FlatTbMatchingMode.HalfPrefix;

			return matchingMode;
		}

		/// <summary>
		/// The component text with "|" before its variable part, or "*" after it when the variable
		/// part is empty in Custom mode (not with Memsource).
		/// </summary>
		private string GeneratePattern(WordMorphologyViewer viewer, FlatTbMatchingMode matchingMode)
		{
			string txt = viewer.Text;
			int start = viewer.VariablePartStart;
			if (start < 0 || matchingMode == FlatTbMatchingMode.NoPrefix || matchingMode == FlatTbMatchingMode.Prefix)
				return txt;

			int end = viewer.FrozenPartStart == -1 ? txt.Length : viewer.FrozenPartStart;
			if (start < end)
				return txt.Substring(0, start) + AppHelpers.Pipe + txt.Substring(start);

			if (this._tool == TermAppCatTool.Memsource || matchingMode != FlatTbMatchingMode.Custom)
				return txt;

			return txt + AppHelpers.Star;
		}

		private void ClearTerm()
		{
			RemoveRows();
			this.cboMatching.Enabled = true;
			this._ignoreControlEvents = true;
			ListHelpers.SelectItemByItemData(cboMatching, 0, false);
			this._ignoreControlEvents = false;
			DetailsIconTip = string.Empty;
			this.DetailsIconType = DetailsIconType.None;
		}

		private void DisplayTerm(TermText term, FlatTbMatchingMode matchingMode, TermTextMorphologyInfo termInfo)
		{
			if (this._tool == TermAppCatTool.MemoQ && matchingMode == FlatTbMatchingMode.HalfPrefix &&
				AppHelpers.GetTermMatchingMode(term, this._tool, matchingMode) == FlatTbMatchingMode.Custom)
			{
				// The term is in the old version where the matching mode could not be saved with the term.
				matchingMode = FlatTbMatchingMode.Custom;
			}
			matchingMode = CorrectMatchingMode(matchingMode);

			this._ignoreControlEvents = true;
			ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
			this._ignoreControlEvents = false;

			RemoveRows();
			if (term.Words != null)
			{
				foreach (TermTextPart word in term.Words)
				{
					if (!word.IsProcessable)
						continue;

					foreach (TermTextPart part in word.Parts)
						AddRow(part.Text);
				}
			}

			bool editable = false;
			for (int i = 0; i < _rows.Count; i++)
			{
				WordRow row = _rows[i];
				SetRowText(row, row.PatternText, matchingMode, i == _rows.Count - 1);
				editable |= !row.Viewer.IsConstantShortText;

				DetailsIconType rowIconType = DetailsIconType.None;
				row.DetailsTip = termInfo == null ? string.Empty : AppHelpers.GetWordMorphologyEditorTip(term, termInfo, i, out rowIconType);
				row.DetailsIcon.Image = rowIconType == DetailsIconType.None ? null :
					(rowIconType == DetailsIconType.Details ? this.picDetails.Image : this.picDetailsExclamation.Image);
				SetRowTooltips(row);
			}
			this.cboMatching.Enabled = editable;

			DetailsIconType iconType = DetailsIconType.None;
			DetailsIconTip = termInfo == null ? string.Empty : AppHelpers.GetTermMorphologyEditorTip(term, termInfo, out iconType);
			this.DetailsIconType = iconType;
		}

		/// <summary>
		/// Shows the pattern text of one component as the matching mode implies it.
		/// </summary>
		private void SetRowText(WordRow row, string patternText, FlatTbMatchingMode matchingMode, bool isLastWordComponent)
		{
			string txt;
			int start, frozenStart, minFixed, maxPercent;
			AppHelpers.GetMorphologyEditorInfo(patternText, matchingMode, this._tool, isLastWordComponent,
				out txt, out start, out frozenStart, out minFixed, out maxPercent);

			// Basic mode always has a variable part start.
			if (this.ApplyBasicMatchingMode() && start == -1)
				start = frozenStart == -1 ? txt.Length : frozenStart;

			row.Viewer.SetTextParameters(txt, start, frozenStart, VariablePartLimit.Percentage, minFixed, maxPercent);

			bool shortText = row.Viewer.IsConstantShortText;
			row.ExpandButton.Enabled = !shortText;
			row.ShrinkButton.Enabled = !shortText;
			EnableDisableShrinkButton(row);
		}

		private void AddRow(string patternText)
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MultiWordTermMorphologyEditor));
			int index = _rows.Count;
			WordRow row = new WordRow()
			{
				PatternText = patternText,
				Viewer = new WordMorphologyViewer() { Name = "ctlViewer" + index, Font = this.Font, TabIndex = 3 + index * 3 },
				ExpandButton = new Button()
				{
					Name = "btnExpandVariablePart" + index,
					Image = (Image)resources.GetObject("btnExpandVariablePart.Image"),
					TabIndex = 4 + index * 3,
					UseVisualStyleBackColor = true,
				},
				ShrinkButton = new Button()
				{
					Name = "btnShrinkVariablePart" + index,
					Image = (Image)resources.GetObject("btnShrinkVariablePart.Image"),
					TabIndex = 5 + index * 3,
					UseVisualStyleBackColor = true,
				},
				DetailsIcon = new PictureBox()
				{
					Name = "picDetails" + index,
					SizeMode = PictureBoxSizeMode.CenterImage,
					TabStop = false,
				},
			};

			row.Viewer.MouseWheel += OnChildMouseWheel;
			row.ExpandButton.Click += (sender, args) => ChangeVariablePart(row, true);
			row.ShrinkButton.Click += (sender, args) => ChangeVariablePart(row, false);

			_rows.Add(row);
			this.Controls.AddRange(new Control[] { row.Viewer, row.ExpandButton, row.ShrinkButton, row.DetailsIcon });
		}

		private void RemoveRows()
		{
			foreach (WordRow row in _rows)
			{
				foreach (Control ctl in new Control[] { row.Viewer, row.ExpandButton, row.ShrinkButton, row.DetailsIcon })
				{
					this.Controls.Remove(ctl);
					ctl.Dispose();
				}
			}
			_rows.Clear();
			PerformLayout();
		}

		private void SetRowTooltips(WordRow row)
		{
			if (_toolTip == null)
				return;

			_toolTip.SetToolTip(row.ExpandButton, _uiStrings.ExpandVariablePartButtonTip);
			_toolTip.SetToolTip(row.ShrinkButton, _uiStrings.ShrinkVariablePartButtonTip);
			_toolTip.SetToolTip(row.DetailsIcon, row.DetailsTip);
		}

		private void ChangeVariablePart(WordRow row, bool expand)
		{
			int oldStart = row.Viewer.VariablePartStart;
			if (expand)
				row.Viewer.ExpandVariablePart();
			else
				row.Viewer.ShrinkVariablePart();
			EnableDisableShrinkButton(row);
			UpdateComboBox(row);

			if (oldStart != row.Viewer.VariablePartStart)
				OnChanged();
		}

		/// <summary>
		/// Derives the term's matching mode from where the variable parts now sit.
		/// </summary>
		private void UpdateComboBox(WordRow changedRow)
		{
			bool anyVariablePart = false;
			bool anyCustomPart = false;
			foreach (WordRow row in _rows)
			{
				WordMorphologyViewer viewer = row.Viewer;
				if (viewer.VariablePartStart == -1)
					continue;

				anyVariablePart = true;
				anyCustomPart |= viewer.VariablePartStart < (viewer.FrozenPartStart == -1 ? viewer.Text.Length : viewer.FrozenPartStart);
			}

			FlatTbMatchingMode matchingMode;
			if (!anyVariablePart)
			{
				matchingMode = FlatTbMatchingMode.NoPrefix;
				// Basic mode never allows -1, so the start is put back at the frozen part or the text end.
				if (this.ApplyBasicMatchingMode())
				{
					WordMorphologyViewer viewer = changedRow.Viewer;
					viewer.VariablePartStart = viewer.FrozenPartStart == -1 ? viewer.Text.Length : viewer.FrozenPartStart;
					EnableDisableShrinkButton(changedRow);
					matchingMode = FlatTbMatchingMode.HalfPrefix;
				}
			}
			else if (this._tool == TermAppCatTool.MemoQ || anyCustomPart)
				matchingMode = FlatTbMatchingMode.Custom;
			else
				matchingMode = FlatTbMatchingMode.HalfPrefix;

			this._ignoreControlEvents = true;
			ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
			this._ignoreControlEvents = false;
		}

		private void UpdateMatchingTypes()
		{
			FlatTbMatchingMode matchingMode = (FlatTbMatchingMode)ListHelpers.GetSelectedItemData(this.cboMatching, 0);

			try
			{
				this._ignoreControlEvents = true;
				this.cboMatching.Items.Clear();

				if (this._tool == TermAppCatTool.MemoQ)
				{
					this.cboMatching.Items.Add(new ListItem(_uiStrings.MemoqHalfPrefixListLabel, (int)FlatTbMatchingMode.HalfPrefix));
					this.cboMatching.Items.Add(new ListItem(_uiStrings.MemoqCustomListLabel, (int)FlatTbMatchingMode.Custom));
					if (!UseBasicMatchingModes)
					{
						this.cboMatching.Items.Add(new ListItem(_uiStrings.MemoqExactListLabel, (int)FlatTbMatchingMode.NoPrefix));
						this.cboMatching.Items.Add(new ListItem(_uiStrings.MemoqFuzzyListLabel, (int)FlatTbMatchingMode.Prefix));
					}
				}
				else if (this._tool == TermAppCatTool.Memsource)
				{
					this.cboMatching.Items.Add(new ListItem(_uiStrings.MemsourceHalfPrefixListLabel, (int)FlatTbMatchingMode.HalfPrefix));
					this.cboMatching.Items.Add(new ListItem(_uiStrings.MemsourceCustomListLabel, (int)FlatTbMatchingMode.Custom));
					this.cboMatching.Items.Add(new ListItem(_uiStrings.MemsourceExactListLabel, (int)FlatTbMatchingMode.NoPrefix));
					// The Memsource list has no Prefix entry.
					if (matchingMode == FlatTbMatchingMode.Prefix)
						matchingMode = FlatTbMatchingMode.HalfPrefix;
				}
				// Basic mode's list has neither Exact nor Fuzzy.
				matchingMode = CorrectMatchingMode(matchingMode);

				ListHelpers.CorrectDropDownWidth(cboMatching);
				ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
			}
			finally
			{
				this._ignoreControlEvents = false;
			}
		}

		/// <summary>
		/// Moves the variable part of every component to fit the matching mode.
		/// </summary>
		private void UpdateRows(FlatTbMatchingMode matchingMode)
		{
			for (int i = 0; i < _rows.Count; i++)
			{
				WordMorphologyViewer viewer = _rows[i].Viewer;
				if (viewer.IsConstantShortText)
					continue;

				int end = viewer.FrozenPartStart == -1 ? viewer.Text.Length : viewer.FrozenPartStart;
				if (matchingMode == FlatTbMatchingMode.HalfPrefix)
				{
					// Where the mode puts the variable part of the component without marks.
					SetRowText(_rows[i], viewer.Text, matchingMode, i == _rows.Count - 1);
				}
				else if (matchingMode == FlatTbMatchingMode.Custom)
				{
					// Memsource only moves the start back to the last character, never forward;
					// other tools keep any existing start.
					if (this._tool == TermAppCatTool.Memsource)
					{
						if (viewer.VariablePartStart == -1 || end - 1 < viewer.VariablePartStart)
							viewer.VariablePartStart = end - 1;
					}
					else if (viewer.VariablePartStart == -1)
						viewer.VariablePartStart = end;
				}
				else
				{
					viewer.VariablePartStart = -1;
				}

				EnableDisableShrinkButton(_rows[i]);
			}
		}

		private void EnableDisableShrinkButton(WordRow row)
		{
			if (row.Viewer.IsConstantShortText)
				return;

			if (this.ApplyBasicMatchingMode())
				row.ShrinkButton.Enabled = !row.Viewer.IsZeroVariablePart;
			else
				row.ShrinkButton.Enabled = row.Viewer.VariablePartStart != -1;
		}

		private void OnMatchingModeChanged(object sender, EventArgs e)
		{
			if (_ignoreControlEvents)
				return;

			UpdateRows(GetMatchingMode());
			OnChanged();
		}

		private void OnChildMouseWheel(object sender, MouseEventArgs args)
		{
			IMouseable mh = this.Parent as IMouseable;
			if (mh != null)
				mh.DoMouseWheel(args);
		}
		#endregion Private Methods

		#region WordRow Class
		/// <summary>
		/// The controls of one word component.
		/// </summary>
		private class WordRow
		{
			public string PatternText;
			public string DetailsTip;
			public WordMorphologyViewer Viewer;
			public Button ExpandButton;
			public Button ShrinkButton;
			public PictureBox DetailsIcon;
		}
		#endregion WordRow Class

		#region UiStrings Class
		/// <summary>
		/// Localizable texts of the editor. Each label falls back to its built-in text when its value is null or
		/// empty; labels are read when the list is rebuilt.
		/// </summary>
		public class UiStrings
		{
			private readonly MultiWordTermMorphologyEditor _editor;
			private string _expandVariablePartButtonTip;
			private string _shrinkVariablePartButtonTip;
			private string _memoqHalfPrefix;
			private string _memoqCustom;
			private string _memoqExact;
			private string _memoqFuzzy;
			private string _memsourceHalfPrefix;
			private string _memsourceCustom;
			private string _memsourceExact;

			/// <summary>
			/// Initializes a new instance of the <see cref="UiStrings"/> class for the editor.
			/// </summary>
			public UiStrings(MultiWordTermMorphologyEditor parent)
			{
				this._editor = parent;
			}

			/// <summary>
			/// Gets or sets the tooltip text of the Expand buttons.
			/// </summary>
			public string ExpandVariablePartButtonTip
			{
				get => _expandVariablePartButtonTip ?? string.Empty;
				set { _expandVariablePartButtonTip = value; UpdateTooltips(); }
			}

			/// <summary>
			/// Gets or sets the tooltip text of the Shrink buttons.
			/// </summary>
			public string ShrinkVariablePartButtonTip
			{
				get => _shrinkVariablePartButtonTip ?? string.Empty;
				set { _shrinkVariablePartButtonTip = value; UpdateTooltips(); }
			}

			/// <summary>
			/// Gets or sets the label of the HalfPrefix matching mode if MemoQ is used. The default value is
			/// "Default (50% Prefix)".
			/// </summary>
			public string MemoqHalfPrefixListLabel
			{
				get => string.IsNullOrEmpty(_memoqHalfPrefix) ? "Default (50% Prefix)" : _memoqHalfPrefix;
				set => _memoqHalfPrefix = value;
			}

			/// <summary>
			/// Gets or sets the label of the Custom matching mode if MemoQ is used. The default value is "Custom".
			/// </summary>
			public string MemoqCustomListLabel
			{
				get => string.IsNullOrEmpty(_memoqCustom) ? "Custom" : _memoqCustom;
				set => _memoqCustom = value;
			}

			/// <summary>
			/// Gets or sets the label of the Exact matching mode if MemoQ is used. The default value is "Exact".
			/// </summary>
			public string MemoqExactListLabel
			{
				get => string.IsNullOrEmpty(_memoqExact) ? "Exact" : _memoqExact;
				set => _memoqExact = value;
			}

			/// <summary>
			/// Gets or sets the label of the Fuzzy matching mode if MemoQ is used. The default value is "Fuzzy".
			/// </summary>
			public string MemoqFuzzyListLabel
			{
				get => string.IsNullOrEmpty(_memoqFuzzy) ? "Fuzzy" : _memoqFuzzy;
				set => _memoqFuzzy = value;
			}

			/// <summary>
			/// Gets or sets the label of the HalfPrefix matching mode if Memsource is used. The default value is
			/// "Fuzzy (Default prefix)".
			/// </summary>
			public string MemsourceHalfPrefixListLabel
			{
				get => string.IsNullOrEmpty(_memsourceHalfPrefix) ? "Fuzzy (Default prefix)" : _memsourceHalfPrefix;
				set => _memsourceHalfPrefix = value;
			}

			/// <summary>
			/// Gets or sets the label of the Custom matching mode if Memsource is used. The default value is
			/// "Fuzzy (Custom prefix)".
			/// </summary>
			public string MemsourceCustomListLabel
			{
				get => string.IsNullOrEmpty(_memsourceCustom) ? "Fuzzy (Custom prefix)" : _memsourceCustom;
				set => _memsourceCustom = value;
			}

			/// <summary>
			/// Gets or sets the label of the Exact matching mode if Memsource is used. The default value is "Exact".
			/// </summary>
			public string MemsourceExactListLabel
			{
				get => string.IsNullOrEmpty(_memsourceExact) ? "Exact" : _memsourceExact;
				set => _memsourceExact = value;
			}

			/// <summary>
			/// Rebuilds the matching mode list with the current labels.
			/// </summary>
			public void UpdateListLabels()
			{
				this._editor.UpdateMatchingTypes();
			}

			private void UpdateTooltips()
			{
				foreach (WordRow row in this._editor._rows)
					this._editor.SetRowTooltips(row);
			}
		}
		#endregion UiStrings Class
	}
}
