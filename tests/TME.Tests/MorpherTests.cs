/*
 * Tests the Morpher declension code against a local HTTP service started in this process, with
 * tokens that allow set numbers of requests. Each test instance uses its own database file, with
 * cache and ignore list enabled. Tests flush the caches and then open a second service on the same
 * file to see what persists. The tests cover term declension, cache-only lookups, token error
 * codes, the ignore list and moving to another account after a quota error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// Starts the local services stand-in in this process (on a background thread, so it ends with
    /// the test run) on a free loopback port and points the Morpher service address setting at it.
    /// </summary>
    public class LocalMorpherServiceFixture
    {
        public const string OneRequestToken = "00000000-0000-0000-0000-0000000000a1";
        public const string ExhaustedToken = "00000000-0000-0000-0000-0000000000e0";
        public const string GoodToken = "00000000-0000-0000-0000-000000000064";

        public LocalMorpherServiceFixture()
        {
            // Port 0 lets the system choose a free port. The listener stops at once so the service
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // Pairs each token with a number (1, 0 and 100) as token=number entries separated by
            // semicolons. The variable is set before Main starts.
            Environment.SetEnvironmentVariable("LOCALSERVICES_MORPHER_TOKENS", OneRequestToken + "=1;" + ExhaustedToken + "=0;" + GoodToken + "=100");
            // Main is static and non-public, so it is found by reflection and given the port as
            // its only argument.
            MethodInfo main = Assembly.Load("LocalServices").GetType("LocalServices.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            var thread = new Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() } })) { IsBackground = true };
            thread.Start();

            // Tries up to 100 connections, 50 ms apart, waiting for the service to accept TCP.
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

            // Stored in the shared AppProperties.Instance, so the services the tests create send
            // their requests to the local port.
            AppProperties.Instance.MorpherServiceAddress = "http://127.0.0.1:" + port + "/morpher/";
        }
    }

    /// <summary>
    /// xUnit builds the fixture once for the class, so the service starts once for all tests.
    /// </summary>
    public class MorpherTests : IClassFixture<LocalMorpherServiceFixture>, IDisposable
    {
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), "tme-morpher-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(_dbPath);
        }

        // The reader as TermbaseManagerBase.InitializeMorpherInfoGenerator builds it.
        private static TermTextReader CreateReader()
        {
            WordBreaker breaker = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB | WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(breaker, new GenericTermWordSplitter(), "");
        }

        private MorpherService CreateService(MorpherUser user)
        {
            // All services of one test share the database path, which lets a second service see
            // what the first one flushed.
            return new MorpherService { User = user, DatabasePath = _dbPath, UseCache = true, UseIgnoreList = true };
        }

        [Fact]
        public void TwoWordRussianTermIsDeclinedThenAnsweredFromTheCache()
        {
            // The reader gives three words: the adjective, the space and the noun. Index 1 is the
            // space and gets no forms. The noun has one component, whose forms equal its word
            // forms.
            TermText term = CreateReader().Read("налоговая декларация")[0];
            var user = new MorpherUser("one", LocalMorpherServiceFixture.OneRequestToken);
            MorpherService service = CreateService(user);

            TermTextMorphologyInfo info = new MorpherTermTextMorphologyInfoGenerator(CreateReader(), service).GetInfo(term, MorpherLanguage.Russian);

            Assert.Contains("налоговую декларацию", info.TermForms);
            Assert.Equal(new[] { "налоговая", "налоговой", "налоговую", "налоговые", "налоговых", "налоговым", "налоговыми" }, info.WordForms[0]);
            Assert.Null(info.WordForms[1]);
            Assert.Contains("декларациями", info.WordForms[2]);
            Assert.Equal(info.WordForms[2], info.WordComponentForms[2][0]);
            Assert.Equal(MorphologyTermWordProblemFlags.NoProblems, info.WordComponentProblemFlags[2][0]);
            service.FlushCachesToDatabase();

            // The token allowed one request: these answers can only come from the database.
            var fromCache = new MorpherTermTextMorphologyInfoGenerator(CreateReader(), CreateService(user));
            Assert.Equal(info.TermForms, fromCache.GetInfo(term, MorpherLanguage.Russian).TermForms);
            // With UseMorpherCacheOnly set, an uncached term gives null. Cache entries are kept
            // per language, so the cached term asked in Ukrainian also gives null.
            fromCache.UseMorpherCacheOnly = true;
            Assert.Equal(info.WordForms[2], fromCache.GetInfo(term, MorpherLanguage.Russian).WordForms[2]);
            Assert.Null(fromCache.GetInfo(CreateReader().Read("договор аренды")[0], MorpherLanguage.Russian));
            Assert.Null(fromCache.GetInfo(term, MorpherLanguage.Ukrainian));
        }

        [Fact]
        public void TokenErrorsGiveTheCodesMorpherHelpersMaps()
        {
            // One service is reused with its User swapped. A token that is not a GUID, an unknown
            // GUID and the token paired with 0 each give a different code.
            MorpherService service = CreateService(new MorpherUser("bad", "not-a-token"));
            Assert.Equal(MorpherErrorCode.WrongUserTokenFormat, Assert.Throws<MorpherException>(() => service.GetDeclension("дом", MorpherLanguage.Russian)).Code);

            service.User = new MorpherUser("unknown", Guid.NewGuid().ToString());
            Assert.Equal(MorpherErrorCode.WrongUserToken, Assert.Throws<MorpherException>(() => service.GetDeclension("дом", MorpherLanguage.Russian)).Code);

            service.User = new MorpherUser("empty", LocalMorpherServiceFixture.ExhaustedToken);
            Assert.Equal(MorpherErrorCode.PaymentExpected, Assert.Throws<MorpherException>(() => service.GetDeclension("дом", MorpherLanguage.Russian)).Code);
        }

        [Fact]
        public void TermWithoutNativeWordsGoesToTheIgnoreList()
        {
            // The anonymous user's failures are recorded per term and language. After a flush, a
            // new service answers the two terms with InIgnoreList and holds no cached declension
            // for "network adapter".
            MorpherService service = CreateService(MorpherUser.GetAnonymousUser());
            Assert.Equal(MorpherErrorCode.NoNativeWords, Assert.Throws<MorpherException>(() => service.GetDeclension("network adapter", MorpherLanguage.Russian)).Code);
            Assert.Equal(MorpherErrorCode.NumeralNotSupported, Assert.Throws<MorpherException>(() => service.GetDeclension("тип 2", MorpherLanguage.Russian)).Code);
            Assert.Equal(MorpherErrorCode.NoTermSpecified, Assert.Throws<MorpherException>(() => service.GetDeclension(" ", MorpherLanguage.Russian)).Code);
            service.FlushCachesToDatabase();

            MorpherService later = CreateService(MorpherUser.GetAnonymousUser());
            Assert.Equal(MorpherErrorCode.InIgnoreList, Assert.Throws<MorpherException>(() => later.GetDeclension("network adapter", MorpherLanguage.Russian)).Code);
            Assert.Equal(MorpherErrorCode.InIgnoreList, Assert.Throws<MorpherException>(() => later.GetDeclension("тип 2", MorpherLanguage.Russian)).Code);
            Assert.Null(later.GetDeclensionFromCache("network adapter", MorpherLanguage.Russian));
            // Only the language it failed in.
            Assert.Equal(MorpherErrorCode.NoNativeWords, Assert.Throws<MorpherException>(() => later.GetDeclension("network adapter", MorpherLanguage.Ukrainian)).Code);
        }

        [Fact]
        public void SelectionManagerMovesToTheNextAccountAfterAQuotaError()
        {
            var exhausted = new MorpherUser("exhausted", LocalMorpherServiceFixture.ExhaustedToken);
            var noToken = new MorpherUser("no token", "");
            var good = new MorpherUser("good", LocalMorpherServiceFixture.GoodToken);
            // Trace: InitialUser is the exhausted account, so it comes first. After its quota
            // failure, the empty-token account is skipped and the anonymous user follows. The next
            // call wraps round to good. The call after that gives null, since only the failed
            // account is left.
            var users = new List<MorpherUser> { good, exhausted, noToken, MorpherUser.GetAnonymousUser() };
            var manager = new MorpherUserSelectionManager { ConfiguredUsers = users, InitialUser = exhausted, AutoRetry = true };
            MorpherService service = CreateService(manager.GetNextUser());
            Assert.Same(exhausted, service.User);

            // As TermbaseManagerBase does on a quota error: record it, take the next account.
            MorpherException error = Assert.Throws<MorpherException>(() => service.GetDeclension("ёлка", MorpherLanguage.Russian));
            Assert.Equal(MorpherErrorCode.PaymentExpected, error.Code);
            service.User.LastFailureReason = MorpherFailureReason.QuotaExceeded;
            service.User = manager.GetNextUser();

            // The account without a token is passed over; the anonymous user counts as valid.
            Assert.Equal("", service.User.Name);
            Assert.Contains("ёлкой", service.GetDeclension("ёлка", MorpherLanguage.Russian));
            Assert.Same(good, manager.GetNextUser());
            Assert.Null(manager.GetNextUser());

            // A new run starts from the initial account again once the failures are cleared.
            users.ForEach(user => user.ClearLastFailureReason());
            manager.InitialUser = exhausted;
            Assert.Same(exhausted, manager.GetNextUser());
            // GetAnonymousUser gives a user equal to the one placed in the list.
            Assert.Contains(MorpherUser.GetAnonymousUser(), users);
        }
    }
}
