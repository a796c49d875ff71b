/*
 * Shows the computer ID, a support link and a support e-mail line so that support can activate or
 * deactivate a licence by hand. The caller sets Mode after construction, and that setting swaps
 * the title and message between the activation and deactivation resource texts. The constructor
 * sets activation first, so both texts are filled even if Mode is never set. Clicking the link
 * sends a support e-mail, and Close gives DialogResult.Cancel with no other result.
 */
using System;
using System.Windows.Forms;

namespace TME
{
    /// <summary>
    /// Troubleshooter for licence activation or deactivation (Mode): shows the computer ID and how
    /// to reach support, who activate or deactivate the licence by hand.
    /// </summary>
    public class TroubleshooterDialog : Form
    {
        public TroubleshooterDialog()
        {
            InitializeComponent();
            txtComputerId.Text = LicenseValidator.Instance.SystemId;
            lnkSupport.Text = AppHelpers.PRODUCT_SUPPORT_LINK;
            // The designer text "E-mail: {0}" is the template, so this must run after
            // InitializeComponent and only once.
            lblEmail.Text = string.Format(lblEmail.Text, AppHelpers.PRODUCT_SUPPORT_EMAIL_TEXT);
            Mode = TroubleshooterLicActivatorMode.LicenseActivation;
        }

        /// <summary>
        /// Whether the trouble is with activating or with deactivating the licence.
        /// </summary>
        public TroubleshooterLicActivatorMode Mode
        {
            get => _mode;
            // The setter rewrites the title and message at once, so Mode can change while the
            // dialog is shown. Any value other than LicenseDeactivation gets the activation texts.
            set
            {
                _mode = value;
                bool deactivation = value == TroubleshooterLicActivatorMode.LicenseDeactivation;
                Text = deactivation ? Properties.Resources.TroubleshooterDialog_Deactivation_Title : Properties.Resources.TroubleshooterDialog_Activation_Title;
                lblMessage.Text = deactivation ? Properties.Resources.TroubleshooterDialog_Deactivation_Message : Properties.Resources.TroubleshooterDialog_Activation_Message;
            }
        }

        private TroubleshooterLicActivatorMode _mode;

        private void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AppHelpers.SendSupportEmail();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblMessage = new Label();
            lblComputerId = new Label();
            txtComputerId = new TextBox();
            lnkSupport = new LinkLabel();
            lblEmail = new Label();
            btnClose = new Button();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(420, 48);
            lblMessage.TabIndex = 0;
            // 
            // lblComputerId
            // 
            lblComputerId.AutoSize = true;
            lblComputerId.Location = new System.Drawing.Point(12, 68);
            lblComputerId.Name = "lblComputerId";
            lblComputerId.TabIndex = 1;
            lblComputerId.Text = "Computer ID:";
            // 
            // txtComputerId
            // 
            txtComputerId.Location = new System.Drawing.Point(12, 86);
            txtComputerId.Name = "txtComputerId";
            txtComputerId.ReadOnly = true;
            txtComputerId.Size = new System.Drawing.Size(420, 20);
            txtComputerId.TabIndex = 2;
            // 
            // lnkSupport
            // 
            lnkSupport.AutoSize = true;
            lnkSupport.Location = new System.Drawing.Point(12, 118);
            lnkSupport.Name = "lnkSupport";
            lnkSupport.TabIndex = 3;
            lnkSupport.TabStop = true;
            lnkSupport.LinkClicked += OnSupportLinkClicked;
            // 
            // lblEmail
            // 
            lblEmail.AutoSize = true;
            lblEmail.Location = new System.Drawing.Point(12, 140);
            lblEmail.Name = "lblEmail";
            lblEmail.TabIndex = 4;
            lblEmail.Text = "E-mail: {0}";
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(336, 168);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(96, 26);
            btnClose.TabIndex = 5;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // TroubleshooterDialog
            // 
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new System.Drawing.Size(444, 206);
            Controls.Add(lblMessage);
            Controls.Add(lblComputerId);
            Controls.Add(txtComputerId);
            Controls.Add(lnkSupport);
            Controls.Add(lblEmail);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TroubleshooterDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lblMessage;
        private Label lblComputerId;
        private TextBox txtComputerId;
        private LinkLabel lnkSupport;
        private Label lblEmail;
        private Button btnClose;
    }
}
