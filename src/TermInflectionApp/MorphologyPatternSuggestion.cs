/*
 * Shows one suggested morphological pattern for a term. SetTerm stores the term, its morphology
 * info, matching mode and CAT tool, hands them to the viewer, and then refreshes the details icon
 * and the matching-mode label. The icon type and tooltip come from AppHelpers, and a switch to or
 * from no icon triggers a full relayout. LayoutControls runs on load, resize, layout and font
 * change, putting the viewer, label and icon in a top row with the button below. Clicking the
 * button raises ApplyButtonClicked, and the nested UiStrings pushes the button's text and tooltip
 * straight into this control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using JaldeNia;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.DataBaseUtils;
using JaldeNia.DataBaseUtils.SQLite;
using JaldeNia.Morphology;
using JaldeNia.UI;

using TermInflectionApp.Properties;

namespace TermInflectionApp
{
    public partial class MorphologyPatternSuggestion : UserControl
    {
        /// <summary>
        /// Holds the apply button's text and tooltip, and writes each value into the parent's
        /// button as soon as it is set.
        /// </summary>
        public class UiStrings
        {
            private MorphologyPatternSuggestion _parentControl;

            private string _buttonText;
            private string _buttonTooltip;

            public UiStrings(MorphologyPatternSuggestion parent)
            {
                _parentControl = parent;
            }

            public string ApplyButtonText
            {
                // The getter never returns null, even before any text has been set.
                get { return _buttonText ?? string.Empty; }
                set
                {
                    // Null is stored as empty, so the button's Text never receives null.
                    _buttonText = value ?? string.Empty;
                    _parentControl.btnApply.Text = _buttonText;
                }
            }

            public string ApplyButtonTooltip
            {
                get { return _buttonTooltip ?? string.Empty; }
                set
                {
                    // Unlike the text, null is kept as is here, and the getter reports it as
                    // empty.
                    _buttonTooltip = value;
                    SetTooltip(_parentControl.btnApply, _buttonTooltip);
                }
            }

            /// <summary>
            /// If the parent has no ToolTip yet, the text is only stored; the parent's ToolTip
            /// setter applies it later.
            /// </summary>
            private void SetTooltip(Control ctl, string tooltipText)
            {
                if (_parentControl == null)
                    return;

                var toolTip = _parentControl.ToolTip;

                if (toolTip != null)
                    toolTip.SetToolTip(ctl, tooltipText);
            }
        }

        #region Private data

        /// <summary>
        /// Pixel spacing between the child controls and the control's edges, used throughout
        /// LayoutControls.
        /// </summary>
        private const int ControlGap = 4;
        /// <summary>
        /// Width and height of both detail icons; the designer also uses it for their starting
        /// size.
        /// </summary>
        private const int _detailsIconSize = 20;

        private ToolTip _toolTip;
        private UiStrings _uiStrings;

        private string _detailsIconTip;
        /// <summary>
        /// Decides which of the two icons is shown; the DetailsIconType setter and LayoutControls
        /// keep the pictures' Visible flags in step with it.
        /// </summary>
        private DetailsIconType _detailsIconType;

        private TermText _term;
        private TermTextMorphologyInfo _termInfo;

        private FlatTbMatchingMode _matchingMode;
        private TermAppCatTool _catTool;

        #endregion

        public MorphologyPatternSuggestion()
        {
            // UiStrings is created before InitializeComponent, but its setters need btnApply,
            // which exists only after InitializeComponent has run.
            _uiStrings = new UiStrings(this);
            InitializeComponent();
            // Replaces the designer's placeholder text until UpdateMatchingMode fills in the
            // label.
            lblMatchingMode.Text = string.Empty;
            // Wheel events over the viewer are passed to the parent when it implements IMouseable;
            // with any other parent this handler does nothing.
            ctlViewer.MouseWheel += (sender, args) =>
                                    {
                                        var parent = Parent as IMouseable;

                                        if (parent != null)
                                            parent.DoMouseWheel(args);
                                    };
        }

        /// <summary>
        /// Gets or sets ToolTip control responsible for displaying tooltips for inner controls.
        /// </summary>
        [Category("Behavior")]
        [Browsable(false)]
        [Description("ToolTip control responsible for displaying tooltips for inner controls.")]
        public ToolTip ToolTip
        {
            get { return _toolTip; }
            set
            {
                // Assigning a ToolTip replays the stored apply-button tooltip, so a tooltip set
                // earlier still takes effect. The details-icon tip is not replayed and appears
                // only on the next DetailsIconTip assignment.
                _toolTip = value;

                if (_toolTip != null)
                    _toolTip.SetToolTip(btnApply, _uiStrings.ApplyButtonTooltip);
            }
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Enabled status of the Apply Button.")]
        public bool ApplyButtonEnabled
        {
            get
            {
                return btnApply.Enabled;
            }
            set
            {
                btnApply.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets Details icon tooltip text.
        /// </summary>
        [Category("Behavior")]
        [Browsable(false)]
        [Description("Tooltip text of the Details icon.")]
        public string DetailsIconTip
        {
            get { return _detailsIconTip ?? string.Empty; }
            // Only UpdateDetailsIcon sets this, and it puts the same tip on both icons so
            // whichever one is visible shows it.
            private set
            {
                _detailsIconTip = value;

                if (_toolTip != null)
                {
                    _toolTip.SetToolTip(picDetails, _detailsIconTip);
                    _toolTip.SetToolTip(picDetailsExclamation, _detailsIconTip);
                }
            }
        }

        /// <summary>
        /// Gets or sets type of the Details icon to display in the upper right corner of the control.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(DetailsIconType.None)]
        [Description("Type of Details icon to display in the top right corner of the control.")]
        [Category("Behavior")]
        public DetailsIconType DetailsIconType
        {
            get { return _detailsIconType; }
            private set
            {
                // Values outside the enum are rejected before any state changes.
                if (!Enum.IsDefined(typeof(DetailsIconType), value))
                    throw new ArgumentOutOfRangeException("value");

                var oldType = _detailsIconType;
                _detailsIconType = value;

                // Setting the current type again does nothing.
                if (oldType != _detailsIconType)
                {
                    // Showing or hiding an icon changes the viewer's width, so the whole layout is
                    // redone, and LayoutControls also sets both Visible flags.
                    if (oldType == DetailsIconType.None || _detailsIconType == DetailsIconType.None)
                    {
                        LayoutControls();
                        return;
                    }

                    // Switching between the two icon kinds reuses the same slot, so only their
                    // visibility flips.
                    if (_detailsIconType == DetailsIconType.Details)
                    {
                        picDetailsExclamation.Visible = false;
                        picDetails.Visible = true;
                    }
                    else
                    {
                        picDetails.Visible = false;
                        picDetailsExclamation.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets UiStrings object responsible for storing localizable strings.
        /// </summary>
        [Category("Behavior")]
        [Browsable(false)]
        [Description("UiStrings object responsible for storing localizable strings.")]
        public UiStrings LocalizableStrings
        {
            get { return _uiStrings; }
        }

        public void SetTerm(TermText term, FlatTbMatchingMode matchingMode, TermAppCatTool catTool, TermTextMorphologyInfo termInfo)
        {
            // All checks come before any field is written, so a rejected call leaves the previous
            // term in place.
            if (!Enum.IsDefined(typeof(FlatTbMatchingMode), matchingMode))
                throw new ArgumentOutOfRangeException("matchingMode");
            if (!Enum.IsDefined(typeof(TermAppCatTool), catTool))
                throw new ArgumentOutOfRangeException("catTool");
            if (catTool == TermAppCatTool.None)
                throw new InvalidOperationException("CAT tool has not been specified.");

            // The fields are stored first because UpdateDetailsIcon and UpdateMatchingMode read
            // them rather than the parameters.
            _term = term;
            _termInfo = termInfo;
            _matchingMode = matchingMode;
            _catTool = catTool;

            ctlViewer.SetTerm(_term, _matchingMode, _catTool);
            UpdateDetailsIcon();
            UpdateMatchingMode();
        }

        /// <summary>
        /// These getters return the values from the last SetTerm call, or the field defaults if
        /// SetTerm has not been called.
        /// </summary>
        public TermText GetTerm()
        {
            return _term;
        }

        public TermTextMorphologyInfo GetTermInfo()
        {
            return _termInfo;
        }

        public FlatTbMatchingMode GetMatchingMode()
        {
            return _matchingMode;
        }

        public TermAppCatTool GetCatTool()
        {
            return _catTool;
        }

        public event EventHandler<EventArgs> ApplyButtonClicked;
        protected virtual void OnApplyButtonClicked()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = ApplyButtonClicked;

            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void UpdateMatchingMode()
        {
            string matchingModeText;

            // Memsource gets its own wording for Custom, HalfPrefix and NoPrefix, and any other
            // tool gets the memoQ text; for example, NoPrefix with Memsource shows
            // PatternMatchingMode_Memsource_Exact. Prefix always uses the memoQ fuzzy text, and an
            // unlisted mode clears the label.
            switch (_matchingMode)
            {
                case FlatTbMatchingMode.Custom:
                    matchingModeText = _catTool == TermAppCatTool.Memsource
                                        ? Resources.PatternMatchingMode_Memsource_Custom
                                        : Resources.PatternMatchingMode_Memoq_Custom;
                    break;

                case FlatTbMatchingMode.HalfPrefix:
                    matchingModeText = _catTool == TermAppCatTool.Memsource
                                        ? Resources.PatternMatchingMode_Memsource_HalfPrefix
                                        : Resources.PatternMatchingMode_Memoq_HalfPrefix;
                    break;

                case FlatTbMatchingMode.NoPrefix:
                    matchingModeText = _catTool == TermAppCatTool.Memsource
                                        ? Resources.PatternMatchingMode_Memsource_Exact
                                        : Resources.PatternMatchingMode_Memoq_Exact;
                    break;

                case FlatTbMatchingMode.Prefix:
                    matchingModeText = Resources.PatternMatchingMode_Memoq_Fuzzy;
                    break;

                default:
                    matchingModeText = string.Empty;
                    break;
            }

            lblMatchingMode.Text = matchingModeText;
        }

        private void UpdateDetailsIcon()
        {
            DetailsIconType iconType;
            // The helper returns the tooltip text and reports the icon type through the out
            // parameter.
            var detailsIconTip = AppHelpers.GetTermMorphologyEditorTip(_term, _termInfo, out iconType);

            // The tip is set before the type, so both icons already carry the new tooltip when the
            // type setter makes one of them visible.
            DetailsIconTip = detailsIconTip;
            DetailsIconType = iconType;
        }

        private void LayoutControls()
        {
            // The three gaps are the left edge, viewer to label, and the right edge. At a client
            // width of 450 with the 80-wide label, the viewer gets 450-80-12=358. With an icon it
            // gets a further 24 less, leaving 334.
            int availableWidth = ClientSize.Width - lblMatchingMode.Width - (3 * ControlGap);

            if (_detailsIconType != DetailsIconType.None)
                availableWidth -= (ControlGap + _detailsIconSize);

            ctlViewer.Left = ControlGap;
            ctlViewer.Width = availableWidth;

            lblMatchingMode.Left = ctlViewer.Right + ControlGap;

            btnApply.Left = ControlGap;
            btnApply.Width = ClientSize.Width - (2 * ControlGap);

            if (_detailsIconType != DetailsIconType.None)
            {
                picDetails.Width = picDetailsExclamation.Width = _detailsIconSize;
                // The icon sits directly against the label's right edge, so in the 334 case it
                // spans 422 to 442 and leaves 8 pixels on the right.
                picDetails.Left = picDetailsExclamation.Left = lblMatchingMode.Right;
            }

            ctlViewer.Top = ControlGap;
            // At height 70 with a 23-high button, the viewer gets 70-4-23-8=35, and the button
            // then sits at 43 to 66.
            ctlViewer.Height = Height - ctlViewer.Top - btnApply.Height - (2 * ControlGap);

            btnApply.Top = ctlViewer.Bottom + ControlGap;

            lblMatchingMode.Top = ctlViewer.Top;
            lblMatchingMode.Height = ctlViewer.Height;

            if (_detailsIconType != DetailsIconType.None)
            {
                picDetails.Height = picDetailsExclamation.Height = _detailsIconSize;
                // The icon is centred on the viewer row using integer division: 4+(35-20)/2 gives
                // a top of 11.
                picDetails.Top = picDetailsExclamation.Top = ctlViewer.Top + (ctlViewer.Height - _detailsIconSize) / 2;
            }

            // Visibility is set last from the type, so None hides both icons.
            picDetails.Visible = _detailsIconType == DetailsIconType.Details;
            picDetailsExclamation.Visible = _detailsIconType == DetailsIconType.DetailsWithExclamation;
        }

        /// <summary>
        /// Each layout-related event reruns the whole layout from the current sizes and icon type.
        /// </summary>
        private void MorphologyPatternSuggestion_FontChanged(object sender, EventArgs e)
        {
            LayoutControls();
        }

        private void MorphologyPatternSuggestion_Load(object sender, EventArgs e)
        {
            LayoutControls();
        }

        private void MorphologyPatternSuggestion_Resize(object sender, EventArgs e)
        {
            LayoutControls();
        }

        private void MorphologyPatternSuggestion_Layout(object sender, LayoutEventArgs e)
        {
            LayoutControls();
        }

        /// <summary>
        /// The control takes no action itself; a click is reported only through ApplyButtonClicked.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            OnApplyButtonClicked();
        }
    }
}
