/*
 * Tests how version strings are compared and how the update check acts on a newer, equal or older
 * latest version. The latest version is supplied through an environment variable, and the check
 * runs on the shared UI thread from the licensing tests. The version dialog is found among the
 * open forms and answered through its named controls. The next-check date is read back from the
 * General registry key. Before each check, the notifier's private session flag is reset by
 * reflection so that an earlier test's check does not suppress this one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JaldeNia.Registry;
using JaldeNia.Version;
using Microsoft.Win32;
using Xunit;

namespace TME.Tests
{
    [Collection("Licence and update dialogs")]
    public class UpdateCheckTests
    {
        private const string GeneralKeyPath = @"Software\Term Morphology Editor\General";

        /// <summary>
        /// The cases compare parts as numbers, not as text: "1.2.9" is older than "1.2.10", and
        /// "2.0" is older than "10.0". "1.2" equals "1.2.0", and a null latest version makes the
        /// current one newer.
        /// </summary>
        [Theory]
        [InlineData("1.2.9", "1.2.10", -1)]
        [InlineData("1.2.10", "1.2.9", 1)]
        [InlineData("1.2", "1.2.0", 0)]
        [InlineData("2.0", "10.0", -1)]
        [InlineData("1.0.0.0", null, 1)]
        public void VersionsCompareByNumberPartByPart(string current, string latest, int expected)
        {
            Assert.Equal(expected, Math.Sign(VersionComparer.CompareVersions(current, latest)));
        }

        [Fact]
        public void ANewerVersionShowsTheDialogStoresTheNextCheckDateAndAManualCheckAfterItOnlyClearsTheDate()
        {
            Environment.SetEnvironmentVariable(UpdateServer.LatestVersionSettingName, "99.0");
            // Starts with an empty date, so the wait below can tell when a new date has been
            // written.
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, GeneralKeyPath, AppProperties.NextVersionCheckDateValueName, "");
            NoCheckMadeYetInThisSession();

            // Start-up check: answered "in a week".
            LicensingTests.UiThread.Invoke(() => LatestUpdatesNotifier.Instance.CheckForUpdates(false));
            string message = AnswerDialog("rbWeek");
            // The date is written after OK is pressed, so it is polled for rather than read at
            // once.
            Assert.True(WaitFor(() => ReadNextCheckDate() != ""));
            Assert.Contains("99.0", message);
            // Seven days from today in UTC, at 23:59:59. A check on day 3 of a month expects day
            // 10 at 23:59:59, in the "u" format.
            DateTime expected = DateTime.UtcNow.AddDays(7).Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            Assert.Equal(expected.ToString("u", CultureInfo.InvariantCulture), ReadNextCheckDate());

            // A manual check after the start-up one clears the date and runs no second check.
            LicensingTests.UiThread.Invoke(() => LatestUpdatesNotifier.Instance.CheckForUpdates(true));
            Assert.Equal("", ReadNextCheckDate());
            // A dialog is not expected here, so a short timeout is used; null means none appeared.
            Assert.Null(AnswerDialog("rbNextStart", 1500));
        }

        [Theory]
        [InlineData("0.9")]
        [InlineData("1.0.0.0")]
        public void AnOlderOrEqualVersionShowsNoDialog(string latestVersion)
        {
            Assert.Equal("1.0.0.0", LatestUpdatesNotifier.GetCurrentProductVersion());
            Environment.SetEnvironmentVariable(UpdateServer.LatestVersionSettingName, latestVersion);
            NoCheckMadeYetInThisSession();

            LicensingTests.UiThread.Invoke(() => LatestUpdatesNotifier.Instance.CheckForUpdates(true));

            Assert.Null(AnswerDialog("rbNextStart", 1500));
        }

        /// <summary>
        /// As at a fresh start: no check made yet in this session (other tests may have made one).
        /// </summary>
        private static void NoCheckMadeYetInThisSession()
        {
            LatestUpdatesNotifier.Instance.Timeout = 0;
            // The field is found by name, so renaming it makes GetField return null and this line
            // throws.
            typeof(LatestUpdatesNotifier).GetField("_updatesChecked", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(LatestUpdatesNotifier.Instance, false);
        }

        private static string ReadNextCheckDate()
        {
            return RegistryHelpers.GetStringValue(RegistryHive.CurrentUser, GeneralKeyPath, AppProperties.NextVersionCheckDateValueName, "");
        }

        /// <summary>
        /// Waits for the version dialogue, checks the radio button, presses OK and returns the
        /// dialogue's message; null when no dialogue appears within timeoutMs.
        /// </summary>
        private static string AnswerDialog(string radioButtonName, int timeoutMs = 20000)
        {
            string message = null;
            // Forms must be touched on their own thread, so each poll runs there. Returning false
            // keeps the polling going.
            WaitFor(() => LicensingTests.UiThread.Invoke(() =>
            {
                Form dlg = Application.OpenForms.OfType<VersionCheckDlg>().FirstOrDefault();
                if (dlg == null)
                    return false;
                message = LicensingTests.Find<Label>(dlg, "lblMessage").Text;
                LicensingTests.Find<RadioButton>(dlg, radioButtonName).Checked = true;
                LicensingTests.Find<Button>(dlg, "btnOk").PerformClick();
                return true;
            }), timeoutMs);
            return message;
        }

        private static bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            // Checks every 100 ms. A 1500 ms timeout gives 15 tries, and the final call below
            // still counts a condition met during the last sleep.
            for (int elapsed = 0; elapsed < timeoutMs; elapsed += 100)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return condition();
        }
    }
}
