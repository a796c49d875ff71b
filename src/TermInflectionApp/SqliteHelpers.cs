/*
 * Static helpers over a SQLite file named cache.db, resolved from the entry assembly's directory,
 * with two tables. MorpherCache maps a trimmed, lower-cased phrase to its stored inflected form,
 * and MorpherExceptions lists trimmed, lower-cased exception strings. Each method opens and
 * disposes its own connection. The two writers create their table first if it is missing, but the
 * readers do not, so a query before any write finds no table and returns the default. SQLite
 * errors are caught everywhere, so failures show only as a false or empty result.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Reflection;
using System.IO;
using NHunspell;

namespace TermInflectionApp
{
    public class SqliteHelpers
    {
        /// <summary>
        /// The base term is trimmed and lower-cased as the key, but the inflected term is only
        /// trimmed, so lookups ignore case while the stored form keeps it. Returns true when the
        /// insert affected a row. Repeated calls add duplicate rows, since phrase has no unique
        /// constraint.
        /// </summary>
        public static bool WriteToCache(string baseTerm, string inflectedTerm)
        {
            bool success = false;

            string connectionString = GetCacheDatabaseConnectionString();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    // The outer catch turns a failed open into a false result instead of an
                    // exception.
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        // Makes sure the table exists before the insert; rows already stored are
                        // left in place.
                        RecreateCacheTable(conn);

                        SQLiteCommand cmd = conn.CreateCommand();
                        cmd.CommandText = "INSERT INTO MorpherCache(phrase, processed_phrase) VALUES (@phrase, @processedphrase);";
                        cmd.Parameters.Add(new SQLiteParameter("@phrase", baseTerm.Trim().ToLowerInvariant()));
                        cmd.Parameters.Add(new SQLiteParameter("@processedphrase", inflectedTerm.Trim()));
                        try
                        {
                            // ExecuteNonQuery returns the affected row count, which is 1 for a
                            // successful single insert.
                            success = cmd.ExecuteNonQuery() > 0;
                        }
                        catch (SQLiteException)
                        {
                        }
                    }

                    conn.Close();
                }
                catch (SQLiteException)
                {
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike the cached inflection, the exception text is lower-cased as well as trimmed, the
        /// same normalisation QueryException applies to its argument.
        /// </summary>
        public static bool WriteException(string exception)
        {
            bool success = false;

            string connectionString = GetCacheDatabaseConnectionString();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        RecreateExceptionTable(conn);

                        SQLiteCommand cmd = conn.CreateCommand();

                        cmd.CommandText = "INSERT INTO MorpherExceptions(exception) VALUES (@exception);";
                        cmd.Parameters.Add(new SQLiteParameter("@exception", exception.Trim().ToLowerInvariant()));
                        try
                        {
                            success = cmd.ExecuteNonQuery() > 0;
                        }
                        catch (SQLiteException)
                        {
                        }
                    }

                    conn.Close();
                }
                catch (SQLiteException)
                {
                }
            }

            return success;
        }

        /// <summary>
        /// Normalises the term the way WriteToCache does, so " Word " finds a row written for
        /// "word". Returns processed_phrase from one matching row, or an empty string when there is
        /// no row, no table or a SQLite error.
        /// </summary>
        public static string GetCachedInflectedTerm(string term)
        {
            string inflectedTerm = string.Empty;

            string connectionString = GetCacheDatabaseConnectionString();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        SQLiteCommand cmd = new SQLiteCommand("SELECT processed_phrase FROM MorpherCache WHERE phrase = @phrase;", conn);
                        cmd.Parameters.Add(new SQLiteParameter("@phrase", term.Trim().ToLowerInvariant()));
                        try
                        {
                            // SingleRow limits the reader to one row, so with duplicate phrases
                            // only one stored value comes back.
                            using (SQLiteDataReader dresult = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                            {
                                if (dresult.Read())
                                {
                                    inflectedTerm = (string)dresult["processed_phrase"];
                                }
                                dresult.Close();
                            }
                        }
                        catch (SQLiteException)
                        {
                        }
                    }

                    conn.Close();
                }
                catch (SQLiteException)
                {
                }
            }

            return inflectedTerm;
        }

        /// <summary>
        /// True only when a row with the same trimmed, lower-cased text exists; a missing table or
        /// a SQLite error gives false.
        /// </summary>
        public static bool QueryException(string exception)
        {
            var isException = false;

            string connectionString = GetCacheDatabaseConnectionString();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                try
                {
                    conn.Open();
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        SQLiteCommand cmd = new SQLiteCommand("SELECT exception FROM MorpherExceptions WHERE exception = @exception;", conn);
                        cmd.Parameters.Add(new SQLiteParameter("@exception", exception.Trim().ToLowerInvariant()));
                        try
                        {
                            using (SQLiteDataReader dresult = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                            {
                                if (dresult.Read())
                                {
                                    isException = true;
                                }
                                dresult.Close();
                            }
                        }
                        catch (SQLiteException)
                        {
                        }
                    }

                    conn.Close();
                }
                catch (SQLiteException)
                {
                }
            }

            return isException;
        }

        /// <summary>
        /// Builds a SQLite version 3 connection string for cache.db, passing the directory of the
        /// entry assembly's file to SqliteDatabaseHelpers.GetDatabaseFilePath.
        /// </summary>
        private static string GetCacheDatabaseConnectionString()
        {
            string dataDirectoryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            return String.Format("Data Source={0}; Version=3;",
                                    JaldeNia.Database.SqliteDatabaseHelpers.GetDatabaseFilePath(dataDirectoryPath, "cache.db"));
        }

        /// <summary>
        /// The batch runs only when sqlite_master reports no table named MorpherCache, so existing
        /// rows are kept. It then creates the table with an autoincrement id and an index on
        /// phrase.
        /// </summary>
        private static void RecreateCacheTable(SQLiteConnection conn)
        {
            if (conn.State == System.Data.ConnectionState.Open)
            {
                SQLiteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='MorpherCache';";
                try
                {
                    object result = cmd.ExecuteScalar();
                    // count(*) comes back as a boxed number; comparing its string form with "0"
                    // avoids depending on the boxed type.
                    if (result.ToString() == "0")
                    {
                        cmd = conn.CreateCommand();
                        cmd.CommandText = "DROP TABLE IF EXISTS MorpherCache;" +
                                            "CREATE TABLE MorpherCache (id INTEGER PRIMARY KEY AUTOINCREMENT, phrase TEXT, processed_phrase TEXT);" +
                                            "CREATE INDEX index_phrase ON MorpherCache (phrase);";
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (SQLiteException)
                        {
                        }
                    }
                }
                catch (SQLiteException)
                {
                }
            }
        }

        /// <summary>
        /// Same check-then-create sequence as RecreateCacheTable, here for MorpherExceptions with
        /// an index on the exception column.
        /// </summary>
        private static void RecreateExceptionTable(SQLiteConnection conn)
        {
            if (conn.State == System.Data.ConnectionState.Open)
            {
                SQLiteCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='MorpherExceptions';";
                try
                {
                    object result = cmd.ExecuteScalar();
                    if (result.ToString() == "0")
                    {
                        cmd = conn.CreateCommand();
                        cmd.CommandText = "DROP TABLE IF EXISTS MorpherExceptions;" +
                                            "CREATE TABLE MorpherExceptions (id INTEGER PRIMARY KEY AUTOINCREMENT, exception TEXT);" +
                                            "CREATE INDEX index_exception ON MorpherExceptions (exception);";
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (SQLiteException)
                        {
                        }
                    }
                }
                catch (SQLiteException)
                {
                }
            }
        }
    }
}
