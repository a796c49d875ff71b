namespace TME
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// The borderless start-up window shown while the main window is being built. It runs on its own UI
    /// thread, so it keeps painting while the main thread is busy constructing MainWindow.
    /// </summary>
    public class SplashForm : Form
    {
        private static SplashForm _form;
        private static Thread _thread;
        private static readonly ManualResetEvent _shown = new ManualResetEvent(false);

        private Label lblMessage;

        private SplashForm(string message)
        {
            this.InitializeComponent();
            this.lblMessage.Text = message;
        }

        /// <summary>
        /// Shows the splash window with the given message on its own thread and returns once it is visible.
        /// Does nothing when it is already shown.
        /// </summary>
        public static void ShowForm(string message)
        {
            if (_thread != null)
            {
                return;
            }

            _shown.Reset();
            _thread = new Thread(() =>
            {
                _form = new SplashForm(message);
                _form.Shown += (_, _) => _shown.Set();
                Application.Run(_form);
            });
            _thread.IsBackground = true;
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            _shown.WaitOne(5000);
        }

        /// <summary>
        /// Closes the splash window, if shown, and waits for its thread to end.
        /// </summary>
        public static void CloseForm()
        {
            var form = _form;
            var thread = _thread;
            if (form == null || thread == null)
            {
                return;
            }

            if (!form.IsDisposed)
            {
                try
                {
                    form.Invoke(new Action(form.Close));
                }
                catch (InvalidOperationException)
                {
                    // The window is already gone.
                }
            }

            thread.Join(2000);
            _form = null;
            _thread = null;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 12F);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // SplashForm
            // 
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(360, 140);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = string.Empty;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
