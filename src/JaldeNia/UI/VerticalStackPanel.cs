/*
 * Stacks child controls top to bottom, each as wide as the panel allows, with an optional
 * HorizontalSeparator between neighbours. AddControl puts a separator before every child after the
 * first, so with separators on, child k sits at Controls[2k] and its separator at Controls[2k-1].
 * ShowHideChildControl relies on that order to hide a child together with the separator above it.
 * The HorizontalSeparators setter inserts or removes separators in place, and CustomLayout
 * positions the visible children on each layout pass.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace JaldeNia.UI
{
	public class VerticalStackPanel : Panel, IMouseable
	{
		private CustomLayout _layoutEngine;
		private bool _horizontalSeparators = true;


		public VerticalStackPanel()
	    {
		}

		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Displays horizontal separators between individual controls placed inside panel")]
		[System.ComponentModel.Category("Appearance")]
		public bool HorizontalSeparators {
			get{
				return this._horizontalSeparators;
			}
			set{
				if (value != _horizontalSeparators) {
					if (this.Controls.Count > 1) {
						this.SuspendLayout();
						if (value) {
							// A separator goes only between two neighbouring entries that are both
							// non-separators, and i++ then steps over the new separator so the
							// next check compares the original following control.
							for (int i = 0; i < this.Controls.Count - 1; i++) {
								var separator1 = this.Controls[i] as HorizontalSeparator;
								var separator2 = this.Controls[i+1] as HorizontalSeparator;
								if (separator1 == null && separator2 == null) {
									var separator = new HorizontalSeparator();
									separator.Width = 5;
									separator.Dock = DockStyle.Fill;
									this.Controls.Add(separator);
									this.Controls.SetChildIndex(separator, i+1);
									i++;
								}
							}
						} else {
							// Walks backward so that removing an entry does not shift the indexes
							// still to be visited.
							for (int i = this.Controls.Count-1; i >= 0; i--) {
								if (this.Controls[i] is HorizontalSeparator) {
									this.Controls.RemoveAt(i);
								}
							}
						}
						this.ResumeLayout();
					}
					this._horizontalSeparators = value;
				}
			}
		}

		public void AddControl(Control ctl, SizeF scalingFactor)
		{
			if (ctl == null) {
				return;
			}
			ctl.Scale(scalingFactor);
			AddControl(ctl);
		}
		public void AddControl (Control ctl)
		{
			if (ctl == null) {
				return;
			}
			this.SuspendLayout();
			// The separator is added before the child and copies its visibility, so a hidden child
			// leaves no stray line above it.
			if ((_horizontalSeparators) && (this.Controls.Count > 0)) {
				var separator = new HorizontalSeparator();
				separator.Width = 5;
				separator.Dock = DockStyle.Fill;
				separator.Visible = ctl.Visible;
				this.Controls.Add(separator);
			}
			this.Controls.Add(ctl);
			this.ResumeLayout();
		}

		public void ShowChildControl(int index)
		{
			ShowHideChildControl(index, true);
		}

		public void HideChildControl(int index)
		{
			ShowHideChildControl(index, false);
		}

		public void ShowAllChildControls()
		{
			ShowHideAllChildControls(true);
		}

		public void HideAllChildControls()
		{
			ShowHideAllChildControls(false);
		}


		private void ShowHideAllChildControls(bool show)
		{
			if (this.Controls.Count > 0) {
				this.SuspendLayout();
				for (int i = 0; i < this.Controls.Count; ++i) {
					this.Controls[i].Visible = show;
				}
				this.ResumeLayout();
			}
		}

		private void ShowHideChildControl(int index, bool show)
		{
			if ((this.Controls.Count > 0) && (index >= 0)) {
				// With separators shown, one sits between every pair of children, so child 2 is
				// Controls[4] and its separator is Controls[3].
				if (_horizontalSeparators) {
					index *= 2;
				}
				if (this.Controls.Count <= index) {
					return;
				}
				this.SuspendLayout();
				// this is the control itself
				if (this.Controls[index].Visible != show) {
					this.Controls[index].Visible = show;
				}
				// this is the separator
				if (index > 0) {
					var
						separator = this.Controls[index - 1] as HorizontalSeparator;
					if ((separator != null) && (separator.Visible != show)) {
						separator.Visible = show;
					}
				}
				this.ResumeLayout();
			}
		}


		/// <summary>
		/// Without a visible vertical scroll bar the wheel event goes to an IMouseable parent so an
		/// outer panel can scroll; any other parent gets nothing.
		/// </summary>
		void IMouseable.DoMouseWheel(MouseEventArgs e) {
			if (!this.VerticalScroll.Visible) {
				var parent = this.Parent as IMouseable;
				if (parent != null) {
					parent.DoMouseWheel(e);
					return;
				}
			} else {
				this.OnMouseWheel(e);
			}
		}

		public override LayoutEngine LayoutEngine
		{
			get {
				// Created on first access and reused for every later layout pass of this panel.
				if (_layoutEngine == null) {
					_layoutEngine = new CustomLayout();
				}
				return _layoutEngine;
			}
		}

		// Resize Controls based on width of panel
		private class CustomLayout : LayoutEngine
		{
			public override bool Layout(object container,LayoutEventArgs layoutEventArgs)
			{
				var
					control = container as Control;
				var
					panel = container as Panel;
				if (control == null) {
					return false;
				}

				var
					displayRect = control.DisplayRectangle;
				var
					p = displayRect.Location;
				// Hidden controls are skipped, so they take no vertical space.
				foreach (Control ctl in control.Controls) {
					if (ctl.Visible) {
						p.Offset(ctl.Margin.Left, ctl.Margin.Top);
						ctl.Location = p;
						var
							newSize = ctl.Size;
						newSize.Width = control.Width;
						if ((panel!= null) && panel.VerticalScroll.Enabled) {
							newSize.Width -= SystemInformation.VerticalScrollBarWidth;
						}
						// By now ctl.Left already holds the display X plus Margin.Left. Example:
						// width 200, no padding, display X 0, margins 3 left and right, no scroll
						// bar or 3D border: Left is 3, so the width becomes 200 - (0+0+3+3+3) =
						// 191.
						newSize.Width -= 
							(control.Padding.Right + control.Padding.Left + ctl.Left + ctl.Margin.Left + ctl.Margin.Right);
						if ((panel != null) && (panel.BorderStyle == BorderStyle.Fixed3D)) {
							newSize.Width -= 2;
						}
						ctl.Size = newSize;
						p.X = displayRect.X;
						p.Y += ctl.Height + ctl.Margin.Bottom;
					}
				}
				// Returning false tells the caller that the parent container does not need to lay
				// itself out again.
				return false;
			}
		}
	}
}
