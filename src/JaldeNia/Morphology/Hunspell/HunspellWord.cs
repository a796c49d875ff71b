using System;
using System.Collections.Generic;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// One word of a Hunspell dictionary (.dic) together with the affix flags it may take.
	/// </summary>
	public class HunspellWord
	{
		private string[] _affixes;

		public HunspellWord()
		{
		}

		/// <summary>
		/// Gets or sets the word as written in the dictionary.
		/// </summary>
		public string Word { get; set; }

		/// <summary>
		/// Gets the affix flags of the word; null when it has none.
		/// </summary>
		public string[] GetAffixes()
		{
			return _affixes;
		}

		/// <summary>
		/// Sets the affix flags of the word.
		/// </summary>
		public void SetAffixes(string[] affixes)
		{
			_affixes = affixes;
		}

		/// <summary>
		/// Sets the affix flags from the flag string of a dictionary line (e.g. "ABC", "AaBb",
		/// "101,102" or an AF alias number).
		/// </summary>
		public void SetAffixes(string affixString, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			_affixes = String.IsNullOrEmpty(affixString) ? null : HunspellMorphingEngine.GetAffixes(affixString, affixType, compressedAffixes);
		}

		/// <summary>
		/// Adds the flags of the flag string that the word does not have yet.
		/// </summary>
		public void AddAffixes(string affixString, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			if (String.IsNullOrEmpty(affixString))
				return;

			string[] newAffixes = HunspellMorphingEngine.GetAffixes(affixString, affixType, compressedAffixes);
			if (newAffixes == null)
				return;

			List<string> affixes = (_affixes != null) ? new List<string>(_affixes) : new List<string>();
			foreach (string affix in newAffixes)
			{
				if (!affixes.Contains(affix))
					affixes.Add(affix);
			}
			_affixes = affixes.ToArray();
		}
	}
}
