using System;
using System.Collections.Generic;

namespace JaldeNia.Morphology.Hunspell
{
	public class HunspellMorphingEngine
	{
		static char[] _numericalAffixSeparators = new char[] { ',' };

		const int _initialAffixCapacity = 300;
		const int _defaultInitialWordCapacity = 1000;

		/// <summary>
		/// HaveCommonPrefix compares this many leading characters; below 1 every pair of words
		/// would match.
		/// </summary>
		int _minCommonPrefix = 1; // this value must be at least 1!
		
		HunspellAffixType _affixType;
		string _currentAffixKey = String.Empty; // never null
		HunspellAffix _currentAffix; // can be null if we are fine from any reason !

		/// <summary>
		/// Affix keys are compared ordinally, so keys differing only in case are separate affixes.
		/// </summary>
		Dictionary<string, HunspellAffix> _affixes = new Dictionary<string, HunspellAffix>(_initialAffixCapacity, StringComparer.Ordinal); // !must be initialized!
		Dictionary<string, HunspellWord> _words; // this needs to be initialized before usage; to be safe against uninitilized dictionary use, leave it as _words = null;
		List<string> _compressedAffixes; // can be null!
		Dictionary<string, List<HunspellWord>> _homonyms = new Dictionary<string, List<HunspellWord>>(StringComparer.Ordinal); // needs to be initialized, never mind

		public HunspellMorphingEngine()
		{
		}

		/// <summary>
		/// Affix type that the engine is about to work with.
		/// </summary>
		public HunspellAffixType AffixType 
		{
			get { return _affixType; }
			set { _affixType = value; }
		}

		/// <param name="alternativeHomonymWordForms">Word forms that are homonyms of the <paramref name="baseWordForm"/> and are returned as an
		/// result of the method execution.</param>
		public List<string> GetWordForms(string baseWordForm, string contextualWordForm, out List<List<string>> alternativeHomonymWordForms)
		{
			List<string> wordForms = new List<string>();
			alternativeHomonymWordForms = null; // no homonyms yet
			HunspellWord word;

			// Throws if no words were loaded, because _words stays null until AddWord or
			// AllocateWordList runs.
			if (_words.TryGetValue(baseWordForm, out word))
			{
				List<HunspellWord> homonyms;
				if (_homonyms.TryGetValue(baseWordForm, out homonyms))
				{
					// Homonyms were found for the base word form. We need to get all the inflections for the homonyms first
					// and then pass the collection to the selection function that decides which homonyms take which positions.
					
					List<List<string>> allHomonymWordForms = new List<List<string>>(); // this collection of collections holds all the word forms of all homonyms
					
					foreach (HunspellWord homonymWord in homonyms)
					{
						List<string> homonymWordForms = new List<string>();
						// Each homonym is expanded only with its own affixes, but the merged affix
						// list in _words goes unused here.
						AddWordForms(homonymWord.Word, contextualWordForm, homonymWord.GetAffixes(), homonymWordForms, 1);
						if (homonymWordForms.Count > 0)
							allHomonymWordForms.Add(homonymWordForms);
					}

					// now the "result homonyms" will be stored in the wordForms; 
					wordForms = GetHomonymWordForms(allHomonymWordForms, out alternativeHomonymWordForms) ?? new List<string>();
				}
				else
				{
					AddWordForms(baseWordForm, contextualWordForm, word.GetAffixes(), wordForms, 1);
				}
			}

			return wordForms;
		}

		/// <summary>
		/// Gets all the affixes that this instance contains.
		/// </summary>
		/// <remarks>
		/// This is meant mainly for testing purposes.
		/// </remarks>
		public IEnumerable<HunspellAffix> Affixes
		{
			get
			{
				return (_affixes != null) ? _affixes.Values : null;
			}
		}
		
		#region Affix helpers
		public static string[] GetAffixes(string affixString, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			string[] affixes;

			if (compressedAffixes != null && compressedAffixes.Count > 0
				&& affixType != HunspellAffixType.NumericalSuffix)
			{
				// if the affixString is absolute, decompress it to the intended affix string
				 
				Int32 compIndex = 0;
				// Only numbers from 1 to the table size are decompressed; any other string is used
				// as literal flags.
				if (Int32.TryParse(affixString, out compIndex) && compIndex <= compressedAffixes.Count && compIndex > 0)
				{
					// -1 because compressedAffixes contains items from 0 (decompression array starts with 1)
					affixString = compressedAffixes[compIndex - 1];
				}
			}

			// SFX/OH means that all the affixes are two-letter affixes; we thus need to generate the groups of two characters
			if (affixType == HunspellAffixType.DoubleLetterSuffix)
			{
				// An odd trailing character is dropped, e.g. "AbCdE" gives "Ab" and "Cd"; under
				// two characters the result is null, not empty.
				int groupCount = affixString.Length / 2;
				if (groupCount > 0)
				{
					affixes = new string[groupCount];
					for (int i = 0; i < groupCount; i++) {
						affixes[i] = affixString.Substring(i * 2, 2);
					}
					return affixes;
				}
				else
				{
					return null;
				}
			}
			else if (affixType == HunspellAffixType.NumericalSuffix)
			{
				// SFX/911,826
				return affixString.Split(_numericalAffixSeparators);
			}

			// default
			affixes = new string[affixString.Length];
			for (int i = 0; i < affixString.Length; i++) {
				affixes[i] = affixString.Substring(i, 1);
			}

			return affixes;
		}
		#endregion

