using System;


namespace TME
{
    /// <summary>
    /// An error of the OpenAI service, with a message for the user.
    /// </summary>
    public class OpenAiException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenAiException"/> class.
        /// </summary>
        /// <param name="message">The message for the user.</param>
        public OpenAiException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenAiException"/> class.
        /// </summary>
        /// <param name="message">The message for the user.</param>
        /// <param name="inner">The error it stands for.</param>
        public OpenAiException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
