using System.Linq;

namespace JaldeNia.Licensing
{
    /// <summary>
    /// This class contains two components: license name and license code. 
    /// The license code serves as a simple activation code that the user enters 
    /// when activating the app for the first time; it's not the same as the "activation 
    /// code" value returned from the licensing server. Once the license is validated, its name 
    /// is cached and this object is updated with the remote activation code.
    /// </summary>
    public class LocalLicenseInfo
    {
        #region Private fields

        private string? _licenseName;
        private string? _licenseCode;
        private string? _licenseActivationCode;
        private string? _systemId;

        #endregion


        #region Constructor

        /// <summary>
        /// Leaves every field null, so the properties return empty strings and IsValid is false
        /// until they are set.
        /// </summary>
        public LocalLicenseInfo()
        {
        }

        /// <param name="licenseName">Remote server-side license name</param>
        /// <param name="licenseCode">Simple activation code: typed in by user in order to activate the software</param>
        /// <param name="licenseActivationCode">Remote server-side license code</param>
        public LocalLicenseInfo(string? licenseName, string? licenseCode, string? licenseActivationCode)
        {
            _licenseName = licenseName;
            _licenseCode = licenseCode;
            _licenseActivationCode = licenseActivationCode;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Remote server-side license name.
        /// </summary>
        public string LicenseName
        {
            // Never returns null; an unset name reads as an empty string.
            get
            {
                return _licenseName ?? string.Empty;
            }

            set
            {
                _licenseName = value;
            }
        }

        /// <summary>
        /// Simple activation code: typed in by user in order to activate the software.
        /// </summary>
        public string LicenseCode
        {
            get
            {
                return _licenseCode ?? string.Empty;
            }

            set
            {
                _licenseCode = value;
            }
        }

        /// <summary>
        /// The remote server-side license code, which is returned once the client 
        /// successflly activates using the activation code. This value must be cached 
        /// for future offline use.
        /// </summary>
        public string LicenseActivationCode
        {
            // Empty until the server has returned an activation code, which keeps IsValid false.
            get
            {
                return _licenseActivationCode ?? string.Empty;
            }

            set
            {
                _licenseActivationCode = value;
            }
        }

        /// <summary>
        /// Windows ID of the current user who performed the activation.
        /// </summary>
        public string SystemId
        {
            get
            {
                return _systemId ?? string.Empty;
            }

            // Not set by the three-argument constructor, so it must be assigned separately after
            // activation.
            set
            {
                _systemId = value;
            }
        }


        /// <summary>
        /// True only when name, user-entered code and server activation code are all non-blank;
        /// SystemId is not checked.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(_licenseName)
                    && !string.IsNullOrWhiteSpace(_licenseCode)
                    && !string.IsNullOrWhiteSpace(_licenseActivationCode);
            }
        }

        #endregion
    }
}