		#region Methods used internally by HunspellDictionaryLoader
		/// <summary>
		/// Adds a word with affixes and applies the affixes directly. (This method is used internally by the library and should be used for testing purposes only. It is porbably not
		/// very efficient way to do it.)
		/// </summary>
		internal void AddWord(string word, string affixes)
		{
			if (_words == null)
				_words = new Dictionary<string, HunspellWord>(_defaultInitialWordCapacity, StringComparer.Ordinal); // make sure it is initialized

			HunspellWord homonym;
			// For a repeated word the stored entry collects the union of all affixes, and each
			// spelling is also kept apart as a homonym.
			if (_words.TryGetValue(word, out homonym))
			{
				// a word with the same name already exists; create a homonym for it
				HunspellWord homo = null;
				List<HunspellWord> homonyms = null;
				if (_homonyms.ContainsKey(word))
				{
					homonyms = _homonyms[word];
				}
				else
				{
					homonyms = new List<HunspellWord>();
					
					// the already existing word becomes the first homonym
					homo = new HunspellWord();
					homo.Word = homonym.Word;
					homo.SetAffixes(homonym.GetAffixes());
					homonyms.Add(homo);
					
					_homonyms.Add(word, homonyms);
				}

				homo = new HunspellWord();
				homo.Word = word;
				homo.SetAffixes(affixes, _affixType, _compressedAffixes);
				homonyms.Add(homo);

				homonym.AddAffixes(affixes, _affixType, _compressedAffixes);
			}
			else
			{ 	// just add the word
				homonym = new HunspellWord();
				homonym.Word = word;
				homonym.SetAffixes(affixes, _affixType, _compressedAffixes);
				_words.Add(word, homonym);
			}
		}

		/// <summary>
		/// Starts a new affix --> it is also registered under the <b>affixKey</b> key and can be applied at the end of dictionary loading.
		/// </summary>
		/// <param name="isSuffix">Tells whether we are a suffix (<code>true</code>) or a prefix (<code>false</code>)</param>
		/// <param name="affixKey">Key of this affix, can't be null. This key should be used when referring to this affix in the <i>affx</i> file or words (like 'word/SFX/affix').</param>
		/// <param name="combineWithOtherAffixes">If the <code>true</code> then the new affix can be a combined affix.</param>
		internal void StartAffix(bool isSuffix, string affixKey, bool combineWithOtherAffixes, int affixVariantCount)
		{
			SetCurrentAffix(isSuffix, affixKey, combineWithOtherAffixes);

			// if the count of variants is bigger than zero, allocate the variants list
			// otherwise just get through 
			if (affixVariantCount > 0)
				_currentAffix.AllocateAffixVariants(affixVariantCount);
		}

		internal void AddAffixVariant(string affixKey, bool isSuffix, string strippedSubstring, string condition, string addition)
		{
			// Switching keys keeps prefix or suffix kind and combinability from when the affix was
			// first created; isSuffix applies only to a new key.
			if (_currentAffixKey == null || _currentAffixKey != affixKey)
			{
				SetCurrentAffix(isSuffix, affixKey, true);
			}

			// add a new variant; note that the current affix is always a suffix or a prefix and we can not work with both allowed at the same time
			_currentAffix.AddVariant(strippedSubstring, condition, addition, _affixType, _compressedAffixes);
		}

		/// <summary> Preallocates the word list </summary>
		/// <param name="capacity">Intial capacity of the word list to allocate; if it is 0 or less, the default capacity is used</param>
		internal void AllocateWordList(int capacity)
		{
			if (capacity <= 0)
				capacity = _defaultInitialWordCapacity;

			_words = new Dictionary<string, HunspellWord>(capacity, StringComparer.Ordinal);
		}

		internal void AllocateAffixCompressionList(int capacity)
		{
			if (capacity <= 0)
				capacity = 10;
				
			_compressedAffixes = new List<string>(capacity);
		}
		
		internal void  AddAffixCompressionEntry(string affixes)
		{
			if (_compressedAffixes == null)
				_compressedAffixes = new List<string>();
			_compressedAffixes.Add(affixes);
		}
		#endregion

