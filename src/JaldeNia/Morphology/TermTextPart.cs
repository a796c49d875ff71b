namespace JaldeNia.Morphology
{
    /// <summary>
    /// A piece of a term text: a word of a <see cref="TermText"/> (a processable word, or a run of
    /// spaces, punctuation and numbers), or a component of such a word.
    /// </summary>
    public class TermTextPart
    {
        /// <summary>
        /// The text of the part, including any fuzzy symbols ("|", "*") it holds.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// <c>True</c> for a word (or word component) that has letters and can be inflected;
        /// <c>false</c> for spaces, punctuation and numbers.
        /// </summary>
        public bool IsProcessable { get; set; }

        /// <summary>
        /// The components of a processable word, whose texts make up <see cref="Text"/>;
        /// <c>null</c> for non-processable words and for the components themselves.
        /// </summary>
        public TermTextPart[] Parts { get; set; }
    }
}
