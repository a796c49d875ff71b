using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// Layout helpers that size controls to their (localized) text and place them relative to
	/// each other, taking the controls' margins into account.
	/// </summary>
	public static class ControlLayoutHelpers
	{
		/// <summary>
		/// Horizontal space a button needs around its text (borders and focus rectangle).
		/// </summary>
		private const int ButtonChrome = 16;
		/// <summary>
		/// Extra space on each side of the text when button text is padded.
		/// </summary>
		private const int TextPadding = 10;
		/// <summary>
		/// Width of a check box or radio button glyph plus the gap before its text.
		/// </summary>
		private const int GlyphWidth = 20;

		/// <summary>
		/// Sizes a single-line button to its text, between minWidth and maxWidth. Unless
		/// exactWidth is set, the button is never made narrower than it already is.
		/// </summary>
		public static void AutosizeSinglelineButton(this Button btn, int maxWidth, int minWidth = 0, bool exactWidth = false)
		{
			if (btn == null)
				throw new ArgumentNullException(nameof(btn));

			Size textSize = MeasureSingleLine(btn);
			int width = textSize.Width + btn.Padding.Horizontal + ButtonChrome;
			if (!exactWidth)
				width = System.Math.Max(width, btn.Width);
			btn.Width = Clamp(width, minWidth, maxWidth);
			btn.Height = System.Math.Max(btn.Height, textSize.Height + btn.Padding.Vertical + 10);
		}

		/// <summary>
		/// Gives all buttons one width: that of the widest text, between minWidth and maxWidth.
		/// With padTextValue, some space is added on both sides of the text.
		/// </summary>
		public static void AutosizeSinglelineButtonsSameWidth(this IEnumerable<Button> buttons, int maxWidth, int minWidth = 0, bool padTextValue = false)
		{
			if (buttons == null)
				throw new ArgumentNullException(nameof(buttons));

			int width = 0;
			int height = 0;
			foreach (Button btn in buttons)
			{
				Size textSize = MeasureSingleLine(btn);
				int needed = textSize.Width + btn.Padding.Horizontal + ButtonChrome + (padTextValue ? 2 * TextPadding : 0);
				width = System.Math.Max(width, needed);
				height = System.Math.Max(height, System.Math.Max(btn.Height, textSize.Height + btn.Padding.Vertical + 10));
			}

			width = Clamp(width, minWidth, maxWidth);
			foreach (Button btn in buttons)
			{
				btn.Size = new Size(width, height);
			}
		}

		/// <summary>
		/// Sizes a check box to its single line of text, at most maxWidth wide.
		/// </summary>
		public static void AutosizeSinglelineCheckbox(CheckBox chk, int maxWidth)
		{
			if (chk == null)
				throw new ArgumentNullException(nameof(chk));

			Size textSize = MeasureSingleLine(chk);
			chk.AutoSize = false;
			chk.Width = Clamp(textSize.Width + GlyphWidth + chk.Padding.Horizontal, 0, maxWidth);
			chk.Height = System.Math.Max(textSize.Height, GlyphWidth) + chk.Padding.Vertical + 4;
		}

		/// <summary>
		/// Makes a check box maxWidth wide and tall enough for its text wrapped to that width.
		/// </summary>
		public static void AutosizeMultilineCheckbox(this CheckBox chk, int maxWidth)
		{
			AutosizeMultiline(chk, maxWidth);
		}

		/// <summary>
		/// Makes a radio button maxWidth wide and tall enough for its text wrapped to that width.
		/// </summary>
		public static void AutosizeMultilineRadiobutton(RadioButton opt, int maxWidth)
		{
			AutosizeMultiline(opt, maxWidth);
		}

		/// <summary>
		/// Sets the container's client height so that it ends bottomPadding pixels below ctl.
		/// </summary>
		public static void ResizeContainerVerticallyToFitControl(this Control container, Control ctl, int bottomPadding = 0)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));

			container.ClientSize = new Size(container.ClientSize.Width, ctl.Bottom + bottomPadding);
		}

		/// <summary>
		/// Places ctl below the control above it, margins included, plus gap pixels.
		/// </summary>
		public static void OffsetDownFromControlEdge(this Control ctl, Control above, int gap)
		{
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));
			if (above == null)
				throw new ArgumentNullException(nameof(above));

			ctl.Top = above.Bottom + above.Margin.Bottom + ctl.Margin.Top + gap;
		}

		/// <summary>
		/// Places ctl to the right of the control left of it, margins included, plus gap pixels.
		/// </summary>
		public static void OffsetRightFromControlEdge(Control ctl, Control left, int gap)
		{
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));
			if (left == null)
				throw new ArgumentNullException(nameof(left));

			ctl.Left = left.Right + left.Margin.Right + ctl.Margin.Left + gap;
		}

		/// <summary>
		/// Places ctl at the bottom of its container, gap pixels above the container's bottom edge.
		/// </summary>
		public static void OffsetUpFromContainerEdge(Control ctl, Control container, int gap)
		{
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			ctl.Top = container.ClientSize.Height - gap - ctl.Margin.Bottom - ctl.Height;
		}

		/// <summary>
		/// Limits the control's width (its height stays free), so that an auto-sized label wraps.
		/// </summary>
		public static void SetMaximumWidth(Control ctl, int maxWidth)
		{
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));

			ctl.MaximumSize = new Size(System.Math.Max(0, maxWidth), 0);
		}

		/// <summary>
		/// Returns the y offset below a group box's caption where its content area starts.
		/// </summary>
		public static int GroupBoxTopPadding(GroupBox grp)
		{
			if (grp == null)
				throw new ArgumentNullException(nameof(grp));

			return grp.DisplayRectangle.Top;
		}

		/// <summary>
		/// Returns the control whose bottom edge is lowest, or null for an empty list. With
		/// visibleOnly, hidden controls are skipped; a control that is hidden only because its
		/// parent is (a page not yet shown) still counts.
		/// </summary>
		public static Control GetBottomMostControl(IEnumerable<Control> controls, bool visibleOnly = false)
		{
			if (controls == null)
				throw new ArgumentNullException(nameof(controls));

			Control bottomMost = null;
			foreach (Control ctl in controls)
			{
				if (ctl == null || (visibleOnly && !ctl.Visible && (ctl.Parent == null || ctl.Parent.Visible)))
					continue;
				if (bottomMost == null || ctl.Bottom > bottomMost.Bottom)
					bottomMost = ctl;
			}
			return bottomMost;
		}

		private static void AutosizeMultiline(ButtonBase ctl, int maxWidth)
		{
			if (ctl == null)
				throw new ArgumentNullException(nameof(ctl));

			int textWidth = System.Math.Max(1, maxWidth - GlyphWidth - ctl.Padding.Horizontal);
			Size textSize = TextRenderer.MeasureText(ctl.Text ?? string.Empty, ctl.Font, new Size(textWidth, int.MaxValue),
				TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);
			ctl.AutoSize = false;
			ctl.Width = System.Math.Max(0, maxWidth);
			ctl.Height = System.Math.Max(textSize.Height, GlyphWidth) + ctl.Padding.Vertical + 4;
		}

		private static Size MeasureSingleLine(Control ctl)
		{
			string text = string.IsNullOrEmpty(ctl.Text) ? " " : ctl.Text;
			return TextRenderer.MeasureText(text, ctl.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);
		}

		private static int Clamp(int value, int min, int max)
		{
			if (max > 0 && value > max)
				value = max;
			if (value < min)
				value = min;
			return value;
		}
	}
}
