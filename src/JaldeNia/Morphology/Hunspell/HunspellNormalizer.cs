using System;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Prepares a term word for the dictionary lookup: typographic apostrophes become the plain
	/// apostrophe the dictionaries use. Every change is recorded so that it can be undone on the
	/// generated word forms.
	/// </summary>
	public class HunspellNormalizer
	{
		private static readonly TransformationRule[] _baseRules = new TransformationRule[]
		{
			new TransformationRule() { FindWhat = "\u2019", ReplaceWith = "'" }, // right single quotation mark
			new TransformationRule() { FindWhat = "\u02BC", ReplaceWith = "'" }, // modifier letter apostrophe
		};

		public HunspellNormalizer()
		{
		}

		/// <summary>
		/// Normalizes the text and records the changes made.
		/// </summary>
		public virtual HunspellNormalizationResult Normalize(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");

			HunspellNormalizationResult result = new HunspellNormalizationResult();
			result.NormalizedString = text;

			foreach (TransformationRule rule in _baseRules)
			{
				string normalized;
				HunspellNormalizationTransform transform;
				if (ApplyTransformationRule(result.NormalizedString, rule, out transform, out normalized))
				{
					result.NormalizedString = normalized;
					result.Transformations.Add(transform);
				}
			}

			return result;
		}

		/// <summary>
		/// Replaces every occurrence of the rule's text; returns false (and the text unchanged) when
		/// there is none.
		/// </summary>
		protected bool ApplyTransformationRule(string text, TransformationRule rule, out HunspellNormalizationTransform transform, out string result)
		{
			transform = null;
			result = text;

			if (String.IsNullOrEmpty(text) || String.IsNullOrEmpty(rule.FindWhat))
				return false;

			int index = text.IndexOf(rule.FindWhat, StringComparison.Ordinal);
			if (index < 0)
				return false;

			transform = new HunspellNormalizationTransform(rule);
			string replaceWith = rule.ReplaceWith ?? String.Empty;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
			int start = 0;
			while (index >= 0)
			{
				sb.Append(text, start, index - start);
				transform.Positions.Add(sb.Length);
				sb.Append(replaceWith);
				start = index + rule.FindWhat.Length;
				index = text.IndexOf(rule.FindWhat, start, StringComparison.Ordinal);
			}
			sb.Append(text, start, text.Length - start);

			result = sb.ToString();
			return true;
		}
	}
}
