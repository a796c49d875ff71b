using System;
using System.Collections.Generic;
using System.Linq;
using JaldeNia.Morphology;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// This word form filter has been developed specifically for our English Hunspell dictionary.
	/// </summary>
	/// <remarks>
	/// It has been developed after inspecting basic examples of usage. Surely English is much more
	/// complicated and this implementation is not guaranteed to work in its entirety. 
	/// </remarks>
	public class EnHunspellWordFormFilter : IHunspellWordFormFilter
	{
		/// <summary>
		/// Location of the standard suffix found in a term word; both fields are -1 when none was
		/// found.
		/// </summary>
		struct StandardSuffixInfo
		{
			public static StandardSuffixInfo Empty = new StandardSuffixInfo(-1, -1);
			public StandardSuffixInfo(int arrayIndex, int pos)
			{
				StandardSuffixArrayIndex = arrayIndex;
				StandardSuffixPos = pos;
			}

			public int StandardSuffixArrayIndex
			{
				get;
				private set;
			}

			public int StandardSuffixPos
			{
				get;
				private set;
			}
		}

		string[] _standardSuffixes;
		/// <summary>
		/// Item1 is -1 if a listed exception suffix is not in the suffix array, and then it never
		/// matches a found suffix.
		/// </summary>
		List<Tuple<int, int>> _standardSuffixSubtractions; // item1: suffix array index, item2: number of common chars to subtract
		string[] _nonVariableWords;
		
		public EnHunspellWordFormFilter()
		{
			CreateStandardSuffixes();
			CreateNonVariableWords();
		}

		public bool IsValidWordForm(string wordForm, string termWord)
		{
			if (String.IsNullOrEmpty(wordForm))
				return false;

			// if the termWord is a non-variable word, then filtering is handled differently
			if (IsNonVariableWord(termWord))
				return String.Equals(termWord, wordForm, StringComparison.OrdinalIgnoreCase);

			// check for standard suffixes
			StandardSuffixInfo lastSuffixInfo = GetStandardSuffixInfo(termWord);
			// A term word with none of the standard suffixes anywhere in it accepts every
			// non-empty word form.
			if (lastSuffixInfo.StandardSuffixArrayIndex == -1 || lastSuffixInfo.StandardSuffixPos < 0)
				return true; // no standard suffix, must be a standalone word

			// yet another exception with "ly" suffix
			// when we have a word ending with "ly", such as "home" and home" >> "home + ly" then:
			//	home+ly+ment (homely+ment), home+ly+ss (homeliness) and home+ly+y (homely+y) end up to valid word forms of homely
			// although they are clearly valid (which they are), we want to get rid of the "ly" suffix and keep the core
			// to do that we want to subtract the number of character of the original "ly" (= 2)
			Int32 charSubtractionCount = 0;
			// The cut keeps the found suffix minus the subtraction count, so for "homely" the
			// suffix "ly" at position 4 gives 4 + 2 - 1 = 5 and the base "homel".
			if (_standardSuffixSubtractions != null && _standardSuffixSubtractions.Count > 0)
			{
				int index = _standardSuffixSubtractions.FindIndex(
					delegate(Tuple<int, int> sinfo)
					{
						return sinfo.Item1 == lastSuffixInfo.StandardSuffixArrayIndex;
					});
				if (index >= 0)
					charSubtractionCount = _standardSuffixSubtractions[index].Item2;
			}

			// now clear the standard suffix from the end and match the rest with the word part of the word form
			string wordBase = termWord.Substring(
				0,
				lastSuffixInfo.StandardSuffixPos + _standardSuffixes[lastSuffixInfo.StandardSuffixArrayIndex].Length - charSubtractionCount);

			// Only a prefix match is tested, so any word form that begins with the base is
			// accepted.
			return wordForm.StartsWith(wordBase, StringComparison.OrdinalIgnoreCase);
		}

		#region Internally used helper methods
		private void CreateStandardSuffixes()
		{
			_standardSuffixes = new string[] {
				"ment", 
				"ness", 
				"ive",
				"ivit",
				"ed", 
				"ing",
				"er",
				"ion",
				"ibl",
				"abl",
				"ly", 
				"th" 
			};

			// the suffic array has to be sorted for binary lookup
			Array.Sort(_standardSuffixes, StringComparer.Ordinal);

			// exceptions with suffixes
			_standardSuffixSubtractions = new List<Tuple<int, int>>();

			// exception defintions ("suffix" --> number of chars to subtract)
			string[] ssuffixes = new string[] { "ly" };
			// Each entry pairs with the suffix at the same index in ssuffixes; the two arrays must
			// stay the same length.
			Int32[] schars = new Int32[] { 1 };

			// get exception definitions in standard suffix array
			for (Int32 i = 0; i < ssuffixes.Length; i++)
			{
				// Must run after the sort, because BinarySearch needs ordinally sorted input and
				// the stored index refers to the sorted order.
				int n = Array.BinarySearch(_standardSuffixes, ssuffixes[i], StringComparer.Ordinal);
				_standardSuffixSubtractions.Add(new Tuple<int,int>(n, schars[i]));
			}
		}

		private bool IsNonVariableWord(string word)
		{
			// The list is sorted ordinally but searched ignoring case; this holds only while every
			// entry is lowercase ASCII.
			return (Array.BinarySearch(_nonVariableWords, word, StringComparer.OrdinalIgnoreCase) >= 0);
		}

		private void CreateNonVariableWords()
		{
			_nonVariableWords = new string[] { 
				"a", "an", "and", "about", "across", "against", "along", "among", "around", "as", "at", 
				"before", "below", "beneath", "beyond", "by", "despite", 
				"during", "for", "from", "in", "inside", "into", "or", "of", "off", "on", "onto", "out", "over",
				"since", "the", "than", "through", "to", "under", "until", "up", "upon", "via", "with", "within", "without" 
			};

			// sort it for binary lookup
			Array.Sort(_nonVariableWords, StringComparer.Ordinal);
		}

		/// <summary>
		/// Picks the suffix whose last occurrence starts furthest right, even in mid-word, so
		/// "ment" in "mentor" is found at 0. On equal positions the earlier suffix in sorted order
		/// wins.
		/// </summary>
		private StandardSuffixInfo GetStandardSuffixInfo(string termWord)
		{
			int maxPos = -1;
			int maxPosIndex = -1;
			for (int i = 0; i < _standardSuffixes.Length; i++)
			{
				int lastIndex = termWord.LastIndexOf(_standardSuffixes[i], StringComparison.OrdinalIgnoreCase);
				if (lastIndex > maxPos)
				{
					maxPos = lastIndex;
					maxPosIndex = i;
					
					// if the suffix we found is at the end of the word, we just cannot get something better
					if (maxPos + _standardSuffixes[i].Length == termWord.Length)
						break; // no need to look for another suffix
				}
			}

			if (maxPosIndex >= 0)
				return new StandardSuffixInfo(maxPosIndex, maxPos);

			return StandardSuffixInfo.Empty;
		}
		#endregion
	}
}
