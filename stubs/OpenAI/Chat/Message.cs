// Stand-in for the OpenAI-DotNet client library (not served on NuGet): one chat message.
using System.Runtime.Serialization;

namespace OpenAI.Chat
{
    /// <summary>
    /// A chat message: sent in a request, and read back as the text of an answer.
    /// </summary>
    [DataContract]
    public sealed class Message
    {
        [DataMember(Name = "role", Order = 0)]
        private string _role;

        [DataMember(Name = "content", Order = 1)]
        private string _content;

        /// <summary>
        /// Creates a message of the given author and text.
        /// </summary>
        public Message(Role role, string content)
        {
            _role = role.ToString().ToLowerInvariant();
            _content = content;
        }

        /// <summary>
        /// The text of the message.
        /// </summary>
        public static implicit operator string(Message message) => message?._content;
    }
}
