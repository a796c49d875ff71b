namespace JaldeNia.Strings
{
	/// <summary>
	/// One match found by <see cref="StringHelpers.FindAllNeedles"/>: where it starts in the haystack and how long it is.
	/// </summary>
	public struct NeedleInfo
	{
		public NeedleInfo(int start, int length)
		{
			Start = start;
			Length = length;
		}

		/// <summary>Index of the first character of the match.</summary>
		public int Start { get; }

		/// <summary>Number of characters matched.</summary>
		public int Length { get; }
	}
}
