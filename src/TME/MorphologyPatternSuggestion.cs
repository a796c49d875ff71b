/*
 * Shows one term in a read-only single-line viewer, with a label naming its matching mode for the
 * chosen CAT tool, an optional details icon with a tooltip, and a full-width button that raises
 * ApplyButtonClicked. SetTerm stores the term, its morphology info, matching mode and tool, passes
 * them to the viewer, then refreshes the icon and the label. OnLayout places every control by
 * hand, using a hidden text box in the viewer's font to get a single-line height. UiStrings and
 * the ToolTip property both apply the button's tooltip, so they can be set in either order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.Math;
using JaldeNia.UI;
using JaldeNia.Morphology;
using JaldeNia.CAT.FlatTermbases;

namespace TME
{
    public partial class MorphologyPatternSuggestion : UserControl
    {
        #region Public classes

        /// <summary>
        /// Holds the localizable button text and tooltip, and pushes each value onto the parent's
        /// Apply button as soon as it is set.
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
                get { return _buttonText ?? string.Empty; }
                set
                {
                    // Null is stored as empty, so the button's Text is never assigned null.
                    _buttonText = value ?? string.Empty;
                    _parentControl.btnApply.Text = _buttonText;
                }
            }

            public string ApplyButtonTooltip
            {
                get { return _buttonTooltip ?? string.Empty; }
                set
                {
                    // The tooltip is stored as given; only the getter maps null to empty.
                    _buttonTooltip = value;
                    SetTooltip(_parentControl.btnApply, _buttonTooltip);
                }
            }

            private void SetTooltip(Control ctl, string tooltipText)
            {
                // If the parent has no ToolTip yet, the text is only stored; the parent's ToolTip
                // setter applies it later.
                if (_parentControl == null)
                {
                    return;
                }

                ToolTip t = _parentControl.ToolTip;
                if (t != null)
                {
                    t.SetToolTip(ctl, tooltipText);
                }
            }
        }

        #endregion

        #region Public events

        /// <summary>
        /// Raised after the Apply button is clicked, with this control as sender and empty args.
        /// </summary>
        public event EventHandler<EventArgs> ApplyButtonClicked;

        #endregion

        #region Constants

        /// <summary>
        /// Pixel width and height of both details icons; OnLayout also uses it as the minimum
        /// height of the top row.
        /// </summary>
        private const int DetailsIconSize = 20;

        #endregion

        #region Private fields

        private ToolTip _toolTip;
        private UiStrings _uiStrings;
        private string _detailsIconTip;
        private DetailsIconType _detailsIconType;

        /// <summary>
        /// Never shown; it serves only as a measure, since its Height in the viewer's font gives
        /// the single-line height of the viewer row.
        /// </summary>
        private TextBox _referenceTextBox;
        private TermText _term;
        private TermTextMorphologyInfo _termInfo;
        private FlatTbMatchingMode _matchingMode;
        private TermAppCatTool _catTool;

        #endregion

        #region Constructor

        public MorphologyPatternSuggestion()
        {
            // Created before InitializeComponent, because its constructor only stores the
            // reference and needs no child controls.
            _uiStrings = new UiStrings(this);

            InitializeComponent();

            ctlViewer.Multiline = false;
            ctlViewer.WordWrap = false;

            // Invisible, so it takes no room among the laid-out controls.
            _referenceTextBox = new TextBox();
            _referenceTextBox.Multiline = false;
            _referenceTextBox.WordWrap = false;
            _referenceTextBox.Font = ctlViewer.Font;
            _referenceTextBox.Width = 100;
            _referenceTextBox.Visible = false;
            Controls.Add(_referenceTextBox);

            lblMatchingMode.Text = string.Empty;

            // Forwarding Mouse Wheel events from the Viewer to the parent control.
            ctlViewer.MouseWheel += (sender, args) =>
            {
                // Wheel events reach the parent only when it implements IMouseable; otherwise they
                // are dropped.
                if (Parent is IMouseable mouseable)
                {
                    mouseable.DoMouseWheel(args);
                }
            };

            btnApply.Click += btnApply_Click;

            var iconSize = new Size(DetailsIconSize, DetailsIconSize);
            // Replaces the designer's 33x38 icon sizes with 20x20 squares.
            picDetails.Size = picDetailsExclamation.Size = iconSize;
        }

        #endregion

        #region Properties

        [Browsable(false),
         Category("Behavior"),
         Description("ToolTip control responsible for displaying tooltips for inner controls.")]
        public ToolTip ToolTip
        {
            get => _toolTip;
            set
            {
                _toolTip = value;
                if (_toolTip != null)
                {
                    // Reapplies the stored button tooltip, so a tooltip set through
                    // LocalizableStrings before this property still appears.
                    _toolTip.SetToolTip(btnApply, _uiStrings.ApplyButtonTooltip);
                }
            }
        }

        [Browsable(true),
         Category("Behavior"),
         DefaultValue(true),
         Description("Enabled status of the Apply Button.")]
        public bool ApplyButtonEnabled
        {
            get => btnApply.Enabled;
            set => btnApply.Enabled = value;
        }

        [Browsable(false),
         Category("Behavior"),
         Description("Tooltip text of the Details icon.")]
        public string DetailsIconTip
        {
            get => _detailsIconTip ?? string.Empty;
            // Set only from UpdateDetailsIcon; the tip reaches the icons only if ToolTip is
            // already assigned at that moment.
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

        [Browsable(true),
         Category("Behavior"),
         DefaultValue(DetailsIconType.None),
         Description("Type of Details icon to display in the top right corner of the control.")]
        public DetailsIconType DetailsIconType
        {
            get => _detailsIconType;
            private set
            {
                // Undefined enum values are refused with ArgumentNullException.
                if (!Enum.IsDefined(typeof(DetailsIconType), value))
                    throw new ArgumentNullException("value");

                var oldValue = _detailsIconType;
                _detailsIconType = value;

                if (oldValue != _detailsIconType)
                {
                    // Moving to or from None changes the viewer width and the icon position, so a
                    // full layout runs, and OnLayout also sets both icons' visibility. Switching
                    // between the two icon kinds only swaps which one is visible, since both share
                    // one location.
                    if (oldValue == DetailsIconType.None ||
                        _detailsIconType == DetailsIconType.None)
                    {
                        PerformLayout();
                    }
                    else if (_detailsIconType == DetailsIconType.Details)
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

        [Browsable(false),
         Category("Behavior"),
         Description("UiStrings object responsible for storing localizable strings.")]
        public UiStrings LocalizableStrings => _uiStrings;

        #endregion

        #region Public methods

        /// <summary>
        /// Set the term to display information about.
        /// </summary>
        public void SetTerm(TermText term,
                            FlatTbMatchingMode matchingMode,
                            TermAppCatTool catTool,
                            TermTextMorphologyInfo termInfo)
        {
            // Both enums are checked for defined values the same way as DetailsIconType.
            if (!Enum.IsDefined(typeof(FlatTbMatchingMode), matchingMode))
                throw new ArgumentNullException("matchingMode");
            if (!Enum.IsDefined(typeof(TermAppCatTool), catTool))
                throw new ArgumentNullException("catTool");
            // None is a defined value, but it is still refused.
            if (catTool == TermAppCatTool.None)
                throw new InvalidOperationException("CAT tool has not been specified.");

            // Term and info are stored without null checks; null values go straight on to the
            // viewer and AppHelpers.
            _term = term;
            _termInfo = termInfo;
            _matchingMode = matchingMode;
            _catTool = catTool;

            ctlViewer.SetTerm(_term, _matchingMode, _catTool);

            // Runs after the stored fields are updated, because both helpers read them rather than
            // taking arguments.
            UpdateDetailsIcon();
            UpdateMatchingMode();
        }

        /// <summary>
        /// Get the term being displayed by the control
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

        #endregion

        #region Protected methods

        /// <summary>
        /// Virtual so a derived control can act on the click before or instead of raising the
        /// event.
        /// </summary>
        protected virtual void OnApplyButtonClicked()
        {
            ApplyButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private methods

        private void UpdateMatchingMode()
        {
            string text = default;
            // Memsource gets its own strings for Custom, HalfPrefix and NoPrefix, and any other
            // tool gets the Memoq ones; Prefix uses the Memoq fuzzy text for every tool. Any other
            // mode leaves text null, so the label shows empty.
            switch (_matchingMode)
            {
                case FlatTbMatchingMode.Custom:
                    text = _catTool == TermAppCatTool.Memsource ? Properties.Resources.PatternMatchingMode_Memsource_Custom : Properties.Resources.PatternMatchingMode_Memoq_Custom;
                    break;
                case FlatTbMatchingMode.HalfPrefix:
                    text = _catTool == TermAppCatTool.Memsource ? Properties.Resources.PatternMatchingMode_Memsource_HalfPrefix : Properties.Resources.PatternMatchingMode_Memoq_HalfPrefix;
                    break;
                case FlatTbMatchingMode.NoPrefix:
                    text = _catTool == TermAppCatTool.Memsource ? Properties.Resources.PatternMatchingMode_Memsource_Exact : Properties.Resources.PatternMatchingMode_Memoq_Exact;
                    break;
                case FlatTbMatchingMode.Prefix:
                    text = Properties.Resources.PatternMatchingMode_Memoq_Fuzzy;
                    break;
            }

            lblMatchingMode.Text = text ?? string.Empty;
        }

        private void UpdateDetailsIcon()
        {
            DetailsIconType type;
            // AppHelpers returns both the tip text and the icon kind to show for this term and its
            // info.
            var tip = AppHelpers.GetTermMorphologyEditorTip(_term, _termInfo,
                                                            out type);
            // The tip is assigned before the type, so a layout triggered by the type change
            // already finds the tooltips set.
            DetailsIconTip = tip;
            DetailsIconType = type;
        }

        #endregion

        #region Event handlers

        private void btnApply_Click(object sender,
                                    EventArgs e)
        {
            OnApplyButtonClicked();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Refreshed on every layout, so the measured row height follows changes to the
            // viewer's font.
            _referenceTextBox.Font = ctlViewer.Font;

            // Three 4-pixel gaps: left edge, viewer to label, label to right edge or icon. With a
            // width of 750 and a label of 133 this gives 605, or 581 with an icon, which leaves
            // room for the 20-pixel icon plus its gap.
            var viewerWidth = ClientSize.Width - lblMatchingMode.Width - 4 - 4 - 4;
            if (_detailsIconType != DetailsIconType.None)
            {
                viewerWidth -= 24;
            }
            var viewerHeight = _referenceTextBox.Height;

            // The row is as tall as the taller of a text line and an icon; each item is centered
            // in it below a 2-pixel top margin. For example, a 29-pixel line gives a 29-pixel row,
            // so the viewer sits at y 2 and the icon at 2 + (29 - 20) / 2 = 6.
            var totalIconHeight = MathHelpers.Max(new int[] { viewerHeight,
                                                              DetailsIconSize });

            ctlViewer.Size = new Size(viewerWidth, viewerHeight);
            ctlViewer.Location = new Point(4, 2 + (totalIconHeight - viewerHeight) / 2);

            // The label matches the viewer's height so both center on the same line.
            lblMatchingMode.Height = viewerHeight;
            lblMatchingMode.Location = new Point(ctlViewer.Right + 4,
                                                 2 + (totalIconHeight - lblMatchingMode.Height) / 2);

            if (_detailsIconType != DetailsIconType.None)
            {
                var pt = new Point(lblMatchingMode.Right + 4,
                                   2 + (totalIconHeight - DetailsIconSize) / 2);
                picDetails.Location = picDetailsExclamation.Location = pt;
            }

            // The button starts 4 pixels below the row and spans the width minus 4 pixels on each
            // side.
            btnApply.Location = new Point(4, 2 + totalIconHeight + 4);
            btnApply.Width = ClientSize.Width - 4 - 4;

            // Visibility is set here as well as in the DetailsIconType setter, because a change to
            // or from None only requests a layout there.
            picDetails.Visible = _detailsIconType == DetailsIconType.Details;
            picDetailsExclamation.Visible = _detailsIconType == DetailsIconType.DetailsWithExclamation;

            // Ad-hoc: make sure size is right
            JaldeNia.UI.ControlLayoutHelpers.ResizeContainerVerticallyToFitControl(
                this, btnApply);

            // The base is called last, after every child position and size is final.
            base.OnLayout(e);
        }

        #endregion
    }
}
