// Stand-in for the OpenAI-DotNet client library (not served on NuGet): a chat completion request.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OpenAI.Chat
{
    /// <summary>
    /// A request to the chat completions endpoint.
    /// </summary>
    [DataContract]
    public sealed class ChatRequest
    {
        [DataMember(Name = "model", Order = 0)]
        private string _model;

        [DataMember(Name = "messages", Order = 1)]
        private List<Message> _messages;

        [DataMember(Name = "temperature", Order = 2, EmitDefaultValue = false)]
        private double? _temperature;

        /// <summary>
        /// Creates a request for the given conversation.
        /// </summary>
        /// <param name="messages">The messages so far.</param>
        /// <param name="model">The model that answers.</param>
        /// <param name="temperature">The sampling temperature (0 to 2); null leaves the service's default.</param>
        public ChatRequest(IEnumerable<Message> messages, string model, double? temperature = null)
        {
            _messages = messages.ToList();
            _model = model;
            _temperature = temperature;
        }
    }
}
