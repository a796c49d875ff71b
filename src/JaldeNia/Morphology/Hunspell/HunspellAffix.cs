using System;
using System.Collections.Generic;
using System.Text;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// A named prefix or suffix rule holding its variants, each of which strips one substring and
	/// adds another.
	/// </summary>
	public class HunspellAffix
	{
		private List<HunspellAffixVariant> _variants;
		private string _key;
		/// <summary>
		/// Bit n is set when some variant strips n characters, so for strips of "", "y" and "ier"
		/// the value is 1 + 2 + 8 = 11.
		/// </summary>
		private int _variantLengthFlags;
		private bool _isSuffix = true;
		private bool _isCombinable = true;

		#region Constructors

		public HunspellAffix()
		{
		}

		public HunspellAffix(string key, bool isSuffix, bool isCombinable)
			: this()
		{
			_key = key;
			_isSuffix = isSuffix;
			_isCombinable = isCombinable;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the key of the affix
		/// </summary>
		public string Key { 
			get { return _key; }
			private set { _key = value; }
		}

		/// <summary>
		/// Gets or sets the flag which tells whether the affix is a suffix or a prefix.
		/// </summary>
		public bool IsSuffix
		{
			get { return _isSuffix; }
			private set { _isSuffix = value; }
		}

		/// <summary>
		/// Gets or sets the flag that tells if the prefix/suffix is combinable with other
		/// suffixes/prefixes.
		/// </summary>
		public bool IsCombinable
		{
			get { return _isCombinable; }
			private set { _isCombinable = value; }
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Adds an affix variant from the passed parameters.
		/// </summary>
		/// <param name="strippedSubstring">Can be either a suffix or prefix.</param>
		/// <param name="condition">Rule expressions prepended to the <c>strippedSubstring</c></param>
		/// <param name="addition">Part that is prepended or appended to the word after we have
		/// removed the <c>strippedSubstring</c> part</param>
		/// <remarks>
		/// If the value of <code>strippedSubstring</code> is zero ("0"), then it is substitudted
		/// with an empty string.
		/// </remarks>
		public void AddVariant(string strippedSubstring, string condition, string addition, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			if (strippedSubstring == "0") strippedSubstring = String.Empty;
			if (addition == "0") addition = String.Empty;

			// Variants that strip more than nine characters are dropped without notice, which
			// keeps the length flags within bits 0 to 9.
			if (strippedSubstring.Length <= 9)
			{
				_variantLengthFlags |= JaldeNia.Math.MathHelpers.PowerOfTwo(strippedSubstring.Length);

				HunspellAffixVariant a = new HunspellAffixVariant();
				a.Create(strippedSubstring, condition, addition, affixType, compressedAffixes);

				if (_variants == null)
					_variants = new List<HunspellAffixVariant>();

				_variants.Add(a);
			}
		}

		/// <summary>
		/// Gets all the variants in this affix.
		/// </summary>
		/// <returns>Returns all affix variants (parts of the affix after a "SFX/PFX" word against affix compression) in this affix.</returns>
		public List<HunspellAffixVariant> GetVariants()
		{
			return _variants;
		}

		/// <summary>
		/// Gets all the possible word forms from the <paramref name="baseWordForm"/> according to this particular affix.
		/// </summary>
		/// <param name="baseWordForm">Word from which a new word form is generated.</param>
		/// <param name="contextualWordForm">Tells what the word forms generated must look like not to be skipped. If an empty string is passed, no filter is executed.</param>
		/// <returns>Returns the list of all generated word forms.</returns>
		public List<HunspellWordForm> GetWordForms(string baseWordForm, string contextualWordForm)
		{
			List<HunspellWordForm> forms = new List<HunspellWordForm>();

			// if there are no variants, go away!
			if (_variants == null)
				return forms;
			
			// check the variant lengths
			int maxAllowedFlags = 0;
			// The loop ends once every set length bit has been passed or the strip would reach the
			// whole word, so a strip as long as the word is never tried.
			int maskBit = 0;
			bool varIsValid = false;
			if (_variantLengthFlags > 0 && _variants.Count > 0)
			{
				for (int i = 0; maxAllowedFlags < _variantLengthFlags && i < baseWordForm.Length; i++)
				{
					maskBit = JaldeNia.Math.MathHelpers.PowerOfTwo(i);
					if ((_variantLengthFlags & maskBit) == maskBit)
					{
						string substring = null;

						// get the stripped substring either from the end or from the beginning of the base word form, depending on whether we are working with
						// a suffix or a prefix
						if (i == 0)
							substring = String.Empty; // this is the case for no stripping of the last suffix (like in the case of adding 'a' against 'foo'/'SFX/bar'
						else
							substring = _isSuffix ? baseWordForm.Substring(baseWordForm.Length - i) : baseWordForm.Substring(0, i);

						foreach (HunspellAffixVariant a in _variants)
						{
							if (a.StrippedSubstring == substring)
							{
								// now, check the special case with prefixes; if we do not do that, wrong words get accepted
								if (!_isSuffix)
								{
									string addition = a.Addition;
									
									// first check if the addition is empty -- if so, just let the valid flag be true
									// its just that sometimes validity is more complex and we need to check for more things in that case
									if (addition.Length == 0
										|| contextualWordForm.Length == 0
										|| (addition.Length < contextualWordForm.Length
											&& String.Equals(addition, contextualWordForm.Substring(0, addition.Length), StringComparison.OrdinalIgnoreCase)))
									{
										varIsValid = true;
									}
									else
									{
										// otherwise keep the variant only if it has additional affixes attached to it like:
										// hyper-/SFX/super
										varIsValid = (a.AdditionalAffixes != null && a.AdditionalAffixes.Length != 0);
									}
								}
								else
								{
									// in cases of suffixes, we just let it be
									varIsValid = true;
								}

								if (varIsValid && a.TestCondition(baseWordForm, _isSuffix))
								{
									HunspellWordForm f = new HunspellWordForm();
									if (_isSuffix) // suffix
										f.Word = baseWordForm.Substring(0, baseWordForm.Length - i) + a.Addition;
									else // prefix
										f.Word = a.Addition + baseWordForm.Substring(i);
									f.AdditionalAffixes = a.AdditionalAffixes;

									forms.Add(f);
								}
							}
						}
					}

					maxAllowedFlags += maskBit;
				}
			}
			
			return forms;
		}
		#endregion

		public string GetDebugInfo()
		{
			StringBuilder sb = new StringBuilder(120);

			sb.Append(
				String.Format(
				"Affix '{0}', IsSuffix={1}, VariantFlags={2}", 
				_key, 
				_isSuffix, 
				_variantLengthFlags));
				
			if (_variants != null)
			{
				sb.Append("\n  Variants:\n");
				foreach (HunspellAffixVariant v in _variants)
				{
					sb.Append("    " + v.GetDebugInfo() + "\n");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Replaces any existing variants with an empty list of the given capacity.
		/// </summary>
		internal void AllocateAffixVariants(int size)
		{
			if (size <= 0)
				throw new ArgumentException("Argument is invalid", "size");

			_variants = new List<HunspellAffixVariant>(size);
		}

	}
}
