using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// A 2-pixel etched horizontal line that separates groups of controls.
	/// </summary>
	public class HorizontalSeparator : Label
	{
		/// <summary>
		/// Creates a separator line with a 3D border and no text.
		/// </summary>
		public HorizontalSeparator()
		{
			this.AutoSize = false;
			this.Text = string.Empty;
			this.TabStop = false;
			this.BorderStyle = BorderStyle.Fixed3D;
			this.MinimumSize = new Size(10, 2);
			this.MaximumSize = new Size(32767, 2);
			this.Size = new Size(100, 2);
		}
	}
}
