using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Morphology;

namespace TME
{
    /// <summary>
    /// Contains information about a term suggestion. This may be either initial term or user- or app-suggested term.
    /// </summary>
    public class TermbaseManagerSuggestion
    {
        /// <summary>
        /// Term source text pattern of the suggestion.
        /// </summary>
        public TermText Pattern { get; set; }

        /// <summary>
        /// <c>TermMorphologyInfo</c> for this suggestion, with language/engine selection information included.
        /// </summary>
        public TermTextMorphologyInfo MorphologyInfo { get; set; }

        /// <summary>
        /// Suggested matching mode.
        /// </summary>
        public FlatTbMatchingMode MatchingMode { get; set; }

        /// <summary>
        /// Suggestion source.
        /// </summary>
        public TermAppSuggestionSource Source { get; set; }
    }
}
