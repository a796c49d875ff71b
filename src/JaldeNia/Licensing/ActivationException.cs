using System;
using System.Security.Permissions;

namespace JaldeNia.Licensing
{
    [Serializable]
    public class ActivationException : Exception
    {
        #region Private fields

        /// <summary>
        /// Keeps the enum's default value unless a constructor taking an error code is used.
        /// </summary>
        private ActivationErrorCode _errorCode;

        #endregion


        #region Constructors

        /// <summary>
        /// Leaves Code at the default ActivationErrorCode value, which may read like a genuine
        /// server code.
        /// </summary>
        public ActivationException()
        {
        }

        #endregion


        /// <param name="message">A message that describes the error.</param>
        /// <param name="errorCode">The error code</param>
        public ActivationException(string message, ActivationErrorCode errorCode) : base(message)
        {
            _errorCode = errorCode;
        }

        /// <param name="message">A message that describes the error.</param>
        /// <param name="inner">The inner exception</param>
        /// <param name="errorCode">The error code</param>
        public ActivationException(string message, Exception inner, ActivationErrorCode errorCode)
            : base(message, inner)
        {
            _errorCode = errorCode;
        }


        /// <summary>
        /// Server-side error code.
        /// </summary>
        public ActivationErrorCode Code
        {
            get
            {
                return _errorCode;
            }
        }
    }
}
