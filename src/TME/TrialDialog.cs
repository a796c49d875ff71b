/*
 * Shows a modal evaluation notice with the trial expiry date and records the user's choice in
 * Status, which the caller reads after ShowDialog returns. Status starts as ExitApplication, so
 * the Exit button, Escape or the close box leave it unchanged. Continue sets ContinueEvaluation
 * and closes the dialog. Register opens a nested RegistrationDialog and closes this dialog only if
 * that registration succeeds.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace TME
{
    /// <summary>
    /// Trial dialogue, shown while a granted evaluation period runs: continue the evaluation,
    /// register, or exit. Closed any other way, it ends in ExitApplication.
    /// </summary>
    public class TrialDialog : Form
    {
        public TrialDialog()
        {
            InitializeComponent();
            Status = TrialDialogStatus.ExitApplication;
            DateTime expirationDate;
            // The expiry string is parsed with the "u" (universal sortable) pattern. If TrialInfo
            // is null or parsing fails, the label keeps its literal {0} placeholder.
            if (LicenseValidator.Instance.TrialInfo != null && DateTime.TryParseExact(LicenseValidator.Instance.TrialInfo.TrialExpirationDate, "u",
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out expirationDate))
            {
                // This must run after InitializeComponent, because the designer text supplies the
                // {0} template.
                lblMessage.Text = string.Format(lblMessage.Text, expirationDate.ToLocalTime().ToShortDateString());
            }
        }

        /// <summary>
        /// The outcome of the dialogue.
        /// </summary>
        public TrialDialogStatus Status { get; private set; }

        private void OnContinueButtonClick(object sender, EventArgs e)
        {
            Status = TrialDialogStatus.ContinueEvaluation;
            // Assigning DialogResult ends the modal loop and closes the form.
            DialogResult = DialogResult.OK;
        }

        private void OnRegisterButtonClick(object sender, EventArgs e)
        {
            using (RegistrationDialog dlg = new RegistrationDialog())
            {
                dlg.ShowDialog(this);
                // A failed or cancelled registration leaves Status and DialogResult unchanged, so
                // this dialog stays open for another choice.
                if (dlg.Status == RegistrationDialogStatus.RegistrationSuccessful)
                {
                    Status = TrialDialogStatus.RegistrationSuccessful;
                    DialogResult = DialogResult.OK;
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblMessage = new Label();
            btnContinue = new Button();
            btnRegister = new Button();
            btnExit = new Button();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(420, 60);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "You are evaluating Term Morphology Editor. The evaluation period ends on {0}.";
            // 
            // btnContinue
            // 
            btnContinue.Location = new System.Drawing.Point(12, 84);
            btnContinue.Name = "btnContinue";
            btnContinue.Size = new System.Drawing.Size(136, 26);
            btnContinue.TabIndex = 1;
            btnContinue.Text = "Continue evaluation";
            btnContinue.UseVisualStyleBackColor = true;
            btnContinue.Click += OnContinueButtonClick;
            // 
            // btnRegister
            // 
            btnRegister.Location = new System.Drawing.Point(232, 84);
            btnRegister.Name = "btnRegister";
            btnRegister.Size = new System.Drawing.Size(96, 26);
            btnRegister.TabIndex = 2;
            btnRegister.Text = "Register...";
            btnRegister.UseVisualStyleBackColor = true;
            btnRegister.Click += OnRegisterButtonClick;
            // 
            // btnExit
            // 
            btnExit.DialogResult = DialogResult.Cancel;
            btnExit.Location = new System.Drawing.Point(336, 84);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(96, 26);
            btnExit.TabIndex = 3;
            btnExit.Text = "Exit";
            btnExit.UseVisualStyleBackColor = true;
            // 
            // TrialDialog
            // 
            AcceptButton = btnContinue;
            CancelButton = btnExit;
            ClientSize = new System.Drawing.Size(444, 122);
            Controls.Add(lblMessage);
            Controls.Add(btnContinue);
            Controls.Add(btnRegister);
            Controls.Add(btnExit);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TrialDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Term Morphology Editor Evaluation";
            ResumeLayout(false);
        }

        #endregion

        private Label lblMessage;
        private Button btnContinue;
        private Button btnRegister;
        private Button btnExit;
    }
}
