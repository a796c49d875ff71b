using System.Collections.Generic;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// A word prepared for the dictionary lookup and the changes made to it.
	/// </summary>
	public class HunspellNormalizationResult
	{
		public HunspellNormalizationResult()
		{
			Transformations = new List<HunspellNormalizationTransform>();
		}

		/// <summary>
		/// Gets or sets the normalized word.
		/// </summary>
		public string NormalizedString { get; set; }

		/// <summary>
		/// Gets the changes, in the order they were made.
		/// </summary>
		public List<HunspellNormalizationTransform> Transformations { get; private set; }

		/// <summary>
		/// Undoes the changes on a word form generated from the normalized word, last change first.
		/// </summary>
		public string Denormalize(string wordForm)
		{
			for (int i = Transformations.Count - 1; i >= 0; i--)
			{
				wordForm = Transformations[i].Revert(wordForm);
			}
			return wordForm;
		}
	}
}
