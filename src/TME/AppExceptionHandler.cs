using System;
using System.Windows.Forms;

namespace TME
{
    /// <summary>
    /// Shows an exception that a screen caught and could not handle itself.
    /// </summary>
    static class AppExceptionHandler
    {
        /// <summary>
        /// Shows the exception in the exception dialog with an OK button; the caller logs it.
        /// </summary>
        public static void HandleException(Exception exception)
        {
            using (ExceptionDialog dialog = new ExceptionDialog())
            {
                dialog.Buttons = ExceptionDialogButtons.OK;
                dialog.Exception = exception;
                dialog.ShowDialog();
            }
        }
    }
}
