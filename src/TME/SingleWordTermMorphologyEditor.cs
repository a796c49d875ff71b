/*
 * A Windows Forms control for editing one term's first processable word: a viewer shows that
 * word's text and a movable boundary where its variable part starts, two buttons move the
 * boundary, and a drop-down picks the matching mode. SetTerm stores the term and DisplayTerm turns
 * the word's stored text into viewer text and boundaries through AppHelpers. GetTerm builds a new
 * term whose first part carries the viewer state back as text. The drop-down and the boundary
 * follow each other: UpdateComboBox derives the mode from the boundary, while
 * UpdateMorphologyEditor moves the boundary to suit a chosen mode, and _ignoreControlEvents stops
 * the selection handler from reacting to selections made in code. CatTool must be set before
 * SetTerm, and changing it or UseBasicMatchingModes rebuilds the list of modes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ListItem = JaldeNia.UI.ListItem;
using ListHelpers = JaldeNia.UI.ListHelpers;
using TermText = JaldeNia.Morphology.TermText;
using TermTextPart = JaldeNia.Morphology.TermTextPart;
using TermTextMorphologyInfo = JaldeNia.Morphology.TermTextMorphologyInfo;
using IMouseable = JaldeNia.UI.IMouseable;
using MathHelpers = JaldeNia.Math.MathHelpers;

namespace TME
{
	public partial class SingleWordTermMorphologyEditor : UserControl
	{
		#region Fields
		/// <summary>
		/// Decides which modes are listed, how boundaries are placed and how text is written back;
		/// while it is None the list stays empty and SetTerm throws.
		/// </summary>
		private TermAppCatTool _tool;
		/// <summary>
		/// May be null; DetailsIconTip returns an empty string in that case.
		/// </summary>
		private string _detailsIconTip;
		/// <summary>
		/// Anything other than None shows one of the two details pictures and takes DetailsIconSize
		/// pixels from the viewer's width in OnLayout.
		/// </summary>
		private DetailsIconType _detailsIconType;
		/// <summary>
		/// True while code changes the drop-down selection, so OnMatchingModeChanged neither moves
		/// the boundary nor raises Changed.
		/// </summary>
		private bool _ignoreControlEvents;
		/// <summary>
		/// Optional; tooltips for the inner controls are applied only once one is assigned.
		/// </summary>
		private ToolTip _toolTip;
		private UiStrings _uiStrings;
		/// <summary>
		/// The term last given to SetTerm; null means no term, which makes SetMatchingMode do
		/// nothing and GetTerm return null.
		/// </summary>
		private TermText _termText;
		/// <summary>
		/// Has an effect only together with MemoQ, as ApplyBasicMatchingMode checks.
		/// </summary>
		private bool _useBasicMatchingModes;
		/// <summary>
		/// Whether picFuzzy is shown; UpdateMorphologyEditor keeps it true exactly for the Prefix
		/// mode, and OnLayout reserves 22 pixels for it.
		/// </summary>
		private bool _displayFuzzyIcon;
		/// <summary>
		/// Side length in pixels of both details pictures, also used by InitializeComponent.
		/// </summary>
		private const int DetailsIconSize = 20;
		#endregion Fields

		#region Constructor
		public SingleWordTermMorphologyEditor()
		{
			// Must exist before UpdateMatchingTypes runs below, since that method reads the list
			// labels from it.
			_uiStrings = new UiStrings(this);
			InitializeComponent();
			// With _tool still None the list is emptied and left empty here.
			UpdateMatchingTypes();

			// Handling mouse wheel by the parent control.
			MouseEventHandler wheelHandler = (sender, args) =>
			{
				// Wheel events over the viewer and the drop-down go to the parent when it
				// implements IMouseable; otherwise nothing is done here.
				IMouseable mh = this.Parent as IMouseable;
				if (mh != null)
					mh.DoMouseWheel(args);
			};
			this.ctlViewer.MouseWheel += wheelHandler;
			this.cboMatching.MouseWheel += wheelHandler;

			// Events
			this.btnExpandVariablePart.Click += new EventHandler(btnExpandVariablePart_Click);
			this.btnShrinkVariablePart.Click += new EventHandler(btnShrinkVariablePart_Click);
			this.ctlViewer.FontChanged += new EventHandler(ctlViewer_FontChanged);
			this.cboMatching.SelectedIndexChanged += new EventHandler(OnMatchingModeChanged);

			Size detailsIconSize = new Size(DetailsIconSize, DetailsIconSize);
			this.picDetails.Size = this.picDetailsExclamation.Size = detailsIconSize;

			// Reads back the visibility UpdateMatchingTypes has just set, so the flag and the
			// label agree from the start.
			this._displayFuzzyIcon = this.picFuzzy.Visible;
		}
		#endregion Constructor

		#region Public Properties
		/// <summary>
		/// Gets or sets the value specifying the CAT tool that is being used by the client application.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// The specified <see cref="TermAppCatTool">value</see> is not a valid member of the <see cref="TermAppCatTool"/> enumeration.
		/// </exception>
		[Description("CAT tool whose matching types should be displayed in the morphology editor.")]
		[Category("Behavior")]
		[DefaultValue(TermAppCatTool.None)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public TermAppCatTool CatTool
		{
			get
			{
				return _tool;
			}
			set
			{
				// Undefined values are rejected.
				if (!Enum.IsDefined(typeof(TermAppCatTool), value))
					throw new ArgumentNullException("value");

				// An unchanged value returns early so the list is not rebuilt.
				if (_tool == value)
					return;

				_tool = value;
				// The rebuilt list keeps the selected mode where the new list contains it.
				UpdateMatchingTypes();
			}
		}
		#endregion Public Properties

		#region Public Methods
		public void SetTerm(TermText term, JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode,
			TermTextMorphologyInfo termInfo)
		{
			// A null term clears the viewer, resets the drop-down and hides the details icons;
			// Changed is not raised.
			if (term == null)
			{
				ClearTerm();
				_termText = null;
				return;
			}
			if (!Enum.IsDefined(typeof(JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode), matchingMode))
				throw new ArgumentNullException("matchingMode");
			if (this._tool == TermAppCatTool.None)
				throw new InvalidOperationException("CAT tool has not been specified.");

			// Stored before DisplayTerm runs, because DisplayTerm searches _termText for the first
			// processable word.
			_termText = term;
			DisplayTerm(term, matchingMode, termInfo);
			// Raised after every successful load, even if the shown state did not change.
			OnChanged();
		}

		/// <summary>
		/// Returns a newly built term each time, never the stored _termText object.
		/// </summary>
		public TermText GetTerm()
		{
			return GenerateTerm();
		}

		public JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode GetMatchingMode()
		{
			// Casts the selected item's data; 0 is passed as the default for when nothing is
			// selected.
			return (JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode)ListHelpers.GetSelectedItemData(this.cboMatching, 0);
		}

		public void SetMatchingMode(JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode)
		{
			// Without a term the call is ignored.
			if (_termText == null)
				return;

			// Acts only when SelectItemByItemData returns true.
			if (ListHelpers.SelectItemByItemData(this.cboMatching, (int)matchingMode, false))
			{
				// false leaves the viewer's boundary where it is; only the fuzzy icon state is
				// updated.
				UpdateMorphologyEditor(matchingMode, false);
				OnChanged();
			}
		}
		#endregion
		#region TME extension methods

		/// <summary>
		/// Gets or sets the type of Details image to display next to the control.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// The specified <see cref="DetailsIconType">value</see> is not a valid member of
		/// the <see cref="DetailsIconType"/> enumeration.
		/// </exception>
		[Description("Type of Details icon to display in the top right corner of the control.")]
		[Category("Behavior")]
		[DefaultValue(DetailsIconType.None)]
		[Browsable(true)]
		public DetailsIconType DetailsIconType
		{
			get
			{
				return _detailsIconType;
			}
			// Only DisplayTerm and ClearTerm set this.
			private set
			{
				if (!Enum.IsDefined(typeof(DetailsIconType), value))
					throw new ArgumentNullException("value");

				DetailsIconType oldValue = _detailsIconType;
				_detailsIconType = value;

				if (oldValue != _detailsIconType)
				{
					// Going to or from None changes the viewer's width, so a full layout runs, and
					// OnLayout also sets both pictures' visibility; between the two non-None types
					// only visibility swaps, since both pictures share one location.
					if (oldValue == DetailsIconType.None || _detailsIconType == DetailsIconType.None)
						PerformLayout();
					else
					{
						if (_detailsIconType == DetailsIconType.Details)
						{
							this.picDetailsExclamation.Visible = false;
							this.picDetails.Visible = true;
						}
						else
						{
							this.picDetails.Visible = false;
							this.picDetailsExclamation.Visible = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a tooltip text to be displayed for the <see cref="SingleWordTermMorphologyEditor"/> over the
		/// Details icon.
		/// </summary>
		[Description("Tooltip text of the Details icon.")]
		[Category("Behavior")]
		[Browsable(false)]
		public string DetailsIconTip
		{
			get
			{
				return _detailsIconTip ?? string.Empty;
			}
			private set
			{
				// Also applied at once when a ToolTip is set; otherwise the ToolTip setter applies
				// it later.
				_detailsIconTip = value;
				if (_toolTip != null)
				{
					_toolTip.SetToolTip(this.picDetails, _detailsIconTip);
					_toolTip.SetToolTip(this.picDetailsExclamation, _detailsIconTip);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ToolTip"/> responsible for displaying tooltips for 
		/// the inner controls.
		/// </summary>
		[Description("ToolTip control responsible for displaying tooltips for inner controls.")]
		[Category("Behavior")]
		[Browsable(false)]
		public ToolTip ToolTip
		{
			get
			{
				return _toolTip;
			}
			set
			{
				// Applies all four tips at once, so tip texts set earlier take effect here.
				_toolTip = value;
				if (_toolTip != null)
				{
					_toolTip.SetToolTip(this.btnExpandVariablePart, _uiStrings.ExpandVariablePartButtonTip);
					_toolTip.SetToolTip(this.btnShrinkVariablePart, _uiStrings.ShrinkVariablePartButtonTip);
					_toolTip.SetToolTip(this.picDetails, _detailsIconTip);
					_toolTip.SetToolTip(this.picDetailsExclamation, _detailsIconTip);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="UiStrings"/> object responsible for storing localizable strings.
		/// </summary>
		[Description("UiStrings object responsible for storing localizable strings.")]
		[Category("Behavior")]
		[Browsable(false)]
		public UiStrings LocalizableStrings
		{
			get
			{
				return _uiStrings;
			}
		}

		/// <summary>
		/// Gets ot sets a value specifying whether the basic matching types should be used instead of the complex matching modes.
		/// This applies to MemoQ only.
		/// </summary>
		public bool UseBasicMatchingModes
		{
			get
			{
				return _useBasicMatchingModes;
			}
			// Rebuilds the list only when the value changes.
			set
			{
				if (_useBasicMatchingModes == value)
					return;

				_useBasicMatchingModes = value;
				UpdateMatchingTypes();
			}
		}

		#endregion TME extension methods

		#region Events
		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		protected virtual void OnChanged()
		{
			// The handler is copied into a local before the null check, so a handler removed in
			// between is not called through a null delegate.
			EventHandler<EventArgs> handler = Changed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event EventHandler<EventArgs> Changed;
		#endregion Events

		#region Event Handlers
		void btnExpandVariablePart_Click(object sender, EventArgs e)
		{
			// Changed is raised only when the boundary actually moved.
			int oldStart = this.ctlViewer.VariablePartStart;
			this.ctlViewer.ExpandVariablePart();
			EnableDisableShrinkButton();
			// The drop-down then follows the new boundary.
			UpdateComboBox();

			if (oldStart != this.ctlViewer.VariablePartStart)
				OnChanged();
		}

		void btnShrinkVariablePart_Click(object sender, EventArgs e)
		{
			int oldStart = this.ctlViewer.VariablePartStart;
			this.ctlViewer.ShrinkVariablePart();
			EnableDisableShrinkButton();
			UpdateComboBox();

			if (oldStart != this.ctlViewer.VariablePartStart)
				OnChanged();
		}
		#endregion Event Handlers

		#region Overrides
		protected override void OnLayout(LayoutEventArgs e)
		{
			// The viewer takes the width the fixed-size controls leave. Example: client width 557,
			// buttons 30, drop-down 164 gives 557 − 60 − 164 − 20 = 313, then 291 with the fuzzy
			// icon and 271 with a details icon as well.
			int viewerWidth = this.ClientSize.Width - this.btnExpandVariablePart.Width * 2 - this.cboMatching.Width - 12 - 4 - 4;
			if (this._displayFuzzyIcon)
				viewerWidth -= 22;
			if (this._detailsIconType != DetailsIconType.None)
				viewerWidth -= DetailsIconSize;

			int viewerHeight = this.ctlViewer.PreferredHeight;
			// Height is the tallest of viewer, drop-down and icon plus a 2-pixel margin on each
			// side; viewer 26 and drop-down 33 give 37, and the viewer is placed at (37 − 26) / 2
			// = 5.
			int height = MathHelpers.Max(new int[] { viewerHeight, this.cboMatching.Height, DetailsIconSize }) + 2 + 2;

			this.ctlViewer.Size = new Size(viewerWidth, viewerHeight);
			this.ctlViewer.Location = new Point(4, (height - this.ctlViewer.Height) / 2);

			Control leftControl;
			if (this._displayFuzzyIcon)
			{
				// The fuzzy label surrounds the viewer with 2 pixels on the left and top and
				// reaches 24 pixels beyond its right edge; sent to the back, it shows its
				// right-aligned image in that strip, and the buttons are placed after it.
				this.picFuzzy.Size = new Size(viewerWidth + 4 + 4 + 16 + 2, viewerHeight + 4);
				this.picFuzzy.Location = new Point(this.ctlViewer.Left - 2, this.ctlViewer.Top - 2);
				this.picFuzzy.SendToBack();
				leftControl = this.picFuzzy;
			}
			else
				leftControl = this.ctlViewer;

			// Both buttons take the viewer's height so their tops line up with it.
			this.btnExpandVariablePart.Height = this.btnShrinkVariablePart.Height = viewerHeight;
			this.btnExpandVariablePart.Location = new Point(leftControl.Right + 4, (height - this.btnExpandVariablePart.Height) / 2);
			this.btnShrinkVariablePart.Location = new Point(this.btnExpandVariablePart.Right + 4, (height - this.btnShrinkVariablePart.Height) / 2);
			this.cboMatching.Location = new Point(this.btnShrinkVariablePart.Right + 4, (height - this.cboMatching.Height) / 2);

			if (this._detailsIconType != DetailsIconType.None)
			{
				// Both pictures share one spot right of the drop-down; only one of them is ever
				// visible.
				Point detailsLocation = new Point(this.cboMatching.Right + 4, (height - DetailsIconSize) / 2);
				this.picDetails.Location = this.picDetailsExclamation.Location = detailsLocation;
			}

			this.picDetails.Visible = this._detailsIconType == DetailsIconType.Details;
			this.picDetailsExclamation.Visible = this._detailsIconType == DetailsIconType.DetailsWithExclamation;

			// The width is kept and the height is set to the computed one.
			this.ClientSize = new Size(this.ClientSize.Width, height);
			base.OnLayout(e);
		}
		#endregion Overrides

		#region Private Methods
		private bool ApplyBasicMatchingMode()
		{
			// Basic modes apply only to MemoQ with UseBasicMatchingModes set.
			return this._tool == TermAppCatTool.MemoQ && this._useBasicMatchingModes;
		}

		private TermText GenerateTerm()
		{
			// Null when no term is loaded or the term has no words.
			if (_termText == null || _termText.Words == null || _termText.Words.Length == 0)
				return null;

			int firstProcessableIndex = -1;

			TermText result = new TermText();
			result.Words = new TermTextPart[_termText.Words.Length];

			for (int i = 0; i < _termText.Words.Length; i++)
			{
				// Words and their parts are copied into new objects so the stored term is left
				// unchanged.
				TermTextPart word = new TermTextPart()
				{
					IsProcessable = _termText.Words[i].IsProcessable,
					Text = _termText.Words[i].Text,
				};

				if (word.IsProcessable)
				{
					// A processable word is expected to have a non-null Parts array.
					word.Parts = new TermTextPart[_termText.Words[i].Parts.Length];

					for (int j = 0; j < _termText.Words[i].Parts.Length; j++)
					{
						word.Parts[j] = new TermTextPart()
						{
							IsProcessable = _termText.Words[i].Parts[j].IsProcessable,
							Text = _termText.Words[i].Parts[j].Text,
						};
					}

					if (firstProcessableIndex == -1)
						firstProcessableIndex = i;
				}

				result.Words[i] = word;
			}

			// A term without a processable word has nothing to edit: it is returned as it is.
			if (firstProcessableIndex == -1)
				return _termText.Clone();

			JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode = GetMatchingMode();
			// The variable part runs from start to the frozen part, or to the end of the text when
			// there is none. Example: "houses" with start 4 and no frozen part gives length 2;
			// start −1 gives −1; a start at or past the end gives 0.
			int start = ctlViewer.VariablePartStart;
			int variablePartLength = -1;
			int frozenStart = ctlViewer.FrozenPartStart;
			if (start >= 0)
			{
				int end = frozenStart == -1 ? ctlViewer.Text.Length : frozenStart;
				variablePartLength = start < end ? end - start : 0;
			}

			// Only the first part of the first processable word takes the viewer's text; every
			// other part keeps its copied text.
			TermTextPart firstWord = result.Words[firstProcessableIndex].Parts[0];

			// Exact and fuzzy modes carry no marker, whatever the boundary.
			if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix ||
				matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Prefix)
			{
				firstWord.Text = ctlViewer.Text;
			}
			else if (variablePartLength == -1)
				firstWord.Text = ctlViewer.Text;
			else if (variablePartLength == 0)
			{
				// For a zero-length variable part Memsource gets the plain text, while other tools
				// get a trailing "*" in Custom mode only, so "house" becomes "house*".
				if (this._tool == TermAppCatTool.Memsource)
					firstWord.Text = ctlViewer.Text;
				else
					firstWord.Text = ctlViewer.Text + (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom ? "*" : "");
			}
			else
			{
				// The "|" goes where the variable part starts, before any frozen hyphen. "houses"
				// with start 4 becomes "hous|es".
				string txt = ctlViewer.Text;
				firstWord.Text = txt.Substring(0, start) + "|" + txt.Substring(start);
			}

			// Each processable word's text is rebuilt from its parts and the term's text from all
			// words, without added separators, so spacing has to be in the words' own texts.
			string resulttxt = string.Empty;
			foreach (TermTextPart w in result.Words)
			{
				if (w.IsProcessable)
				{
					string s = string.Empty;
					foreach (TermTextPart p in w.Parts)
					{
						s += p.Text;
					}
					w.Text = s;
					resulttxt += s;
				}
				else
					resulttxt += w.Text;
			}

			result.Text = resulttxt;

			return result;
		}

		private void ClearTerm()
		{
			// Re-enables the controls that DisplayTerm disables for short constant text.
			this.btnExpandVariablePart.Enabled = true;
			this.btnShrinkVariablePart.Enabled = true;
			this.cboMatching.Enabled = true;

			this.ctlViewer.Text = String.Empty;
			ListHelpers.SelectItemByItemData(cboMatching, 0, false);

			// Uses the property setter so the layout and icon visibility follow; the tip text is
			// left as it is.
			this.DetailsIconType = DetailsIconType.None;
		}

		private JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode CorrectMatchingMode(JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode)
		{
			// The basic MemoQ list holds only HalfPrefix and Custom, so every other mode becomes
			// HalfPrefix.
			if (this.ApplyBasicMatchingMode())
			{
				if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom)
					return matchingMode;
				else
					return JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;
			}
			else
			{
				return matchingMode;
			}
		}

		private void DisplayTerm(TermText term, JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode,
			TermTextMorphologyInfo termInfo)
		{
			// An empty term, or one with no processable word, only clears the control.
			if (term == null || term.Words == null || term.Words.Length == 0)
			{
				ClearTerm();
				return;
			}

			int firstProcessableIndex = -1;

			for (int i = 0; i < this._termText.Words.Length; i++)
			{
				if (this._termText.Words[i].IsProcessable && firstProcessableIndex == -1)
					firstProcessableIndex = i;
			}

			if (firstProcessableIndex == -1)
			{
				ClearTerm();
				return;
			}

			if (this._tool == TermAppCatTool.MemoQ && matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix &&
				AppHelpers.GetTermMatchingMode(term, this._tool, matchingMode) ==
					JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom)
			{
				// This means the term is in the old version where matchingMode could not be saved with the term
				matchingMode = JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom;
			}

			// Corrected after the legacy check above, so the legacy result is mapped for basic
			// mode too.
			matchingMode = CorrectMatchingMode(matchingMode);

			// Set while selecting because the viewer still holds the previous term's text and the
			// handler would move the boundary on it.
			this._ignoreControlEvents = true;
			ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
			// false: the boundary comes from SetTextParameters below.
			UpdateMorphologyEditor(matchingMode, false);

			this._ignoreControlEvents = false;

			string txt;
			int start, frozenStart, minFixed, maxPercent;
			// Splits the stored first-part text into viewer text, variable start, frozen start and
			// the limits passed on to the viewer.
			AppHelpers.GetMorphologyEditorInfo(term.Words[firstProcessableIndex].Parts[0].Text, matchingMode, this._tool,
				true, out txt, out start, out frozenStart, out minFixed, out maxPercent);

			// Basic mode always needs a boundary, so none becomes a zero-length part at the frozen
			// start or the end; "house" with no frozen part gets start 5.
			if (this.ApplyBasicMatchingMode() && start == -1)
				start = frozenStart == -1 ? txt.Length : frozenStart;

			ctlViewer.SetTextParameters(txt, start, frozenStart, VariablePartLimit.Percentage, minFixed, maxPercent);

			// Short constant text turns off every editing control.
			bool shortText = ctlViewer.IsConstantShortText;
			this.btnExpandVariablePart.Enabled = !shortText;
			this.btnShrinkVariablePart.Enabled = !shortText;
			this.cboMatching.Enabled = !shortText;

			EnableDisableShrinkButton();

			// With morphology info the tip and icon type come from AppHelpers for word 0; without
			// it both icons are hidden and the tip is emptied.
			if (termInfo != null)
			{
				DetailsIconType detailsIconType;
				string detailsTip = AppHelpers.GetWordMorphologyEditorTip(term, termInfo, 0, out detailsIconType);
				DetailsIconTip = detailsTip;
				this.DetailsIconType = detailsIconType;
			}
			else
			{
				this.DetailsIconType = DetailsIconType.None;
				DetailsIconTip = string.Empty;
			}
		}

		private void HandleBasicPropertyChanges()
		{
			// Short constant text disables both buttons and needs no further checks.
			if (this.ctlViewer.IsConstantShortText)
			{
				this.btnExpandVariablePart.Enabled = this.btnShrinkVariablePart.Enabled = false;
				return;
			}

			if (ApplyBasicMatchingMode())
			{
				// Basic mode needs a boundary, placed at the frozen start or the text end.
				if (this.ctlViewer.VariablePartStart == -1)
					this.ctlViewer.VariablePartStart = this.ctlViewer.FrozenPartStart == -1 ? this.ctlViewer.Text.Length : this.ctlViewer.FrozenPartStart;

				this.btnShrinkVariablePart.Enabled = this.ctlViewer.IsZeroVariablePart;
				this.btnExpandVariablePart.Enabled = true;
			}
			else
			{
				this.btnShrinkVariablePart.Enabled = (this.ctlViewer.VariablePartStart != -1);
				this.btnExpandVariablePart.Enabled = true;
			}
		}

		private void UpdateComboBox()
		{
			this._ignoreControlEvents = true;
			JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode;

			// No boundary means NoPrefix, except in basic mode, where a zero-length boundary is
			// put back and HalfPrefix is chosen.
			if (this.ctlViewer.VariablePartStart == -1)
			{
				matchingMode = JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix;

				if (this.ApplyBasicMatchingMode())
				{
					this.ctlViewer.VariablePartStart = this.ctlViewer.FrozenPartStart == -1 ? this.ctlViewer.Text.Length : this.ctlViewer.FrozenPartStart;
					matchingMode = JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;
				}
			}
			else if (this._tool == TermAppCatTool.MemoQ)
				matchingMode = JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom;
			else if (this.ctlViewer.FrozenPartStart == -1)
				matchingMode = this.ctlViewer.VariablePartStart < this.ctlViewer.Text.Length ?
					JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom : JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;
			else
				matchingMode = this.ctlViewer.VariablePartStart < this.ctlViewer.FrozenPartStart ?
					JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom : JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;

			ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
			// false, because the boundary already defines the mode and must not be moved again.
			UpdateMorphologyEditor(matchingMode, false);

			this._ignoreControlEvents = false;
		}

		private void UpdateMatchingTypes()
		{
			// Read before the list is cleared so the same mode can be selected again afterwards.
			JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode = (JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode)ListHelpers.GetSelectedItemData(
				this.cboMatching, 0);

			try
			{
				this._ignoreControlEvents = true;
				this.cboMatching.Items.Clear();

				// No matching modes are added if the tool is not set
				if (this._tool == TermAppCatTool.MemoQ)
				{
					this.cboMatching.Items.Add(new ListItem()
					{
						Text = _uiStrings.MemoqHalfPrefixListLabel,
						ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix,
					});
					this.cboMatching.Items.Add(new ListItem()
					{
						Text = _uiStrings.MemoqCustomListLabel,
						ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom,
					});

					// Outside basic mode MemoQ also lists Exact and Fuzzy.
					if (!UseBasicMatchingModes)
					{
						this.cboMatching.Items.Add(new ListItem()
						{
							Text = _uiStrings.MemoqExactListLabel,
							ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix,
						});
						this.cboMatching.Items.Add(new ListItem()
						{
							Text = _uiStrings.MemoqFuzzyListLabel,
							ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Prefix,
						});
					}
				}
				else if (this._tool == TermAppCatTool.Memsource)
				{
					this.cboMatching.Items.Add(new ListItem()
					{
						Text = _uiStrings.MemsourceHalfPrefixListLabel,
						ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix,
					});
					this.cboMatching.Items.Add(new ListItem()
					{
						Text = _uiStrings.MemsourceCustomListLabel,
						ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom,
					});
					this.cboMatching.Items.Add(new ListItem()
					{
						Text = _uiStrings.MemsourceExactListLabel,
						ItemData = (int)JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix,
					});
					// Memsource has no Fuzzy entry, so a selected Prefix falls back to HalfPrefix.
					if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Prefix)
						matchingMode = JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix;
				}
				// Basic mode's list has neither Exact nor Fuzzy.
				matchingMode = CorrectMatchingMode(matchingMode);

				ListHelpers.CorrectDropDownWidth(cboMatching);
				ListHelpers.SelectItemByItemData(cboMatching, (int)matchingMode, false);
				UpdateMorphologyEditor(matchingMode, false);
			}
			finally
			{
				// Reset in finally so an exception cannot leave the selection handler switched
				// off.
				this._ignoreControlEvents = false;
			}
		}

		private void UpdateMorphologyEditor(JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode,
			bool updateMorphologyViewer)
		{
			if (updateMorphologyViewer)
			{
				// HalfPrefix puts the boundary at the frozen start or text end, giving a
				// zero-length variable part.
				if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.HalfPrefix)
				{
					if (this.ctlViewer.FrozenPartStart == -1)
						this.ctlViewer.VariablePartStart = this.ctlViewer.Text.Length;
					else
						this.ctlViewer.VariablePartStart = this.ctlViewer.FrozenPartStart;
				}
				else if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Custom)
				{
					int pos;
					// Memsource places the Custom boundary one character earlier than the other
					// tools do.
					if (this.ctlViewer.FrozenPartStart == -1)
						pos = this._tool == TermAppCatTool.Memsource ? this.ctlViewer.Text.Length - 1 : this.ctlViewer.Text.Length;
					else
						pos = this._tool == TermAppCatTool.Memsource ? this.ctlViewer.FrozenPartStart - 1 : this.ctlViewer.FrozenPartStart;

					if (this._tool == TermAppCatTool.Memsource)
					{
						// Memsource pulls the boundary back to pos when there is none or it lies
						// beyond pos, so at least one character stays variable; "house" with start
						// 5 becomes 4, while start 2 is kept.
						if (this.ctlViewer.VariablePartStart == -1 || pos < this.ctlViewer.VariablePartStart)
							this.ctlViewer.VariablePartStart = pos;
					}
					else
					{
						// Other tools set a boundary only when none exists, leaving a zero-length
						// part that GenerateTerm writes with a trailing "*".
						if (this.ctlViewer.VariablePartStart == -1)
							this.ctlViewer.VariablePartStart = pos;
					}
				}
				else if (matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.NoPrefix ||
					matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Prefix)
				{
					// Exact and fuzzy modes have no variable part.
					this.ctlViewer.VariablePartStart = -1;
				}

				EnableDisableShrinkButton();
			}

			bool displayFuzzyIcon = this._displayFuzzyIcon;
			// The icon is shown for Prefix only; a change relayouts because the viewer's width
			// differs by 22 pixels.
			this._displayFuzzyIcon = matchingMode == JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode.Prefix;
			this.picFuzzy.Visible = this._displayFuzzyIcon;
			if (displayFuzzyIcon != this._displayFuzzyIcon)
				PerformLayout();
		}

		private void EnableDisableShrinkButton()
		{
			// Short constant text keeps the buttons as DisplayTerm left them.
			if (this.ctlViewer.IsConstantShortText)
				return;

			// In basic mode Shrink is enabled while the variable part is not zero length;
			// otherwise while any boundary exists.
			if (this.ApplyBasicMatchingMode())
				this.btnShrinkVariablePart.Enabled = !this.ctlViewer.IsZeroVariablePart;
			else
				this.btnShrinkVariablePart.Enabled = (this.ctlViewer.VariablePartStart != -1);
		}

		private void ctlViewer_FontChanged(object sender, EventArgs e)
		{
			// Assigns VariablePartStart its own value so the viewer's setter runs again with the
			// new font.
			this.ctlViewer.VariablePartStart = this.ctlViewer.VariablePartStart;
		}

		void OnMatchingModeChanged(object sender, EventArgs e)
		{
			// Only selections made by the user move the boundary and raise Changed.
			if (_ignoreControlEvents)
				return;

			JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode matchingMode = (JaldeNia.CAT.FlatTermbases.FlatTbMatchingMode)ListHelpers.GetSelectedItemData(
				this.cboMatching, 0);
			UpdateMorphologyEditor(matchingMode, true);
			OnChanged();
		}
		#endregion Private Methods

		#region UiStrings Class
		/// <summary>
		/// Holds the editor's localizable strings; label overrides that are null or empty fall back
		/// to the built-in defaults, and tip overrides default to an empty string.
		/// </summary>
		public class UiStrings
		{
			#region Constructor and SetParent
			private SingleWordTermMorphologyEditor _editor;
			/// <summary>
			/// Default labels used when no override has been set.
			/// </summary>
			private const string MemoqHalfPrefix = "Default (50% Prefix)";
			private const string MemoqCustom = "Custom";
			private const string MemoqExact = "Exact";
			private const string MemoqFuzzy = "Fuzzy";
			private const string MemsourceHalfPrefix = "Fuzzy (Default prefix)";
			private const string MemsourceCustom = "Fuzzy (Custom prefix)";
			private const string MemsourceExact = "Exact";

			public UiStrings(SingleWordTermMorphologyEditor parent)
			{
				this._editor = parent;
			}
			#endregion Constructor
			
			#region Fields
			private string _expandVariablePartButtonTip;
			private string _shrinkVariablePartButtonTip;

			private string _memoqHalfPrefix;
			private string _memoqCustom;
			private string _memoqExact;
			private string _memoqFuzzy;

			private string _memsourceHalfPrefix;
			private string _memsourceCustom;
			private string _memsourceExact;
			#endregion Fields

			#region Public properties

			#region Tooltips
			/// <summary>
			/// Gets or sets the tooltip text of the Expand button.
			/// </summary>
			public string ExpandVariablePartButtonTip
			{
				get
				{
					return _expandVariablePartButtonTip ?? string.Empty;
				}
				set
				{
					// Applied at once if the editor has a ToolTip; otherwise the editor's ToolTip
					// setter applies it later.
					_expandVariablePartButtonTip = value;
					SetTooltip(_editor.btnExpandVariablePart, this._expandVariablePartButtonTip);
				}
			}

			/// <summary>
			/// Gets or sets the tooltip text of the Shrink button.
			/// </summary>
			public string ShrinkVariablePartButtonTip
			{
				get
				{
					return _shrinkVariablePartButtonTip ?? string.Empty;
				}
				set
				{
					this._shrinkVariablePartButtonTip = value;
					SetTooltip(_editor.btnShrinkVariablePart, this._shrinkVariablePartButtonTip);
				}
			}
			#endregion Tooltips

			#region Matching modes
			/// <summary>
			/// Gets or sets the label of the HalfPrefix matching mode in the drop-down list if MemoQ is used. The default value
			/// is "Default (50% Prefix)".
			/// </summary>
			public string MemoqHalfPrefixListLabel
			{
				get
				{
					// A null or empty override falls back to the built-in default label.
					if (!string.IsNullOrEmpty(this._memoqHalfPrefix))
						return this._memoqHalfPrefix;

					return UiStrings.MemoqHalfPrefix;
				}
				set
				{
					// The drop-down is not refreshed here; UpdateListLabels must be called for new
					// labels to show.
					this._memoqHalfPrefix = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the Custom matching mode in the drop-down list if MemoQ is used. The default value
			/// is "Custom".
			/// </summary>
			public string MemoqCustomListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memoqCustom))
						return this._memoqCustom;

					return UiStrings.MemoqCustom;
				}
				set
				{
					this._memoqCustom = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the Exact matching mode in the drop-down list if MemoQ is used. The default value
			/// is "Exact".
			/// </summary>
			public string MemoqExactListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memoqExact))
						return this._memoqExact;

					return UiStrings.MemoqExact;
				}
				set
				{
					this._memoqExact = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the Fuzzy matching mode in the drop-down list if MemoQ is used. The default value
			/// is "Fuzzy".
			/// </summary>
			public string MemoqFuzzyListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memoqFuzzy))
						return this._memoqFuzzy;

					return UiStrings.MemoqFuzzy;
				}
				set
				{
					this._memoqFuzzy = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the HalfPrefix matching mode in the drop-down list if Memsource is used. The default value
			/// is "Fuzzy (Default prefix)".
			/// </summary>
			public string MemsourceHalfPrefixListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memsourceHalfPrefix))
						return this._memsourceHalfPrefix;

					return UiStrings.MemsourceHalfPrefix;
				}
				set
				{
					this._memsourceHalfPrefix = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the Custom matching mode in the drop-down list if Memsource is used. The default value
			/// is "Fuzzy (Custom prefix)".
			/// </summary>
			public string MemsourceCustomListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memsourceCustom))
						return this._memsourceCustom;

					return UiStrings.MemsourceCustom;
				}
				set
				{
					this._memsourceCustom = value;
				}
			}

			/// <summary>
			/// Gets or sets the label of the Exact matching mode in the drop-down list if Memsource is used. The default value
			/// is "Exact".
			/// </summary>
			public string MemsourceExactListLabel
			{
				get
				{
					if (!string.IsNullOrEmpty(this._memsourceExact))
						return this._memsourceExact;

					return UiStrings.MemsourceExact;
				}
				set
				{
					this._memsourceExact = value;
				}
			}
			#endregion Matching modes
			#endregion Public properties

			#region Public methods
			public void UpdateListLabels()
			{
				if (this._editor == null)
					return;

				// Rebuilds the list with the current labels while keeping the selected mode where
				// the new list contains it.
				this._editor.UpdateMatchingTypes();
			}
			#endregion Public methods

			#region Private methods
			private void SetTooltip(Control ctl, string tooltipText)
			{
				if (this._editor == null)
					return;

				// Does nothing until the editor has a ToolTip; the editor's ToolTip setter applies
				// these tips when it gets one.
				ToolTip tooltip = this._editor.ToolTip;
				if (tooltip != null)
					tooltip.SetToolTip(ctl, tooltipText);
			}
			#endregion Private methods
		}
		#endregion UiStrings class
	}
}
