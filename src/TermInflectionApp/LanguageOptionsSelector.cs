/*
 * User control for editing one language's morphology options: an engine combo box and three
 * checkboxes. Setting LanguageCode rebuilds the engine list for that language, resets the
 * checkboxes to that language's defaults and lays the control out again; the Load event rebuilds
 * the engine list once more. Code that changes controls sets _ignoreEvents around the change, so
 * only user edits raise OptionsChanged. Engine changes raise it only when the selection differs
 * from _lastSelectedEngine. Layout is recomputed on resize, on font change and whenever the
 * language code or name is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using JaldeNia.UI;
using JaldeNia.Morphology;

namespace TermInflectionApp
{
    /// <summary>
    /// Selector controls holding information about language options.
    /// </summary>
    public partial class LanguageOptionsSelector : UserControl
    {
        #region Construction and Helpers

        public LanguageOptionsSelector()
        {
            InitializeComponent();
            LocalizeUi();

            // Wheel movement over the combo box is also passed to the parent when the parent
            // implements IMouseable; with any other parent nothing is forwarded.
            cboEngine.MouseWheel += delegate(object sender, MouseEventArgs args)
            {
                IMouseable mouseableParent = this.Parent as IMouseable;
                if (mouseableParent != null)
                {
                    mouseableParent.DoMouseWheel(args);
                }
            };
        }

		/// <summary>
		/// Runs after InitializeComponent, so the resource strings overwrite the texts the designer
		/// assigned.
		/// </summary>
		private void LocalizeUi()
		{
			lblEngine.Text = Properties.Resources.LanguageOptionsSelector_Engine_Label;
            chkMorphAcronyms.Text = Properties.Resources.LanguageOptionsSelector_AcronymMorphing_Label;
            chkNoApplySuggestions.Text = Properties.Resources.LanguageOptionsSelector_NoApplySuggestions_Label;
            chkNoExactHunspell.Text = Properties.Resources.LanguageOptionsSelector_NoExactHunspell_Label;
        }

        /// <summary>
        /// True while this code itself changes controls, so OnEngineChanged and OnCheckboxChanged
        /// return early; every setter that raises it resets it to false afterwards.
        /// </summary>
        private bool _ignoreEvents;

        #endregion

        #region Controls Layout Code

        /// <summary>
        /// Stacks the controls top to bottom from the current font and client width, then sets the
        /// control's height to end just below the last visible checkbox.
        /// </summary>
        private void LayoutControls()
        {
            // Layout the name of the language

            lblLanguageName.Font = new Font(Font, FontStyle.Bold);
            // Label height is one measured text line plus the vertical padding: for a 13-pixel
            // text height and the designer's 2-pixel padding, that is 13 + 2 + 2 = 17. AutoSize is
            // switched off so the full-width size set below is kept.
            Size sz = TextRenderer.MeasureText(lblLanguageName.Text, lblLanguageName.Font);

            lblLanguageName.Location = new Point(0, 2);
            lblLanguageName.AutoSize = false;
            lblLanguageName.Size = new Size(ClientRectangle.Width, sz.Height + lblLanguageName.Padding.Top + lblLanguageName.Padding.Bottom);

            // Update locations on a grid in 2-columns

            ControlLayoutHelpers.OffsetDownFromControlEdge(lblEngine, lblLanguageName, 8);
            cboEngine.Top = lblEngine.Top - 2;
            ControlLayoutHelpers.LayoutLabeledControlPair(lblEngine, cboEngine, this.ClientSize.Width);

            // Update checkbox layouts

            ControlLayoutHelpers.OffsetDownFromControlEdge(chkMorphAcronyms, cboEngine, 4);
            // The wrap width leaves a right margin equal to the checkbox's left offset: a client
            // width of 383 and Left of 7 give 383 - 14 = 369.
            ControlLayoutHelpers.AutosizeMultilineCheckbox(chkMorphAcronyms, this.ClientSize.Width - (chkMorphAcronyms.Left * 2));

            ControlLayoutHelpers.OffsetDownFromControlEdge(chkNoApplySuggestions, chkMorphAcronyms, 4);
            ControlLayoutHelpers.AutosizeMultilineCheckbox(chkNoApplySuggestions, this.ClientSize.Width - (chkNoApplySuggestions.Left * 2));

            ControlLayoutHelpers.OffsetDownFromControlEdge(chkNoExactHunspell, chkNoApplySuggestions, 4);
            ControlLayoutHelpers.AutosizeMultilineCheckbox(chkNoExactHunspell, this.ClientSize.Width - (chkNoExactHunspell.Left * 2));

            // Show No-exact-matching option appropriately

            bool hasMorphRules = _langCode != null && AppHelpers.IsMorphologyEnabledLanguageCode(_langCode);
            chkNoExactHunspell.Visible = hasMorphRules;
            int bottomCoord = hasMorphRules ?
                chkNoExactHunspell.Bottom + chkNoExactHunspell.Margin.Bottom
                : chkNoApplySuggestions.Bottom + chkNoApplySuggestions.Margin.Bottom;

            // Do overall layout

            ClientSize = new System.Drawing.Size(ClientSize.Width, bottomCoord + 4);
            MinimumSize = new System.Drawing.Size(cboEngine.Right + cboEngine.Margin.Right, bottomCoord);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Code of the language whose options are editable in the control.
        /// </summary>
        [System.ComponentModel.Description("Code of the language whose options are editable in the control.")]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Browsable(true)]
        public string LanguageCode
        {
            get
            {
                return _langCode;
            }
            // Order matters here. The engine list is rebuilt for the new code first, then the
            // checkboxes take that language's defaults with events suppressed. Layout runs last
            // because checkbox visibility depends on the code.
            set
            {
                _langCode = value;
                InitializeEngineList();
                _ignoreEvents = true;
                chkMorphAcronyms.Checked = LanguageOptions.GetDefaultAcronymMorphing(_langCode);
                chkNoExactHunspell.Checked = LanguageOptions.GetDefaultNoExactHunspell(_langCode);
                chkNoApplySuggestions.Checked = LanguageOptions.GetDefaultNoApplySuggestions(_langCode);
                _ignoreEvents = false;
                LayoutControls();
            }
        }

        /// <summary>
        /// Name of the language displayed at the top of the control.
        /// </summary>
        [System.ComponentModel.Description("Name of the language displayed at the top of the control.")]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Browsable(false)]
        public string LanguageName
        {
            get
            {
                return _langName;
            }
            set
            {
                _langName = value;
                // A null name is shown as an empty label, while the field keeps the null.
                lblLanguageName.Text = _langName == null ? string.Empty : _langName;
                LayoutControls();
            }
        }

        /// <summary>
        /// Gets or sets selected morphology engine.
        /// </summary>
        public MorphologyEngine MorphologyEngines
        {
            get
            {
                // Returns the selected item's data as a MorphologyEngine, with
                // MorphologyEngine.None as the fallback value passed to ListHelpers.
                return (MorphologyEngine)ListHelpers.GetSelectedItemData(cboEngine, (int)MorphologyEngine.None);
            }
            set
            {
                _ignoreEvents = true;
                ListHelpers.SelectItemByItemData(cboEngine, (int)value, false);
                // The value is read back from the combo box, so _lastSelectedEngine records the
                // actual selection rather than the requested value.
                _lastSelectedEngine = MorphologyEngines;
                _ignoreEvents = false;
            }
        }

        /// <summary>
        /// Gets or sets value indicating if to morph acronyms.
        /// </summary>
        public bool AcronymMorphing
        {
            get
            {
                return chkMorphAcronyms.Checked;
            }
            set
            {
                // Suppressing events means setting an option from code never raises
                // OptionsChanged; the two checkbox setters below follow the same rule.
                _ignoreEvents = true;
                chkMorphAcronyms.Checked = value;
                _ignoreEvents = false;
            }
        }

        /// <summary>
        /// Gets or sets value indicating if exact matching should be disabled in Hunspell.
        /// </summary>
        public bool NoExactHunspell
        {
            get
            {
                return chkNoExactHunspell.Checked;
            }
            set
            {
                _ignoreEvents = true;
                chkNoExactHunspell.Checked = value;
                _ignoreEvents = false;
            }
        }

        /// <summary>
        /// Gets or sets value indicating if "apply morphology" button should not be automatically checked for default morphology patterns.
        /// </summary>
        public bool NoApplySuggestions
        {
            get
            {
                return chkNoApplySuggestions.Checked;
            }
            set
            {
                _ignoreEvents = true;
                chkNoApplySuggestions.Checked = value;
                _ignoreEvents = false;
            }
        }

        /// <summary>
        /// Both fields start empty rather than null. The LanguageCode setter can still store null,
        /// which is why LayoutControls checks for it.
        /// </summary>
        private string _langCode = string.Empty;
        private string _langName = string.Empty;

        #endregion

		#region Engine Menu Code

		/// <summary>
		/// Builds the engine choices from two checks on the language. A language with morphology
		/// rules and Morpher support gets Morpher, Hunspell and the combined entry. Rules alone
		/// give only Hunspell, and no rules give a single None item.
		/// </summary>
		private void InitializeEngineList()
        {
            _ignoreEvents = true;

            // The current selection is read before Clear, because clearing the list removes it.
            MorphologyEngine curEngine = (MorphologyEngine)ListHelpers.GetSelectedItemData(cboEngine, (int)MorphologyEngine.None);

            cboEngine.Items.Clear();

            bool isMorpherLanguage = LanguageOptions.IsMorpherLanguage(_langCode);
            LanguageOptions.IsMorpherLanguageDefault(_langCode);
            bool hasMorphRules = AppHelpers.IsMorphologyEnabledLanguageCode(_langCode);

            if (isMorpherLanguage && hasMorphRules)
            {
                cboEngine.Items.Add(new ListItem("Morpher", (int)MorphologyEngine.Morpher));
            }
            if (hasMorphRules)
            {
                cboEngine.Items.Add(new ListItem("Hunspell", (int)MorphologyEngine.Hunspell));
            }
            if (isMorpherLanguage && hasMorphRules)
            {
                // The combined entry's data is the bitwise OR of both engine values, so a single
                // item stands for both engines.
                cboEngine.Items.Add(new ListItem("Morpher + Hunspell", (int)MorphologyEngine.Morpher | (int)MorphologyEngine.Hunspell));
            }

            if (!hasMorphRules)
            {
                cboEngine.Items.Add(new ListItem(Properties.Resources.LanguageOptionsSelector_Engine_None, (int)MorphologyEngine.None));
            }

            // Select default engine
            
            if (curEngine == MorphologyEngine.None)
            {
                // Only when nothing was selected before the rebuild does the language's default
                // engine apply; otherwise the previous engine is passed for reselection.
                curEngine = LanguageOptions.GetDefaultMorphologyEngines(_langCode);
            }
            ListHelpers.SelectItemByItemData(cboEngine, (int)curEngine, true);
            // Records the resulting selection, so the next user change is compared against what
            // the combo box really shows.
            _lastSelectedEngine = MorphologyEngines;

            _ignoreEvents = false;
        }

        private MorphologyEngine _lastSelectedEngine = MorphologyEngine.None;

		#endregion

		#region Event Handlers

        /// <summary>
        /// Layout depends on the client width, so every resize recomputes it.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            LayoutControls();
        }

        /// <summary>
        /// Label and checkbox heights are measured from the font, so a font change needs a new
        /// layout.
        /// </summary>
        private void OnFontChanged(object sender, EventArgs e)
        {
            LayoutControls();
        }
		
		/// <summary>
		/// Raises OptionsChanged only when the engine actually differs from the last recorded one;
		/// picking the same engine again does nothing.
		/// </summary>
		private void OnEngineChanged(object sender, EventArgs e)
		{
            if (_ignoreEvents)
            {
                return;
            }

            MorphologyEngine currentEngine = MorphologyEngines;
            if (_lastSelectedEngine != currentEngine)
            {
                _lastSelectedEngine = currentEngine;
                OnOptionsChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Any user toggle of one of the three checkboxes raises OptionsChanged.
        /// </summary>
        private void OnCheckboxChanged(object sender, EventArgs e)
        {
            if (_ignoreEvents)
            {
                return;
            }

            OnOptionsChanged(new EventArgs());
        }

        /// <summary>
        /// Rebuilds the engine list at load, which also fills it when LanguageCode was never set
        /// and _langCode is still empty.
        /// </summary>
        private void LanguageOptionsSelector_Load(object sender, EventArgs e)
        {
            InitializeEngineList();
        }

        #endregion

        #region Custom Events

        /// <summary>
        /// Signalled when user makes a change in language options.
        /// </summary>
        public event EventHandler<EventArgs> OptionsChanged;

        /// <summary>
        /// Fires <c>OptionsChanged</c> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnOptionsChanged(EventArgs e)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null reference.
            EventHandler<EventArgs> optionsChanged = OptionsChanged;
            if (optionsChanged != null)
            {
                optionsChanged(this, e);
            }
        }

        #endregion
    }
}
