// Stand-in for the OpenAI-DotNet client library (not served on NuGet): where the client sends its requests.
using System;

namespace OpenAI
{
    /// <summary>
    /// The address of the OpenAI web API that an <see cref="OpenAIClient"/> talks to.
    /// </summary>
    public sealed class OpenAIClientSettings
    {
        /// <summary>
        /// Creates the settings for the given base address (for example "http://127.0.0.1:5178/openai/v1/").
        /// </summary>
        /// <param name="baseAddress">The address the endpoint paths ("chat/completions", "models") are added to.</param>
        public OpenAIClientSettings(string baseAddress)
        {
            if (string.IsNullOrWhiteSpace(baseAddress))
                throw new ArgumentNullException(nameof(baseAddress));

            baseAddress = baseAddress.Trim();
            BaseAddress = new Uri(baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/");
        }

        /// <summary>
        /// The base address, ending with a slash.
        /// </summary>
        public Uri BaseAddress { get; }
    }
}
