/*
 * Offers a dialog asking whether the selected terms should be updated in the termbase, with two
 * radio options and Continue and Cancel buttons. After OK the caller reads UpdateTerms, which is
 * true when the update option is checked, as the designer sets by default. OnLayout stacks the
 * message and both options from the top, right-aligns the buttons beneath them and sets the form
 * height to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.UI;
using TME.Properties;

namespace TME
{
    /// <summary>
    /// Lets the user choose whether the selected terms are updated in the termbase.
    /// </summary>
    public class ChangeUpdateSetting : Form
    {
        private const int EdgeMargin = 8;
        private const int ButtonGap = 6;
        private const int MinimumButtonWidth = 100;

        private System.ComponentModel.IContainer components;
        private RadioButton optUpdate;
        private Label lblMessage;
        private RadioButton optNoUpdate;
        private Button btnCancel;
        private Button btnContinue;

        public ChangeUpdateSetting()
        {
            InitializeComponent();
            LocalizeUi();
            SetMessageMaximumSize();
        }

        public bool UpdateTerms
        {
            // optNoUpdate is the only other choice in the group, so false means the user chose not
            // to update.
            get { return optUpdate.Checked; }
        }

        private void LocalizeUi()
        {
            Text = Resources.ChangeUpdateSetting_Title;
            lblMessage.Text = Resources.ChangeUpdateSetting_Message;
            optUpdate.Text = Resources.ChangeUpdateSetting_UpdateOption;
            optNoUpdate.Text = Resources.ChangeUpdateSetting_NoUpdateOption;
            btnContinue.Text = Resources.Button_Continue;
            btnCancel.Text = Resources.Button_Cancel;
        }

        private void SetMessageMaximumSize()
        {
            // Caps the message width at the client width less the designer left offset on both
            // sides, 560 - 11 * 2 = 538. OnLayout later recomputes it.
            lblMessage.MaximumSize = new Size(ClientSize.Width - lblMessage.Left * 2, 0);
        }

        private void OnContinueButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The content width is 544 for the designer width of 560. Each control's top is the
            // bottom of the one above plus both facing margins plus EdgeMargin.
            int contentWidth = ClientSize.Width - EdgeMargin * 2;

            lblMessage.Location = new Point(EdgeMargin, EdgeMargin);
            lblMessage.MaximumSize = new Size(contentWidth, 0);

            optUpdate.Location = new Point(EdgeMargin, lblMessage.Bottom + lblMessage.Margin.Bottom + optUpdate.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optUpdate, contentWidth);

            optNoUpdate.Location = new Point(EdgeMargin, optUpdate.Bottom + optUpdate.Margin.Bottom + optNoUpdate.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optNoUpdate, contentWidth);

            // Both buttons are sized by the shared helper, which is given the 100-pixel minimum
            // and a third of the client width, 186 for 560.
            ControlLayoutHelpers.AutosizeSinglelineButtonsSameWidth(new[] { btnCancel, btnContinue }, ClientSize.Width / 3, MinimumButtonWidth, true);
            btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - EdgeMargin,
                optNoUpdate.Bottom + optNoUpdate.Margin.Bottom + btnCancel.Margin.Top + ButtonGap);
            btnContinue.Location = new Point(btnCancel.Left - btnCancel.Margin.Left - btnContinue.Margin.Right - btnContinue.Width, btnCancel.Top);
            // Only the height is recomputed, ending EdgeMargin below the buttons, so a message
            // that wraps to more lines makes the dialog taller.
            ClientSize = new Size(ClientSize.Width, btnContinue.Bottom + btnContinue.Margin.Bottom + EdgeMargin);

            base.OnLayout(levent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.optUpdate = new RadioButton();
            this.lblMessage = new Label();
            this.optNoUpdate = new RadioButton();
            this.btnCancel = new Button();
            this.btnContinue = new Button();
            this.SuspendLayout();
            // 
            // optUpdate
            // 
            this.optUpdate.AutoSize = true;
            this.optUpdate.Checked = true;
            this.optUpdate.Location = new Point(14, 105);
            this.optUpdate.Name = "optUpdate";
            this.optUpdate.Size = new Size(214, 29);
            this.optUpdate.TabIndex = 1;
            this.optUpdate.TabStop = true;
            this.optUpdate.Text = "Update selected terms";
            this.optUpdate.UseVisualStyleBackColor = true;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(11, 9);
            this.lblMessage.MaximumSize = new Size(520, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(512, 100);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Change Update setting for selected terms (depending on this setting, a term will be updated or not updated in the termbase if the desired pattern is different from the pattern stored in the termbase):";
            // 
            // optNoUpdate
            // 
            this.optNoUpdate.AutoSize = true;
            this.optNoUpdate.Location = new Point(14, 140);
            this.optNoUpdate.Name = "optNoUpdate";
            this.optNoUpdate.Size = new Size(273, 29);
            this.optNoUpdate.TabIndex = 2;
            this.optNoUpdate.Text = "Do not update selected terms";
            this.optNoUpdate.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(388, 174);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(112, 37);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.OnCancelButtonClick);
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new Point(269, 174);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(112, 37);
            this.btnContinue.TabIndex = 3;
            this.btnContinue.Text = "Continue";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new EventHandler(this.OnContinueButtonClick);
            // 
            // ChangeUpdateSetting
            // 
            this.AcceptButton = this.btnContinue;
            this.AutoScaleDimensions = new SizeF(10F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(560, 223);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.optNoUpdate);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.optUpdate);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeUpdateSetting";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ChangeUpdateSetting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
