// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the answer to a chat completion request.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OpenAI.Chat
{
    /// <summary>
    /// The answer of the chat completions endpoint.
    /// </summary>
    [DataContract]
    public sealed class ChatResponse
    {
        [DataMember(Name = "choices")]
        private List<Choice> Choices { get; set; }

        /// <summary>
        /// The tokens the request and the answer used.
        /// </summary>
        [DataMember(Name = "usage")]
        public Usage Usage { get; private set; }

        /// <summary>
        /// The first of the answer's choices (null when there is none).
        /// </summary>
        public Choice FirstChoice => Choices?.FirstOrDefault();
    }

    /// <summary>
    /// One choice of an answer.
    /// </summary>
    [DataContract]
    public sealed class Choice
    {
        /// <summary>
        /// The message of this choice.
        /// </summary>
        [DataMember(Name = "message")]
        public Message Message { get; private set; }
    }
}
