using System.Collections.Generic;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// The word forms a morphology engine found for a <see cref="TermText"/>. The arrays are indexed
    /// exactly like <see cref="TermText.Words"/> and the words' <see cref="TermTextPart.Parts"/>.
    /// </summary>
    public class TermTextMorphologyInfo
    {
        /// <summary>
        /// Forms of the whole term, or <c>null</c> when the engine gives only word forms.
        /// </summary>
        public IEnumerable<string> TermForms { get; set; }

        /// <summary>
        /// Forms of each word; an entry may be <c>null</c> (e.g. for non-processable words).
        /// </summary>
        public List<string>[] WordForms { get; set; }

        /// <summary>
        /// Forms of each component of each word.
        /// </summary>
        public List<string>[][] WordComponentForms { get; set; }

        /// <summary>
        /// Problems found for each component of each word; a processable word has at least one
        /// entry.
        /// </summary>
        public MorphologyTermWordProblemFlags[][] WordComponentProblemFlags { get; set; }
    }
}
