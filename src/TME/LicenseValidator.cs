using System;
using System.Globalization;
using Microsoft.Win32;
using JaldeNia.Licensing;
using JaldeNia.Registry;

namespace TME
{
    /// <summary>
    /// The licence check: works out a LicenseCheckerStatus from the cached licence and the
    /// evaluation period, shows the trial or registration dialogue, and activates and deactivates
    /// the licence of this computer through the licensing server.
    /// </summary>
    public class LicenseValidator
    {
        private static LicenseValidator _instance;
        private string _systemId;

        private const string LicenseRegKeyName = "Software\\Term Morphology Editor\\License";
        private const string LicenseNameValueName = "LicenseName";
        private const string LicenseCodeValueName = "LicenseCode";
        private const string LicenseActivationCodeValueName = "LicenseActivationCode";
        private const string SystemIdValueName = "SystemId";

        private LicenseValidator()
        { }

        public static LicenseValidator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseValidator();
                }
                return _instance;
            }
        }

        /// <summary>
        /// True once the cached licence has passed the check or a licence has been activated.
        /// </summary>
        public bool IsLicenseActivated { get; private set; }

        /// <summary>
        /// True when the last Validate ended in a licence dialogue closed without a registration or
        /// a granted evaluation period.
        /// </summary>
        public bool ExitApplicationButtonClicked { get; private set; }

        /// <summary>
        /// The computer ID sent to the licensing server and cached with the licence.
        /// </summary>
        public string SystemId
        {
            get
            {
                if (_systemId == null)
                {
                    _systemId = MachineId.GetMachineId();
                }
                return _systemId;
            }
        }

        /// <summary>
        /// The evaluation period granted by the last check, or null.
        /// </summary>
        public ServerTrialInfo TrialInfo { get; private set; }

        /// <summary>
        /// The licensing server's answer to the last trial request when it refused one.
        /// </summary>
        public string TrialErrorMessage { get; private set; }

        /// <summary>
        /// Runs the licence check and the dialogue it calls for. Returns true when the application
        /// may run (licence OK, evaluation continued or registration done); otherwise false with
        /// ExitApplicationButtonClicked set.
        /// </summary>
        public bool Validate()
        {
            ExitApplicationButtonClicked = false;
            LicenseCheckerStatus status = CheckLicense();
            if (status == LicenseCheckerStatus.LicenseOk)
            {
                return true;
            }
            if (status == LicenseCheckerStatus.ShowTrialDialogue)
            {
                using (TrialDialog dlg = new TrialDialog())
                {
                    dlg.ShowDialog();
                    if (dlg.Status == TrialDialogStatus.ContinueEvaluation || dlg.Status == TrialDialogStatus.RegistrationSuccessful)
                    {
                        return true;
                    }
                }
            }
            else if (status == LicenseCheckerStatus.ShowRegistrationDialogue)
            {
                using (RegistrationDialog dlg = new RegistrationDialog())
                {
                    dlg.ShowDialog();
                    if (dlg.Status == RegistrationDialogStatus.RegistrationSuccessful)
                    {
                        return true;
                    }
                }
            }
            ExitApplicationButtonClicked = true;
            return false;
        }

        /// <summary>
        /// Works out the licence state: LicenseOk when the cached licence belongs to this computer
        /// and the licensing server accepts it, ShowTrialDialogue while a granted evaluation period
        /// runs, otherwise ShowRegistrationDialogue.
        /// </summary>
        public LicenseCheckerStatus CheckLicense()
        {
            IsLicenseActivated = false;
            TrialInfo = null;
            TrialErrorMessage = null;

            LocalLicenseInfo licenseInfo = LoadLicenseInfo();
            if (licenseInfo.IsValid && licenseInfo.SystemId == SystemId
                && LicensingServer.CheckLicenseInfo(AppHelpers.ProductId, licenseInfo) == LicenseInfoCheckResult.OK)
            {
                IsLicenseActivated = true;
                return LicenseCheckerStatus.LicenseOk;
            }

            try
            {
                ServerTrialInfo trialInfo = LicensingServer.RequestTrial(new ServerTrialInfo { ProductId = AppHelpers.ProductId, SystemId = SystemId });
                DateTime expirationDate;
                if (trialInfo != null && DateTime.TryParseExact(trialInfo.TrialExpirationDate, "u", CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal, out expirationDate) && DateTime.UtcNow < expirationDate)
                {
                    TrialInfo = trialInfo;
                    return LicenseCheckerStatus.ShowTrialDialogue;
                }
            }
            catch (TrialException ex)
            {
                TrialErrorMessage = ex.Message;
            }
            return LicenseCheckerStatus.ShowRegistrationDialogue;
        }

        /// <summary>
        /// Activates the licence code on this computer and caches the licence. Throws
        /// ActivationException when the licensing server refuses.
        /// </summary>
        /// <param name="licenseCode">The licence code typed in by the user</param>
        public void Activate(string licenseCode)
        {
            ServerActivationInfo activationInfo = LicensingServer.ActivateLicense(AppHelpers.ProductId, licenseCode, SystemId);
            LocalLicenseInfo licenseInfo = new LocalLicenseInfo(activationInfo.LicenseName, licenseCode, activationInfo.ActivationCode);
            licenseInfo.SystemId = SystemId;
            SaveLicenseInfo(licenseInfo);
            IsLicenseActivated = true;
        }

        /// <summary>
        /// Frees this computer's seat on the licensing server and removes the cached licence.
        /// Throws DeactivationException when the licensing server refuses.
        /// </summary>
        public void Deactivate()
        {
            LicensingServer.DeactivateLicense(AppHelpers.ProductId, LoadLicenseInfo());
            DeleteLicenseInfo();
            IsLicenseActivated = false;
        }

        /// <summary>
        /// Reads the cached licence from the registry; missing values read as empty.
        /// </summary>
        public LocalLicenseInfo LoadLicenseInfo()
        {
            LocalLicenseInfo licenseInfo = new LocalLicenseInfo(
                RegistryHelpers.GetStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseNameValueName),
                RegistryHelpers.GetStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseCodeValueName),
                RegistryHelpers.GetStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseActivationCodeValueName));
            licenseInfo.SystemId = RegistryHelpers.GetStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, SystemIdValueName);
            return licenseInfo;
        }

        private static void SaveLicenseInfo(LocalLicenseInfo licenseInfo)
        {
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseNameValueName, licenseInfo.LicenseName);
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseCodeValueName, licenseInfo.LicenseCode);
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, LicenseActivationCodeValueName, licenseInfo.LicenseActivationCode);
            RegistryHelpers.SaveStringValue(RegistryHive.CurrentUser, LicenseRegKeyName, SystemIdValueName, licenseInfo.SystemId);
        }

        private static void DeleteLicenseInfo()
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
            using (RegistryKey key = baseKey.OpenSubKey(LicenseRegKeyName, true))
            {
                if (key == null)
                {
                    return;
                }
                RegistryHelpers.DeleteValue(key, LicenseNameValueName);
                RegistryHelpers.DeleteValue(key, LicenseCodeValueName);
                RegistryHelpers.DeleteValue(key, LicenseActivationCodeValueName);
                RegistryHelpers.DeleteValue(key, SystemIdValueName);
            }
        }
    }
}
