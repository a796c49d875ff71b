using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// A framed box, placed over a form during a long operation, that shows a message (Text)
	/// and optionally a progress bar.
	/// </summary>
	public class FormProgressIndicator : Panel
	{
		private readonly Label _lblMessage;
		private readonly ProgressBar _progressBar;
		private Color _borderColor = SystemColors.ControlDark;
		private bool _showProgressBar = true;

		/// <summary>
		/// Creates the indicator with its message label and progress bar.
		/// </summary>
		public FormProgressIndicator()
		{
			_lblMessage = new Label
			{
				AutoSize = false,
				TextAlign = ContentAlignment.MiddleCenter,
				AutoEllipsis = true
			};
			_progressBar = new ProgressBar();

			this.SuspendLayout();
			this.Padding = new Padding(8);
			this.Controls.Add(_lblMessage);
			this.Controls.Add(_progressBar);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The message shown in the box.
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return _lblMessage.Text; }
			set
			{
				_lblMessage.Text = value;
				base.Text = value;
			}
		}

		/// <summary>
		/// The colour of the frame drawn inside the border.
		/// </summary>
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Shows or hides the progress bar below the message.
		/// </summary>
		public bool ShowProgressBar
		{
			get { return _showProgressBar; }
			set
			{
				_showProgressBar = value;
				_progressBar.Visible = value;
				this.PerformLayout();
			}
		}

		/// <summary>
		/// The progress bar's style (blocks, continuous or marquee).
		/// </summary>
		public ProgressBarStyle ProgressBarStyle
		{
			get { return _progressBar.Style; }
			set { _progressBar.Style = value; }
		}

		/// <summary>
		/// The marquee animation speed of the progress bar, in milliseconds.
		/// </summary>
		public int ProgressBarMarqueeAnimationSpeed
		{
			get { return _progressBar.MarqueeAnimationSpeed; }
			set { _progressBar.MarqueeAnimationSpeed = value; }
		}

		/// <summary>
		/// The progress bar's minimum value.
		/// </summary>
		public int ProgressBarMinimum
		{
			get { return _progressBar.Minimum; }
			set { _progressBar.Minimum = value; }
		}

		/// <summary>
		/// The progress bar's maximum value.
		/// </summary>
		public int ProgressBarMaximum
		{
			get { return _progressBar.Maximum; }
			set { _progressBar.Maximum = value; }
		}

		/// <summary>
		/// The progress bar's step size.
		/// </summary>
		public int ProgressBarStep
		{
			get { return _progressBar.Step; }
			set { _progressBar.Step = value; }
		}

		/// <summary>
		/// The progress bar's current value.
		/// </summary>
		public int ProgressBarValue
		{
			get { return _progressBar.Value; }
			set { _progressBar.Value = value; }
		}

		/// <inheritdoc />
		protected override void OnLayout(LayoutEventArgs levent)
		{
			Rectangle area = this.DisplayRectangle;
			area = new Rectangle(area.Left + this.Padding.Left, area.Top + this.Padding.Top,
				System.Math.Max(0, area.Width - this.Padding.Horizontal), System.Math.Max(0, area.Height - this.Padding.Vertical));

			if (_showProgressBar)
			{
				int barHeight = System.Math.Min(20, area.Height / 2);
				_lblMessage.Bounds = new Rectangle(area.Left, area.Top, area.Width, area.Height - barHeight - 4);
				_progressBar.Bounds = new Rectangle(area.Left, area.Bottom - barHeight, area.Width, barHeight);
			}
			else
			{
				_lblMessage.Bounds = area;
			}
			base.OnLayout(levent);
		}

		/// <inheritdoc />
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (var pen = new Pen(_borderColor))
			{
				e.Graphics.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
			}
		}
	}
}
