using System;
using System.Collections.Generic;
using System.Linq;
using JaldeNia.Strings;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Finds the word forms of a term's words with a Hunspell dictionary: the base word of every
	/// word component comes from the Hunspell stemmer, its forms from the
	/// <see cref="HunspellMorphingEngine"/>.
	/// </summary>
	/// <remarks>
	/// The generator keeps the <see cref="NHunspell.Hunspell"/> instance it is given.
	/// </remarks>
	public class HunspellTermTextMorphologyInfoGenerator
	{
		private HunspellMorphingEngine _engine;
		private GenericTermWordSplitter _wordSplitter;
		private ITermTextSplitter _componentSplitter;
		private NHunspell.Hunspell _hunspell;
		private HunspellNormalizer _normalizer;
		private IHunspellWordFormFilter _wordFormFilter;

		/// <param name="engine">Dictionary words and affixes for generating word forms.</param>
		/// <param name="wordSplitter">Splits a word into components when the word has no parts yet.</param>
		/// <param name="componentSplitter">Splits a word component into the text to look up and the characters around it.</param>
		/// <param name="hunspell">Stemmer of the same dictionary.</param>
		/// <param name="normalizer">Prepares the text for the lookup.</param>
		/// <param name="wordFormFilter">Drops unwanted generated forms; may be null.</param>
		public HunspellTermTextMorphologyInfoGenerator(
			HunspellMorphingEngine engine,
			GenericTermWordSplitter wordSplitter,
			ITermTextSplitter componentSplitter,
			NHunspell.Hunspell hunspell,
			HunspellNormalizer normalizer,
			IHunspellWordFormFilter wordFormFilter)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (wordSplitter == null)
				throw new ArgumentNullException("wordSplitter");
			if (componentSplitter == null)
				throw new ArgumentNullException("componentSplitter");
			if (hunspell == null)
				throw new ArgumentNullException("hunspell");
			if (normalizer == null)
				throw new ArgumentNullException("normalizer");

			_engine = engine;
			_wordSplitter = wordSplitter;
			_componentSplitter = componentSplitter;
			_hunspell = hunspell;
			_normalizer = normalizer;
			_wordFormFilter = wordFormFilter;
		}

		/// <summary>
		/// Gets the forms of every processable word and word component of the term, indexed like
		/// <see cref="TermText.Words"/> and their parts. Hunspell gives no whole-term forms.
		/// </summary>
		public TermTextMorphologyInfo GetInfo(TermText termText)
		{
			if (termText == null)
				throw new ArgumentNullException("termText");

			TermTextPart[] words = termText.Words ?? new TermTextPart[0];

			TermTextMorphologyInfo info = new TermTextMorphologyInfo();
			info.TermForms = null;
			info.WordForms = new List<string>[words.Length];
			info.WordComponentForms = new List<string>[words.Length][];
			info.WordComponentProblemFlags = new MorphologyTermWordProblemFlags[words.Length][];

			for (int i = 0; i < words.Length; i++)
			{
				TermTextPart word = words[i];
				if (!word.IsProcessable)
					continue;

				TermTextPart[] parts = word.Parts ?? _wordSplitter.Split(word.Text).ToArray();

				info.WordComponentForms[i] = new List<string>[parts.Length];
				info.WordComponentProblemFlags[i] = new MorphologyTermWordProblemFlags[parts.Length];
				for (int j = 0; j < parts.Length; j++)
				{
					MorphologyTermWordProblemFlags problems;
					info.WordComponentForms[i][j] = GetComponentForms(parts[j].Text, out problems);
					info.WordComponentProblemFlags[i][j] = problems;
				}

				if (parts.Length == 1)
				{
					info.WordForms[i] = info.WordComponentForms[i][0];
				}
				else
				{
					// a compound the dictionary knows as one word (e.g. "well-known")
					MorphologyTermWordProblemFlags problems;
					info.WordForms[i] = GetComponentForms(word.Text, out problems);
				}
			}

			return info;
		}

		/// <summary>
		/// Gets the forms of one word component, with the characters around the looked-up text kept
		/// on each form ("юла-" gives "юла-", "юлы-", ...). Null when the dictionary does not know
		/// the text.
		/// </summary>
		private List<string> GetComponentForms(string componentText, out MorphologyTermWordProblemFlags problems)
		{
			problems = MorphologyTermWordProblemFlags.NoProblems;

			if (String.IsNullOrEmpty(componentText))
				return null;

			IList<TermTextPart> pieces = _componentSplitter.Split(componentText);
			int coreIndex = -1;
			for (int k = pieces.Count - 1; k >= 0; k--)
			{
				if (pieces[k].IsProcessable)
				{
					coreIndex = k;
					break;
				}
			}
			if (coreIndex < 0)
				return null;

			string before = String.Concat(pieces.Take(coreIndex).Select(p => p.Text));
			string after = String.Concat(pieces.Skip(coreIndex + 1).Select(p => p.Text));
			string core = pieces[coreIndex].Text;

			HunspellNormalizationResult normalized = _normalizer.Normalize(core);
			string lookupWord = normalized.NormalizedString;
			WordCase wordCase = StringHelpers.GetWordCase(core);

			// the forms of every base word the stemmer gives, and of its homonyms
			List<List<string>> candidates = new List<List<string>>();
			foreach (string stem in _hunspell.Stem(lookupWord))
			{
				List<List<string>> homonymForms;
				AddCandidate(candidates, _engine.GetWordForms(stem, lookupWord, out homonymForms));
				if (homonymForms != null)
				{
					foreach (List<string> alternative in homonymForms)
						AddCandidate(candidates, alternative);
				}
			}

			if (candidates.Count == 0)
				return null;

			// base words whose forms hold the term's own form are preferred; with none of them the
			// forms do not match the term's word
			List<List<string>> matching = candidates.Where(c => c.Contains(lookupWord, StringComparer.OrdinalIgnoreCase)).ToList();
			if (matching.Count > 1)
				problems |= MorphologyTermWordProblemFlags.MultipleBaseWords;
			else if (matching.Count == 0)
				problems |= MorphologyTermWordProblemFlags.WordFormMismatches;

			List<string> chosen = (matching.Count > 0) ? matching[0] : candidates[0];

			List<string> forms = new List<string>();
			foreach (string form in chosen)
			{
				string wordForm = StringHelpers.TransformWordCase(normalized.Denormalize(form), wordCase);
				if (_wordFormFilter != null && !_wordFormFilter.IsValidWordForm(wordForm, core))
					continue;

				wordForm = before + wordForm + after;
				if (!forms.Contains(wordForm))
					forms.Add(wordForm);
			}

			return forms;
		}

		/// <summary>
		/// Adds the forms of one base word unless they are empty or the same as forms already found.
		/// </summary>
		private static void AddCandidate(List<List<string>> candidates, List<string> forms)
		{
			if (forms == null || forms.Count == 0)
				return;

			foreach (List<string> candidate in candidates)
			{
				if (candidate.Count == forms.Count && !candidate.Except(forms, StringComparer.Ordinal).Any())
					return;
			}

			candidates.Add(forms);
		}
	}
}
