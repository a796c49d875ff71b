// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the chat completions endpoint.
using System.Threading;
using System.Threading.Tasks;

namespace OpenAI.Chat
{
    /// <summary>
    /// The chat completions endpoint ("chat/completions").
    /// </summary>
    public sealed class ChatEndpoint
    {
        private readonly OpenAIClient _client;

        internal ChatEndpoint(OpenAIClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Sends the request and returns the answer; a failure raises
        /// <see cref="System.Net.Http.HttpRequestException"/> with the service's error body in its message.
        /// </summary>
        public Task<ChatResponse> GetCompletionAsync(ChatRequest chatRequest, CancellationToken cancellationToken = default)
        {
            return _client.SendAsync<ChatRequest, ChatResponse>("chat/completions", chatRequest, cancellationToken, nameof(GetCompletionAsync));
        }
    }
}
