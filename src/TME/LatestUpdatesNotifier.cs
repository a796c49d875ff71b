using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using JaldeNia.Logging;
using JaldeNia.Registry;
using JaldeNia.Version;

namespace TME
{
  public class LatestUpdatesNotifier
  {
    private static LatestUpdatesNotifier _instance;
    private bool _updatesChecked;
    private const int DEF_TIMEOUT = 1000;
    private const string UserSettingsRegKeyName = "Software\\Term Morphology Editor\\General";

    private LatestUpdatesNotifier()
    { }

    public static LatestUpdatesNotifier Instance
    {
      get
      {
        if (_instance == null)
        {
          // Lazy creation without locking assumes the first access is on a single thread. Timeout
          // starts at one second.
          _instance = new LatestUpdatesNotifier { Timeout = DEF_TIMEOUT };
        }
        return _instance;
      }
    }

    public bool UpdatesAlreadyChecked
    {
      get
      {
        return _updatesChecked;
      }
    }

    public int Timeout { get; set; }
    
    public void CheckForUpdates(bool doNotCheckRegistry = false)
    {      
      bool check;
      // A manual check clears the stored next-check date and runs only if no check has been made
      // in this session. Automatic checks follow the registry date.
      if (doNotCheckRegistry)
      {
        check = !_updatesChecked;
        DeleteRegistryValue();
      }
      else
      {
        check = IsAutomaticCheckAllowed();
      }
      // This is set before the background work starts, so a later automatic check in the same
      // session is refused even if this one fails.
      _updatesChecked = true;
      if (!check)
      {
        return;
      }

      TaskScheduler scheduler;
      // The continuation opens a dialog, so it has to run on the UI thread's context when there is
      // one.
      if (SynchronizationContext.Current != null)
      {
        // Normal application
        scheduler = TaskScheduler.FromCurrentSynchronizationContext();
      }
      else
      {
        // If there is no synchronization context (NUnit tests), use the default.
        scheduler = TaskScheduler.Current;
      }

      Task<VersionCheckResult> task = new Task<VersionCheckResult>(GetLatestVersionAndUpdatesPaused, TaskCreationOptions.LongRunning);
      // NOTE: Test first if the task has been faulted, otherwise an unobserved task exception exception will be thrown.
      task.ContinueWith(FinishGetLatestVersionAndUpdates, scheduler);
      // LongRunning gives the delayed network call its own thread, so the Sleep does not hold a
      // pool thread.
      task.Start(TaskScheduler.Current);
    }

    public static bool IsAutomaticCheckAllowed()
    {
      if (Instance.UpdatesAlreadyChecked)
      {
        return false;
      }

      string dateString = RegistryHelpers.GetStringValue(RegistryHive.CurrentUser,
        UserSettingsRegKeyName, AppProperties.NextVersionCheckDateValueName, string.Empty);
      if (!string.IsNullOrEmpty(dateString))
      {
        DateTime nextCheckDate = ParseRegistryDate(dateString);
        // A check is allowed only once the current UTC time is past the stored date.
        if (DateTime.Compare(DateTime.UtcNow, nextCheckDate) <= 0)
        {
          return false;
        }
      }
      return true;
    }

    public static VersionCheckResult GetLatestVersionAndUpdates()
    {
      VersionChecker vc = new VersionChecker
      {
        ProductId = "termeditor", ProductVersion = GetCurrentProductVersion()
      };

      return vc.GetVersionInformation();
    }

    public static string GetCurrentProductVersion()
    {
      return AppHelpers.GetVersionString();
    }

