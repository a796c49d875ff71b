using System;
using System.Security.Permissions;

namespace JaldeNia.Licensing
{
    [Serializable]
    public class TrialException : Exception
    {
        #region Private fields

        /// <summary>
        /// Left at the enum's default value when the parameterless constructor is used.
        /// </summary>
        private TrialErrorCode _errorCode;

        #endregion


        #region Constructors

        /// <summary>
        /// Leaves Code at the default TrialErrorCode value, so callers cannot tell it apart from a
        /// real code of that value.
        /// </summary>
        public TrialException()
        {
        }

        #endregion


        /// <param name="message">A message that describes the error.</param>
        /// <param name="errorCode">The error code</param>
        public TrialException(string message, TrialErrorCode errorCode) : base(message)
        {
            _errorCode = errorCode;
        }


        /// <param name="message">A message that describes the error.</param>
        /// <param name="inner">The inner exception</param>
        /// <param name="errorCode">The error code</param>
        public TrialException(string message, Exception inner, TrialErrorCode errorCode) : base(message, inner)
        {
            _errorCode = errorCode;
        }


        /// <summary>
        /// Server-side error code.
        /// </summary>
        public TrialErrorCode Code
        {
            get
            {
                return _errorCode;
            }
        }
    }
}
