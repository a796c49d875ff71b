namespace TME
{
	partial class SingleWordTermMorphologyEditor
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleWordTermMorphologyEditor));
			this.btnExpandVariablePart = new System.Windows.Forms.Button();
			this.btnShrinkVariablePart = new System.Windows.Forms.Button();
			this.cboMatching = new System.Windows.Forms.ComboBox();
			this.picFuzzy = new System.Windows.Forms.Label();
			this.picDetails = new System.Windows.Forms.PictureBox();
			this.picDetailsExclamation = new System.Windows.Forms.PictureBox();
			this.ctlViewer = new TME.WordMorphologyViewer();
			((System.ComponentModel.ISupportInitialize)(this.picDetails)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).BeginInit();
			this.SuspendLayout();
			// 
			// btnExpandVariablePart
			// 
			this.btnExpandVariablePart.Image = ((System.Drawing.Image)(resources.GetObject("btnExpandVariablePart.Image")));
			this.btnExpandVariablePart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnExpandVariablePart.Location = new System.Drawing.Point(271, 4);
			this.btnExpandVariablePart.Name = "btnExpandVariablePart";
			this.btnExpandVariablePart.Size = new System.Drawing.Size(30, 26);
			this.btnExpandVariablePart.TabIndex = 1;
			this.btnExpandVariablePart.UseVisualStyleBackColor = true;
			// 
			// btnShrinkVariablePart
			// 
			this.btnShrinkVariablePart.Image = ((System.Drawing.Image)(resources.GetObject("btnShrinkVariablePart.Image")));
			this.btnShrinkVariablePart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnShrinkVariablePart.Location = new System.Drawing.Point(305, 4);
			this.btnShrinkVariablePart.Name = "btnShrinkVariablePart";
			this.btnShrinkVariablePart.Size = new System.Drawing.Size(30, 26);
			this.btnShrinkVariablePart.TabIndex = 2;
			this.btnShrinkVariablePart.UseVisualStyleBackColor = true;
			//
			// cboMatching
			// 
			this.cboMatching.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMatching.FormattingEnabled = true;
			this.cboMatching.IntegralHeight = false;
			this.cboMatching.Location = new System.Drawing.Point(342, 4);
			this.cboMatching.Name = "cboMatching";
			this.cboMatching.Size = new System.Drawing.Size(164, 33);
			this.cboMatching.TabIndex = 3;
			// 
			// picFuzzy
			// 
			this.picFuzzy.BackColor = System.Drawing.Color.LightSkyBlue;
			this.picFuzzy.Image = ((System.Drawing.Image)(resources.GetObject("picFuzzy.Image")));
			this.picFuzzy.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.picFuzzy.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picFuzzy.Location = new System.Drawing.Point(218, 4);
			this.picFuzzy.Name = "picFuzzy";
			this.picFuzzy.Size = new System.Drawing.Size(47, 31);
			this.picFuzzy.TabIndex = 5;
			// 
			// picDetails
			// 
			this.picDetails.BackColor = System.Drawing.SystemColors.Control;
			this.picDetails.Image = ((System.Drawing.Image)(resources.GetObject("picDetails.Image")));
			this.picDetails.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picDetails.Location = new System.Drawing.Point(529, 7);
			this.picDetails.Margin = new System.Windows.Forms.Padding(0);
			this.picDetails.Name = "picDetails";
			this.picDetails.Size = new System.Drawing.Size(DetailsIconSize, DetailsIconSize);
			this.picDetails.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picDetails.TabIndex = 6;
			this.picDetails.TabStop = false;
			this.picDetails.Visible = false;
			// 
			// picDetailsExclamation
			// 
			this.picDetailsExclamation.BackColor = System.Drawing.SystemColors.Control;
			this.picDetailsExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picDetailsExclamation.Image")));
			this.picDetailsExclamation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.picDetailsExclamation.Location = new System.Drawing.Point(516, 15);
			this.picDetailsExclamation.Margin = new System.Windows.Forms.Padding(0);
			this.picDetailsExclamation.Name = "picDetailsExclamation";
			this.picDetailsExclamation.Size = new System.Drawing.Size(DetailsIconSize, DetailsIconSize);
			this.picDetailsExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picDetailsExclamation.TabIndex = 10;
			this.picDetailsExclamation.TabStop = false;
			this.picDetailsExclamation.Visible = false;
			// 
			// ctlViewer
			// 
			this.ctlViewer.BackColor = System.Drawing.SystemColors.Window;
			this.ctlViewer.Location = new System.Drawing.Point(4, 4);
			this.ctlViewer.Multiline = false;
			this.ctlViewer.Name = "ctlViewer";
			this.ctlViewer.ReadOnly = true;
			this.ctlViewer.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.ctlViewer.Size = new System.Drawing.Size(208, 26);
			this.ctlViewer.TabIndex = 0;
			this.ctlViewer.Text = "";
			// 
			// SingleWordTermMorphologyEditor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.picDetailsExclamation);
			this.Controls.Add(this.picDetails);
			this.Controls.Add(this.picFuzzy);
			this.Controls.Add(this.cboMatching);
			this.Controls.Add(this.btnShrinkVariablePart);
			this.Controls.Add(this.btnExpandVariablePart);
			this.Controls.Add(this.ctlViewer);
			this.MinimumSize = new System.Drawing.Size(330, 30);
			this.Name = "SingleWordTermMorphologyEditor";
			this.Size = new System.Drawing.Size(557, 49);
			((System.ComponentModel.ISupportInitialize)(this.picDetails)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private WordMorphologyViewer ctlViewer;
		private System.Windows.Forms.Button btnExpandVariablePart;
		private System.Windows.Forms.Button btnShrinkVariablePart;
		private System.Windows.Forms.ComboBox cboMatching;
		private System.Windows.Forms.Label picFuzzy;
		private System.Windows.Forms.PictureBox picDetails;
		private System.Windows.Forms.PictureBox picDetailsExclamation;
	}
}
