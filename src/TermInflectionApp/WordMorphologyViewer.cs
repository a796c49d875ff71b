/*
 * Shows a trimmed word in a read-only, single-line rich text box as three runs: a fixed prefix, a
 * variable root and a frozen suffix, rendered by RichTextHelpers.GenerateMorphologyRtf. Two marks,
 * the variable-part start and the frozen-part start, hold the split, and -1 means that part is
 * absent. Setters and the expand and shrink methods store marks raw and call UpdateRtf. UpdateRtf
 * clamps local copies of the marks against the text length and the minimum fixed length from
 * GetMinimumFixedPartLength, then rebuilds Rtf.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Message = JaldeNia.Messages.Message;

using JaldeNia.Threading;
using JaldeNia.RTF;

namespace TermInflectionApp
{
	class WordMorphologyViewer : RichTextBox
	{
		public WordMorphologyViewer() : base()
		{
			this.ReadOnly = true;
			this.BackColor = SystemColors.Window;
			this.ScrollBars = RichTextBoxScrollBars.None;
			this.Multiline = false;
		}

		/// <summary>
		/// Sealed overrides that only forward to the base, so the constructor's assignments always
		/// reach RichTextBox unchanged.
		/// </summary>
		public sealed override bool Multiline
		{
			get
			{
				return base.Multiline;
			}
			set
			{
				base.Multiline = value;
			}
		}

		public sealed override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Unlike the separate property setters, clamps the marks before storing them. The limit
		/// mode, the percentage and the frozen start must be stored before
		/// GetMinimumFixedPartLength runs, because it reads all three.
		/// </summary>
		public void SetTextParameters(string text, int variablePartStart, int frozenPartStart, VariablePartLimit variablePartLimit, int minFixedPartCharacterLength, int maxVariablePartPercentLength)
		{
			_text = text.Trim();
			_variablePartLimit = variablePartLimit;

			_minFixedPartCharacterLength = minFixedPartCharacterLength < MIN_ALLOWED_FIXED_PART_LENGTH ?
				MIN_ALLOWED_FIXED_PART_LENGTH : minFixedPartCharacterLength;

			_maxVariablePartPercentLength = maxVariablePartPercentLength < 100 ? maxVariablePartPercentLength : 100;

			if (frozenPartStart < 0)
			{
				frozenPartStart = INVALID_ROOTMARK;
			}
			else if (frozenPartStart > _text.Length)
			{
				frozenPartStart = _text.Length;
			}

			_frozenPartStart = frozenPartStart;

			int minFixedPartLength = this.GetMinimumFixedPartLength();

			// With "walking" (length 7), 50 percent and frozen start 5, the minimum is 5 -
			// trunc(2.5) = 3. A variable start of 1 becomes 3, and one of 6 becomes 5, which gives
			// an empty root.
			if (variablePartStart < 0)
			{
				variablePartStart = INVALID_ROOTMARK;
			}
			else if (frozenPartStart >= 0 && variablePartStart >= frozenPartStart)
			{
				variablePartStart = frozenPartStart;
			}
			else if (variablePartStart > _text.Length)
			{
				variablePartStart = _text.Length;
			}
			else if (variablePartStart < minFixedPartLength)
			{
				variablePartStart = minFixedPartLength;
			}
		
			// A one-character text never gets a variable part, whatever was passed.
			if (_text.Length == 1)
			{
				variablePartStart = INVALID_ROOTMARK;
			}

			_variablePartStart = variablePartStart;

			this.UpdateRtf();
		}

		/// <summary>
		/// The generated RTF embeds the font name and size, so a font change must re-render.
		/// </summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}

			set
			{
				base.Font = value;
				this.UpdateRtf();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Behavior"),
		Description("Text displayed by the morphology viewer.")]
		public string Text
		{
			get
			{
				return _text;
			}

			set
			{
				// Assigning text clears both marks, so the whole text shows as fixed until marks
				// are set again.
				SetText(value.Trim());
			}
		}

		public bool IsConstantShortText
		{
			get
			{
				return _text == null || _text.Length < MIN_ALLOWED_FIXED_PART_LENGTH;
			}
		}

		public bool IsZeroVariablePart
		{
			get
			{
				// Reads the raw fields. The root is empty once the variable start reaches the
				// frozen start or, with no frozen part, the text end. The -1 marker gives false.
				if (_frozenPartStart != INVALID_ROOTMARK)
				{
					return _variablePartStart >= _frozenPartStart;
				}
				else
				{
					return _variablePartStart >= _text.Length;
				}
			}
		}



		[Browsable(true), Category("Behavior"), DefaultValue(VariablePartLimit.Percentage),
		Description("Specifies how to limit the length of the variable part. Default - percent.")]
		public VariablePartLimit VariablePartLimit
		{
			get
			{
				return _variablePartLimit;
			}

			// Does not re-render; the new mode shows on the next call that runs UpdateRtf.
			set
			{
				_variablePartLimit = value;
			}
		}

		[Browsable(false), Category("Behavior"), DefaultValue(INVALID_ROOTMARK),
		Description("Position within the text where the variable part starts. -1 if there is no variable part.")]
		public int VariablePartStart
		{
			get
			{
				// Applies the same clamps as SetTextParameters to the stored value, so a read can
				// differ from what was set. Setting 100 on a 7-character text with no frozen part
				// reads back 7.
				int varRtMrk = _variablePartStart;
				int frzRtMrk = this.FrozenPartStart;
				int minFixedPartLength = this.GetMinimumFixedPartLength();

				if (varRtMrk < 0)
				{
					varRtMrk = INVALID_ROOTMARK;
				}
				else if (frzRtMrk >= 0 && varRtMrk >= frzRtMrk)
				{
					varRtMrk = frzRtMrk;
				}
				else if (varRtMrk > _text.Length)
				{
					varRtMrk = _text.Length;
				}
				else if (varRtMrk < minFixedPartLength)
				{
					varRtMrk = minFixedPartLength;
				}
		
				if (_text.Length == 1)
				{
					varRtMrk = INVALID_ROOTMARK;
				}

				return varRtMrk;
			}

			set
			{
				_variablePartStart = value;
				this.UpdateRtf();
			}
		}

		[Browsable(false), Category("Behavior"), DefaultValue(INVALID_ROOTMARK),
		Description("Position within the text where the frozen part starts. -1 if there is no frozen part.")]
		public int FrozenPartStart
		{
			get
			{
				int frzRtMrk = _frozenPartStart;
				
				if (frzRtMrk < 0)
				{
					frzRtMrk = INVALID_ROOTMARK;
				}
				else if (frzRtMrk > _text.Length)
				{
					frzRtMrk = _text.Length;
				}

				return frzRtMrk;
			}

			set
			{
				_frozenPartStart = value;
				this.UpdateRtf();
			}
		}

		[Browsable(true), Category("Behavior"), DefaultValue(MIN_ALLOWED_FIXED_PART_LENGTH),
		Description("Minimum length of the fixed part.")]
		public int MinFixedPartCharacterLength
		{
			get
			{
				return _minFixedPartCharacterLength;
			}

			set
			{
				// Floored at 2. Only read when VariablePartLimit is not Percentage.
				_minFixedPartCharacterLength = value < MIN_ALLOWED_FIXED_PART_LENGTH ?
					MIN_ALLOWED_FIXED_PART_LENGTH : value;
				this.UpdateRtf();
			}
		}

		[Browsable(true), Category("Behavior"), DefaultValue(DEF_MAX_VARIABLE_PART_LENGTH_PERCENT),
		Description("Maximum length of the variable part in percentage.")]
		public int MaxVariablePartPercentLength
		{
			get
			{
				return _maxVariablePartPercentLength;
			}

			set
			{
				// Capped at 100 from above only.
				_maxVariablePartPercentLength = value < 100 ? value : 100;
				this.UpdateRtf();
			}
		}

		/// <summary>
		/// Grows the root one character to the left. From the -1 marker it first creates an empty
		/// root at the frozen start or the text end, then steps down to the minimum fixed length.
		/// For "walking", 50 percent and no frozen part, the minimum is 7 - 3 = 4, so successive
		/// calls give 7, 6, 5, 4 and then stop.
		/// </summary>
		public void ExpandVariablePart()
		{
			if (_variablePartStart == INVALID_ROOTMARK)
			{
				if (_text.Length > 1)
				{
					if (_frozenPartStart == INVALID_ROOTMARK)
					{
						_variablePartStart = _text.Length;
					}
					else
					{
						_variablePartStart = _frozenPartStart;
					}

					this.UpdateRtf();
				}
			}
			else
			{
				int minFixedPartLength = this.GetMinimumFixedPartLength();

				if (_variablePartStart > minFixedPartLength)
				{
					--_variablePartStart;
					this.UpdateRtf();
				}
			}
		}

		/// <summary>
		/// Reverses ExpandVariablePart one step at a time. Once the root is empty, at the frozen
		/// start or the text end, the next call sets -1. From 4 on "walking" with no frozen part:
		/// 5, 6, 7, then -1.
		/// </summary>
		public void ShrinkVariablePart()
		{
			int minFixedPartLength = this.GetMinimumFixedPartLength();

			// Nothing changes while the start is below the minimum (or below the frozen start or
			// text end when the minimum lies beyond it), which includes the -1 "no variable part"
			// marker.
			if (_variablePartStart >= Math.Min(minFixedPartLength, _frozenPartStart == INVALID_ROOTMARK ? _text.Length : _frozenPartStart))
			{
				if (_variablePartStart < _text.Length)
				{
					if (_frozenPartStart >= 0 && _variablePartStart == _frozenPartStart)
					{
						_variablePartStart = INVALID_ROOTMARK;
					}
					else
					{
						++_variablePartStart;
					}
				}
				else
				{
					_variablePartStart = INVALID_ROOTMARK;
				}

				this.UpdateRtf();
			}
		}

		#region -- Implementation Details --------------------------------------

		private void SetText(string text)
		{
			_text = text;

			_variablePartStart = INVALID_ROOTMARK;
			_frozenPartStart = INVALID_ROOTMARK;

			this.UpdateRtf();
		}

		private void UpdateRtfOnNumericalChange()
		{
			this.UpdateRtf();
		}

		/// <summary>
		/// In Percentage mode the variable part may take at most the given percent of the text
		/// before the frozen part, rounded down. The rest is the minimum fixed length, floored at
		/// 2. The result is not capped to the text length; UpdateRtf does that itself.
		/// </summary>
		private int GetMinimumFixedPartLength()
		{
			int minimumStableTextLength = 0;

			if (_variablePartLimit == VariablePartLimit.Percentage)
			{
				int frzRtMrk = this.FrozenPartStart;

				int maxVariablePartLength = (int) Math.Truncate( _maxVariablePartPercentLength * 0.01 *
					(frzRtMrk == INVALID_ROOTMARK ? _text.Length : frzRtMrk) );

				minimumStableTextLength = (frzRtMrk == INVALID_ROOTMARK ? _text.Length : frzRtMrk) - maxVariablePartLength;

				if (minimumStableTextLength < MIN_ALLOWED_FIXED_PART_LENGTH)
				{
					minimumStableTextLength = MIN_ALLOWED_FIXED_PART_LENGTH;
				}
			}
			else
			{
				minimumStableTextLength = _minFixedPartCharacterLength;
			}

			return minimumStableTextLength;
		}

		private void UpdateRtf()
		{
			// Works on local copies, so the stored marks keep their raw values.
			int varRtMrk = _variablePartStart;
			int frzRtMrk = _frozenPartStart;
			int totalLength = _text.Length;
			int minFixedPartLength = this.GetMinimumFixedPartLength();

			// Stops a short text from pushing the variable start past its end.
			if (minFixedPartLength >= totalLength)
			{
				minFixedPartLength = totalLength;
			}

			if (frzRtMrk < 0)
			{
				frzRtMrk = INVALID_ROOTMARK;
			}
			else if (frzRtMrk > totalLength)
			{
				frzRtMrk = totalLength;
			}

			if (varRtMrk < 0)
			{
				varRtMrk = INVALID_ROOTMARK;
			}
			else if (frzRtMrk >= 0 && varRtMrk >= frzRtMrk)
			{
				varRtMrk = frzRtMrk;
			}
			else if (varRtMrk > totalLength)
			{
				varRtMrk = totalLength;
			}
			else if (varRtMrk < minFixedPartLength)
			{
				varRtMrk = minFixedPartLength;
			}
		
			if (totalLength == 1)
			{
				varRtMrk = INVALID_ROOTMARK;
			}

			// With no variable part, the whole text goes out as the prefix with empty root and
			// suffix, even when a frozen start is set.
			bool constOnly = varRtMrk == INVALID_ROOTMARK;
			string suffix = string.Empty;

			if (!constOnly)
			{
				suffix = frzRtMrk == INVALID_ROOTMARK ? string.Empty : _text.Substring(frzRtMrk);
			}

			// For "walking" with variable start 4 and frozen start 5: prefix "walk", suffix "ng",
			// and a root of length 7 - 4 - 2 = 1, which is "i".
			int prefixLen = 0;

			if (constOnly)
			{
				prefixLen = totalLength;
			}
			else if (frzRtMrk >= 0)
			{
				if (varRtMrk >= 0)
				{
					prefixLen = varRtMrk < frzRtMrk ? varRtMrk : frzRtMrk;
				}
				else
				{
					prefixLen = frzRtMrk;
				}
			}
			else
			{
				prefixLen = varRtMrk < totalLength ? varRtMrk : totalLength;
			}

			string prefix = _text.Substring(0, prefixLen);
			string root = constOnly ? string.Empty : _text.Substring(prefixLen, totalLength - prefixLen - suffix.Length);

			this.Rtf = RichTextHelpers.GenerateMorphologyRtf(prefix, root,
				suffix, constOnly, this.Font.Name, this.Font.Size, this.ForeColor);
		}

		#endregion
		
		#region -- Class Data --------------------------------------------------

		/// <summary>
		/// Marks an absent variable or frozen part.
		/// </summary>
		private const int INVALID_ROOTMARK = -1;
		/// <summary>
		/// Floor for the fixed prefix length in both limit modes.
		/// </summary>
		private const int MIN_ALLOWED_FIXED_PART_LENGTH = 2;
		private const int DEF_MAX_VARIABLE_PART_LENGTH_PERCENT = 50;

		private string _text = string.Empty;

		private int _variablePartStart = INVALID_ROOTMARK;
		private int _frozenPartStart = INVALID_ROOTMARK;
		private int _minFixedPartCharacterLength = MIN_ALLOWED_FIXED_PART_LENGTH;
		private int _maxVariablePartPercentLength = DEF_MAX_VARIABLE_PART_LENGTH_PERCENT;

		private VariablePartLimit _variablePartLimit = VariablePartLimit.Percentage;
		
		#endregion
	}
}
