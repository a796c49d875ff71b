namespace TME
{
    partial class XlColumnSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlProgress;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ListBox lstDataPreview;
        private System.Windows.Forms.Label lblDataPreview;
        private System.Windows.Forms.CheckBox chkFirstRowIsHeader;
        private TenTec.Windows.iGridLib.iGrid ctlColumnGrid;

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
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.lstDataPreview = new System.Windows.Forms.ListBox();
            this.lblDataPreview = new System.Windows.Forms.Label();
            this.chkFirstRowIsHeader = new System.Windows.Forms.CheckBox();
            this.ctlColumnGrid = new TenTec.Windows.iGridLib.iGrid();
            this.pnlProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlColumnGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlProgress
            // 
            this.pnlProgress.Controls.Add(this.lblProgress);
            this.pnlProgress.Location = new System.Drawing.Point(206, 90);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(200, 56);
            this.pnlProgress.TabIndex = 4;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new System.Drawing.Point(41, 19);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(110, 25);
            this.lblProgress.TabIndex = 0;
            this.lblProgress.Text = "Please wait...";
            // 
            // lstDataPreview
            // 
            this.lstDataPreview.FormattingEnabled = true;
            this.lstDataPreview.IntegralHeight = false;
            this.lstDataPreview.ItemHeight = 25;
            this.lstDataPreview.Location = new System.Drawing.Point(313, 58);
            this.lstDataPreview.Name = "lstDataPreview";
            this.lstDataPreview.Size = new System.Drawing.Size(344, 148);
            this.lstDataPreview.TabIndex = 3;
            // 
            // lblDataPreview
            // 
            this.lblDataPreview.AutoSize = true;
            this.lblDataPreview.Location = new System.Drawing.Point(313, 30);
            this.lblDataPreview.Name = "lblDataPreview";
            this.lblDataPreview.Size = new System.Drawing.Size(286, 25);
            this.lblDataPreview.TabIndex = 2;
            this.lblDataPreview.Text = "Sample text from selected column:";
            // 
            // chkFirstRowIsHeader
            // 
            this.chkFirstRowIsHeader.AutoSize = true;
            this.chkFirstRowIsHeader.Location = new System.Drawing.Point(3, 7);
            this.chkFirstRowIsHeader.Name = "chkFirstRowIsHeader";
            this.chkFirstRowIsHeader.Size = new System.Drawing.Size(298, 29);
            this.chkFirstRowIsHeader.TabIndex = 0;
            this.chkFirstRowIsHeader.Text = "First row contains column names";
            this.chkFirstRowIsHeader.UseVisualStyleBackColor = true;
            // 
            // ctlColumnGrid
            // 
            this.ctlColumnGrid.DefaultAutoGroupRow.Height = 30;
            this.ctlColumnGrid.DefaultRow.Height = 30;
            this.ctlColumnGrid.DefaultRow.NormalCellHeight = 30;
            this.ctlColumnGrid.Header.Height = 27;
            this.ctlColumnGrid.Location = new System.Drawing.Point(3, 42);
            this.ctlColumnGrid.Name = "ctlColumnGrid";
            this.ctlColumnGrid.Size = new System.Drawing.Size(304, 164);
            this.ctlColumnGrid.TabIndex = 1;
            // 
            // XlColumnSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pnlProgress);
            this.Controls.Add(this.lstDataPreview);
            this.Controls.Add(this.lblDataPreview);
            this.Controls.Add(this.chkFirstRowIsHeader);
            this.Controls.Add(this.ctlColumnGrid);
            this.MinimumSize = new System.Drawing.Size(350, 150);
            this.Name = "XlColumnSelector";
            this.Size = new System.Drawing.Size(660, 221);
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlColumnGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
