/*
 * Handles a UI-thread exception in the shape of a ThreadExceptionEventHandler. It logs the
 * exception, shows an Abort/Ignore dialog, and exits the application when the user picks Abort. If
 * logging or the dialog throws, that second error is logged and shown in a stop message box, and
 * the application exits either way.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using JaldeNia.Logging;

namespace TME
{
    class ThreadExceptionHandler
    {
        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                LogWriter.Instance.WriteToLog(e.Exception.ToString(), LogLevel.Error);

                DialogResult result = ShowThreadExceptionDialog(e.Exception);
                if (result == DialogResult.Abort)
                {
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // The finally block makes the exit happen even if logging or the message box fails
                // again.
                try
                {
                    LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);
                    MessageBox.Show(string.Format(Properties.Resources.App_FatalError_Template, ex.Message), Properties.Resources.App_FatalError_Title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }
        }

        private DialogResult ShowThreadExceptionDialog(Exception ex)
        {
            ExceptionDialog dialog = new ExceptionDialog();
            dialog.Buttons = ExceptionDialogButtons.AbortIgnore;
            dialog.Exception = ex;
            DialogResult result = dialog.ShowDialog();
            dialog.Dispose();
            return result;
        }
    }
}
