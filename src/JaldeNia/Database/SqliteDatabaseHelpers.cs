using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace JaldeNia.Database
{
	/// <summary>
	/// Opens SQLite database files (Microsoft.Data.Sqlite) by path; a missing file is created.
	/// </summary>
	public static class SqliteDatabaseHelpers
	{
		/// <summary>
		/// Opens a connection to the database file, creating the file if it does not exist.
		/// </summary>
		/// <param name="databasePath">The path of the database file.</param>
		/// <returns>The open connection, or null if the database could not be opened.</returns>
		public static SqliteConnection OpenConnection(string databasePath)
		{
			if (string.IsNullOrEmpty(databasePath))
				return null;

			SqliteConnection conn = new SqliteConnection(string.Format("Data Source={0};", GetDatabaseFilePath(databasePath)));
			try
			{
				conn.Open();
				return conn;
			}
			catch (SqliteException)
			{
				conn.Dispose();
				return null;
			}
		}

		/// <summary>
		/// Gets the full path of a database file in the form a connection string's "Data Source" takes
		/// (quoted when the path holds a character that would end the value).
		/// </summary>
		/// <param name="path">The path of the database file, absolute or relative to the current folder.</param>
		public static string GetDatabaseFilePath(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			string fullPath = Path.GetFullPath(path);
			if (fullPath.IndexOfAny(new[] { ';', '"', '\'' }) >= 0)
				return "\"" + fullPath.Replace("\"", "\"\"") + "\"";
			return fullPath;
		}

		/// <summary>
		/// Gets the full path of the database file with the given name in the given folder, in the form a
		/// connection string's "Data Source" takes.
		/// </summary>
		/// <param name="directoryPath">The folder of the database file.</param>
		/// <param name="fileName">The name of the database file.</param>
		public static string GetDatabaseFilePath(string directoryPath, string fileName)
		{
			return GetDatabaseFilePath(Path.Combine(directoryPath, fileName));
		}
	}
}
