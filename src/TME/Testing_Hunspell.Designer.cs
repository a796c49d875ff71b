namespace TME
{
	partial class Testing_Hunspell
	{
		private System.ComponentModel.IContainer components = null;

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
			this.label1 = new System.Windows.Forms.Label();
			this.btnStart = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.btnJoinDic = new System.Windows.Forms.Button();
			this.btnMergePrefixes = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(363, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Generates inflections for all terms in specific termbases and creates log files.";
			// 
			// btnStart
			// 
			this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStart.Location = new System.Drawing.Point(602, 274);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(109, 23);
			this.btnStart.TabIndex = 5;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(15, 39);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(696, 23);
			this.progressBar1.TabIndex = 1;
			// 
			// txtLog
			// 
			this.txtLog.Location = new System.Drawing.Point(13, 69);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.Size = new System.Drawing.Size(698, 199);
			this.txtLog.TabIndex = 2;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// btnJoinDic
			// 
			this.btnJoinDic.Location = new System.Drawing.Point(15, 275);
			this.btnJoinDic.Name = "btnJoinDic";
			this.btnJoinDic.Size = new System.Drawing.Size(155, 23);
			this.btnJoinDic.TabIndex = 3;
			this.btnJoinDic.Text = "Join DIC files (EN)...";
			this.btnJoinDic.UseVisualStyleBackColor = true;
			// 
			// btnMergePrefixes
			// 
			this.btnMergePrefixes.Location = new System.Drawing.Point(176, 275);
			this.btnMergePrefixes.Name = "btnMergePrefixes";
			this.btnMergePrefixes.Size = new System.Drawing.Size(199, 23);
			this.btnMergePrefixes.TabIndex = 4;
			this.btnMergePrefixes.Text = "Merge prefixes into DIC (EN)...";
			this.btnMergePrefixes.UseVisualStyleBackColor = true;
			// 
			// Testing_Hunspell
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 309);
			this.Controls.Add(this.btnMergePrefixes);
			this.Controls.Add(this.btnJoinDic);
			this.Controls.Add(this.txtLog);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.label1);
			this.Name = "Testing_Hunspell";
			this.Text = "Testing_Hunspell";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.TextBox txtLog;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnJoinDic;
		private System.Windows.Forms.Button btnMergePrefixes;
	}
}