		#region Homonym helpers
		private List<string> GetHomonymWordForms(List<List<string>> allHomonymWordForms, out List<List<string>> alternativeHomonymWordForms)
		{
			// NOTE: method assummes the fact that the passed collections are ordered alphabeticly
			alternativeHomonymWordForms = new List<List<string>>();

			// let's see what value we got there
			if (allHomonymWordForms == null || allHomonymWordForms.Count == 0)
				return null; // no homonym wordforms

			if (allHomonymWordForms.Count == 1)
				return allHomonymWordForms[0]; // the one and only

			// Starting at 0 means a homonym is chosen only with at least one shared leading
			// character; a tie keeps the earlier one.
			int maxHomonymIndex = -1;
			int maxHomonymPosition = 0;
			for (int i = 0; i < allHomonymWordForms.Count; i++)
			{
				List<string> currentHomonym = allHomonymWordForms[i];

				// check if we have this homonym count bigger than previous, then make it the first
				// NOTE: the previous must be bigger than zero since the equal position is given the preceedence
				int commonCharCount = 0;

				if (currentHomonym.Count == 1)
				{
					// just one 
					commonCharCount = currentHomonym[0].Length;
				}
				else
				{
					string compareTo = currentHomonym[0];
					int charIndex = 0;
					char compareChar;
					bool hasCommonChar = true;
					
					// Assumes the first form is not empty, since compareTo[0] is read before any
					// length check.
					do
					{
						compareChar = compareTo[charIndex];
						for (int j = 1; j < currentHomonym.Count; j++)
						{
							if (currentHomonym[j].Length >= (charIndex + 1))
							{
								if (compareChar == currentHomonym[j][charIndex])
									continue;
							}
							
							hasCommonChar = false;
							break;
						}
						
						if (hasCommonChar)
							++commonCharCount;

						charIndex++;
					} while (hasCommonChar && charIndex < compareTo.Length);
				}

				if (commonCharCount > maxHomonymPosition)
				{
					maxHomonymPosition = commonCharCount;
					maxHomonymIndex = i;
				}
			}

			if (maxHomonymIndex >= 0)
			{
				for (int i = 0; i < allHomonymWordForms.Count; i++)
				{
					if (i != maxHomonymIndex)
					{
						alternativeHomonymWordForms.Add(allHomonymWordForms[i]);
					}
				}
				return allHomonymWordForms[maxHomonymIndex];
			}

			return null;
		}
		#endregion

		private bool HaveCommonPrefix(string word1, string word2)
		{
			if (word1 == null || word2 == null)
				return false;

			int minSize = (word1.Length < word2.Length) ? word1.Length : word2.Length;
			return ((minSize >= _minCommonPrefix) && String.Equals(word1.Substring(0, _minCommonPrefix), word2.Substring(0, _minCommonPrefix), StringComparison.OrdinalIgnoreCase));
		}

		/// <param name="wordForms">A collection of word forms which we generate and add to this collection.</param>
		/// <remarks>The <paramref name="wordForms"/> collections is apended with much more items than is actualy given by the Hunspell operation. I think
		/// it is because we do not recognize similar letters which were combined on Assembling.</remarks>
		private void AddWordForms(string baseWordForm, string contextualWordForm, string[] affixes, List<string> wordForms, int depth)
		{
			// The base form is added only when its first character matches the contextual form
			// ignoring case, but its affixes are still expanded.
			if (HaveCommonPrefix(baseWordForm, contextualWordForm))
				wordForms.Add(baseWordForm);

			// we allow two levels deeper
			if (depth > 2)
				return;
			depth++;

			HunspellAffix affix;
			if (affixes != null && affixes.Length > 0)
			{
				for (int i = 0; i < affixes.Length; i++)
				{
					if (_affixes.TryGetValue(affixes[i], out affix))
					{
						foreach (HunspellWordForm wf in affix.GetWordForms(baseWordForm, contextualWordForm))
						{
							// A depth of 10 for a non-combinable affix keeps its result but stops
							// further affixes on it.
							AddWordForms(wf.Word, contextualWordForm, wf.AdditionalAffixes, wordForms, affix.IsCombinable ? depth : 10);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the <see cref="HunspellMorphingEngine._currentAffix"/>, <see cref="HunspellMorphingEngine._currentAffixKey"/> to
		/// the affix identified by the <paramref name="affixKey"/>. If the affix does not exist, then a new affix is created and
		/// stored in the list of affixes stored in the instance of this class
		/// </summary>
		private void SetCurrentAffix(bool isSuffix, string affixKey, bool isCombinableWithOtherAffixes)
		{
			HunspellAffix affix;
			if (_affixes.TryGetValue(affixKey, out affix))
			{
				_currentAffix = affix;
			}
			else
			{
				// create new
				_currentAffix = new HunspellAffix(affixKey, isSuffix, isCombinableWithOtherAffixes);
				_affixes.Add(affixKey, _currentAffix);
			}
			// Later AddAffixVariant calls with the same key skip the dictionary lookup.
			_currentAffixKey = affixKey; 
		}
	}
}
