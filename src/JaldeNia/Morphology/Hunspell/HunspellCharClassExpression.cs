namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// A bracketed character class of an affix condition, such as "[aeo]" or "[^ey]".
	/// </summary>
	public class HunspellCharClassExpression : IHunspellRuleExpression
	{
		public HunspellCharClassExpression()
		{
		}

		/// <summary>
		/// Gets or sets whether the class is negated ("[^...]").
		/// </summary>
		public bool IsNegated { get; set; }

		/// <summary>
		/// Gets or sets the characters listed in the class.
		/// </summary>
		public string CharList { get; set; }

		public bool Test(char character)
		{
			bool listed = CharList != null && CharList.IndexOf(character) >= 0;
			return listed != IsNegated;
		}
	}
}
