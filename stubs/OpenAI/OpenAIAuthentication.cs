// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the API key handed to OpenAIClient.
namespace OpenAI
{
    /// <summary>
    /// The credentials an <see cref="OpenAIClient"/> sends with each request.
    /// </summary>
    public sealed class OpenAIAuthentication
    {
        /// <summary>
        /// Creates the authentication for the given API key.
        /// </summary>
        /// <param name="apiKey">The API key, sent as a bearer token.</param>
        public OpenAIAuthentication(string apiKey)
        {
            ApiKey = apiKey;
        }

        /// <summary>
        /// The API key.
        /// </summary>
        public string ApiKey { get; }
    }
}
