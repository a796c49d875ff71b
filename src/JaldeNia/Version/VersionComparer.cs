namespace JaldeNia.Version
{
    /// <summary>
    /// Compares dotted version strings part by part as numbers.
    /// </summary>
    public static class VersionComparer
    {
        /// <summary>
        /// Negative when currentVersion is older than latestVersion, zero when they are the same,
        /// positive when it is newer. Missing parts count as 0 ("1.2" equals "1.2.0"), and so do
        /// parts that are not numbers.
        /// </summary>
        /// <param name="currentVersion">The version in use</param>
        /// <param name="latestVersion">The latest version</param>
        public static int CompareVersions(string currentVersion, string latestVersion)
        {
            string[] currentParts = (currentVersion ?? string.Empty).Trim().Split('.');
            string[] latestParts = (latestVersion ?? string.Empty).Trim().Split('.');
            int count = System.Math.Max(currentParts.Length, latestParts.Length);
            for (int i = 0; i < count; i++)
            {
                int current = GetPart(currentParts, i);
                int latest = GetPart(latestParts, i);
                if (current != latest)
                {
                    return current < latest ? -1 : 1;
                }
            }
            return 0;
        }

        private static int GetPart(string[] parts, int index)
        {
            int value;
            if (index < parts.Length && int.TryParse(parts[index].Trim(), out value))
            {
                return value;
            }
            return 0;
        }
    }
}
