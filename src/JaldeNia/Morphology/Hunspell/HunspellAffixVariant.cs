using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Parts (inner variants) of affixes are stored in this structure.
	/// </summary>
	/// <remarks>
	/// For example the suffix 'SFX/ier/rier': "ier" is the stripped
	/// substring and the "rier" is the addition. "0" means empty placeholder
	/// and thus we cannot use the <see cref="System.String.IsNullOrEmpty(string)" /> method
	/// since there might in fact be "0" stored either in the <see cref="StrippedSubstring"/>
	/// property or in the <see cref="Addition"/> property.
	/// Term Morphology Editor changes that behaviour and before assigning these properties it
	/// checks if the value is not "0" and if so, then empty string (<see cref="String.Empty"/>) is assigned 
	/// instead. This behaviour is defined in <see cref="HunspellAffix.AddVariant"/>.
	/// </remarks>
	public class HunspellAffixVariant
	{
		/// <summary>
		/// Both strings are already converted from "0" to empty by HunspellAffix.AddVariant.
		/// </summary>
		private string _strippedSubstring;
		private string _addition;
		/// <summary>
		/// Null means no condition, so every word passes; each entry tests one character position.
		/// </summary>
		private IHunspellRuleExpression[] _conditions;
		private string[] _additionalAffixes;

		#region Constructors

		// non-parametrized constructor is necessary for Xml (de)serialization
		public HunspellAffixVariant()
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Initializes all the instance properties.
		/// </summary>
		internal void Create(string strippedSubstring, string condition, string addition, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			this._strippedSubstring = strippedSubstring;
		
			SetCondition(condition);
			SetAddition(addition, affixType, compressedAffixes);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the part of a suffix/prefix that is removed when prepending/appending 
		/// the <see cref="Addition"/>.
		/// </summary>
		/// <remarks>
		/// For example for the suffix 'SFX/y/ier' of the suffix 'SFX/ier/rier' the stripped substring
		/// is 'ier'.
		/// </remarks>
		public string StrippedSubstring { 
			get { return _strippedSubstring; }
		}

		/// <summary>
		/// Gets or sets the part that is prepended or appended after the stripped substring is
		/// removed from a suffix/prefix.
		/// </summary>
		/// <remarks>
		/// For example for the suffix 'SFX/y/ier' of the suffix 'SFX/ier/rier' the addition
		/// is 'y' and thus for example the word "flier" in this case generates a word form "flyer".
		/// </remarks>
		public string Addition {
			get { return _addition; }
		}

		/// <summary>
		/// Additional affixes to be generated (these may also be compressed as "SFX/whatever").
		/// </summary>
		public string[] AdditionalAffixes
		{
			get { return _additionalAffixes; }
		}
		#endregion

		public string GetDebugInfo()
		{
			StringBuilder sb = new StringBuilder(100);
			sb.Append(String.Format("Strip '{0}', add '{1}', if (", StrippedSubstring, Addition));
			
			if (_conditions != null && _conditions.Length > 0)
			{
				for (int i = 0; i < _conditions.Length; i++)
				{
					HunspellCharExpression cc = _conditions[i] as HunspellCharExpression;
					if (cc != null)
					{
						sb.Append(cc.Character.ToString());
					}
					else
					{
						HunspellCharClassExpression cce = _conditions[i] as HunspellCharClassExpression;
						if (cce != null)
						{
							sb.Append("[" + (cce.IsNegated ? "^" : "") + cce.CharList + "]");
						}
					}
				}
			}

			sb.Append("), additional affixes (");
			if (_additionalAffixes != null && _additionalAffixes.Length > 0)
			{
				for (int i = 0; i < _additionalAffixes.Length; i++)
				{
					sb.Append((i == 0 ? "" : ", ") + "'" + _additionalAffixes[i] + "'");
				}
			}
			sb.Append(")");
			
			return sb.ToString();
		}

		public bool TestCondition(string word, bool isSuffix)
		{
			if (_conditions == null)
				return true;

			int condSize = _conditions.Length;

			// A word shorter than the condition always fails.
			if (condSize <= word.Length)
			{
				bool cond = true;

				string subWord;

				if (isSuffix)
				{
					// test from the end backwards
					subWord = word.Substring(word.Length - condSize);
					for (int i = condSize - 1; i >= 0; i--)
					{
						// subWord has the condition's length, so index i lines up the condition
						// with the word's last characters.
						if (!_conditions[i].Test(subWord[i]))
						{
							cond = false;
							break;
						}
					}
				}
				else
				{
					// test from the beginning
					subWord = word.Substring(0, condSize);
					for (int i = 0; i < condSize; i++)
					{
						if (!_conditions[i].Test(subWord[i]))
						{
							cond = false;
							break;
						}
					}
				}

				return cond;
			}

			return false;
		}

		#region Private methods

		private void SetAddition(string addition, HunspellAffixType affixType, List<string> compressedAffixes)
		{
			// Text after the first '/' holds further affix flags, decoded with the same affix type
			// and compression table.
			int slashPos = addition.IndexOf('/');
			if (slashPos >= 0)
			{
				_addition = addition.Substring(0, slashPos);
				_additionalAffixes = HunspellMorphingEngine.GetAffixes(addition.Substring(slashPos + 1), affixType, compressedAffixes);
			}
			else
			{
				_addition = addition;
				_additionalAffixes = null;
			}
		}

		private void SetCondition(string condition)
		{
			// An empty condition or the single "." means no condition.
			if (!String.IsNullOrEmpty(condition)
				&& condition != ".")
			{
				ParseCondition(condition);
			}
			else
			{
				_conditions = null;
			}
		}

		/// <remarks><para>The parsed string might look like ie. [^ABc]fg[^z]</para>
		/// <para>The first condition is NOT OR-class (<see cref="HunspellCharClassExpression.IsNegated"/> type) containing "ABc" string (<see cref="HunspellCharClassExpression.CharList"/>).
		/// The <see cref="HunspellCharExpression.Character"/> condition uses provided 'f' and 'g' characters.</para>
		/// <para>Using regeular expressions this could be written as (?m)[^ABc].{2}[^z]</para></remarks>
		private void ParseCondition(string condition)
		{
			// The first pass only counts rules so the array can be sized exactly; the second pass
			// must split the string the same way.
			int conditionSize = condition.Length;
			int i = 0;
			int bracketIndex = 0;
			int ruleSize = 0;
			while (i < conditionSize)
			{
				if (condition[i] == '[')
				{
					bracketIndex = condition.IndexOf(']', i + 1);
					
					// must be bigger than i, no difference if we use '>' or '>=' since no condition can start with [] chars
					if (bracketIndex > i)
					{
						// A '[' with no closing ']' counts as a literal '[' character, in both
						// passes.
						i = bracketIndex + 1;
					}
					else
					{
						i++;
					}
				}
				else
				{
					i++;
				}
				
				ruleSize++;
			}

			if (ruleSize > 0)
			{
				_conditions = new IHunspellRuleExpression[ruleSize];
				int ruleIndex = 0;
				i = 0;
				while (i < conditionSize)
				{
					if (condition[i] == '[')
					{
						bracketIndex = condition.IndexOf(']', i + 1);

						if (bracketIndex > i)
						{
							_conditions[ruleIndex] = GetCharClassRule(condition.Substring(i + 1, bracketIndex - i - 1)); // get the value between the brackets (jump over them)
							i = bracketIndex + 1;
						}
						else
						{
							_conditions[ruleIndex] = new HunspellCharExpression(condition[i]);
							i++;
						}
					}
					else
					{
						_conditions[ruleIndex] = new HunspellCharExpression(condition[i]);
						i++;
					}

					ruleIndex++;
				}
			}
		}

		/// <exception cref="ArgumentNullException">Thrown, if the passed string is null</exception>
		private HunspellCharClassExpression GetCharClassRule(string charClassString)
		{
			if (charClassString == null)
				throw new ArgumentNullException("charClassString");

			HunspellCharClassExpression rule = new HunspellCharClassExpression();

			// An empty class "[]" cannot come from the parser, because a ']' right after '['
			// closes the search at i + 1.
			if (charClassString.Length > 0)
			{
				if (charClassString[0] == '^')
				{
					rule.IsNegated = true;
					rule.CharList = charClassString.Substring(1);
				}
				else
				{
					rule.IsNegated = false;
					rule.CharList = charClassString;
				}
			}

			return rule;
		}
		#endregion
	}
}
