// Stand-in for the OpenAI-DotNet client library (not served on NuGet): the author of a chat message.
namespace OpenAI
{
    /// <summary>
    /// Who wrote a chat message.
    /// </summary>
    public enum Role
    {
        /// <summary>The user (sent as "user").</summary>
        User,
    }
}
