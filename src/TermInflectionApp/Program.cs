using System;
using System.Windows.Forms;
using JaldeNia.Threading;

namespace TermInflectionApp
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			ThreadExceptionHandler handler = new ThreadExceptionHandler();
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(handler.Application_ThreadException);
        
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			// Creates a splash dialog and displays it on the main thread.
			SplashForm.ShowForm(Properties.Resources.SplashForm_Loading);
			// Start time is taken once the splash is shown, so the wait below counts splash
			// display time.
			int ticks = Environment.TickCount;

			// this may take time
			MainWindow mainForm = new MainWindow();

			// Keeps the splash up for a minimum time even if the main window builds quickly.
			ThreadingHelpers.WaitForAtleast(ticks, 4000, 1000);

			SplashForm.CloseForm();

			Application.Run(mainForm);
		}
	}
}
