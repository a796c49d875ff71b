/*
 * Takes a licence code from the user, trims it and passes it to the shared licence validator. A
 * successful activation sets Status and closes the dialogue with OK. An ActivationException keeps
 * the dialogue open and shows its message in the status label, which first holds the validator's
 * trial message.
 */
using System;
using System.Windows.Forms;
using JaldeNia.Licensing;

namespace TME
{
    /// <summary>
    /// Registration dialogue: activates a licence code on this computer. Status is
    /// RegistrationSuccessful once the licensing server has activated it; closed any other way, the
    /// dialogue ends in ExitApplication.
    /// </summary>
    public class RegistrationDialog : Form
    {
        public RegistrationDialog()
        {
            InitializeComponent();
            Status = RegistrationDialogStatus.ExitApplication;
            lblStatus.Text = LicenseValidator.Instance.TrialErrorMessage ?? string.Empty;
        }

        /// <summary>
        /// The outcome of the dialogue.
        /// </summary>
        public RegistrationDialogStatus Status { get; private set; }

        private void OnRegisterButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Status and DialogResult below change only if Activate returns without throwing.
                // Setting DialogResult is what closes the modal dialogue.
                LicenseValidator.Instance.Activate(txtLicenseCode.Text.Trim());
                Status = RegistrationDialogStatus.RegistrationSuccessful;
                DialogResult = DialogResult.OK;
            }
            catch (ActivationException ex)
            {
                lblStatus.Text = ex.Message;
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblMessage = new Label();
            txtLicenseCode = new TextBox();
            lblStatus = new Label();
            btnRegister = new Button();
            btnExit = new Button();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(420, 36);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "Enter the licence code you received when you bought Term Morphology Editor:";
            // 
            // txtLicenseCode
            // 
            txtLicenseCode.Location = new System.Drawing.Point(12, 52);
            txtLicenseCode.Name = "txtLicenseCode";
            txtLicenseCode.Size = new System.Drawing.Size(420, 20);
            txtLicenseCode.TabIndex = 1;
            // 
            // lblStatus
            // 
            lblStatus.Location = new System.Drawing.Point(12, 82);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(420, 48);
            lblStatus.TabIndex = 2;
            // 
            // btnRegister
            // 
            btnRegister.Location = new System.Drawing.Point(232, 140);
            btnRegister.Name = "btnRegister";
            btnRegister.Size = new System.Drawing.Size(96, 26);
            btnRegister.TabIndex = 3;
            btnRegister.Text = "Register";
            btnRegister.UseVisualStyleBackColor = true;
            btnRegister.Click += OnRegisterButtonClick;
            // 
            // btnExit
            // 
            btnExit.DialogResult = DialogResult.Cancel;
            btnExit.Location = new System.Drawing.Point(336, 140);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(96, 26);
            btnExit.TabIndex = 4;
            btnExit.Text = "Exit";
            btnExit.UseVisualStyleBackColor = true;
            // 
            // RegistrationDialog
            // 
            AcceptButton = btnRegister;
            CancelButton = btnExit;
            ClientSize = new System.Drawing.Size(444, 178);
            Controls.Add(lblMessage);
            Controls.Add(txtLicenseCode);
            Controls.Add(lblStatus);
            Controls.Add(btnRegister);
            Controls.Add(btnExit);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RegistrationDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Register Term Morphology Editor";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lblMessage;
        private TextBox txtLicenseCode;
        private Label lblStatus;
        private Button btnRegister;
        private Button btnExit;
    }
}
