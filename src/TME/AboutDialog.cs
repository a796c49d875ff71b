/*
 * Shows the product, its version and the licence state, with one button whose action depends on
 * that state. Deactivate opens the deactivation dialogue and Register opens the registration
 * dialogue. A successful outcome is recorded in Status, and the label and button are refreshed
 * after either dialogue closes.
 */
using System;
using System.Windows.Forms;

namespace TME
{
    /// <summary>
    /// About dialogue: the version and the licence state, with Register or Deactivate. Status is
    /// Activated or Deactivated when the licence state changed here, otherwise None.
    /// </summary>
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            InitializeComponent();
            // The designer sets this label to the template "Version {0}", so this line must follow
            // InitializeComponent and run only once.
            lblVersion.Text = string.Format(lblVersion.Text, AppHelpers.GetVersionString());
            UpdateLicenseState();
        }

        /// <summary>
        /// The outcome of the dialogue.
        /// </summary>
        public AboutDialogStatus Status { get; private set; }

        /// <summary>
        /// The designer leaves the button text and the licence line empty. This fills both from the
        /// current activation state and runs again after every click.
        /// </summary>
        private void UpdateLicenseState()
        {
            if (LicenseValidator.Instance.IsLicenseActivated)
            {
                lblLicense.Text = string.Format(Properties.Resources.AboutDialog_LicensedTo_Tpl, LicenseValidator.Instance.LoadLicenseInfo().LicenseName);
                btnLicense.Text = Properties.Resources.AboutDialog_Button_Deactivate;
            }
            else
            {
                lblLicense.Text = Properties.Resources.AboutDialog_NotRegistered;
                btnLicense.Text = Properties.Resources.AboutDialog_Button_Register;
            }
        }

        private void OnLicenseButtonClick(object sender, EventArgs e)
        {
            // The branch follows the state at the time of the click. A dialogue that does not
            // succeed leaves Status as it was, so deactivating and then registering in one session
            // ends with Activated.
            if (LicenseValidator.Instance.IsLicenseActivated)
            {
                using (DeactivationDialog dlg = new DeactivationDialog())
                {
                    dlg.ShowDialog(this);
                    if (dlg.Status == DeactivationDialogStatus.DeactivationSuccessful)
                    {
                        Status = AboutDialogStatus.Deactivated;
                    }
                }
            }
            else
            {
                using (RegistrationDialog dlg = new RegistrationDialog())
                {
                    dlg.ShowDialog(this);
                    if (dlg.Status == RegistrationDialogStatus.RegistrationSuccessful)
                    {
                        Status = AboutDialogStatus.Activated;
                    }
                }
            }
            UpdateLicenseState();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblProduct = new Label();
            lblVersion = new Label();
            lblLicense = new Label();
            btnLicense = new Button();
            btnClose = new Button();
            SuspendLayout();
            // 
            // lblProduct
            // 
            lblProduct.AutoSize = true;
            lblProduct.Font = new System.Drawing.Font(Font.FontFamily, 12F, System.Drawing.FontStyle.Bold);
            lblProduct.Location = new System.Drawing.Point(12, 12);
            lblProduct.Name = "lblProduct";
            lblProduct.TabIndex = 0;
            lblProduct.Text = "Term Morphology Editor";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new System.Drawing.Point(12, 44);
            lblVersion.Name = "lblVersion";
            lblVersion.TabIndex = 1;
            lblVersion.Text = "Version {0}";
            // 
            // lblLicense
            // 
            lblLicense.AutoSize = true;
            lblLicense.Location = new System.Drawing.Point(12, 68);
            lblLicense.Name = "lblLicense";
            lblLicense.TabIndex = 2;
            // 
            // btnLicense
            // 
            btnLicense.Location = new System.Drawing.Point(172, 100);
            btnLicense.Name = "btnLicense";
            btnLicense.Size = new System.Drawing.Size(96, 26);
            btnLicense.TabIndex = 3;
            btnLicense.UseVisualStyleBackColor = true;
            btnLicense.Click += OnLicenseButtonClick;
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(276, 100);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(96, 26);
            btnClose.TabIndex = 4;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // AboutDialog
            // 
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new System.Drawing.Size(384, 138);
            Controls.Add(lblProduct);
            Controls.Add(lblVersion);
            Controls.Add(lblLicense);
            Controls.Add(btnLicense);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About Term Morphology Editor";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lblProduct;
        private Label lblVersion;
        private Label lblLicense;
        private Button btnLicense;
        private Button btnClose;
    }
}
