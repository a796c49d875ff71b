using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// A title label that draws its image inside the left padding, with the text after it.
	/// </summary>
	public class ImageLabel : Label
	{
		private Image _image;

		/// <summary>
		/// The image drawn in the left padding area (null for none). Set Padding.Left wide enough
		/// to hold it.
		/// </summary>
		public new Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				this.Invalidate();
			}
		}

		/// <inheritdoc />
		protected override void OnPaint(PaintEventArgs e)
		{
			// The base label paints the background and the text inside the padding.
			base.OnPaint(e);

			if (_image == null)
				return;

			int x = System.Math.Max(0, (this.Padding.Left - _image.Width) / 2);
			int y;
			switch (this.ImageAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.TopCenter:
				case ContentAlignment.TopRight:
					y = this.Padding.Top;
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					y = this.ClientSize.Height - this.Padding.Bottom - _image.Height;
					break;
				default:
					y = (this.ClientSize.Height - _image.Height) / 2;
					break;
			}
			e.Graphics.DrawImage(_image, new Rectangle(x, System.Math.Max(0, y), _image.Width, _image.Height));
		}
	}
}
