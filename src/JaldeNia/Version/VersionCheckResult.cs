namespace JaldeNia.Version
{
    /// <summary>
    /// The update server's answer to a version check.
    /// </summary>
    public class VersionCheckResult
    {
        /// <summary>
        /// The version the check was made for.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// The latest released version of the product.
        /// </summary>
        public string LatestProductVersion { get; set; }
    }
}
