using System;

namespace JaldeNia.Morphology.Morpher
{
    /// <summary>
    /// An error answer of the Morpher web service, or a term in the local ignore list.
    /// </summary>
    public class MorpherException : Exception
    {
        /// <summary>
        /// Creates the exception for a service error code.
        /// </summary>
        public MorpherException(MorpherErrorCode code, string message)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Creates the exception for a service error code with the web error that carried it.
        /// </summary>
        public MorpherException(MorpherErrorCode code, string message, Exception inner)
            : base(message, inner)
        {
            Code = code;
        }

        /// <summary>
        /// Gets the service error code.
        /// </summary>
        public MorpherErrorCode Code { get; private set; }
    }

    /// <summary>
    /// None is zero, so a default value means no failure was recorded.
    /// </summary>
    public enum MorpherFailureReason
    {
        None,
        QuotaExceeded,
        InvalidUser
    }

    public enum MorpherLanguage
    { 
        Russian,
        Ukrainian,
        Kazakh
    }
}
