/*
 * Presents a version check result as a message and, optionally, a choice of when to check again.
 * Setting ShowDoNotCheckUpdatesControls shows or hides that choice and resizes the form, and
 * OnLayout then pins the OK button to the new bottom-right corner. NextCheckInterval reads the
 * choice only while it is shown.
 */
using System;
using System.Windows.Forms;

namespace JaldeNia.Version
{
    /// <summary>
    /// Shows the result of a version check. With ShowDoNotCheckUpdatesControls set, the user also
    /// chooses when the automatic check runs next (NextCheckInterval).
    /// </summary>
    public class VersionCheckDlg : Form
    {
        private VersionCheckResult _versionCheckResult;
        private bool _showDoNotCheckUpdatesControls;

        public VersionCheckDlg()
        {
            InitializeComponent();
            // Starts in the short form, 96 pixels high instead of the designer's 196.
            ShowDoNotCheckUpdatesControls = false;
        }

        /// <summary>
        /// The version check to show.
        /// </summary>
        public VersionCheckResult VersionCheckResult
        {
            get => _versionCheckResult;
            set
            {
                _versionCheckResult = value;
                // Null clears the message. A current version that compares older than the latest
                // gets the new-version text, and an equal or newer one gets the up-to-date text.
                if (value == null)
                {
                    lblMessage.Text = string.Empty;
                }
                else if (VersionComparer.CompareVersions(value.ProductVersion, value.LatestProductVersion) < 0)
                {
                    lblMessage.Text = string.Format(NewVersionMessage, value.LatestProductVersion, value.ProductVersion);
                }
                else
                {
                    lblMessage.Text = string.Format(UpToDateMessage, value.ProductVersion);
                }
            }
        }

        /// <summary>
        /// Shows the choice of when to check again.
        /// </summary>
        public bool ShowDoNotCheckUpdatesControls
        {
            get => _showDoNotCheckUpdatesControls;
            set
            {
                _showDoNotCheckUpdatesControls = value;
                grpNextCheck.Visible = value;
                // The height is the bottom of the last visible control plus 48: 148 + 48 = 196
                // with the group shown, and 48 + 48 = 96 without it.
                ClientSize = new System.Drawing.Size(ClientSize.Width, (value ? grpNextCheck.Bottom : lblMessage.Bottom) + 48);
            }
        }

        /// <summary>
        /// When the automatic check runs next: None for the next start.
        /// </summary>
        public VersionCheckInterval NextCheckInterval
        {
            get
            {
                if (!_showDoNotCheckUpdatesControls)
                {
                    return VersionCheckInterval.None;
                }
                if (rbWeek.Checked)
                {
                    return VersionCheckInterval.Week;
                }
                // The At the next start button, checked by default, has no case of its own and
                // yields None.
                return rbMonth.Checked ? VersionCheckInterval.Month : VersionCheckInterval.None;
            }
        }

        /// <summary>
        /// The latest version fills {0} and the current version fills {1}, matching the argument
        /// order of the setter's string.Format call.
        /// </summary>
        private const string NewVersionMessage = "Version {0} is available. You are using version {1}.";
        private const string UpToDateMessage = "You are using the latest version ({0}).";

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Keeps OK 12 pixels from the right and bottom edges. In the 96-pixel form that gives
            // y = 96 - 26 - 12 = 58, just under the message label, which ends at 48.
            btnOk.Location = new System.Drawing.Point(ClientSize.Width - btnOk.Width - 12, ClientSize.Height - btnOk.Height - 12);
            base.OnLayout(levent);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblMessage = new Label();
            grpNextCheck = new GroupBox();
            rbNextStart = new RadioButton();
            rbWeek = new RadioButton();
            rbMonth = new RadioButton();
            btnOk = new Button();
            grpNextCheck.SuspendLayout();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new System.Drawing.Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(360, 36);
            lblMessage.TabIndex = 0;
            // 
            // grpNextCheck
            // 
            grpNextCheck.Controls.Add(rbNextStart);
            grpNextCheck.Controls.Add(rbWeek);
            grpNextCheck.Controls.Add(rbMonth);
            grpNextCheck.Location = new System.Drawing.Point(12, 56);
            grpNextCheck.Name = "grpNextCheck";
            grpNextCheck.Size = new System.Drawing.Size(360, 92);
            grpNextCheck.TabIndex = 1;
            grpNextCheck.TabStop = false;
            grpNextCheck.Text = "Check for updates again";
            // 
            // rbNextStart
            // 
            rbNextStart.AutoSize = true;
            rbNextStart.Checked = true;
            rbNextStart.Location = new System.Drawing.Point(12, 20);
            rbNextStart.Name = "rbNextStart";
            rbNextStart.TabIndex = 0;
            rbNextStart.TabStop = true;
            rbNextStart.Text = "At the next start";
            rbNextStart.UseVisualStyleBackColor = true;
            // 
            // rbWeek
            // 
            rbWeek.AutoSize = true;
            rbWeek.Location = new System.Drawing.Point(12, 42);
            rbWeek.Name = "rbWeek";
            rbWeek.TabIndex = 1;
            rbWeek.Text = "In a week";
            rbWeek.UseVisualStyleBackColor = true;
            // 
            // rbMonth
            // 
            rbMonth.AutoSize = true;
            rbMonth.Location = new System.Drawing.Point(12, 64);
            rbMonth.Name = "rbMonth";
            rbMonth.TabIndex = 2;
            rbMonth.Text = "In a month";
            rbMonth.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(96, 26);
            btnOk.TabIndex = 2;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // VersionCheckDlg
            // 
            AcceptButton = btnOk;
            CancelButton = btnOk;
            ClientSize = new System.Drawing.Size(384, 196);
            Controls.Add(lblMessage);
            Controls.Add(grpNextCheck);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VersionCheckDlg";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Check for Updates";
            grpNextCheck.ResumeLayout(false);
            grpNextCheck.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private Label lblMessage;
        private GroupBox grpNextCheck;
        private RadioButton rbNextStart;
        private RadioButton rbWeek;
        private RadioButton rbMonth;
        private Button btnOk;
    }
}
