namespace TME
{
    partial class MorphologyPatternSuggestion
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MorphologyPatternSuggestion));
            this.lblMatchingMode = new System.Windows.Forms.Label();
            this.picDetailsExclamation = new System.Windows.Forms.PictureBox();
            this.picDetails = new System.Windows.Forms.PictureBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.ctlViewer = new TermMorphologyViewer();
            ((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMatchingMode
            // 
            this.lblMatchingMode.AutoEllipsis = true;
            this.lblMatchingMode.Location = new System.Drawing.Point(560, 13);
            this.lblMatchingMode.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblMatchingMode.Name = "lblMatchingMode";
            this.lblMatchingMode.Size = new System.Drawing.Size(133, 44);
            this.lblMatchingMode.TabIndex = 13;
            this.lblMatchingMode.Text = "label1";
            this.lblMatchingMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picDetailsExclamation
            // 
            this.picDetailsExclamation.BackColor = System.Drawing.SystemColors.Control;
            this.picDetailsExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picDetailsExclamation.Image")));
            this.picDetailsExclamation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picDetailsExclamation.Location = new System.Drawing.Point(677, 21);
            this.picDetailsExclamation.Margin = new System.Windows.Forms.Padding(0);
            this.picDetailsExclamation.Name = "picDetailsExclamation";
            this.picDetailsExclamation.Size = new System.Drawing.Size(33, 38);
            this.picDetailsExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDetailsExclamation.TabIndex = 12;
            this.picDetailsExclamation.TabStop = false;
            this.picDetailsExclamation.Visible = false;
            // 
            // picDetails
            // 
            this.picDetails.BackColor = System.Drawing.SystemColors.Control;
            this.picDetails.Image = ((System.Drawing.Image)(resources.GetObject("picDetails.Image")));
            this.picDetails.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picDetails.Location = new System.Drawing.Point(698, 6);
            this.picDetails.Margin = new System.Windows.Forms.Padding(0);
            this.picDetails.Name = "picDetails";
            this.picDetails.Size = new System.Drawing.Size(33, 38);
            this.picDetails.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDetails.TabIndex = 11;
            this.picDetails.TabStop = false;
            this.picDetails.Visible = false;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(5, 67);
            this.btnApply.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(733, 44);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "Apply this morphological pattern";
            this.btnApply.UseVisualStyleBackColor = true;
            // 
            // ctlViewer
            // 
            this.ctlViewer.BackColor = System.Drawing.SystemColors.Window;
            this.ctlViewer.Location = new System.Drawing.Point(5, 6);
            this.ctlViewer.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ctlViewer.Multiline = false;
            this.ctlViewer.Name = "ctlViewer";
            this.ctlViewer.ReadOnly = true;
            this.ctlViewer.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.ctlViewer.Size = new System.Drawing.Size(542, 46);
            this.ctlViewer.TabIndex = 0;
            this.ctlViewer.Text = "";
            // 
            // MorphologyPatternSuggestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMatchingMode);
            this.Controls.Add(this.picDetailsExclamation);
            this.Controls.Add(this.ctlViewer);
            this.Controls.Add(this.picDetails);
            this.Controls.Add(this.btnApply);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "MorphologyPatternSuggestion";
            this.Size = new System.Drawing.Size(750, 119);
            ((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDetails)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnApply;
        private TermMorphologyViewer ctlViewer;
        private System.Windows.Forms.PictureBox picDetailsExclamation;
        private System.Windows.Forms.PictureBox picDetails;
        private System.Windows.Forms.Label lblMatchingMode;
    }
}
