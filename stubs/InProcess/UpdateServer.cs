// STAND-IN: this file stands in for the update server, which can't be reached here. It runs in-process
// and answers the latest version of any product from its own setting, the environment variable
// TME_LATEST_VERSION; when that is not set it answers the version asked about (no update).

using System;

namespace JaldeNia.Version
{
    /// <summary>
    /// In-process stand-in for the update server.
    /// </summary>
    public static class UpdateServer
    {
        /// <summary>
        /// Name of the environment variable holding the latest version the stand-in reports.
        /// </summary>
        public const string LatestVersionSettingName = "TME_LATEST_VERSION";

        /// <summary>
        /// Returns the latest version of the product.
        /// </summary>
        /// <param name="productId">The product id</param>
        /// <param name="productVersion">The version in use</param>
        public static string GetLatestVersion(string productId, string productVersion)
        {
            string latestVersion = Environment.GetEnvironmentVariable(LatestVersionSettingName);
            return string.IsNullOrWhiteSpace(latestVersion) ? productVersion : latestVersion.Trim();
        }
    }
}
