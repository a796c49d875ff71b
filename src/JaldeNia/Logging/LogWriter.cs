using System;
using System.IO;

namespace JaldeNia.Logging
{
	/// <summary>
	/// Appends timestamped, level-tagged lines to the program's log file in the user's application-data
	/// folder ("Term Morphology Editor"). Safe to call from background tasks.
	/// </summary>
	public sealed class LogWriter
	{
		private static readonly LogWriter _instance = new LogWriter();
		private readonly object _lock = new object();

		private LogWriter()
		{
			LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Term Morphology Editor", "Log.txt");
		}

		/// <summary>
		/// The one log writer of the program.
		/// </summary>
		public static LogWriter Instance => _instance;

		/// <summary>
		/// The file the log lines are appended to.
		/// </summary>
		public string LogFilePath { get; }

		/// <summary>
		/// Appends one line with the time and level to the log file. A failure to write is swallowed, so
		/// logging never breaks the caller.
		/// </summary>
		public void WriteToLog(string message, LogLevel logLevel)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, logLevel, message, Environment.NewLine);
			lock (_lock)
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
					File.AppendAllText(LogFilePath, line);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}
}
