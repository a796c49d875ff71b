using System;
using System.Collections.Generic;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Records where one <see cref="TransformationRule"/> changed a word, so that the change can be
	/// undone on the word forms generated from the normalized word.
	/// </summary>
	public class HunspellNormalizationTransform
	{
		public HunspellNormalizationTransform(TransformationRule rule)
		{
			Rule = rule;
			Positions = new List<int>();
		}

		/// <summary>
		/// Gets the rule that was applied.
		/// </summary>
		public TransformationRule Rule { get; private set; }

		/// <summary>
		/// Gets the positions in the normalized word where the replacement text starts, in
		/// ascending order.
		/// </summary>
		public List<int> Positions { get; private set; }

		/// <summary>
		/// Puts the found text back at the recorded positions of a word form, wherever the form
		/// still holds the replacement there (e.g. "елки" gives "ёлки" for the rule ё -> е at 0).
		/// </summary>
		public string Revert(string wordForm)
		{
			if (String.IsNullOrEmpty(wordForm))
				return wordForm;

			string result = wordForm;
			int shift = 0;
			int lengthChange = Rule.FindWhat.Length - Rule.ReplaceWith.Length;
			foreach (int position in Positions)
			{
				int pos = position + shift;
				if (pos + Rule.ReplaceWith.Length > result.Length)
					break;

				if (String.CompareOrdinal(result, pos, Rule.ReplaceWith, 0, Rule.ReplaceWith.Length) == 0)
				{
					result = result.Substring(0, pos) + Rule.FindWhat + result.Substring(pos + Rule.ReplaceWith.Length);
					shift += lengthChange;
				}
			}

			return result;
		}
	}
}
