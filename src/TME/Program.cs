using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JaldeNia.Threading;
using static JaldeNia.Threading.ThreadingHelpers;
using TME.Properties;
using System.Runtime.InteropServices;
namespace TME;

internal static class Program
{
    #region user32.dll

    private const int SW_RESTORE = 9;

    [DllImport("user32.dll")]
    private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern int SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern int IsIconic(IntPtr hWnd);

    #endregion

    /// <summary>
    /// The entry point of the program.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        RunApp();
    }

    private static void RunApp()
    {
        // The handler is attached before any form is created so exceptions on the UI thread during
        // startup reach it.
        Application.ThreadException += new ThreadExceptionEventHandler(new ThreadExceptionHandler().Application_ThreadException);
 
        ApplicationConfiguration.Initialize();

        // Регистрация кодовых страниц.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // Показ сообщения о запуске программы.
        SplashForm.ShowForm(Resources.SplashForm_Loading);
        // The start tick is taken after the splash is shown so the minimum display time counts
        // from when it becomes visible.
        int start = Environment.TickCount;

        // Создание и запуск приложения, ожидающего действий пользователя.
        MainWindow mw = new MainWindow();
        // Runs after the main window is built, so splash time includes construction; the splash
        // stays up at least until the given minimum.
        WaitForAtleast(start, 3000, 1000);
        Application.Run(mw);
    }
}
