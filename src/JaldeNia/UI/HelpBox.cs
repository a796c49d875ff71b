using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldeNia.UI
{
	/// <summary>
	/// A modal help window that stacks labels and pictures top-down in the order they are added,
	/// in a scrollable area, with a Close button and an optional "Do not show this message again"
	/// check box.
	/// </summary>
	public class HelpBox : Form
	{
		#region Fields

		private FlowLayoutPanel pnlContent;
		private CheckBox chkDoNotShowThisMessage;
		private Button btnClose;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public HelpBox()
		{
			InitializeComponent();

			chkDoNotShowThisMessage.Text = TME.Properties.Resources.HelpBox_DoNotShowThisMessage;
			btnClose.Text = TME.Properties.Resources.Button_Close;
		}

		#region Properties

		/// <summary>
		/// Gets or sets whether the "Do not show this message again" check box is shown.
		/// </summary>
		public bool DisplayDoNotShowThisMessageCheckbox
		{
			get { return chkDoNotShowThisMessage.Visible; }
			set { chkDoNotShowThisMessage.Visible = value; }
		}

		#endregion

		#region Content

		/// <summary>
		/// Adds a label below the items added so far; its text wraps to the window width.
		/// </summary>
		/// <param name="text">The text of the label.</param>
		/// <param name="bold">Whether the text is bold.</param>
		/// <param name="italic">Whether the text is italic.</param>
		/// <param name="fontSizeIncrease">Points added to the window's font size.</param>
		/// <param name="paddingTop">Space above the label, in pixels.</param>
		/// <param name="paddingBottom">Space below the label, in pixels.</param>
		public void AddLabel(string text, bool bold, bool italic, int fontSizeIncrease, int paddingTop, int paddingBottom)
		{
			FontStyle style = FontStyle.Regular;
			if (bold)
				style |= FontStyle.Bold;
			if (italic)
				style |= FontStyle.Italic;

			Label label = new Label();
			label.AutoSize = true;
			label.Text = text;
			label.Font = new Font(this.Font.FontFamily, this.Font.Size + fontSizeIncrease, style);
			label.Margin = new Padding(3, paddingTop, 3, paddingBottom);
			label.MaximumSize = new Size(GetContentWidth(label), 0);
			pnlContent.Controls.Add(label);
		}

		/// <summary>
		/// Adds a picture in its own size below the items added so far.
		/// </summary>
		/// <param name="image">The picture.</param>
		/// <param name="paddingTop">Space above the picture, in pixels.</param>
		/// <param name="paddingBottom">Space below the picture, in pixels.</param>
		public void AddPictureBox(Image image, int paddingTop, int paddingBottom)
		{
			PictureBox picture = new PictureBox();
			picture.SizeMode = PictureBoxSizeMode.AutoSize;
			picture.Image = image;
			picture.Margin = new Padding(3, paddingTop, 3, paddingBottom);
			pnlContent.Controls.Add(picture);
		}

		private int GetContentWidth(Control control)
		{
			return System.Math.Max(pnlContent.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - control.Margin.Horizontal, 50);
		}

		private void OnContentResize(object sender, EventArgs e)
		{
			// labels wrap again to the new width
			foreach (Control control in pnlContent.Controls)
			{
				if (control is Label)
					control.MaximumSize = new Size(GetContentWidth(control), 0);
			}
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.pnlContent = new System.Windows.Forms.FlowLayoutPanel();
			this.chkDoNotShowThisMessage = new System.Windows.Forms.CheckBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pnlContent
			// 
			this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlContent.AutoScroll = true;
			this.pnlContent.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.pnlContent.Location = new System.Drawing.Point(6, 6);
			this.pnlContent.Name = "pnlContent";
			this.pnlContent.Size = new System.Drawing.Size(472, 311);
			this.pnlContent.TabIndex = 0;
			this.pnlContent.WrapContents = false;
			this.pnlContent.Resize += new System.EventHandler(this.OnContentResize);
			// 
			// chkDoNotShowThisMessage
			// 
			this.chkDoNotShowThisMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkDoNotShowThisMessage.AutoSize = true;
			this.chkDoNotShowThisMessage.Location = new System.Drawing.Point(9, 331);
			this.chkDoNotShowThisMessage.Name = "chkDoNotShowThisMessage";
			this.chkDoNotShowThisMessage.Size = new System.Drawing.Size(180, 17);
			this.chkDoNotShowThisMessage.TabIndex = 1;
			this.chkDoNotShowThisMessage.Text = "Do not show this message again";
			this.chkDoNotShowThisMessage.UseVisualStyleBackColor = true;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(391, 326);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(87, 27);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// HelpBox
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(484, 361);
			this.Controls.Add(this.pnlContent);
			this.Controls.Add(this.chkDoNotShowThisMessage);
			this.Controls.Add(this.btnClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HelpBox";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
