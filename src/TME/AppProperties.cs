namespace TME
{
    /// <summary>
    /// Application settings.
    /// </summary>
    public class AppProperties
    {
        /// <summary>
        /// Registry value (under Software\Term Morphology Editor\General) holding the date after
        /// which the automatic update check runs again.
        /// </summary>
        public const string NextVersionCheckDateValueName = "NextVersionCheckDate";
    }
}
