using System;
using TME.Properties;


namespace TME
{
    /// <summary>
    /// Thrown when a term is in ignore list and AI is not requested.
    /// </summary>
    public class OpenAiInIgnoreListException : OpenAiException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenAiInIgnoreListException"/> class.
        /// </summary>
        public OpenAiInIgnoreListException()
            : base(Resources.OpenAI_Error_InIgnoreList)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenAiInIgnoreListException"/> class.
        /// </summary>
        /// <param name="inner"></param>
        public OpenAiInIgnoreListException(Exception inner)
            : base(Resources.OpenAI_Error_InIgnoreList, inner)
        {
        }
    }
}