    public static void ShowDialog(VersionCheckResult latestVersionInfo, bool showDoNotCheckUpdatesControls)
    {
      using (VersionCheckDlg currentDlg = new VersionCheckDlg())
      {
        currentDlg.VersionCheckResult = latestVersionInfo;
        currentDlg.ShowDoNotCheckUpdatesControls = showDoNotCheckUpdatesControls;

        currentDlg.ShowDialog();
        if (showDoNotCheckUpdatesControls && currentDlg.DialogResult == DialogResult.OK)
        {
          VersionCheckInterval nextCheckInterval = currentDlg.NextCheckInterval;
          if (nextCheckInterval != VersionCheckInterval.None)
          {
            DateTime nextCheckDate = GetNextCheckDate(nextCheckInterval);
            // The "u" format is written and parsed with the invariant culture, so the stored value
            // reads back the same on any system locale.
            string dateString = nextCheckDate.ToString("u", System.Globalization.CultureInfo.InvariantCulture);
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, UserSettingsRegKeyName,
              AppProperties.NextVersionCheckDateValueName, dateString);
          }
        }
      }
    }

    private VersionCheckResult GetLatestVersionAndUpdatesPaused()
    {
      if (Timeout > 0)
      {
        Thread.Sleep(Timeout);
      }
      return GetLatestVersionAndUpdates();
    }

    private void FinishGetLatestVersionAndUpdates(Task<VersionCheckResult> previousTask)
    {
      if (previousTask.IsFaulted)
      {
        // Reading Exception marks the fault as observed. Failed checks are dropped silently and no
        // dialog is shown.
        previousTask.Exception.Flatten();
      }
      else if (previousTask.IsCanceled)
      {
        // This should not be logged as an error!
      }
      else
      {
        VersionCheckResult result = previousTask.Result;
        if (result != null)
        {
          var cmpRes = VersionComparer.CompareVersions(GetCurrentProductVersion(), result.LatestProductVersion);
          // The dialog appears only when the current version compares lower than the latest
          // version.
          if (cmpRes >= 0)
          {
            return;
          }
          ShowDialog(result, true);
        }
      }
    }

    private static DateTime ParseRegistryDate(string dateString)
    {
      DateTime dateTime;
      if (DateTime.TryParseExact(dateString, "u", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTime))
      {
        return dateTime;
      }
      // NOTE: Firstly, the check (see DateTimeKind.Utc) did not seem to work properly when I did not set the Kind property on courrent date.
      // Secondly, even when this worked, the result was not satifactory: around 11.00-12.00 PM hours after the date of previous check, it returned TRUE
      // and started the next check. It was not supposed to do this.
      // So I decided to set the last possible hour for it: if it says previous date - 1 day, then set it to 23:59 of the current day.
      DateTime nowUtc = DateTime.UtcNow.AddDays(-1);
      return new DateTime(nowUtc.Year, nowUtc.Month, nowUtc.Day, 23, 59, 59, DateTimeKind.Utc);
    }

    private static DateTime GetNextCheckDate(VersionCheckInterval interval)
    {
      DateTime newDt;
      if (interval == VersionCheckInterval.Week)
      {
        newDt = DateTime.UtcNow.AddDays(7);
      }
      else if (interval == VersionCheckInterval.Month)
      {
        newDt = DateTime.UtcNow.AddMonths(1);
      }
      else
      {
        // Default to one day.
        newDt = DateTime.UtcNow.AddDays(1);
      }
      // Rounding up to 23:59:59 UTC means that on a Week interval chosen at any time on day D, the
      // next check comes after the end of day D+7.
      return new DateTime(newDt.Year, newDt.Month, newDt.Day, 23, 59, 59, DateTimeKind.Utc);
    }

    private void DeleteRegistryValue()
    {
      // The 64-bit view is opened explicitly so this reaches the same key on either process
      // bitness. Any failure leaves the value in place.
      using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
      {
        RegistryKey key = null;
        try
        {
          key = baseKey.OpenSubKey(UserSettingsRegKeyName, true);
          if (key != null)
          {
            RegistryHelpers.DeleteValue(key, AppProperties.NextVersionCheckDateValueName);
          }
        }
        catch (Exception)
        {
          // Don't log, the user does not need it.
        }
        finally
        {
          if (key != null)
          {
            key.Dispose();
          }
        }
      }
    }


  }
}
