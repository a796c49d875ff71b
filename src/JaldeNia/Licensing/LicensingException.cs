using System;
using System.Security.Permissions;

namespace JaldeNia.Licensing
{
    /// <summary>
    /// For all other expected situations that are not defined in one of the above exceptions.
    /// </summary>
    [Serializable]
    public class LicensingException : Exception
    {
        #region Constructors

        public LicensingException() : base() 
        {
        }

        /// <param name="message">A message that describes the error.</param>
        public LicensingException(string message) : base(message)
        {
        }

        /// <param name="message">A message that describes the error.</param>
        /// <param name="inner">The inner exception</param>
        public LicensingException(string message, Exception inner) : base(message, inner) 
        { 
        }

        /// <param name="message">A message that describes the error.</param>
        /// <param name="systemId">The computer ID</param>
        public LicensingException(string message, string systemId) : base(message)
        {
            // Only this constructor fills SystemId; every other one leaves it null, so readers
            // must handle null.
            this.SystemId = systemId;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Settable after construction, so handlers can attach the computer ID to an exception
        /// raised elsewhere.
        /// </summary>
        public string? SystemId { get; set; }

        #endregion
    }
}
