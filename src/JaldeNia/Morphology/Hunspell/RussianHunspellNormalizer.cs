using System;
using JaldeNia.Morphology;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Applies additional rule to the Russian Hunspell normalization: replace 'ё' with 'е'.
	/// </summary>
	public class RussianHunspellNormalizer : HunspellNormalizer
	{
		public override HunspellNormalizationResult Normalize(string text)
		{
			HunspellNormalizationResult result = base.Normalize(text);
			
			// add additional rule
			TransformationRule replaceRule = new TransformationRule() { FindWhat = "ё", ReplaceWith = "е" };
			string normalizedWord;
			HunspellNormalizationTransform ht;
			// Runs after the base normalization, so the replacement works on its output and its
			// transform is added after the base ones.
			if (ApplyTransformationRule(result.NormalizedString, replaceRule, out ht, out normalizedWord))
			{
				result.NormalizedString = normalizedWord;
				result.Transformations.Add(ht);
			}
			
			return result;
		}
	}
}
