using System;
using System.Collections.Generic;
using JaldeNia.Database;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Morphology;

namespace TME
{
	/// <summary>
	/// Holds information about an evaluated termbase term.
	/// </summary>
	public class TermbaseManagerTermInfo
	{
		/// <summary>
		/// <c>TermText</c> object holding original term text and pattern important information.
		/// </summary>
		public JaldeNia.Morphology.TermText OldTerm { get; set; }

		/// <summary>
		/// Original term matching mode.
		/// </summary>
		public FlatTbMatchingMode OldMatchingMode { get; set; }

		/// <summary>
		/// Combined pattern of old and new terms - this is what will end up stored in the termbase.
		/// </summary>
		public JaldeNia.Morphology.TermText NewTerm { get; set; }

		/// <summary>
		/// New term matching mode. This is what will end up stored in the termbase.
		/// </summary>
		public FlatTbMatchingMode NewMatchingMode { get; set; }

        /// <summary>
        /// Indicates what user term pattern is going to end up saved in the termbase.
        /// </summary>
        public TermAppSuggestionSource NewTermSource { get; set; }

		/// <summary>
		/// A copy of the original unchanged termbase term.
		/// </summary>
		public FlatTbTerm TbTerm { get; set; }

		/// <summary>
		/// Index of involved term in a data source (termbase or collection of terms).
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Language of the original term.
		/// </summary>
		public string Language { get; set; }

        /// <summary>
        /// Id used by data sources to identify the term.
        /// </summary>
        public int Id
        {
            get;
            // Only code in this assembly can assign the id.
            internal set;
        }

        /// <summary>
        /// Indicates if the user has modified anything in the term editor.
        /// </summary>
        public bool IsUpdated
        {
            get
            {
                // Without both terms there is nothing to compare, so the term counts as unchanged.
                if (NewTerm == null || OldTerm == null)
                {
                    return false;
                }

                return NewTerm.Text != OldTerm.Text || NewMatchingMode != OldMatchingMode;
            }
        }

        /// <summary>
        /// Indicates if there actually was a user pattern provided by user, if it was a suggestion,
        /// or even if the new term pattern is the same as the original one.
        /// </summary>
        public bool IsInitialSuggestionModified
        {
            // For editor input, this compares against the original term. For an applied
            // suggestion, it compares against that suggestion, so picking a suggestion unchanged
            // yields false. A missing suggestion also yields false.
            get
            {
                if (NewTerm == null || OldTerm == null)
                {
                    return false;
                }

                if (NewTermSource == TermAppSuggestionSource.TermEditor)
                {
                    return NewTerm.Text != OldTerm.Text || NewMatchingMode != OldMatchingMode;
                }
                else
                {
                    TermbaseManagerSuggestion suggestion = GetSuggestion(NewTermSource);
                    if (suggestion == null || suggestion.Pattern == null)
                    {
                        return false;
                    }

                    return suggestion.Pattern.Text != NewTerm.Text || suggestion.MatchingMode != NewMatchingMode;
                }
            }
        }

        /// <summary>
        /// Returns information about the pattern actually saved in the termbase.
        /// </summary>
        public TermPatternUpdateType GetPatternUpdateType()
        {
            // The checks run in a fixed order. Missing terms give UserPattern. An unchanged term
            // gives InitialPattern, even when the source is a suggestion. Editor input gives
            // UserPattern. Only a suggestion applied without edits gives SuggestedPattern.
            if (NewTerm == null || OldTerm == null)
            {
                return TermPatternUpdateType.UserPattern;
            }

            if (NewTerm.Text == OldTerm.Text && NewMatchingMode == OldMatchingMode)
            {
                return TermPatternUpdateType.InitialPattern;
            }

            if (NewTermSource == TermAppSuggestionSource.TermEditor)
            {
                return TermPatternUpdateType.UserPattern;
            }
            else
            {
                TermbaseManagerSuggestion suggestion = GetSuggestion(NewTermSource);
                if (suggestion == null)
                {
                    return TermPatternUpdateType.UserPattern;
                }

                // SetSuggestion refused a null Pattern when this suggestion was stored.
                if (NewTerm.Text == suggestion.Pattern.Text && NewMatchingMode == suggestion.MatchingMode)
                {
                    return TermPatternUpdateType.SuggestedPattern;
                }
            }

            return TermPatternUpdateType.UserPattern;
        }

