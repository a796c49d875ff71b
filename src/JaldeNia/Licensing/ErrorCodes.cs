/*
 * Result codes for license activation, deactivation, license info checks and trial requests.
 */
namespace JaldeNia.Licensing
{
    public enum ActivationErrorCode
    {
        /// <summary>
        /// None is 0, so a default ActivationErrorCode means no error.
        /// </summary>
        None,
        IncorrectRequest,
        IncorrectRequestFormat,
        IncorrectRequestParams,
        DatabaseConnectionError,
        DatabaseSaveError,
        DatabaseRetrievalError,
        LimitReached,
        LicenseNotRegistered
    }

    public enum DeactivationErrorCode
    {
        None,
        IncorrectRequest,
        IncorrectRequestFormat,
        IncorrectRequestParams,
        DatabaseConnectionError,
        DatabaseSaveError,
        DatabaseRetrievalError,
        NotActivated
    }

    public enum LicenseInfoCheckResult
    {
        /// <summary>
        /// Invalid is 0, so an unset LicenseInfoCheckResult reads as Invalid rather than OK.
        /// </summary>
        Invalid,
        WrongLicenseCode,
        WrongLicenseActivationCode,
        OK
    }

    public enum TrialErrorCode
    {
        None,
        IncorrectRequest,
        IncorrectRequestFormat,
        DatabaseConnectionError,
        DatabaseSaveError,
    }
}
