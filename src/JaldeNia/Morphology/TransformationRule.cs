namespace JaldeNia.Morphology
{
	/// <summary>
	/// A text replacement: every occurrence of <see cref="FindWhat"/> becomes <see cref="ReplaceWith"/>.
	/// </summary>
	public class TransformationRule
	{
		/// <summary>
		/// Gets or sets the text to find.
		/// </summary>
		public string FindWhat { get; set; }

		/// <summary>
		/// Gets or sets the text that replaces it.
		/// </summary>
		public string ReplaceWith { get; set; }
	}
}
