using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// Helpers for common WinForms controls.
	/// </summary>
	public static class CommonControlHelpers
	{
		/// <summary>
		/// Makes the splitter bar of a split container visible: the container (and so the bar)
		/// gets a darker colour, and both panels get panelColor.
		/// </summary>
		public static void ConfigureSplitterForVisibility(SplitContainer container, Color panelColor)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			container.BackColor = SystemColors.ControlDark;
			container.Panel1.BackColor = panelColor;
			container.Panel2.BackColor = panelColor;
		}
	}
}
