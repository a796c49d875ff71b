namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// One character of an affix condition; "." matches any character.
	/// </summary>
	public class HunspellCharExpression : IHunspellRuleExpression
	{
		private const char AnyCharacter = '.';

		public HunspellCharExpression(char character)
		{
			Character = character;
		}

		/// <summary>
		/// Gets the character the condition asks for.
		/// </summary>
		public char Character { get; private set; }

		public bool Test(char character)
		{
			return Character == AnyCharacter || Character == character;
		}
	}
}
