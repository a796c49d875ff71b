namespace TME
{
	partial class MultiWordTermMorphologyEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiWordTermMorphologyEditor));
			this.cboMatching = new System.Windows.Forms.ComboBox();
			this.picDetails = new System.Windows.Forms.PictureBox();
			this.picDetailsExclamation = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.picDetails)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).BeginInit();
			this.SuspendLayout();
			//
			// cboMatching
			// 
			this.cboMatching.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMatching.FormattingEnabled = true;
			this.cboMatching.IntegralHeight = false;
			this.cboMatching.Location = new System.Drawing.Point(4, 2);
			this.cboMatching.Name = "cboMatching";
			this.cboMatching.Size = new System.Drawing.Size(164, 33);
			this.cboMatching.TabIndex = 0;
			// 
			// picDetails
			// 
			this.picDetails.BackColor = System.Drawing.SystemColors.Control;
			this.picDetails.Image = ((System.Drawing.Image)(resources.GetObject("picDetails.Image")));
			this.picDetails.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picDetails.Location = new System.Drawing.Point(172, 8);
			this.picDetails.Margin = new System.Windows.Forms.Padding(0);
			this.picDetails.Name = "picDetails";
			this.picDetails.Size = new System.Drawing.Size(DetailsIconSize, DetailsIconSize);
			this.picDetails.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picDetails.TabIndex = 1;
			this.picDetails.TabStop = false;
			this.picDetails.Visible = false;
			// 
			// picDetailsExclamation
			// 
			this.picDetailsExclamation.BackColor = System.Drawing.SystemColors.Control;
			this.picDetailsExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picDetailsExclamation.Image")));
			this.picDetailsExclamation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picDetailsExclamation.Location = new System.Drawing.Point(172, 8);
			this.picDetailsExclamation.Margin = new System.Windows.Forms.Padding(0);
			this.picDetailsExclamation.Name = "picDetailsExclamation";
			this.picDetailsExclamation.Size = new System.Drawing.Size(DetailsIconSize, DetailsIconSize);
			this.picDetailsExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picDetailsExclamation.TabIndex = 2;
			this.picDetailsExclamation.TabStop = false;
			this.picDetailsExclamation.Visible = false;
			// 
			// MultiWordTermMorphologyEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.picDetailsExclamation);
			this.Controls.Add(this.picDetails);
			this.Controls.Add(this.cboMatching);
			this.MinimumSize = new System.Drawing.Size(330, 30);
			this.Name = "MultiWordTermMorphologyEditor";
			this.Size = new System.Drawing.Size(557, 173);
			((System.ComponentModel.ISupportInitialize)(this.picDetails)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ComboBox cboMatching;
		private System.Windows.Forms.PictureBox picDetails;
		private System.Windows.Forms.PictureBox picDetailsExclamation;
	}
}
