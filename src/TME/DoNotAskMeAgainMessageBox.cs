/*
 * Shows a Yes/No prompt, optionally with Cancel, plus a checkbox, and stores the user's answer as
 * a DWORD under a registry key the caller chooses. The static Show reads the stored value first. A
 * silent Yes or No returns at once without opening a window; any other value builds the dialog and
 * shows it. The Yes and No click handlers write the next stored value, so
 * SetDoNotShowThisMessageRegistrySaveLocation must run before the dialog is shown. The text and
 * Cancel setters call PerformLayout, and the OnLayout override places the label, checkbox and
 * buttons again from the client width.
 */
namespace TME
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using JaldeNia.UI;

    public class DoNotAskMeAgainMessageBox : Form
    {
        private bool _showCancelButton;
        private IContainer components;
        private Button btnNo;
        private Button btnYes;
        private Button btnCancel;
        private CheckBox chkDoNotAskMeAgain;
        private Label lblMessage;
        /// <summary>
        /// Starts as Yes, and the constructor applies it, so Enter means Yes until a caller changes
        /// it.
        /// </summary>
        private DoNotAskMeAgainDefaultButton _defaultButton = DoNotAskMeAgainDefaultButton.Yes;
        /// <summary>
        /// Stays empty until a save location is set. While it or the key path is empty, reads
        /// return Ask and writes do nothing.
        /// </summary>
        private string _regValueName = string.Empty;
        private string _regKeyPath = string.Empty;
        /// <summary>
        /// Defaults to the current user hive, so a stored answer applies per user unless another
        /// hive is passed.
        /// </summary>
        private RegistryHive _registryHive = RegistryHive.CurrentUser;

        public DoNotAskMeAgainMessageBox()
        {
            this.InitializeComponent();

            // don't display anything until first set
            this.Text = string.Empty;
            this.chkDoNotAskMeAgain.Text = string.Empty;
            this.lblMessage.Text = string.Empty;

            // Sets Enter to Yes and Escape to No. ShowCancelButton moves Escape to Cancel later.
            this.SetDefaultButton(this._defaultButton);
            this.CancelButton = this.btnNo;
            this.btnCancel.Visible = false;

            // Runs last, so the resource texts replace the blank button and checkbox captions set
            // above. The caller's checkbox text must be assigned after construction.
            this.LocalizeUi();
        }

        public bool ShowCancelButton
        {
            get => this._showCancelButton;

            set
            {
                // Skipping an unchanged value avoids an extra layout pass.
                if (value == this._showCancelButton)
                {
                    return;
                }

                this._showCancelButton = value;

                this.btnCancel.Visible = this._showCancelButton;
                // Escape follows whichever button ends the dialog without an answer: Cancel when
                // it is visible, otherwise No.
                this.CancelButton = this._showCancelButton ? this.btnCancel : this.btnNo;

                // OnLayout uses the new flag to pick the three-button or two-button arrangement.
                this.PerformLayout();
            }
        }

        public string CheckboxText
        {
            get => this.chkDoNotAskMeAgain.Text;
            set
            {
                // Null is rejected, and empty text is accepted and produces an empty checkbox
                // caption.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                this.chkDoNotAskMeAgain.Text = value;
                // The checkbox may wrap to several lines, so the buttons below it have to be
                // placed again.
                this.PerformLayout();
            }
        }

        public string PromptText
        {
            get => this.lblMessage.Text;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                this.lblMessage.Text = value;
                // The label grows with its text, which moves the checkbox and buttons down.
                this.PerformLayout();
            }
        }

        public DoNotAskMeAgainDefaultButton DefaultButton
        {
            get => this._defaultButton;
            set
            {
                if (!Enum.IsDefined(typeof(DoNotAskMeAgainDefaultButton), value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                this._defaultButton = value;
                // Updates AcceptButton at once, so the Enter key follows the new choice without
                // another layout.
                this.SetDefaultButton(this._defaultButton);
            }
        }

        public void SetDoNotShowThisMessageRegistrySaveLocation(
            RegistryHive registryHive,
            string keyPath,
            string valueName)
        {
            // Both values must be non-empty here, whereas the static helpers take empty values and
            // quietly do nothing.
            if (string.IsNullOrEmpty(keyPath))
            {
                throw new ArgumentNullException(nameof(keyPath));
            }

            if (string.IsNullOrEmpty(valueName))
            {
                throw new ArgumentNullException(nameof(valueName));
            }

            this._registryHive = registryHive;
            this._regKeyPath = keyPath;
            this._regValueName = valueName;
        }

        public static DoNotAskMeAgainDialogResult GetRegistrySetting(RegistryHive registryHive, string regKeyPath, string regValueName)
        {
            return GetRegistryValue(registryHive, regKeyPath, regValueName);
        }

        public static bool SetRegistrySetting(DoNotAskMeAgainDialogResult value, RegistryHive registryHive, string regKeyPath, string regValueName)
        {
            return SetRegistryValue(value, registryHive, regKeyPath, regValueName);
        }

        public static DialogResult Show(string text, string caption, string checkboxText, bool showCancelButton, string regKeyPath, string regValueName, RegistryHive registryHive = RegistryHive.CurrentUser)
        {
            // With an empty key path or value name this returns Ask, so the dialog is always
            // shown.
            var silentResult = GetRegistrySetting(registryHive, regKeyPath, regValueName);

            if (silentResult == DoNotAskMeAgainDialogResult.SilentYes)
            {
                return DialogResult.Yes;
            }

            if (silentResult == DoNotAskMeAgainDialogResult.SilentNo)
            {
                return DialogResult.No;
            }

            // The object initializer runs each setter in turn, and each one calls PerformLayout.
            // The using declaration disposes the form once ShowDialog returns.
            using var messageBox = new DoNotAskMeAgainMessageBox
            {
                Text = caption,
                PromptText = text,
                ShowCancelButton = showCancelButton,
                CheckboxText = checkboxText
            };

            // Must come before ShowDialog, because the Yes and No handlers write to this location
            // while the dialog is open.
            messageBox.SetDoNotShowThisMessageRegistrySaveLocation(registryHive, regKeyPath, regValueName);

            return messageBox.ShowDialog();
        }

        private void SaveCheckboxSetting(bool yesPressed)
        {
            // Each branch below replaces this initial value.
            var saveValue = DoNotAskMeAgainDialogResult.Ask;
            if (this.chkDoNotAskMeAgain.Checked)
            {
                // Checked means the next Show returns this answer without opening a window.
                saveValue = yesPressed ? DoNotAskMeAgainDialogResult.SilentYes : DoNotAskMeAgainDialogResult.SilentNo;
            }
            else
            {
                // Unchecked still records which button was pressed, as AskDefaultYes or
                // AskDefaultNo, and the dialog keeps asking.
                saveValue = yesPressed ? DoNotAskMeAgainDialogResult.AskDefaultYes : DoNotAskMeAgainDialogResult.AskDefaultNo;
            }

            // The bool result is ignored, so a failed write leaves the user's choice unsaved with
            // no error shown.
            SetRegistryValue(saveValue, this._registryHive, this._regKeyPath, this._regValueName);
        }

        private void RestoreCheckboxSetting()
        {
            // Reads from the same location that SaveCheckboxSetting writes to.
            var value = GetRegistryValue(this._registryHive, this._regKeyPath, this._regValueName);

            if (value == DoNotAskMeAgainDialogResult.Ask)
            {
                this.chkDoNotAskMeAgain.Checked = false;
            }
            else if (value == DoNotAskMeAgainDialogResult.AskDefaultYes)
            {
                this.chkDoNotAskMeAgain.Checked = false;
                // Goes through the property, so AcceptButton and focus follow the remembered
                // answer.
                this.DefaultButton = DoNotAskMeAgainDefaultButton.Yes;
            }
            else if (value == DoNotAskMeAgainDialogResult.AskDefaultNo)
            {
                this.chkDoNotAskMeAgain.Checked = false;
                this.DefaultButton = DoNotAskMeAgainDefaultButton.No;
            }
            else if (value == DoNotAskMeAgainDialogResult.SilentYes)
            {
                // The silent answers set the result directly instead of changing the checkbox.
                this.DialogResult = DialogResult.Yes;
            }
            else if (value == DoNotAskMeAgainDialogResult.SilentNo)
            {
                this.DialogResult = DialogResult.No;
            }
        }

        private static bool SetRegistryValue(DoNotAskMeAgainDialogResult value, RegistryHive registryHive, string regKeyPath, string regValueName)
        {
            if (string.IsNullOrEmpty(regKeyPath) || string.IsNullOrEmpty(regValueName))
            {
                return false;
            }

            // Opens the 64-bit registry view whatever the process bitness, so the value lands in
            // the same place for 32-bit and 64-bit builds.
            using var registryKeyBase = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);

            RegistryKey? subKey = null;
            try
            {
                // Opens the key for writing, or creates it and any missing parent keys when it
                // does not exist yet.
                subKey = registryKeyBase.OpenSubKey(regKeyPath, true) ?? registryKeyBase.CreateSubKey(regKeyPath);
                if (subKey != null)
                {
                    // The enum is stored as a DWORD, its numeric value. GetRegistryValue turns
                    // that number back into an enum.
                    subKey.SetValue(regValueName, value, RegistryValueKind.DWord);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Disposes the subkey whether or not the write succeeded. The using declaration
                // closes the base key.
                subKey?.Dispose();
            }

            return false;
        }

        private static DoNotAskMeAgainDialogResult GetRegistryValue(RegistryHive registryHive, string regKeyPath, string regValueName)
        {
            if (string.IsNullOrEmpty(regKeyPath) || string.IsNullOrEmpty(regValueName))
            {
                return DoNotAskMeAgainDialogResult.Ask;
            }

            var result = DoNotAskMeAgainDialogResult.Ask;

            using var registryKeyBase = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
            RegistryKey? subKey = null;
            try
            {
                // Opened read-only, so a missing key gives null, and null falls through to Ask.
                subKey = registryKeyBase.OpenSubKey(regKeyPath);
                if (subKey != null
                    && Enum.TryParse(subKey.GetValue(regValueName, 0).ToString(), out DoNotAskMeAgainDialogResult resultTemp))
                {
                    return resultTemp;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                subKey?.Dispose();
            }

            return result;
        }

        private void SetDefaultButton(DoNotAskMeAgainDefaultButton defaultButton)
        {
            if (!Enum.IsDefined(typeof(DoNotAskMeAgainDefaultButton), defaultButton))
            {
                throw new ArgumentNullException(nameof(defaultButton));
            }

            if (defaultButton == DoNotAskMeAgainDefaultButton.Yes)
            {
                this.AcceptButton = this.btnYes;
                this.btnYes.Focus();
            }
            else if (defaultButton == DoNotAskMeAgainDefaultButton.No)
            {
                this.AcceptButton = this.btnNo;
                this.btnNo.Focus();
            }
            else if (defaultButton == DoNotAskMeAgainDefaultButton.Cancel)
            {
                // Asking for Cancel as the default does nothing while the Cancel button is hidden,
                // and the previous AcceptButton stays.
                if (this._showCancelButton)
                {
                    this.AcceptButton = this.btnCancel;
                    this.btnCancel.Focus();
                }
            }
        }

        private void LocalizeUi()
        {
            this.btnYes.Text = Properties.Resources.Button_Yes;
            this.btnNo.Text = Properties.Resources.Button_No;
            this.btnCancel.Text = Properties.Resources.Button_Cancel;
            this.chkDoNotAskMeAgain.Text = Properties.Resources.DoNotAskMeAgainDialog_CheckboxText;
        }

        private void OnYesButtonClick(object sender, EventArgs e)
        {
            // Saves before closing, so the stored choice is written even if the caller ignores the
            // result.
            this.SaveCheckboxSetting(yesPressed: true);
            this.DialogResult = DialogResult.Yes;
        }

        private void OnNoButtonClick(object sender, EventArgs e)
        {
            this.SaveCheckboxSetting(yesPressed: false);
            this.DialogResult = DialogResult.No;
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Cancel writes nothing to the registry, so the next Show asks again in the same way.
            this.DialogResult = DialogResult.Cancel;
        }

        [SuppressMessage("Design", "WFO1000:A call to 'PerformLayout' is required to update the layout", Justification = "<Pending>")]
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Uses an 8-pixel outer margin. For example, the designer width 652 leaves 636 pixels
            // for wrapped text.
            this.lblMessage.Location = new Point(8, 8);
            // A height of 0 means no height limit, so the auto-sized label wraps at the width and
            // grows downward.
            this.lblMessage.MaximumSize = new Size(base.ClientSize.Width - (8 * 2), 0);

            // Starts the checkbox 12 pixels below the label, plus the margins of both controls.
            this.chkDoNotAskMeAgain.Location = new Point(8, this.lblMessage.Bottom + this.lblMessage.Margin.Bottom + this.chkDoNotAskMeAgain.Margin.Top + 12);

            this.chkDoNotAskMeAgain.AutosizeMultilineCheckbox(base.ClientSize.Width - (8 * 2));
            var buttons = new Button[] { this.btnYes, this.btnNo, this.btnCancel };
            // Offers each button one third of the inner width, for example (652 - 16) / 3 = 212,
            // with at least 100.
            buttons.AutosizeSinglelineButtonsSameWidth(
                (base.ClientSize.Width - (8 * 2)) / 3,
                minWidth: 100,
                padTextValue: true);

            this.btnYes.OffsetDownFromControlEdge(this.chkDoNotAskMeAgain, 12);
            this.btnNo.Top = this.btnCancel.Top = this.btnYes.Top;

            if (this._showCancelButton)
            {
                // Places the buttons from the right edge leftward, separated by their own margins.
                // If each were 212 wide, Cancel would start at 652 - 212 - 8 = 432 and No at 432 -
                // 7 - 7 - 212 = 206.
                this.btnCancel.Location = new Point(base.ClientSize.Width - this.btnCancel.Width - 8, this.chkDoNotAskMeAgain.Bottom + this.chkDoNotAskMeAgain.Margin.Bottom + this.btnCancel.Margin.Top + 12);
                this.btnNo.Location = new Point(this.btnCancel.Left - this.btnCancel.Margin.Left - this.btnNo.Margin.Right - this.btnNo.Width, this.btnCancel.Top);
                this.btnYes.Location = new Point(this.btnNo.Left - this.btnNo.Margin.Left - this.btnYes.Margin.Right - this.btnYes.Width, this.btnCancel.Top);
            }
            else
            {
                // Without Cancel, No takes the rightmost position and Yes sits to its left.
                this.btnNo.Location = new Point(base.ClientSize.Width - this.btnNo.Width - 8, this.chkDoNotAskMeAgain.Bottom + this.chkDoNotAskMeAgain.Margin.Bottom + this.btnNo.Margin.Top + 12);
                this.btnYes.Location = new Point(this.btnNo.Left - this.btnNo.Margin.Left - this.btnYes.Margin.Right - this.btnYes.Width, this.btnNo.Top);
            }

            // Resizes the form vertically to fit btnYes, with an 8-pixel bottom margin, so the
            // form's height follows the wrapped text.
            this.ResizeContainerVerticallyToFitControl(this.btnYes, 8);
            base.OnLayout(levent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnNo = new Button();
            this.btnYes = new Button();
            this.btnCancel = new Button();
            this.chkDoNotAskMeAgain = new CheckBox();
            this.lblMessage = new Label();
            this.SuspendLayout();

            // btnNo
            this.btnNo.DialogResult = DialogResult.Cancel;
            this.btnNo.Location = new Point(243, 265);
            this.btnNo.Margin = new Padding(7, 8, 7, 8);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(187, 36);
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.OnNoButtonClick);

            // btnYes
            this.btnYes.Location = new Point(43, 265);
            this.btnYes.Margin = new Padding(7, 8, 7, 8);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(187, 36);
            this.btnYes.TabIndex = 4;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new EventHandler(this.OnYesButtonClick);

            // btnCancel
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(443, 265);
            this.btnCancel.Margin = new Padding(7, 8, 7, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(187, 36);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.OnCancelButtonClick);

            // chkDoNotAskMeAgain
            this.chkDoNotAskMeAgain.Location = new Point(20, 192);
            this.chkDoNotAskMeAgain.Margin = new Padding(5, 6, 5, 6);
            this.chkDoNotAskMeAgain.Name = "chkDoNotAskMeAgain";
            this.chkDoNotAskMeAgain.Size = new Size(173, 46);
            this.chkDoNotAskMeAgain.TabIndex = 7;
            this.chkDoNotAskMeAgain.Text = "checkBox1";
            this.chkDoNotAskMeAgain.UseVisualStyleBackColor = true;

            // lblMessage
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(20, 25);
            this.lblMessage.Margin = new Padding(5, 0, 5, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(59, 25);
            this.lblMessage.TabIndex = 8;
            this.lblMessage.Text = "label1";

            // DoNotAskMeAgainMessageBox
            this.AutoScaleDimensions = new SizeF(10F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(652, 317);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.chkDoNotAskMeAgain);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DoNotAskMeAgainMessageBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DoNotAskMeAgainMessageBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
