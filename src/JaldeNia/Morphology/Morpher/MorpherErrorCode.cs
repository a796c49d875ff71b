namespace JaldeNia.Morphology.Morpher
{
    /// <summary>
    /// Values mirror the service's numeric error codes, so gaps (8, 12 to 14) are intentional and
    /// the numbers must not be renumbered.
    /// </summary>
    public enum MorpherErrorCode
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Too many requests per second.
        /// </summary>
        RequestLimitExceeded = 1,

        /// <summary>
        /// Too many requests per day.
        /// </summary>
        IdenticalRequestLimitExceeded = 2,

        /// <summary>
        /// Your IP address has been blocked due to an error in the query.
        /// </summary>
        IpBlocked = 3,

        /// <summary>
        /// The query cannot contain numerals.
        /// </summary>
        NumeralNotSupported = 4,

        /// <summary>
        /// No native words found in the query.
        /// </summary>
        NoNativeWords = 5,

        /// <summary>
        /// The query does not contain a term (string).
        /// </summary>
        NoTermSpecified = 6,

        /// <summary>
        /// No funds on the account to execute the request. Please top up your account.
        /// </summary>
        PaymentExpected = 7,

        /// <summary>
        /// Incorrect token.
        /// </summary>
        WrongUserToken = 9,

        /// <summary>
        /// Incorrect token.
        /// </summary>
        WrongUserTokenFormat = 10,

        /// <summary>
        /// Server error. Please repeat your request later.
        /// </summary>
        ServerError = 11,

        /// <summary>
        /// Term is in ignore list of the given service.
        /// </summary>
        InIgnoreList = 15
    }
}
