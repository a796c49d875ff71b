using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.RTF;


namespace TME
{
    /// <summary>
    /// Control for viewing a term morphology.
    /// </summary>
    internal class WordMorphologyViewer : RichTextBox
    {
        private string _text = string.Empty;
        private int _variablePartStart = -1;
        private int _frozenPartStart = -1;
        private int _minFixedPartCharacterLength = 2;
        private int _maxVariablePartPercentLength = 50;
        private VariablePartLimit _variablePartLimit = VariablePartLimit.Percentage;

        /// <summary>
        /// Initializes a new instance of the <see cref="WordMorphologyViewer"/> class.
        /// </summary>
        public WordMorphologyViewer()
            : base()
        {
            this.ReadOnly = true;
            this.BackColor = SystemColors.Window;
            this.ScrollBars = RichTextBoxScrollBars.None;
            this.Multiline = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is multi-line.
        /// </summary>
        /// <returns>
        /// true if the RichTextBox is multi-line; otherwise false.
        /// </returns>
        public sealed override bool Multiline
        {
            get => base.Multiline;
            set => base.Multiline = value;
        }

        /// <summary>
        /// Lets users set the value of the morphology viewer background color.
        /// </summary>
        /// <returns>
        /// The color of the morphology viewer.
        /// </returns>
        public sealed override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        /// <summary>
        /// Sets a full set of parameters.
        /// </summary>
        public void SetTextParameters(string text, int variablePartStart, int frozenPartStart,
            VariablePartLimit variablePartLimit, int minFixedPartCharacterLength, int maxVariablePartPercentLength)
        {
            // The text is trimmed first, so every position below is checked against the trimmed
            // length.
            _text = text.Trim();
            _variablePartLimit = variablePartLimit;
            // The stem is never shorter than two characters; the percentage is capped at 100, and
            // lower values are not raised.
            _minFixedPartCharacterLength = minFixedPartCharacterLength < 2
                ? 2 : minFixedPartCharacterLength;
            _maxVariablePartPercentLength = maxVariablePartPercentLength < 100
                ? maxVariablePartPercentLength : 100;

            // do set values along with checks
            // frozen part
            if (frozenPartStart < 0)
            {
                frozenPartStart = -1;
            }
            else if (frozenPartStart > _text.Length)
            {
                frozenPartStart = _text.Length;
            }
            // The frozen position is stored before the minimum is computed, because in percentage
            // mode the minimum depends on where the frozen tail starts.
            _frozenPartStart = frozenPartStart;
            int minPartLength = GetMinimumFixedPartLength();

            // variable part
            if (variablePartStart < 0)
            {
                variablePartStart = -1;
            }
            else if (frozenPartStart >= 0 && variablePartStart >= frozenPartStart)
            {
                variablePartStart = frozenPartStart;
            }
            else if (variablePartStart > _text.Length)
            {
                variablePartStart = _text.Length;
            }
            else if (variablePartStart < minPartLength)
            {
                variablePartStart = minPartLength;
            }

            if (_text.Length == 1)
            {
                variablePartStart = -1;
            }
            _variablePartStart = variablePartStart;

            UpdateRtf();
        }

        /// <summary>
        /// Gets and sets the current font used to display text.
        /// </summary>
        /// <returns>
        /// A <see cref="Font"/> that represents the font used for the
        /// current text.
        /// </returns>
        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Gets or sets the text displayed by the morphology viewer.
        /// </summary>
        /// <remarks>
        /// Surrounding whitespaces will be trimmed.
        /// </remarks>
        /// <returns>
        /// The text to be displayed in the control. The default is an empty string ("").
        /// </returns>
        [Description("Text displayed by the morphology viewer."), Category("Behavior"), Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always)]
        public string Text
        {
            get => _text;
            // Setting the text clears both part positions; they refer to character indexes of the
            // old text.
            set => SetText(value.Trim());
        }

        /// <summary>
        /// Gets a value indicating whether a <see cref="Text"/> consists of fewer than two characters. Such a text
        /// is considered constant and needs no further partition.
        /// </summary>
        /// <returns>
        /// true if length is less than 2; otherwise false.
        /// </returns>
        public bool IsConstantShortText => _text == null || _text.Length < 2;

        /// <summary>
        /// Gets a value indicating whether length of the variable part is zero.
        /// </summary>
        /// <returns>
        /// true if length is zero; otherwise false.
        /// </returns>
        public bool IsZeroVariablePart
        {
            get
            {
                // The length is zero when the ending starts at or past the frozen tail, or past
                // the text end when there is no tail.
                return _frozenPartStart != -1 ? _variablePartStart >= _frozenPartStart : _variablePartStart >= _text.Length;
            }
        }

