/*
 * Tests the OpenAI path of the morphology: OpenAiService with its SQLite cache and ignore list,
 * the generator that turns its answers into TermTextMorphologyInfo, and OpenAiHelpers' key, prompt
 * and error checks. Requests go to a server from the LocalServices assembly that OpenAiStandIn
 * starts once per process on a loopback port. Each test's constructor points the program's address
 * setting at that server. Every test instance gets its own database file, removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Morphology.OpenAi;
using Microsoft.Data.Sqlite;
using TME.Properties;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// The local services stand-in, started once in this test process on a free loopback port, on a
    /// background thread that ends with the process.
    /// </summary>
    internal static class OpenAiStandIn
    {
        /// <summary>
        /// Start passes this key to the local server through the environment, and the tests use it
        /// wherever requests must succeed.
        /// </summary>
        public const string AcceptedKey = "sk-test0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJ";

        /// <summary>
        /// Start runs at most once per process, on the first read of Address.
        /// </summary>
        private static readonly Lazy<string> _address = new Lazy<string>(Start);

        /// <summary>The stand-in's OpenAI base address; the program's setting points at it.</summary>
        public static string Address => _address.Value;

        private static string Start()
        {
            // Set before the server's entry point runs.
            Environment.SetEnvironmentVariable("LOCALSERVICES_OPENAI_KEYS", AcceptedKey);
            // Binding port 0 lets the system pick a free port, and the listener is stopped so the
            // server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var entryPoint = Assembly.Load("LocalServices").EntryPoint;
            // The port goes in as the server's string[] argument, wrapped in object[] for Invoke;
            // the background thread does not keep the process alive.
            var thread = new Thread(() => entryPoint.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true };
            thread.Start();
            // Up to 100 connection attempts 50 ms apart, leaving the loop at the first success; if
            // none succeeds, the address is returned anyway and the first request fails.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            return $"http://127.0.0.1:{port}/openai/v1/";
        }
    }

    public class OpenAiTests : IDisposable
    {
        /// <summary>
        /// A fresh file per test instance, so caches and ignore lists never carry over between
        /// tests.
        /// </summary>
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "tme-openai-" + Guid.NewGuid().ToString("N") + ".db");

        public OpenAiTests()
        {
            // Sets the shared program setting, so every service built afterwards sends its
            // requests to the local server.
            AppProperties.Instance.OpenAiServiceAddress = OpenAiStandIn.Address;
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the file open; clearing them first lets the
            // delete go through.
            SqliteConnection.ClearAllPools();
            if (File.Exists(_dbPath))
                File.Delete(_dbPath);
        }

        // As TermbaseManagerBase.InitializeOpenAiService builds it.
        private OpenAiService CreateService(string key = OpenAiStandIn.AcceptedKey, string model = OpenAiHelpers.ModelGpt40_o_Chat)
        {
            return new OpenAiService(key, model, OpenAiHelpers.DefaultPrompt) { DatabasePath = _dbPath, UseCache = true };
        }

        // As TermbaseManagerBase.InitializeOpenAiInfoGenerator builds it.
        private static OpenAiTermTextMorphologyInfoGenerator CreateGenerator(OpenAiService service)
        {
            return new OpenAiTermTextMorphologyInfoGenerator(CreateReader(), service);
        }

        private static TermTextReader CreateReader()
        {
            WordBreaker breaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(breaker, new GenericTermWordSplitter(), "");
        }

        private int CountCachedRows(string term)
        {
            // Counts the Russian cache rows for one term, as FlushCachesToDatabase writes them.
            using (var conn = JaldeNia.Database.SqliteDatabaseHelpers.OpenConnection(_dbPath))
            using (var cmd = new SqliteCommand("SELECT count(*) FROM InflectionCache WHERE Term = @term AND Language = 'ru';", conn))
            {
                cmd.Parameters.Add(new SqliteParameter("@term", term));
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void TermFormsFromTheServiceFillTheMorphologyInfoAndLandInTheCache()
        {
            TermText term = CreateReader().Read("Новый дом").Single();
            using (OpenAiService service = CreateService())
            {
                TermTextMorphologyInfo info = CreateGenerator(service).GetInfo(term, "ru", CancellationToken.None);
                // Writes the service's cache to the database, so CountCachedRows can see it.
                service.FlushCachesToDatabase();

                Assert.Contains("нового дома", info.TermForms);
                Assert.Contains("новыми", info.WordForms[0]);
                // Slot 1 is the space between the two words, so it has no forms.
                Assert.Null(info.WordForms[1]);
                Assert.Contains("домах", info.WordForms[2]);

                // The pattern the grid gets, as GetTermSuggestions makes it.
                TermText pattern = term.Clone();
                AppHelpers.AddSpecialSymbols(pattern, TermAppCatTool.MemoQ, info, out FlatTbMatchingMode mode);
                Assert.Equal("Нов|ый дом*", pattern.Text);
                Assert.Equal(FlatTbMatchingMode.Custom, mode);
            }
            // The row is found under the lower-case term, although the term was read as Новый дом.
            Assert.Equal(1, CountCachedRows("новый дом"));
        }

        [Fact]
        public void RepeatedTermIsAnsweredFromTheCacheWithoutARequest()
        {
            TermText term = CreateReader().Read("машина").Single();
            using (OpenAiService service = CreateService())
            {
                CreateGenerator(service).GetInfo(term, "ru", CancellationToken.None);
                // Before the flush too, the Russian forms are not the answer for the Ukrainian word.
                Assert.Contains("машиною", service.GetInflections("машина", "Ukrainian", "uk", CancellationToken.None));
                service.FlushCachesToDatabase();
            }

            // A refused key would fail any request, so the forms can only come from the database,
            // each language's from its own row.
            using (OpenAiService service = CreateService("sk-refused0123456789abcdefghijklmnopqrstuvwxyzABCDEFG"))
            {
                TermTextMorphologyInfo info = CreateGenerator(service).GetInfo(term.Clone(), "ru", CancellationToken.None);
                Assert.Contains("машинами", info.WordForms[0]);
                Assert.Contains("машиною", service.GetInflections("машина", "Ukrainian", "uk", CancellationToken.None));
                // Kazakh was never cached, so it needs a request, which the refused key fails.
                Assert.Throws<HttpRequestException>(() => service.GetInflections("машина", "Kazakh", "kk", CancellationToken.None));
            }
            // Getting the Russian forms again from the database added no second row for the same
            // term and language.
            Assert.Equal(1, CountCachedRows("машина"));
        }

        [Theory]
        [InlineData("sk-refused0123456789abcdefghijklmnopqrstuvwxyzABCDEFG", OpenAiHelpers.ModelGpt40_o_Chat, "OpenAI_Message_InvalidApiKey")]
        [InlineData(OpenAiStandIn.AcceptedKey, "gpt-unknown", "OpenAI_Message_ModelNotFound")]
        public void RefusedRequestGivesTheCriticalErrorTheProgressDialogShows(string key, string model, string messageName)
        {
            TermText term = CreateReader().Read("книга").Single();
            using (OpenAiService service = CreateService(key, model))
            {
                // A refused key and an unknown model both surface as HttpRequestException;
                // RewriteOpenAiException turns each into an OpenAiException with its own resource
                // message.
                Exception error = Record.Exception(() => CreateGenerator(service).GetInfo(term, "ru", CancellationToken.None));

                Assert.IsType<HttpRequestException>(error);
                Assert.True(OpenAiHelpers.IsCriticalOpenAiException(error));
                Exception shown = OpenAiHelpers.RewriteOpenAiException(error);
                Assert.IsType<OpenAiException>(shown);
                Assert.Equal(Resources.ResourceManager.GetString(messageName), shown.Message);
            }
        }

        [Fact]
        public void IgnoredTermIsRefusedForItsLanguageOnly()
        {
            using (var conn = JaldeNia.Database.SqliteDatabaseHelpers.OpenConnection(_dbPath))
            using (var cmd = conn.CreateCommand())
            {
                // The Exceptions table is created by hand before the service opens the file, and
                // the entry is lower-case книга for Russian only.
                cmd.CommandText = "CREATE TABLE Exceptions (id INTEGER PRIMARY KEY AUTOINCREMENT, Term TEXT, SaveDateTime TEXT, Language TEXT);" +
                    "INSERT INTO Exceptions (Term, Language, SaveDateTime) VALUES ('книга', 'ru', DATETIME('now'));";
                cmd.ExecuteNonQuery();
            }

            using (OpenAiService service = CreateService())
            {
                service.UseIgnoreList = true;
                // Книга is refused although it is stored lower-case, while the same word in
                // Ukrainian is still answered.
                var error = Assert.Throws<OpenAiInIgnoreListException>(
                    () => CreateGenerator(service).GetInfo(CreateReader().Read("Книга").Single(), "ru", CancellationToken.None));
                Assert.Equal(Resources.OpenAI_Error_InIgnoreList, error.Message);

                Assert.Contains("книгою", service.GetInflections("книга", "Ukrainian", "uk", CancellationToken.None));
            }
        }

        [Theory]
        [InlineData(null, "Blank")]
        [InlineData("   ", "Blank")]
        [InlineData("sk-...abcdefghijklmnopqrstuvwxyz0123456789abcdefghijklmnop", "IncorrectlyCopiedKey")]
        [InlineData("sk-abcdefghijklmnopqrstuvwxyz", "IncorrectlyCopiedKey")]
        [InlineData("  " + OpenAiStandIn.AcceptedKey + "  ", "Success")]
        public void ApiKeyCheck(string key, string expected)
        {
            // Expected results are enum value names compared through ToString; the padded accepted
            // key shows that surrounding spaces are not held against a key.
            Assert.Equal(expected, OpenAiHelpers.CheckValidApiKey(key).ToString());
        }

        [Fact]
        public void PromptPlaceholdersAreFoundAndReplacedWhateverTheirCase()
        {
            Assert.True(OpenAiHelpers.IsValidPrompt("Inflect the {LANGUAGE} term {Term}."));
            // Without a term placeholder the prompt is invalid.
            Assert.False(OpenAiHelpers.IsValidPrompt("Inflect the {language} term."));
            // Placeholders match in any case, and the $1 in the term is inserted as written.
            Assert.Equal("Inflect the Russian term $1 дом.",
                OpenAiHelpers.GetPrompt("Inflect the {LANGUAGE} term {Term}.", "Russian", "$1 дом"));
        }
    }
}
