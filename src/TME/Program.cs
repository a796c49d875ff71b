using System;
using System.Diagnostics;
using System.IO;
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
        // One copy runs at a time: it holds a lock on a file in the temporary folder. A second start
        // restores the running copy's window, brings it to the front and ends (under Mono the
        // window of another process is not known, so it just ends).
        var instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "Term Morphology Editor.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        try
        {
            instanceLock.Lock(0, 1);
        }
        catch (IOException)
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                IntPtr hWnd = process.Id == current.Id ? IntPtr.Zero : process.MainWindowHandle;
                if (hWnd != IntPtr.Zero)
                {
                    if (IsIconic(hWnd) != 0)
                    {
                        ShowWindow(hWnd, SW_RESTORE);
                    }
                    SetForegroundWindow(hWnd);
                }
            }
            return;
        }

        RunApp();
        GC.KeepAlive(instanceLock);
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
