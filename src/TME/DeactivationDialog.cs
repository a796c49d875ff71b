/*
 * Shows the licence name and code cached on this computer and, when asked, has the licensing
 * server release this computer's seat, reporting the outcome through Status and, on failure, in
 * the status label.
 */
using System;
using System.Windows.Forms;
using JaldeNia.Licensing;

namespace TME
{
    /// <summary>
    /// Deactivation dialogue: frees this computer's seat so the licence can be activated on another
    /// one. Status is None until deactivation is tried, then DeactivationSuccessful,
    /// DeactivationFailed (refused by the licensing server) or DeactivationError.
    /// </summary>
    public class DeactivationDialog : Form
    {
        public DeactivationDialog()
        {
            InitializeComponent();
            LocalLicenseInfo licenseInfo = LicenseValidator.Instance.LoadLicenseInfo();
            // The label's designer text is a template with {0} for the licence name and {1} for
            // the code, so this must run after InitializeComponent has set it.
            lblLicense.Text = string.Format(lblLicense.Text, licenseInfo.LicenseName, licenseInfo.LicenseCode);
        }

        /// <summary>
        /// The outcome of the dialogue.
        /// </summary>
        public DeactivationDialogStatus Status { get; private set; }

        private void OnDeactivateButtonClick(object sender, EventArgs e)
        {
            try
            {
                LicenseValidator.Instance.Deactivate();
                Status = DeactivationDialogStatus.DeactivationSuccessful;
                // Setting DialogResult closes the modal dialogue; after either kind of failure it
                // stays open with the reason shown, so the user can retry or close it.
                DialogResult = DialogResult.OK;
            }
            catch (DeactivationException ex)
            {
                Status = DeactivationDialogStatus.DeactivationFailed;
                lblStatus.Text = ex.Message;
            }
            catch (Exception ex)
            {
                Status = DeactivationDialogStatus.DeactivationError;
                lblStatus.Text = ex.Message;
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblMessage = new Label();
            lblLicense = new Label();
            lblStatus = new Label();
            btnDeactivate = new Button();
            btnClose = new Button();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(420, 36);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "Deactivate the licence on this computer, so that it can be activated on another one.";
            // 
            // lblLicense
            // 
            lblLicense.Location = new System.Drawing.Point(12, 52);
            lblLicense.Name = "lblLicense";
            lblLicense.Size = new System.Drawing.Size(420, 36);
            lblLicense.TabIndex = 1;
            lblLicense.Text = "Licence: {0}\r\nLicence code: {1}";
            // 
            // lblStatus
            // 
            lblStatus.Location = new System.Drawing.Point(12, 92);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(420, 48);
            lblStatus.TabIndex = 2;
            // 
            // btnDeactivate
            // 
            btnDeactivate.Location = new System.Drawing.Point(232, 150);
            btnDeactivate.Name = "btnDeactivate";
            btnDeactivate.Size = new System.Drawing.Size(96, 26);
            btnDeactivate.TabIndex = 3;
            btnDeactivate.Text = "Deactivate";
            btnDeactivate.UseVisualStyleBackColor = true;
            btnDeactivate.Click += OnDeactivateButtonClick;
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(336, 150);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(96, 26);
            btnClose.TabIndex = 4;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // DeactivationDialog
            // 
            CancelButton = btnClose;
            ClientSize = new System.Drawing.Size(444, 188);
            Controls.Add(lblMessage);
            Controls.Add(lblLicense);
            Controls.Add(lblStatus);
            Controls.Add(btnDeactivate);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DeactivationDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Deactivate Licence";
            ResumeLayout(false);
        }

        #endregion

        private Label lblMessage;
        private Label lblLicense;
        private Label lblStatus;
        private Button btnDeactivate;
        private Button btnClose;
    }
}
