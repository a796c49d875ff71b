/*
 * Modal dialogue that shows an exception's message above its full text and answers OK, or Abort or
 * Ignore, as the Buttons setting says. ShowButtons brings button visibility and the Enter and Esc
 * buttons into line with that setting each time it changes.
 */
namespace TME
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows an exception that nothing handled: its message, with the full details below. With
    /// <see cref="ExceptionDialogButtons.AbortIgnore"/> it answers Abort (quit) or Ignore (go on); with
    /// <see cref="ExceptionDialogButtons.OK"/> it only answers OK.
    /// </summary>
    public class ExceptionDialog : Form
    {
        private ExceptionDialogButtons _buttons = ExceptionDialogButtons.OK;
        private Exception _exception;

        private Label lblMessage;
        private TextBox txtDetails;
        private FlowLayoutPanel pnlButtons;
        private Button btnOk;
        private Button btnAbort;
        private Button btnIgnore;

        public ExceptionDialog()
        {
            this.InitializeComponent();
            // Needs the buttons that InitializeComponent creates; with the default setting only OK
            // is shown.
            this.ShowButtons();
        }

        /// <summary>
        /// Which buttons the dialog offers.
        /// </summary>
        public ExceptionDialogButtons Buttons
        {
            get => this._buttons;
            set
            {
                this._buttons = value;
                this.ShowButtons();
            }
        }

        /// <summary>
        /// The exception shown.
        /// </summary>
        public Exception Exception
        {
            get => this._exception;
            set
            {
                this._exception = value;
                // A null exception clears both texts.
                this.lblMessage.Text = value?.Message ?? string.Empty;
                this.txtDetails.Text = value?.ToString() ?? string.Empty;
            }
        }

        private void ShowButtons()
        {
            bool abortIgnore = this._buttons == ExceptionDialogButtons.AbortIgnore;
            this.btnAbort.Visible = abortIgnore;
            this.btnIgnore.Visible = abortIgnore;
            this.btnOk.Visible = !abortIgnore;
            this.AcceptButton = abortIgnore ? this.btnIgnore : this.btnOk;
            // In Abort/Ignore mode both Enter and Esc answer Ignore, so quitting takes a click on
            // the Quit button.
            this.CancelButton = abortIgnore ? this.btnIgnore : this.btnOk;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// txtDetails is added before the docked label and button panel, so it fills only the space
        /// they leave; the right-to-left panel places OK, then Continue, then Quit from the right
        /// edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.txtDetails = new TextBox();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOk = new Button();
            this.btnAbort = new Button();
            this.btnIgnore = new Button();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Top;
            this.lblMessage.Height = 48;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new Padding(8);
            // 
            // txtDetails
            // 
            this.txtDetails.Dock = DockStyle.Fill;
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = ScrollBars.Both;
            this.txtDetails.WordWrap = false;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnIgnore);
            this.pnlButtons.Controls.Add(this.btnAbort);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Height = 40;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(90, 28);
            this.btnOk.Text = "OK";
            // 
            // btnAbort
            // 
            this.btnAbort.DialogResult = DialogResult.Abort;
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new Size(90, 28);
            this.btnAbort.Text = "Quit";
            // 
            // btnIgnore
            // 
            this.btnIgnore.DialogResult = DialogResult.Ignore;
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new Size(90, 28);
            this.btnIgnore.Text = "Continue";
            // 
            // ExceptionDialog
            // 
            this.ClientSize = new Size(560, 360);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pnlButtons);
            this.MinimizeBox = false;
            this.Name = "ExceptionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Unexpected error";
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
