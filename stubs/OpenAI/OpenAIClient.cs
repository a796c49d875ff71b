// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the client with the chat and models
// endpoints, over HttpClient. A failed request raises HttpRequestException whose message holds the error body.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OpenAI.Chat;
using OpenAI.Models;

namespace OpenAI
{
    /// <summary>
    /// Client of the OpenAI web API.
    /// </summary>
    public sealed class OpenAIClient : IDisposable
    {
        private readonly HttpClient _client;

        /// <summary>
        /// Creates a client that sends requests with the given key to the address in the settings.
        /// </summary>
        /// <param name="authentication">The API key.</param>
        /// <param name="clientSettings">The address of the web API.</param>
        public OpenAIClient(OpenAIAuthentication authentication, OpenAIClientSettings clientSettings)
        {
            if (authentication == null)
                throw new ArgumentNullException(nameof(authentication));
            if (clientSettings == null)
                throw new ArgumentNullException(nameof(clientSettings));

            _client = new HttpClient { BaseAddress = clientSettings.BaseAddress };
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authentication.ApiKey);
            ChatEndpoint = new ChatEndpoint(this);
            ModelsEndpoint = new ModelsEndpoint(this);
        }

        /// <summary>
        /// The chat completions endpoint.
        /// </summary>
        public ChatEndpoint ChatEndpoint { get; }

        /// <summary>
        /// The models endpoint.
        /// </summary>
        public ModelsEndpoint ModelsEndpoint { get; }

        /// <summary>
        /// Releases the HTTP client.
        /// </summary>
        public void Dispose()
        {
            _client.Dispose();
        }

        /// <summary>
        /// Sends a request (a POST when a body is given, else a GET) and reads the JSON answer.
        /// </summary>
        internal async Task<TResponse> SendAsync<TRequest, TResponse>(string path, TRequest body, CancellationToken cancellationToken, string operation)
        {
            HttpResponseMessage response;
            if (body != null)
            {
                var content = new StringContent(WriteJson(body), Encoding.UTF8, "application/json");
                response = await _client.PostAsync(path, content, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                response = await _client.GetAsync(path, cancellationToken).ConfigureAwait(false);
            }

            using (response)
            {
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(
                        $"{operation} Failed! HTTP status code: {response.StatusCode} | Response body: {text}");
                }

                return ReadJson<TResponse>(text);
            }
        }

        private static string WriteJson<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static T ReadJson<T>(string text)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }
    }
}
