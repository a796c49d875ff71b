namespace JaldeNia.Languages
{
    /// <summary>
    /// Assigns a language to a worksheet column.
    /// </summary>
    public class ColumnLanguageMapping
    {
        /// <summary>
        /// Gets or sets the 1-based worksheet column number.
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets the application language code of the column.
        /// </summary>
        public string LanguageCode { get; set; }
    }
}
