namespace TermInflectionApp
{
    partial class LanguageOptionsSelector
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLanguageName = new System.Windows.Forms.Label();
            this.lblEngine = new System.Windows.Forms.Label();
            this.cboEngine = new System.Windows.Forms.ComboBox();
            this.chkMorphAcronyms = new System.Windows.Forms.CheckBox();
            this.chkNoApplySuggestions = new System.Windows.Forms.CheckBox();
            this.chkNoExactHunspell = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblLanguageName
            // 
            this.lblLanguageName.AutoEllipsis = true;
            this.lblLanguageName.AutoSize = true;
            this.lblLanguageName.BackColor = System.Drawing.SystemColors.Info;
            this.lblLanguageName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblLanguageName.Location = new System.Drawing.Point(0, 0);
            this.lblLanguageName.Name = "lblLanguageName";
            this.lblLanguageName.Padding = new System.Windows.Forms.Padding(2);
            this.lblLanguageName.Size = new System.Drawing.Size(88, 17);
            this.lblLanguageName.TabIndex = 0;
            this.lblLanguageName.Text = "Language name";
            // 
            // lblEngine
            // 
            this.lblEngine.AutoSize = true;
            this.lblEngine.Location = new System.Drawing.Point(4, 27);
            this.lblEngine.Name = "lblEngine";
            this.lblEngine.Size = new System.Drawing.Size(101, 13);
            this.lblEngine.TabIndex = 1;
            this.lblEngine.Text = "Morphology Engine:";
            // 
            // cboEngine
            // 
            this.cboEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEngine.FormattingEnabled = true;
            this.cboEngine.Location = new System.Drawing.Point(125, 27);
            this.cboEngine.Name = "cboEngine";
            this.cboEngine.Size = new System.Drawing.Size(152, 21);
            this.cboEngine.TabIndex = 2;
            this.cboEngine.SelectedIndexChanged += new System.EventHandler(this.OnEngineChanged);
            // 
            // chkMorphAcronyms
            // 
            this.chkMorphAcronyms.AutoEllipsis = true;
            this.chkMorphAcronyms.Location = new System.Drawing.Point(7, 56);
            this.chkMorphAcronyms.Name = "chkMorphAcronyms";
            this.chkMorphAcronyms.Size = new System.Drawing.Size(266, 17);
            this.chkMorphAcronyms.TabIndex = 3;
            this.chkMorphAcronyms.Text = "Most acronyms have word forms (e.g., EU\'s, URLs)";
            this.chkMorphAcronyms.UseVisualStyleBackColor = true;
            this.chkMorphAcronyms.CheckedChanged += new System.EventHandler(this.OnCheckboxChanged);
            // 
            // chkNoApplySuggestions
            // 
            this.chkNoApplySuggestions.Location = new System.Drawing.Point(7, 79);
            this.chkNoApplySuggestions.Name = "chkNoApplySuggestions";
            this.chkNoApplySuggestions.Size = new System.Drawing.Size(266, 17);
            this.chkNoApplySuggestions.TabIndex = 4;
            this.chkNoApplySuggestions.Text = "Do not automatically apply the best morphology suggestion to terms with default morphology pattern";
            this.chkNoApplySuggestions.UseVisualStyleBackColor = true;
            this.chkNoApplySuggestions.CheckedChanged += new System.EventHandler(this.OnCheckboxChanged);
            // 
            // chkNoExactHunspell
            // 
            this.chkNoExactHunspell.Location = new System.Drawing.Point(7, 102);
            this.chkNoExactHunspell.Name = "chkNoExactHunspell";
            this.chkNoExactHunspell.Size = new System.Drawing.Size(266, 17);
            this.chkNoExactHunspell.TabIndex = 5;
            this.chkNoExactHunspell.Text = "Do not use exact matching in words in Hunspell suggestions";
            this.chkNoExactHunspell.UseVisualStyleBackColor = true;
            this.chkNoExactHunspell.CheckedChanged += new System.EventHandler(this.OnCheckboxChanged);
            // 
            // LanguageOptionsSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.chkNoExactHunspell);
            this.Controls.Add(this.chkNoApplySuggestions);
            this.Controls.Add(this.chkMorphAcronyms);
            this.Controls.Add(this.cboEngine);
            this.Controls.Add(this.lblEngine);
            this.Controls.Add(this.lblLanguageName);
            this.Name = "LanguageOptionsSelector";
            this.Size = new System.Drawing.Size(383, 129);
            this.Load += new System.EventHandler(this.LanguageOptionsSelector_Load);
            this.FontChanged += new System.EventHandler(this.OnFontChanged);
            this.Resize += new System.EventHandler(this.OnResize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblLanguageName;
        private System.Windows.Forms.Label lblEngine;
        private System.Windows.Forms.ComboBox cboEngine;
        private System.Windows.Forms.CheckBox chkMorphAcronyms;
        private System.Windows.Forms.CheckBox chkNoApplySuggestions;
        private System.Windows.Forms.CheckBox chkNoExactHunspell;
    }
}
