using System;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// Problems with a term text from a morphological perspective.
    /// </summary>
    [Flags()]
    public enum MorphologyTermWordProblemFlags
    {
        /// <summary>
        /// No problems.
        /// </summary>
        NoProblems = 0,

        /// <summary>
        /// Tense, number or gender of a modifier or a related word form does not match the one from a base word.
        /// </summary>
        WordFormMismatches = 1,

        /// <summary>
        /// Matching forms exist that can serve as a base word form and there are more than one such form.
        /// </summary>
        MultipleBaseWords = 2,
    }
}