        /// <summary>
        /// Gets or sets whether the length of the variable part is limited and the limit type.
        /// </summary>
        /// <returns>
        /// Instance of <see cref="VariablePartLimit"/> enum. The default is Percentage.
        /// </returns>
        [Description("Specifies how to limit the length of the variable part. Default - percent."), Category("Behavior"),
        DefaultValue(VariablePartLimit.Percentage), Browsable(true)]
        public VariablePartLimit VariablePartLimit
        {
            get => _variablePartLimit;
            set => _variablePartLimit = value;
        }

        /// <summary>
        /// Gets or sets the starting position of a variable part within the text.
        /// </summary>
        /// <returns>
        /// The zero-based character index of the start of variable part.
        /// </returns>
        [Description("Position within the text where the variable part starts. -1 if there is no variable part."), Category("Behavior"), DefaultValue(-1),
        Browsable(false)]
        public int VariablePartStart
        {
            get
            {
                // Returns the clamped position that is displayed, not the raw stored value; the
                // setter stores the value unchecked.
                int variablePartStart = _variablePartStart;
                int frozenPartStart = FrozenPartStart;
                int minPartLength = GetMinimumFixedPartLength();

                // variable part
                if (variablePartStart < 0)
                {
                    variablePartStart = -1;
                }
                else if (frozenPartStart >= 0 && variablePartStart >= frozenPartStart)
                {
                    variablePartStart = frozenPartStart;
                }
                else if (variablePartStart > _text.Length)
                {
                    variablePartStart = _text.Length;
                }
                else if (variablePartStart < minPartLength)
                {
                    variablePartStart = minPartLength;
                }

                if (_text.Length == 1)
                {
                    variablePartStart = -1;
                }

                return variablePartStart;
            }
            set
            {
                _variablePartStart = value;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Gets or sets the starting position of a frozen part within the text.
        /// </summary>
        /// <returns>
        /// The zero-based character index of the start of the frozen part.
        /// </returns>
        [Description("Position within the text where the frozen part starts. -1 if there is no frozen part."), Category("Behavior"), DefaultValue(-1),
        Browsable(false)]
        public int FrozenPartStart
        {
            get
            {
                int result = _frozenPartStart;

                if (result < 0)
                {
                    result = -1;
                }
                else if (result > _text.Length)
                {
                    result = _text.Length;
                }

                return result;
            }
            set
            {
                _frozenPartStart = value;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Gets or sets the minimum possible character length of fixed part.
        /// </summary>
        /// <returns>
        /// Minimum character length of fixed part.
        /// </returns>
        [Description("Minimum length of the fixed part."), Category("Behavior"), DefaultValue(2),
        Browsable(true)]
        public int MinFixedPartCharacterLength
        {
            get => _minFixedPartCharacterLength;
            set
            {
                _minFixedPartCharacterLength = value < 2
                    ? 2 : value;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Gets or sets the maximum possible length of variable part in precent from frozen part length or whole text length (in
        /// case there is no frozen part).
        /// </summary>
        /// <returns>
        /// Maximum length of variable part.
        /// </returns>
        [Description("Maximum length of the variable part in percentage."), Category("Behavior"), DefaultValue(50),
        Browsable(true)]
        public int MaxVariablePartPercentLength
        {
            get => _maxVariablePartPercentLength;
            set
            {
                _maxVariablePartPercentLength = value < 100 ? value : 100;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Moves variable/fixed parts to increase frame of the variable part.
        /// </summary>
        public void ExpandVariablePart()
        {
            if (_variablePartStart == -1)
            {
                if (_text.Length > 1)
                {
                    _variablePartStart = _frozenPartStart == -1 ? _text.Length : _frozenPartStart;
                    UpdateRtf();
                }
            }
            else
            {
                // The start never moves below the minimum stem length, so the stem keeps at least
                // two characters.
                if (_variablePartStart > GetMinimumFixedPartLength())
                {
                    _variablePartStart--;
                    UpdateRtf();
                }
            }
        }

        /// <summary>
        /// Moves variable/fixed parts to decrease frame of the variable part.
        /// </summary>
        public void ShrinkVariablePart()
        {
            if (_variablePartStart >= Math.Min(GetMinimumFixedPartLength(), FrozenPartStart == -1 ? _text.Length : FrozenPartStart))
            {
                if (_variablePartStart < _text.Length)
                {
                    // When the ending has shrunk to zero length at the frozen tail, another shrink
                    // removes the variable part entirely (-1) instead of moving its start into the
                    // tail.
                    if (_frozenPartStart >= 0 && _variablePartStart == _frozenPartStart)
                    {
                        _variablePartStart = -1;
                    }
                    else
                    {
                        _variablePartStart++;
                    }
                }
                else
                {
                    // A start at or past the text end means the ending is already empty, so it is
                    // dropped.
                    _variablePartStart = -1;
                }
                UpdateRtf();
            }
        }

        private void SetText(string text)
        {
            _text = text;
            _variablePartStart = -1;
            _frozenPartStart = -1;
            UpdateRtf();
        }

        private void UpdateRtfOnNumericalChange()
        {
            UpdateRtf();
        }

        private int GetMinimumFixedPartLength()
        {
            int result = 0;
            if (_variablePartLimit == VariablePartLimit.Percentage)
            {
                int frozenPartStart = FrozenPartStart;
                // In percentage mode, at most this many characters of the text before the frozen
                // tail (or of the whole text) may be variable, truncated. Example: 7 characters at
                // 50% gives 3 variable characters, so the stem keeps 4.
                int maxVariableCharCount = (int)Math.Truncate(_maxVariablePartPercentLength * 0.01 * (frozenPartStart == -1 ? _text.Length : frozenPartStart));
                result = (frozenPartStart == -1 ? _text.Length : frozenPartStart) - maxVariableCharCount;
                // The stem never gets shorter than two characters, even at 100%.
                if (result < 2)
                {
                    result = 2;
                }
            }
            else
            {
                // In character mode the stored minimum is used as it stands; its setters keep it
                // at 2 or more.
                result = _minFixedPartCharacterLength;
            }

            return result;
        }

        private void UpdateRtf()
        {
            // Local copies are clamped here so the stored positions keep what the caller set; the
            // getters repeat these clamps when the values are read.
            int variablePartStart = _variablePartStart;
            int frozenPartStart = _frozenPartStart;
            int textLength = _text.Length;
            int minPartLength = GetMinimumFixedPartLength();

            // do not perform corrections on props, just adjust values used here

            if (minPartLength >= textLength)
            {
                minPartLength = textLength;
            }

            // frozen part
            if (frozenPartStart < 0)
            {
                frozenPartStart = -1;
            }
            else if (frozenPartStart > textLength)
            {
                frozenPartStart = textLength;
            }

            // variable part
            if (variablePartStart < 0)
            {
                variablePartStart = -1;
            }
            else if (frozenPartStart >= 0 && variablePartStart >= frozenPartStart)
            {
                variablePartStart = frozenPartStart;
            }
            else if (variablePartStart > textLength)
            {
                variablePartStart = textLength;
            }
            else if (variablePartStart < minPartLength)
            {
                variablePartStart = minPartLength;
            }

            // A one-character word is never split.
            if (textLength == 1)
            {
                variablePartStart = -1;
            }

            // compose elements
            bool variablePartIsZero = variablePartStart == -1;
            string frozenPart = string.Empty;
            // The frozen tail is shown only together with a variable part; with none, the whole
            // text is one fixed stem.
            if (!variablePartIsZero)
            {
                frozenPart = frozenPartStart == -1 ? string.Empty : _text.Substring(frozenPartStart);
            }

            int fixedPartCharCount = 0;
            if (variablePartIsZero)
            {
                fixedPartCharCount = textLength;
            }
            else
            {
                if (frozenPartStart >= 0)
                {
                    if (variablePartStart >= 0)
                    {
                        fixedPartCharCount = variablePartStart < frozenPartStart ? variablePartStart : frozenPartStart;
                    }
                    else
                    {
                        fixedPartCharCount = frozenPartStart;
                    }
                }
                else
                {
                    fixedPartCharCount = variablePartStart < textLength ? variablePartStart : textLength;
                }
            }

            string fixedPart = _text.Substring(0, fixedPartCharCount);

            // The ending is whatever lies between the stem and the frozen tail, so the three parts
            // always add up to the text length.
            string variablePart = variablePartIsZero ? string.Empty : _text.Substring(fixedPartCharCount, textLength - fixedPartCharCount - frozenPart.Length);

            Rtf = RichTextHelpers.GenerateMorphologyRtf(fixedPart, variablePart, frozenPart, variablePartIsZero,
                Font.Name, Font.Size, ForeColor);
        }
    }
}
