// STAND-IN: this file stands in for the licensing server (activation, deactivation, trial and the check
// of a cached licence), which can't be reached here. It runs in-process and ALWAYS refuses: it knows no
// licence, grants no trial and makes no activation code, so nothing passes the licence check through it.

namespace JaldeNia.Licensing
{
    /// <summary>
    /// In-process stand-in for the licensing server. Every request is refused with the error code
    /// the server gives for it.
    /// </summary>
    public static class LicensingServer
    {
        #region Public methods

        /// <summary>
        /// Activates a licence code on a computer. The stand-in has no registered licences, so it
        /// always throws ActivationException with ActivationErrorCode.LicenseNotRegistered.
        /// </summary>
        /// <param name="productId">The product id</param>
        /// <param name="licenseCode">The licence code typed in by the user</param>
        /// <param name="systemId">The computer ID</param>
        public static ServerActivationInfo ActivateLicense(string productId, string licenseCode, string systemId)
        {
            throw new ActivationException("The licence code is not registered on the licensing server.",
                ActivationErrorCode.LicenseNotRegistered);
        }

        /// <summary>
        /// Frees the seat a licence holds on a computer. The stand-in has no activations, so it
        /// always throws DeactivationException with DeactivationErrorCode.NotActivated.
        /// </summary>
        /// <param name="productId">The product id</param>
        /// <param name="licenseInfo">The cached licence</param>
        public static void DeactivateLicense(string productId, LocalLicenseInfo licenseInfo)
        {
            throw new DeactivationException("The licence is not activated on this computer.",
                DeactivationErrorCode.NotActivated);
        }

        /// <summary>
        /// Requests (or looks up) the evaluation period of a computer. The stand-in keeps no trial
        /// records, so it always throws TrialException with TrialErrorCode.DatabaseConnectionError.
        /// </summary>
        /// <param name="trialInfo">ProductId and SystemId of the request</param>
        public static ServerTrialInfo RequestTrial(ServerTrialInfo trialInfo)
        {
            throw new TrialException("The licensing server cannot grant an evaluation period.",
                TrialErrorCode.DatabaseConnectionError);
        }

        /// <summary>
        /// Checks a cached licence against the server's records. The stand-in knows no licence,
        /// so no cached licence is ever OK.
        /// </summary>
        /// <param name="productId">The product id</param>
        /// <param name="licenseInfo">The cached licence</param>
        public static LicenseInfoCheckResult CheckLicenseInfo(string productId, LocalLicenseInfo licenseInfo)
        {
            return licenseInfo.IsValid ? LicenseInfoCheckResult.WrongLicenseCode : LicenseInfoCheckResult.Invalid;
        }

        #endregion
    }
}
