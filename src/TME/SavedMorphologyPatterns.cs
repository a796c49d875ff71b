using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Database;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;

namespace TME
{
    /// <summary>
    /// Retrieves saved morphology patterns for terms from a local database.
    /// </summary>
    public class SavedMorphologyPatterns
    {
        /// <summary>
        /// The name is inserted into SQL text with string.Format rather than bound as a parameter,
        /// so it must stay a plain identifier.
        /// </summary>
        private const string SavedTermMorphologyPatternsTable = "TermMorphology";   // Table name to use in SQL queries, avoid special characters except for _ for best compatibility.
        // This member will be created when we need it for the first time.
        private TermTextReader _termTextReader;

        public string DatabasePath { get; set; }

        /// <summary>
        /// Creates a connection to the database with saved morphology patterns.
        /// </summary>
        public SqliteConnection CreateDbConnection()
        {
            return SqliteDatabaseHelpers.OpenConnection(DatabasePath);
        }

        /// <summary>
        /// Look if a database file containing saved morphology patterns exists, and it contains at least 1 record.
        /// </summary>
        public bool HasMorphologyPatterns(SqliteConnection conn)
        {
            bool result = false;

            // Sanity checks
            if (!File.Exists(this.DatabasePath))
            {
                return false;
            }

            // Open the connection to the database.
            bool callerOwnsConnection = conn != null;

            try
            {
                if (callerOwnsConnection)
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                }
                else
                {
                    // Open the connection to the database.
                    conn = SqliteDatabaseHelpers.OpenConnection(this.DatabasePath);
                    if (conn == null)
                    {
                        throw new Exception("Failed to open a connection to the database.");
                    }
                }

                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    // EXISTS yields 0 or 1. If the table is missing, the query throws a
                    // SqliteException, which is caught, so the result stays false.
                    cmd.CommandText = string.Format("SELECT EXISTS (SELECT 1 FROM {0} LIMIT 1);", SavedTermMorphologyPatternsTable);

                    try
                    {
                        object res = cmd.ExecuteScalar();

                        if (res != null && res.ToString() != "0")
                        {
                            result = true;
                        }
                    }
                    catch (SqliteException)
                    {
                    }
                }

                if (!callerOwnsConnection)
                {
                    conn.Close();
                }
            }
            catch (SqliteException)
            {
            }
            finally
            {
                // Dispose the connection object if it was created in this function.
                if (!callerOwnsConnection && conn != null)
                {
                    conn.Dispose();
                }
            }