        /// <summary>
        /// Returns morphology information for the user-activated suggestion pattern.
        /// </summary>
        public TermTextMorphologyInfo GetActiveSuggestionMorphologyInfo()
        {
            // Null for editor input, or when no suggestion exists for the active source.
            if (NewTermSource != TermAppSuggestionSource.TermEditor)
            {
                TermbaseManagerSuggestion suggestion = GetSuggestion(NewTermSource);
                if (suggestion != null)
                {
                    return suggestion.MorphologyInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all suggestions of this term.
        /// </summary>
        /// <returns>A read-only list of suggestions or an empty list.</returns>
        public IList<TermbaseManagerSuggestion> GetAllSuggestions()
        {
            // The empty list is a new list and is not kept, so adding to it does not change this
            // term.
            if (_suggestedPatterns == null)
            {
                return new List<TermbaseManagerSuggestion>();
            }

            // This read-only wrapper shares the live list, so later SetSuggestion calls show
            // through it.
            return _suggestedPatterns.AsReadOnly();
        }

        /// <summary>
        /// Gets number of all suggestions for this term.
        /// </summary>
        /// <returns>Number of suggestions or zero if there are no suggestions.</returns>
        public int GetSuggestionCount()
        {
            if (_suggestedPatterns == null)
            {
                return 0;
            }

            return _suggestedPatterns.Count;
        }

        /// <summary>
        /// Gets the suggestion for this term with given suggestion source or <c>null</c> if no such suggestion exists.
        /// </summary>
        /// <param name="source">Suggestion source.</param>
        /// <returns>Suggestion existing with given source or <c>null</c> if no such suggestion exists.</returns>
        public TermbaseManagerSuggestion GetSuggestion(TermAppSuggestionSource source)
        {
            int index = GetIndexOfSuggestion(source);
            if (index >= 0)
            {
                return _suggestedPatterns[index];
            }

            return null;
        }

        /// <summary>
        /// Sets a new suggestion for this term. This overrides the existing suggestion with the same suggestion source.
        /// </summary>
        /// <param name="suggestion">Suggestion to add.</param>
        /// <exception cref="ArgumentNullException"><paramref name="suggestion"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The suggestion pattern is null.</exception>
        public void SetSuggestion(TermbaseManagerSuggestion suggestion)
        {
            // Holds at most one suggestion per source. A replacement keeps its slot and a new
            // source is appended, so the list stays in first-insertion order.
            if (suggestion == null)
            {
                throw new ArgumentNullException("suggestion");
            }
            if (suggestion.Pattern == null)
            {
                throw new ArgumentException("Suggestion pattern must not be null.");
            }

            if (_suggestedPatterns == null)
            {
                _suggestedPatterns = new List<TermbaseManagerSuggestion>();
                _suggestedPatterns.Add(suggestion);
                return;
            }

            int index = GetIndexOfSuggestion(suggestion.Source);
            if (index == -1)
            {
                _suggestedPatterns.Add(suggestion);
            }
            else
            {
                _suggestedPatterns[index] = suggestion;
            }
        }

        private int GetIndexOfSuggestion(TermAppSuggestionSource source)
        {
            if (_suggestedPatterns == null)
            {
                return -1;
            }

            // FindIndex gives -1 when no suggestion has this source.
            return _suggestedPatterns.FindIndex(
                delegate(TermbaseManagerSuggestion suggestion)
                {
                    return suggestion.Source == source;
                });
        }

        /// <summary>
        /// Stays null until the first SetSuggestion call. Every reader handles null.
        /// </summary>
        private List<TermbaseManagerSuggestion> _suggestedPatterns;
	}
}
