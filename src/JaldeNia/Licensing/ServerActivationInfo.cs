using System;
using System.Linq;

namespace JaldeNia.Licensing
{
    /// <summary>
    /// Object returned from a license (trial or full) activation request.
    /// </summary>
    public class ServerActivationInfo
    {
        #region Properties
        /// <summary>
        /// The remote server-side license name.
        /// </summary>
        public string? LicenseName { get; set; }

        /// <summary>
        /// The remote product id
        /// </summary>
        public string? ProductId { get; set; }

        /// <summary>
        /// Windows NT system ID
        /// </summary>
        public string? SystemId { get; set; }

        /// <summary>
        /// The remote server-side license activation code, which must be
        /// cached into persistant storage.
        /// </summary>
        public string? ActivationCode { get; set; }

        #endregion
    }
}
