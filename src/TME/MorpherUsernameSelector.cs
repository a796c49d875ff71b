/*
 * Dialog that lets the user pick another Morpher.ru account after one failed: either a configured
 * account from a list or a new name and token typed in. The caller fills the list with
 * MorpherUsers, then calls SetFailureDetails and optionally SetNewUserCredentials, shows the
 * dialog and reads MorpherUserName, MorpherUserToken and AutoRetry. UpdateControlStates keeps the
 * option buttons, inputs and Continue consistent after every change, and OnLayout places all
 * controls in one column and fits the height to them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.Morphology.Morpher;
using JaldeNia.UI;
using TME.Properties;

namespace TME
{
    /// <summary>
    /// Asks for another Morpher.ru user account after the current one failed (usage quota reached or
    /// account not accepted): a configured account or a new name and token. Yes means continue with
    /// the chosen account; any other result means go on without Morpher.
    /// </summary>
    public class MorpherUsernameSelector : Form
    {
        #region Constants

        private const int EdgeMargin = 8;
        private const int Indent = 25;
        private const int ButtonGap = 6;
        private const int MinimumButtonWidth = 100;

        /// <summary>
        /// The {0} of both templates is the display name, so the anonymous user shows as the
        /// bracketed anonymous label.
        /// </summary>
        private const string QuotaExceededTemplate = "The usage quota of the Morpher.ru user account \"{0}\" has been reached.";
        private const string InvalidUserTemplate = "The Morpher.ru web service did not accept the user account \"{0}\": the user name or the token is not valid.";
        private const string CancelNote = "Choose another user account to continue, or click Cancel to continue without the Morpher.ru web service.";

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the dialog with the configured-account option checked.
        /// </summary>
        public MorpherUsernameSelector()
        {
            // The designer checks the configured-account option; with an empty list,
            // UpdateControlStates then leaves that option checked but disabled until MorpherUsers
            // or SetNewUserCredentials changes it.
            InitializeComponent();
            LocalizeUi();
            UpdateControlStates();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the configured accounts offered in the list; accounts that have failed are left out.
        /// The anonymous user (empty name) is shown as such.
        /// </summary>
        public List<MorpherUser> MorpherUsers
        {
            get { return _morpherUsers; }
            set
            {
                // A null list is stored as an empty one. _listedUsers is rebuilt in the same order
                // as the combo items, so a combo index is also an index into it.
                _morpherUsers = value ?? new List<MorpherUser>();
                _listedUsers = new List<MorpherUser>();
                cboUsers.Items.Clear();
                foreach (MorpherUser user in _morpherUsers)
                {
                    // Users whose IsValid returns false are neither listed nor selectable, but
                    // they stay in _morpherUsers.
                    if (!user.IsValid())
                    {
                        continue;
                    }
                    _listedUsers.Add(user);
                    cboUsers.Items.Add(GetDisplayName(user.Name));
                }
                // With at least one listed user, the first is selected and its option checked;
                // otherwise the new-account option is checked.
                if (cboUsers.Items.Count > 0)
                {
                    cboUsers.SelectedIndex = 0;
                    optConfiguredUser.Checked = true;
                }
                else
                {
                    optNewUser.Checked = true;
                }
                UpdateControlStates();
            }
        }

        /// <summary>
        /// Gets/sets whether other configured accounts are tried automatically when the quota is
        /// reached.
        /// </summary>
        public bool AutoRetry
        {
            get { return chkAutoRetry.Checked; }
            set { chkAutoRetry.Checked = value; }
        }

        /// <summary>
        /// Gets the name of the chosen account (empty for the anonymous user).
        /// </summary>
        public string MorpherUserName
        {
            get
            {
                MorpherUser user = GetSelectedConfiguredUser();
                // A configured user's name is returned as stored; a typed name is trimmed, and so
                // is the typed token below.
                return (user != null) ? user.Name : txtUserName.Text.Trim();
            }
        }

        /// <summary>
        /// Gets the token of the chosen account.
        /// </summary>
        public string MorpherUserToken
        {
            get
            {
                MorpherUser user = GetSelectedConfiguredUser();
                return (user != null) ? user.Token : txtToken.Text.Trim();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Tells the user which account failed and why.
        /// </summary>
        public void SetFailureDetails(string userName, MorpherFailureReason reason)
        {
            // Any reason other than InvalidUser gets the quota text.
            string template = (reason == MorpherFailureReason.InvalidUser) ? InvalidUserTemplate : QuotaExceededTemplate;
            lblFailure.Text = string.Format(template, GetDisplayName(userName)) + Environment.NewLine + CancelNote;
            // The failure text can change the label's height, so the form is laid out again and
            // its height adjusted.
            PerformLayout();
        }

        /// <summary>
        /// Fills in the name and token of an account that is not among the configured ones and
        /// checks the new-account option.
        /// </summary>
        public void SetNewUserCredentials(string name, string token)
        {
            // Null values become empty boxes; with an empty name, Continue stays disabled.
            txtUserName.Text = name ?? string.Empty;
            txtToken.Text = token ?? string.Empty;
            optNewUser.Checked = true;
            UpdateControlStates();
        }

        #endregion

        #region Helpers

        private static string GetDisplayName(string userName)
        {
            // An empty or null name shows as the anonymous label in angle brackets.
            return string.IsNullOrEmpty(userName) ? string.Format("< {0} >", Resources.Morpher_AnonymousUser) : userName;
        }

        private MorpherUser GetSelectedConfiguredUser()
        {
            // Null is returned when the new-account option is checked or the index is out of
            // range, so the properties fall back to the text boxes.
            if (!optConfiguredUser.Checked || cboUsers.SelectedIndex < 0 || cboUsers.SelectedIndex >= _listedUsers.Count)
            {
                return null;
            }
            return _listedUsers[cboUsers.SelectedIndex];
        }

        private void LocalizeUi()
        {
            Text = Resources.Wizard_MorpherSettingsCaption;
            lblMessage.Text = Resources.Wizard_MorpherQuotaOptions_InitialUserAccountLabel;
            lblUserName.Text = Resources.ConfigDialog_UserTable_UserName;
            lblToken.Text = Resources.ConfigDialog_UserTable_Token;
            chkAutoRetry.Text = Resources.Settings_MorpherQuota_Cycle;
            btnContinue.Text = Resources.Button_Continue;
            btnCancel.Text = Resources.Button_Cancel;
        }

        /// <summary>
        /// The list is usable only with its option checked, the name and token boxes only with
        /// theirs; Continue needs a listed account or a new account name.
        /// </summary>
        private void UpdateControlStates()
        {
            // The configured option can only be chosen when the list has users.
            optConfiguredUser.Enabled = cboUsers.Items.Count > 0;
            cboUsers.Enabled = optConfiguredUser.Checked;
            txtUserName.Enabled = txtToken.Enabled = optNewUser.Checked;
            // The token box is not checked, so a new account with a name but an empty token can
            // continue.
            btnContinue.Enabled = optConfiguredUser.Checked ? (cboUsers.SelectedIndex >= 0) : (txtUserName.Text.Trim().Length > 0);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Also handles the list's SelectedIndexChanged, so Continue follows the selection.
        /// </summary>
        private void OnOptionCheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnUserNameTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Content spans the client width minus a margin on each side; every label and option
            // is limited to it, so long texts wrap.
            int contentWidth = ClientSize.Width - EdgeMargin * 2;

            lblFailure.Location = new Point(EdgeMargin, EdgeMargin);
            lblFailure.MaximumSize = new Size(contentWidth, 0);
            // Each control is placed below the one above it, adding both controls' margins and,
            // between groups, EdgeMargin.
            lblMessage.Location = new Point(EdgeMargin, lblFailure.Bottom + lblFailure.Margin.Bottom + lblMessage.Margin.Top + EdgeMargin);
            lblMessage.MaximumSize = new Size(contentWidth, 0);

            optConfiguredUser.Location = new Point(EdgeMargin, lblMessage.Bottom + lblMessage.Margin.Bottom + optConfiguredUser.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optConfiguredUser, contentWidth);
            cboUsers.Location = new Point(EdgeMargin + Indent, optConfiguredUser.Bottom + optConfiguredUser.Margin.Bottom + cboUsers.Margin.Top);
            cboUsers.Width = contentWidth - Indent;

            optNewUser.Location = new Point(EdgeMargin, cboUsers.Bottom + cboUsers.Margin.Bottom + optNewUser.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optNewUser, contentWidth);
            // The labels share one column; the boxes start after the wider label.
            int labelWidth = Math.Max(lblUserName.PreferredWidth, lblToken.PreferredWidth);
            // For example, with label widths 80 and 50 and the indent of 25, the boxes start at 8
            // + 25 + 80 + 6 = 119 and run to the right margin.
            int boxLeft = EdgeMargin + Indent + labelWidth + ButtonGap;
            txtUserName.Location = new Point(boxLeft, optNewUser.Bottom + optNewUser.Margin.Bottom + txtUserName.Margin.Top);
            txtUserName.Width = ClientSize.Width - EdgeMargin - boxLeft;
            // Each label is centred vertically on its text box.
            lblUserName.Location = new Point(EdgeMargin + Indent, txtUserName.Top + (txtUserName.Height - lblUserName.Height) / 2);
            txtToken.Location = new Point(boxLeft, txtUserName.Bottom + txtUserName.Margin.Bottom + txtToken.Margin.Top);
            txtToken.Width = txtUserName.Width;
            lblToken.Location = new Point(EdgeMargin + Indent, txtToken.Top + (txtToken.Height - lblToken.Height) / 2);

            chkAutoRetry.Location = new Point(EdgeMargin, txtToken.Bottom + txtToken.Margin.Bottom + chkAutoRetry.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineCheckbox(chkAutoRetry, contentWidth);

            // Both buttons get the same width, at least MinimumButtonWidth and based on a third of
            // the client width; Cancel is right-aligned and Continue sits to its left.
            ControlLayoutHelpers.AutosizeSinglelineButtonsSameWidth(new[] { btnCancel, btnContinue }, ClientSize.Width / 3, MinimumButtonWidth, true);
            btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - EdgeMargin,
                chkAutoRetry.Bottom + chkAutoRetry.Margin.Bottom + btnCancel.Margin.Top + ButtonGap);
            btnContinue.Location = new Point(btnCancel.Left - btnCancel.Margin.Left - btnContinue.Margin.Right - btnContinue.Width, btnCancel.Top);
            // The height follows the content; the next layout pass computes the same height.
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

        #endregion

        #region Fields

        /// <summary>
        /// The full list as passed in, including users left out of the combo.
        /// </summary>
        private List<MorpherUser> _morpherUsers = new List<MorpherUser>();
        /// <summary>
        /// Only the listed users, in combo order.
        /// </summary>
        private List<MorpherUser> _listedUsers = new List<MorpherUser>();

        #endregion

        #region UI Stuff

        private System.ComponentModel.IContainer components;
        private Label lblFailure;
        private Label lblMessage;
        private RadioButton optConfiguredUser;
        private ComboBox cboUsers;
        private RadioButton optNewUser;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblToken;
        private TextBox txtToken;
        private CheckBox chkAutoRetry;
        /// <summary>
        /// Continue returns Yes and is the accept button; Cancel returns Cancel and is the cancel
        /// button.
        /// </summary>
        private Button btnContinue;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.lblFailure = new Label();
            this.lblMessage = new Label();
            this.optConfiguredUser = new RadioButton();
            this.cboUsers = new ComboBox();
            this.optNewUser = new RadioButton();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblToken = new Label();
            this.txtToken = new TextBox();
            this.chkAutoRetry = new CheckBox();
            this.btnContinue = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblFailure
            // 
            this.lblFailure.AutoSize = true;
            this.lblFailure.ForeColor = Color.DarkRed;
            this.lblFailure.Location = new Point(8, 8);
            this.lblFailure.Name = "lblFailure";
            this.lblFailure.Size = new Size(400, 20);
            this.lblFailure.TabIndex = 0;
            this.lblFailure.Text = "The usage quota of the Morpher.ru user account has been reached.";
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(8, 40);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(400, 20);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "Connect to Morpher.ru web service using this user account:";
            // 
            // optConfiguredUser
            // 
            this.optConfiguredUser.AutoSize = true;
            this.optConfiguredUser.Checked = true;
            this.optConfiguredUser.Location = new Point(8, 70);
            this.optConfiguredUser.Name = "optConfiguredUser";
            this.optConfiguredUser.Size = new Size(220, 24);
            this.optConfiguredUser.TabIndex = 2;
            this.optConfiguredUser.TabStop = true;
            this.optConfiguredUser.Text = "A configured user account:";
            this.optConfiguredUser.UseVisualStyleBackColor = true;
            this.optConfiguredUser.CheckedChanged += new EventHandler(this.OnOptionCheckedChanged);
            // 
            // cboUsers
            // 
            this.cboUsers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUsers.Location = new Point(33, 98);
            this.cboUsers.Name = "cboUsers";
            this.cboUsers.Size = new Size(400, 28);
            this.cboUsers.TabIndex = 3;
            this.cboUsers.SelectedIndexChanged += new EventHandler(this.OnOptionCheckedChanged);
            // 
            // optNewUser
            // 
            this.optNewUser.AutoSize = true;
            this.optNewUser.Location = new Point(8, 136);
            this.optNewUser.Name = "optNewUser";
            this.optNewUser.Size = new Size(220, 24);
            this.optNewUser.TabIndex = 4;
            this.optNewUser.Text = "Another user account:";
            this.optNewUser.UseVisualStyleBackColor = true;
            this.optNewUser.CheckedChanged += new EventHandler(this.OnOptionCheckedChanged);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new Point(33, 167);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size(80, 20);
            this.lblUserName.TabIndex = 5;
            this.lblUserName.Text = "User name";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new Point(130, 164);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(300, 26);
            this.txtUserName.TabIndex = 6;
            this.txtUserName.TextChanged += new EventHandler(this.OnUserNameTextChanged);
            // 
            // lblToken
            // 
            this.lblToken.AutoSize = true;
            this.lblToken.Location = new Point(33, 199);
            this.lblToken.Name = "lblToken";
            this.lblToken.Size = new Size(80, 20);
            this.lblToken.TabIndex = 7;
            this.lblToken.Text = "Token";
            // 
            // txtToken
            // 
            this.txtToken.Location = new Point(130, 196);
            this.txtToken.Name = "txtToken";
            this.txtToken.Size = new Size(300, 26);
            this.txtToken.TabIndex = 8;
            // 
            // chkAutoRetry
            // 
            this.chkAutoRetry.AutoSize = true;
            this.chkAutoRetry.Location = new Point(8, 236);
            this.chkAutoRetry.Name = "chkAutoRetry";
            this.chkAutoRetry.Size = new Size(400, 24);
            this.chkAutoRetry.TabIndex = 9;
            this.chkAutoRetry.Text = "If the usage quota is reached: try connecting using other configured user accounts";
            this.chkAutoRetry.UseVisualStyleBackColor = true;
            // 
            // btnContinue
            // 
            this.btnContinue.DialogResult = DialogResult.Yes;
            this.btnContinue.Location = new Point(236, 272);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(120, 32);
            this.btnContinue.TabIndex = 10;
            this.btnContinue.Text = "Continue";
            this.btnContinue.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(362, 272);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(120, 32);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // MorpherUsernameSelector
            // 
            this.AcceptButton = this.btnContinue;
            this.AutoScaleDimensions = new SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(490, 312);
            this.Controls.Add(this.lblFailure);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.optConfiguredUser);
            this.Controls.Add(this.cboUsers);
            this.Controls.Add(this.optNewUser);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblToken);
            this.Controls.Add(this.txtToken);
            this.Controls.Add(this.chkAutoRetry);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MorpherUsernameSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Morpher.ru web service";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
