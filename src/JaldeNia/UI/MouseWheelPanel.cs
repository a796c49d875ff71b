using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// A scrollable panel that child controls can hand their mouse wheel input to (see
	/// <see cref="IMouseable"/>).
	/// </summary>
	public class MouseWheelPanel : Panel, IMouseable
	{
		/// <summary>
		/// Scrolls the panel, or, when it has no vertical scroll bar, hands the wheel on to an
		/// IMouseable parent.
		/// </summary>
		public void DoMouseWheel(MouseEventArgs e)
		{
			if (!this.VerticalScroll.Visible)
			{
				var parent = this.Parent as IMouseable;
				if (parent != null)
				{
					parent.DoMouseWheel(e);
				}
				return;
			}
			this.OnMouseWheel(e);
		}
	}
}
