namespace TME
{
    partial class DelimiterMatchesPreview
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblFormTitle;
        private System.Windows.Forms.RadioButton optDelimiter1;
        private System.Windows.Forms.RadioButton optDelimiter2;
        private System.Windows.Forms.ListBox lstPreview;
        private JaldeNia.UI.HorizontalSeparator horizontalSeparator1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.RadioButton optDelimiter3;



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblFormTitle = new System.Windows.Forms.Label();
            this.optDelimiter1 = new System.Windows.Forms.RadioButton();
            this.optDelimiter2 = new System.Windows.Forms.RadioButton();
            this.lstPreview = new System.Windows.Forms.ListBox();
            this.horizontalSeparator1 = new JaldeNia.UI.HorizontalSeparator();
            this.btnClose = new System.Windows.Forms.Button();
            this.optDelimiter3 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // lblFormTitle
            // 
            this.lblFormTitle.AutoSize = true;
            this.lblFormTitle.Location = new System.Drawing.Point(10, 11);
            this.lblFormTitle.Name = "lblFormTitle";
            this.lblFormTitle.Size = new System.Drawing.Size(258, 25);
            this.lblFormTitle.TabIndex = 0;
            this.lblFormTitle.Text = "Term text containing delimiters:";
            // 
            // optDelimiter1
            // 
            this.optDelimiter1.Appearance = System.Windows.Forms.Appearance.Button;
            this.optDelimiter1.AutoSize = true;
            this.optDelimiter1.Checked = true;
            this.optDelimiter1.Location = new System.Drawing.Point(8, 45);
            this.optDelimiter1.Name = "optDelimiter1";
            this.optDelimiter1.Size = new System.Drawing.Size(134, 35);
            this.optDelimiter1.TabIndex = 1;
            this.optDelimiter1.TabStop = true;
            this.optDelimiter1.Text = "Semicolon ( ; )";
            this.optDelimiter1.UseVisualStyleBackColor = true;
            this.optDelimiter1.CheckedChanged += new System.EventHandler(this.OnDelimiterSelect);
            // 
            // optDelimiter2
            // 
            this.optDelimiter2.Appearance = System.Windows.Forms.Appearance.Button;
            this.optDelimiter2.AutoSize = true;
            this.optDelimiter2.Location = new System.Drawing.Point(148, 45);
            this.optDelimiter2.Name = "optDelimiter2";
            this.optDelimiter2.Size = new System.Drawing.Size(114, 35);
            this.optDelimiter2.TabIndex = 2;
            this.optDelimiter2.Text = "Comma ( , )";
            this.optDelimiter2.UseVisualStyleBackColor = true;
            this.optDelimiter2.CheckedChanged += new System.EventHandler(this.OnDelimiterSelect);
            // 
            // lstPreview
            // 
            this.lstPreview.FormattingEnabled = true;
            this.lstPreview.IntegralHeight = false;
            this.lstPreview.ItemHeight = 25;
            this.lstPreview.Location = new System.Drawing.Point(8, 84);
            this.lstPreview.Name = "lstPreview";
            this.lstPreview.Size = new System.Drawing.Size(553, 148);
            this.lstPreview.TabIndex = 4;
            // 
            // horizontalSeparator1
            // 
            this.horizontalSeparator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalSeparator1.Location = new System.Drawing.Point(8, 330);
            this.horizontalSeparator1.MaximumSize = new System.Drawing.Size(32767, 2);
            this.horizontalSeparator1.MinimumSize = new System.Drawing.Size(10, 2);
            this.horizontalSeparator1.Name = "horizontalSeparator1";
            this.horizontalSeparator1.Size = new System.Drawing.Size(362, 2);
            this.horizontalSeparator1.TabIndex = 5;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(466, 252);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 31);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // optDelimiter3
            // 
            this.optDelimiter3.Appearance = System.Windows.Forms.Appearance.Button;
            this.optDelimiter3.AutoSize = true;
            this.optDelimiter3.Location = new System.Drawing.Point(268, 45);
            this.optDelimiter3.Name = "optDelimiter3";
            this.optDelimiter3.Size = new System.Drawing.Size(95, 35);
            this.optDelimiter3.TabIndex = 3;
            this.optDelimiter3.Text = "Slash ( / )";
            this.optDelimiter3.UseVisualStyleBackColor = true;
            this.optDelimiter3.CheckedChanged += new System.EventHandler(this.OnDelimiterSelect);
            // 
            // DelimiterMatchesPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(568, 292);
            this.Controls.Add(this.optDelimiter3);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lstPreview);
            this.Controls.Add(this.optDelimiter2);
            this.Controls.Add(this.optDelimiter1);
            this.Controls.Add(this.lblFormTitle);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(384, 315);
            this.Name = "DelimiterMatchesPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preview of Found Delimiters";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
