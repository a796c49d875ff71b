// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the token counts of an answer.
using System.Runtime.Serialization;

namespace OpenAI
{
    /// <summary>
    /// The tokens a request and its answer used.
    /// </summary>
    [DataContract]
    public sealed class Usage
    {
        /// <summary>Tokens of the prompt.</summary>
        [DataMember(Name = "prompt_tokens")]
        public int? PromptTokens { get; private set; }

        /// <summary>Tokens of the answer.</summary>
        [DataMember(Name = "completion_tokens")]
        public int? CompletionTokens { get; private set; }
    }
}