            // Every SQLite failure ends up here as false, never as an exception.
            return result;
        }

        /// <summary>
        /// Opens a connection to the database and looks up saved morphology patterns.
        /// </summary>
        /// <param name="term">Source term to be looked up.</param>
        /// <param name="appLangCode">Application language code to be matched.</param>
        /// <param name="isAcronym">Indicates whether the source text is an acronym or not.</param>
        /// <param name="tool">Indicates which tool is used to look up the term. If this differs from the saved terms tool, the patterns will be transformed.</param>
        /// <returns><see cref="SavedMorphologyPattern"/> if there is a matching term morphology saved, <c>null</c> otherwise.</returns>
        public SavedMorphologyPattern FindBestMorphologyPattern(SqliteConnection conn, string term, string appLangCode, bool isAcronym, TermAppCatTool tool)
        {
            if (string.IsNullOrEmpty(term)) throw new ArgumentNullException(nameof(term));
            if (string.IsNullOrEmpty(appLangCode)) throw new ArgumentNullException(nameof(appLangCode));

            SavedMorphologyPattern result = null;

            List<SavedTermMorphology> savedMorphologies = null;

            // As in HasMorphologyPatterns, true means the caller owns the connection and it is
            // left open.
            bool callerOwnsConnection = conn != null;

            try
            {
                if (callerOwnsConnection)
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                }
                else
                {
                    // A connection opened here is not null-checked. If it fails,
                    // FindAllValidPatterns rejects the null connection with ArgumentNullException
                    // before any query runs.
                    conn = SqliteDatabaseHelpers.OpenConnection(this.DatabasePath);
                }

                savedMorphologies = FindAllValidPatterns(conn, term, appLangCode);

                if (!callerOwnsConnection)
                {
                    conn.Close();
                }
            }
            catch (SqliteException)
            {
            }
            finally
            {
                if (!callerOwnsConnection && conn != null)
                {
                    conn.Dispose();
                }
            }                  

            // A database error, a missing table and no matching rows all end the same way, as
            // null.
            if (savedMorphologies == null || savedMorphologies.Count == 0)
            {
                return null;
            }

            // Sort the results by acronym and tool
            Comparison<SavedTermMorphology> comparer = new Comparison<SavedTermMorphology>((morphology1, morphology2) =>
            {
                if (morphology1 == null)
                {
                    if (morphology2 == null)
                    {
                        return 0;
                    }
                    return -1;
                }

                if (morphology2 == null)
                {
                    return 1;
                }

                // false sorts before true. Negating the result for an acronym lookup makes records
                // whose acronym status matches the request come first either way.
                int result = morphology1.IsAcronym.CompareTo(morphology2.IsAcronym);
                if (isAcronym)
                {
                    result = result * (-1);
                }

                if (result != 0)
                {
                    return result;
                }

                // Ties on acronym status are broken by the numeric order of the tool enum. For
                // Memsource the order is reversed, so higher tool values come first.
                result = morphology1.Tool.CompareTo(morphology2.Tool);
                if (tool == TermAppCatTool.Memsource)
                {
                    result = result * (-1);
                }

                return result;
            });
            
            savedMorphologies.Sort(comparer);

            // For Memsource, memoQ patterns saved with prefix matching are not used.
            int pIdx = -1;
            // This takes the first record in sorted order that is allowed for the requesting tool.
            // If every record is skipped, pIdx stays -1 and the method returns null.
            for (int i = 0; i < savedMorphologies.Count; i++)
            {
                SavedTermMorphology mTerm = savedMorphologies[i];

                if (tool == TermAppCatTool.Memsource &&
                    mTerm.Tool == TermAppCatTool.MemoQ &&
                    mTerm.MatchingMode == FlatTbMatchingMode.Prefix)
                {
                    continue;
                }

                pIdx = i;
                break;
            }

            // If there is a suitable saved record
            if (pIdx > -1)
            {
                SavedTermMorphology savedTerm = savedMorphologies[pIdx];

                result = new SavedMorphologyPattern();

                // Needs fuzzy only, if the acronym status differs.
                result.IsFuzzy = isAcronym != savedTerm.IsAcronym;

                result.MatchingMode = savedTerm.MatchingMode;

                // If no pattern recognition is needed, or the apps are the same, we won't transform the existing pattern.
                if (savedTerm.MatchingMode == FlatTbMatchingMode.NoPrefix ||
                    tool == savedTerm.Tool)
                {
                    result.Pattern = savedTerm.MorphologyPattern;
                }
                // Otherwise apply the transformation based of the tool difference
                else
                {
                    // If there is no valid transformed pattern, there is no result.
                    SavedMorphologyPattern transformedPattern = GetTransformedPattern(savedTerm.MorphologyPattern, savedTerm.Tool, tool, savedTerm.MatchingMode);

                    // If the pattern cannot be expressed for the target tool, the whole lookup
                    // returns null. The next candidate in the sorted list is not tried.
                    if (transformedPattern == null)
                    {
                        return null;
                    }
                
                    result.Pattern = transformedPattern.Pattern;
                    // The transformation may change the matching mode, so the mode stored in the
                    // database is replaced by the one actually used.
                    result.MatchingMode = transformedPattern.MatchingMode;
                }      
            }

            return result;
        }

        /// <summary>
        /// Opens a connection to the database and saves a new or changed morphology pattern.
        /// </summary>        
        /// <param name="term">Source term to be updated.</param>
        /// <param name="appLangCode">Application language code to be saved.</param>
        /// <param name="isAcronym">Indicates whether the source text is an acronym or not.</param>
        /// <param name="morphologyPattern">Morphology pattern found in the <paramref name="term"/>.</param>
        /// <param name="tool">Indicates which tool is used for this term morphology pattern.</param>
        /// <param name="matchingMode">Indicates the prefixing mode to be used in the case of prefixable morphology patterns.</param>
        /// <returns><c>true</c> if the morphology pattern was saved successfully, <c>false</c> otherwise.</returns>
        public bool SaveMorphologyPattern(SqliteConnection conn, string term, string morphologyPattern, string appLangCode, bool isAcronym, TermAppCatTool tool, FlatTbMatchingMode matchingMode)
        {
            if (string.IsNullOrEmpty(term)) throw new ArgumentNullException(nameof(term));
            if (string.IsNullOrEmpty(morphologyPattern)) throw new ArgumentNullException(nameof(morphologyPattern));
            if (string.IsNullOrEmpty(appLangCode)) throw new ArgumentNullException(nameof(appLangCode));

            bool result = false;

            // true means the connection was supplied by the caller. It is left open after saving.
            bool callerOwnsConnection = conn != null;

            try
            {
                if (callerOwnsConnection)
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                }
                else
                {
                    conn = SqliteDatabaseHelpers.OpenConnection(this.DatabasePath);
                }

                if (conn.State == ConnectionState.Open)
                {
                    // Recreate table if it doesn't exist
                    bool tableCreated = RecreateTermMorphologyTable(conn);

                    SavedTermMorphologySearchResult searchResult = null;

                    // Or if the table is newly created, we won't search anything.
                    if (!tableCreated)
                    {
                        // Look if the term morphology is saved already
                        searchResult = this.GetExistingTermMorphologyInfo(conn, term, morphologyPattern, appLangCode, isAcronym, tool, matchingMode);
                    }

                    // Id 0 means no record exists for this term, language, acronym status and
                    // tool. A null result only happens for a new table.
                    if (searchResult == null || searchResult.Id == 0)
                    {
                        // Insert the record in the local database
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            // The uppercase copy of the term is the lookup key. Lookups and the
                            // index use TermUppercase together with Language, so both must be
                            // stored in uppercase exactly as FindAllValidPatterns queries them.
                            // For example, "Api " is stored with the key "API".
                            cmd.CommandText = string.Format("INSERT INTO {0} (Term, TermUppercase, Morphology, Tool, Acronym, Matching, Language, SaveDateTime) VALUES (@term, @termupper, @morphology, @tool, @acronym, @matching, @lang, DATETIME('now'));", SavedTermMorphologyPatternsTable);
                            cmd.Parameters.Add(new SqliteParameter("@term", term.Trim()));
                            cmd.Parameters.Add(new SqliteParameter("@termupper", term.Trim().ToUpperInvariant()));
                            cmd.Parameters.Add(new SqliteParameter("@morphology", morphologyPattern.Trim()));
                            cmd.Parameters.Add(new SqliteParameter("@tool", (int)tool));
                            cmd.Parameters.Add(new SqliteParameter("@acronym", isAcronym ? 1 : 0));
                            cmd.Parameters.Add(new SqliteParameter("@matching", (int)matchingMode));
                            cmd.Parameters.Add(new SqliteParameter("@lang", appLangCode.ToUpperInvariant()));

                            try
                            {
                                result = cmd.ExecuteNonQuery() > 0;
                            }
                            catch (SqliteException)
                            {
                            }
                        }
                    }
                    else if (searchResult.NeedUpdating)
                    {
                        // Update the record in the local database
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            // Tool, Acronym and Language are not changed, because together with
                            // the term key they are what identified this row.
                            cmd.CommandText = string.Format("UPDATE {0} SET Term = @term, Morphology = @morphology, Matching = @matching, SaveDateTime = DATETIME('now') WHERE id = @id;", SavedTermMorphologyPatternsTable);
                            cmd.Parameters.Add(new SqliteParameter("@term", term.Trim()));
                            cmd.Parameters.Add(new SqliteParameter("@morphology", morphologyPattern.Trim()));
                            cmd.Parameters.Add(new SqliteParameter("@matching", (int)matchingMode));
                            cmd.Parameters.Add(new SqliteParameter("@id", searchResult.Id));

                            try
                            {
                                result = cmd.ExecuteNonQuery() > 0;
                            }
                            catch (SqliteException)
                            {
                            }
                        }
                    }
                }

                if (!callerOwnsConnection)
                {
                    conn.Close();
                }
            }
            catch (SqliteException)
            {
            }
            finally
            {
                // Dispose the connection object if it was created in this function.
                if (!callerOwnsConnection && conn != null)
                {
                    conn.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Transforms morphology pattern from the <paramref name="toolFrom"/> tool to the direction of <paramref name="toolTo"/>.
        /// </summary>
        /// <param name="pattern">Pattern to be transformed.</param>
        /// <param name="toolFrom">Tool identifier the source text is in.</param>
        /// <param name="toolTo">Tool identifier the target text is required for.</param>
        /// <param name="matchingMode">Preferred prefixing mode.</param>
        /// <returns><see cref="SavedMorphologyPattern"/>containing the transformed pattern and actually used prefixing mode, <c>null</c> if there is no prefixing for the target tool.</returns>
        private SavedMorphologyPattern GetTransformedPattern(string pattern, TermAppCatTool toolFrom, TermAppCatTool toolTo, FlatTbMatchingMode matchingMode)
        {
            // The reader is built lazily and reused for later calls.
            CreateTermTextReader();

            List<TermText> tts = _termTextReader.Read(pattern);

            // Only the first parsed TermText of the pattern is transformed.
            if (tts != null && AppHelpers.GetTransformedPattern(tts[0], toolFrom, toolTo, matchingMode, out string outPattern, out FlatTbMatchingMode outMode))
            {         
                return new SavedMorphologyPattern()
                {
                    IsFuzzy = false,
                    MatchingMode = outMode,
                    Pattern = outPattern
                };
            }

            return null;
        }
        
        /// <summary>
        /// Creates the term text reader if it doesn't exist already.
        /// </summary>
        private void CreateTermTextReader()
        {
            // If it exists already, don't create it again
            if (_termTextReader != null)
            {
                return;
            }
            
            // These word-break options decide how patterns are split before transformation.
            // Apostrophes and hyphen-minus count as intra-word breaks, and spaces count as
            // thousand separators.
            WordBreaker wb = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            GenericTermWordSplitter gtws = new GenericTermWordSplitter();
            _termTextReader = new TermTextReader(wb, gtws);
        }

        /// <summary>
        /// Recreates the table holding the term morphology records.
        /// </summary>
        /// <param name="conn">Open connection to the database.</param>
        /// <returns><c>true</c> if the table was created, <c>false</c> if it was not created.</returns>
        private bool RecreateTermMorphologyTable(SqliteConnection conn)
        {
            bool result = false;

            if (conn == null) throw new ArgumentNullException(nameof(conn));

            // Nothing is checked or created on a closed connection. In that case the method
            // returns false.
            if (conn.State == ConnectionState.Open)
            {
                using (SqliteCommand exist = conn.CreateCommand())
                {
                    // If the table exists
                    exist.CommandText = string.Format("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='{0}';", SavedTermMorphologyPatternsTable);

                    try
                    {
                        object res = exist.ExecuteScalar();

                        // If the table doesn't exist create it
                        if (res != null && res.ToString() == "0")
                        {
                            using (SqliteCommand cmd = conn.CreateCommand())
                            {
                                // The index on (TermUppercase, Language) matches the WHERE clause
                                // of FindAllValidPatterns.
                                cmd.CommandText = string.Format("DROP TABLE IF EXISTS {0}; CREATE TABLE {0} (id INTEGER PRIMARY KEY AUTOINCREMENT, Term TEXT, TermUppercase TEXT, Morphology TEXT, Tool INTEGER, Acronym INTEGER, Matching INTEGER, Language TEXT, SaveDateTime TEXT); CREATE INDEX index_term_lang ON {0} (TermUppercase, Language);", SavedTermMorphologyPatternsTable);

                                try
                                {
                                    cmd.ExecuteNonQuery();
                                    // true is returned only when this call created the table.
                                    // Callers use it to skip looking for existing records.
                                    result = true;
                                }
                                catch (SqliteException)
                                {
                                }
                            }
                        }
                    }
                    catch (SqliteException)
                    {
                    }
                }
            }

            // A failed check or creation returns false, the same as an existing table. The caller
            // then searches, and a missing table gives an empty list.
            return result;
        }

        /// <summary>
        /// Returns every readable row for the term and language, compared by uppercase term, in
        /// database order. It never returns null. On a closed connection or a SQLite error the list
        /// is empty.
        /// </summary>
        private List<SavedTermMorphology> FindAllValidPatterns(SqliteConnection conn, string term, string appLangCode)
        {
            if (string.IsNullOrEmpty(term)) throw new ArgumentNullException(nameof(term));
            if (string.IsNullOrEmpty(appLangCode)) throw new ArgumentNullException(nameof(appLangCode));
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            List<SavedTermMorphology> savedMorphologies = new List<SavedTermMorphology>();

            if (conn.State == ConnectionState.Open)
            {
                // The term is trimmed and uppercased and the language uppercased, to match the way
                // SaveMorphologyPattern stores them.
                SqliteCommand cmd = new SqliteCommand(string.Format("SELECT id, Term, Morphology, Tool, Acronym, Matching FROM {0} WHERE TermUppercase = @term AND Language = @lang;", SavedTermMorphologyPatternsTable), conn);
                cmd.Parameters.Add(new SqliteParameter("@term", term.Trim().ToUpperInvariant()));
                cmd.Parameters.Add(new SqliteParameter("@lang", appLangCode.ToUpperInvariant()));

                try
                {
                    using (SqliteDataReader rd = cmd.ExecuteReader(CommandBehavior.Default))
                    {
                        while (rd.Read())
                        {
                            try
                            {
                                SavedTermMorphology bt = new SavedTermMorphology()
                                {
                                    Id = rd.GetInt32(0),
                                    Term = rd.GetString(1),
                                    MorphologyPattern = rd.GetString(2),
                                    Tool = (TermAppCatTool)rd.GetInt32(3),
                                    IsAcronym = rd.GetBoolean(4),
                                    MatchingMode = (FlatTbMatchingMode)rd.GetInt32(5)
                                };

                                savedMorphologies.Add(bt);
                            }
                            catch (InvalidCastException)
                            {
                            }
                        }
                        rd.Close();
                    }
                }
                catch (SqliteException)
                {
                }
            }

            return savedMorphologies;
        }

        /// <summary>
        /// Examines the database if an identical term record with dfferent morphology exists in the database.
        /// </summary>
        /// <param name="conn">Open connection to the database.</param>
        /// <param name="term">Term to be looked for.</param>
        /// <param name="morphologyPattern">Morphology pattern of the term.</param>
        /// <param name="appLangCode">App language code of the look up.</param>
        /// <param name="isAcronym">Indicates whether the source text is an acronym or not.</param>
        /// <param name="tool">Indicates where this term came from.</param>
        /// <param name="matchingMode">Indicates the prefixing mode to be used in the case of prefixable morphology patterns.</param>
        /// <returns><see cref="SavedTermMorphologySearchResult"/> with the id of the matching term, or with an id of 0 if none was found.</returns>
        private SavedTermMorphologySearchResult GetExistingTermMorphologyInfo(SqliteConnection conn, string term, string morphologyPattern, string appLangCode, bool isAcronym, TermAppCatTool tool, FlatTbMatchingMode matchingMode)
        {
            if (string.IsNullOrEmpty(term)) throw new ArgumentNullException(nameof(term));
            if (string.IsNullOrEmpty(morphologyPattern)) throw new ArgumentNullException(nameof(morphologyPattern));
            if (string.IsNullOrEmpty(appLangCode)) throw new ArgumentNullException(nameof(appLangCode));
            if (conn == null) throw new ArgumentNullException(nameof(conn));

            SavedTermMorphologySearchResult result = new SavedTermMorphologySearchResult();
            result.Id = 0;
            result.NeedUpdating = false;

            if (conn.State == ConnectionState.Open)
            {
                List<SavedTermMorphology> savedMorphologies = FindAllValidPatterns(conn, term, appLangCode);

                if (savedMorphologies.Count == 0)
                {
                    return result;
                }

                // Lets find a term with the same acronym status and tool
                int recordIdx = savedMorphologies.FindIndex(match => match.IsAcronym == isAcronym && match.Tool == tool);

                if (recordIdx >= 0)
                {
                    result.Id = savedMorphologies[recordIdx].Id;
                    // The comparisons are ordinal, so a change only in letter case of the term or
                    // pattern still triggers an update. A matching mode difference alone does too.
                    if (!string.Equals(morphologyPattern, savedMorphologies[recordIdx].MorphologyPattern, StringComparison.Ordinal) || !string.Equals(term, savedMorphologies[recordIdx].Term, StringComparison.Ordinal) || savedMorphologies[recordIdx].MatchingMode != matchingMode)
                    {
                        result.NeedUpdating = true;
                    }
                }
            }
            return result;
        }

        // Separated class for saved results
        public class SavedMorphologyPattern
        {
            public string Pattern { get; set; }
            public FlatTbMatchingMode MatchingMode { get; set; }
            /// <summary>
            /// IsFuzzy is true when the saved record's acronym status differs from the requested
            /// one.
            /// </summary>
            public bool IsFuzzy { get; set; }                       // Indicates that the pattern was saved for a term with a different acronym status.
        }

        // Internal classes to utilize sorting list functionality.
        private class SavedTermMorphology            // Class to hold saved term morphologies
        {
            public int Id { get; set; }
            public string Term { get; set; }
            public string MorphologyPattern { get; set; }
            public bool IsAcronym { get; set; }
            public TermAppCatTool Tool { get; set; }
            public FlatTbMatchingMode MatchingMode { get; set; }
        }

        // Internal classes to hold the result of the search for a term morphology prepared for the
        // save operation.
        private class SavedTermMorphologySearchResult
        {
            /// <summary>
            /// Ids come from an AUTOINCREMENT key starting at 1, so 0 is free to mean "not found".
            /// </summary>
            public int Id { get; set; }                 // If there is a match, the id has a value > 0
            /// <summary>
            /// This is only meaningful when Id is greater than 0. It is true when the stored term,
            /// pattern or matching mode differs from the one being saved.
            /// </summary>
            public bool NeedUpdating { get; set; }      // Indicates that the matching record has other properties updated than the requested.
        }
    }
}
