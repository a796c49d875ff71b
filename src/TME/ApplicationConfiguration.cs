using System.Windows.Forms;

namespace TME
{
    static class ApplicationConfiguration
    {
        /// <summary>
        ///  Basic extract of the WinForms project template initialization,
        ///  good enough to get the user interface scale up properly on
        ///  high-DPI monitor screens.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
#if NETCOREAPP
            // SystemAware scales by the primary monitor's DPI at startup, not per monitor.
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
        }
    }
}
