// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the models endpoint.
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace OpenAI.Models
{
    /// <summary>
    /// The models endpoint ("models").
    /// </summary>
    public sealed class ModelsEndpoint
    {
        private readonly OpenAIClient _client;

        internal ModelsEndpoint(OpenAIClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Lists the models the key may use; a failure raises
        /// <see cref="System.Net.Http.HttpRequestException"/> with the service's error body in its message.
        /// </summary>
        public async Task<IReadOnlyList<Model>> GetModelsAsync()
        {
            ModelList list = await _client.SendAsync<object, ModelList>("models", null, CancellationToken.None, nameof(GetModelsAsync)).ConfigureAwait(false);
            return list.Data ?? new List<Model>();
        }

        [DataContract]
        private sealed class ModelList
        {
            [DataMember(Name = "data")]
            public List<Model> Data { get; private set; }
        }
    }

    /// <summary>
    /// A model of the service.
    /// </summary>
    [DataContract]
    public sealed class Model
    {
        [DataMember(Name = "id")]
        private string Id { get; set; }

        /// <summary>
        /// The model's id.
        /// </summary>
        public override string ToString() => Id;
    }
}
