using System;

namespace JaldeNia.Morphology.Morpher
{
    /// <summary>
    /// An account of the Morpher web service. The anonymous user has an empty name and no token.
    /// Two users are equal when their names are equal.
    /// </summary>
    public class MorpherUser
    {
        /// <summary>
        /// Creates a user with a name and a token.
        /// </summary>
        public MorpherUser(string name, string token)
            : this(name, string.Empty, token, false)
        {
        }

        /// <summary>
        /// Creates a user with all the details the preferences store.
        /// </summary>
        public MorpherUser(string name, string password, string token, bool primary)
        {
            Name = name ?? string.Empty;
            Password = password ?? string.Empty;
            Token = token ?? string.Empty;
            Primary = primary;
        }

        /// <summary>
        /// Gets the account name; empty for the anonymous user.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the account password (kept for the user; the service is called with the token).
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Gets the token sent to the service; empty for the anonymous user.
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Gets whether this account is the one offered first.
        /// </summary>
        public bool Primary { get; private set; }

        /// <summary>
        /// Gets or sets why the service last refused this user.
        /// </summary>
        public MorpherFailureReason LastFailureReason { get; set; }

        /// <summary>
        /// Forgets the last failure.
        /// </summary>
        public void ClearLastFailureReason()
        {
            LastFailureReason = MorpherFailureReason.None;
        }

        /// <summary>
        /// Returns true when the user may be tried: no failure is recorded, and a named account
        /// has a token (the anonymous user needs none).
        /// </summary>
        public bool IsValid()
        {
            return LastFailureReason == MorpherFailureReason.None && (Name.Length == 0 || Token.Length > 0);
        }

        /// <summary>
        /// Returns a new anonymous user.
        /// </summary>
        public static MorpherUser GetAnonymousUser()
        {
            return new MorpherUser(string.Empty, string.Empty);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            MorpherUser other = obj as MorpherUser;
            return other != null && string.Equals(Name, other.Name, StringComparison.Ordinal);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }
    }
}
