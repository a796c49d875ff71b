namespace JaldeNia.Version
{
    /// <summary>
    /// Asks the update server for the latest version of a product. Blocking; run it off the UI
    /// thread.
    /// </summary>
    public class VersionChecker
    {
        /// <summary>
        /// The product id the update server knows the product by.
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// The version in use.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Returns the latest version of the product; throws when the server cannot answer.
        /// </summary>
        public VersionCheckResult GetVersionInformation()
        {
            return new VersionCheckResult
            {
                ProductVersion = ProductVersion,
                LatestProductVersion = UpdateServer.GetLatestVersion(ProductId, ProductVersion)
            };
        }
    }
}
