using System;
using System.Security.Permissions;

namespace JaldeNia.Licensing
{
    [Serializable]
    public class DeactivationException : Exception
    {
        #region Private fields

        /// <summary>
        /// Stays at the default DeactivationErrorCode value unless set through one of the
        /// error-code constructors.
        /// </summary>
        private DeactivationErrorCode _errorCode;

        #endregion


        #region Constructors

        /// <summary>
        /// Code is left at the enum default here, indistinguishable from a server reply carrying
        /// that same value.
        /// </summary>
        public DeactivationException()
        {
        }

        #endregion


        /// <param name="message">A message that describes the error.</param>
        /// <param name="errorCode">The error code</param>
        public DeactivationException(string message, DeactivationErrorCode errorCode)
            : base(message)
        {
            _errorCode = errorCode;
        }

        /// <param name="message">A message that describes the error.</param>
        /// <param name="inner">The inner exception</param>
        /// <param name="errorCode">The error code</param>
        public DeactivationException(string message, Exception inner, DeactivationErrorCode errorCode)
            : base(message, inner)
        {
            _errorCode = errorCode;
        }


        /// <summary>
        /// Server-side error code.
        /// </summary>
        public DeactivationErrorCode Code
        {
            get
            {
                return _errorCode;
            }
        }
    }
}
