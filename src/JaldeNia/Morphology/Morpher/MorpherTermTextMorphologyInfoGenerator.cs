using System;
using System.Collections.Generic;

namespace JaldeNia.Morphology.Morpher
{
    /// <summary>
    /// Finds the forms of a term with the Morpher web service: the service declines the whole
    /// phrase, and each declined phrase is read back into words and components, which are lined
    /// up with the term's own words by position.
    /// </summary>
    public class MorpherTermTextMorphologyInfoGenerator
    {
        private readonly TermTextReader _reader;
        private readonly MorpherService _service;

        /// <summary>
        /// Creates the generator.
        /// </summary>
        /// <param name="reader">Reads the declined phrases into words.</param>
        /// <param name="service">The Morpher web service client.</param>
        public MorpherTermTextMorphologyInfoGenerator(TermTextReader reader, MorpherService service)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            _reader = reader;
            _service = service;
        }

        /// <summary>
        /// Gets or sets whether only the service's cache is asked (no request is sent).
        /// </summary>
        public bool UseMorpherCacheOnly { get; set; }

        /// <summary>
        /// Gets the forms of the term: the forms of the whole term, and of every processable word
        /// and word component, indexed like <see cref="TermText.Words"/> and their parts. Returns
        /// null when only the cache is asked and it has no forms of the term.
        /// </summary>
        /// <exception cref="MorpherException">The service refused the term or the user.</exception>
        /// <exception cref="System.Net.WebException">The service could not be reached or timed out.</exception>
        public TermTextMorphologyInfo GetInfo(TermText termText, MorpherLanguage language)
        {
            if (termText == null)
                throw new ArgumentNullException(nameof(termText));

            List<string> forms = UseMorpherCacheOnly
                ? _service.GetDeclensionFromCache(termText.Text, language)
                : _service.GetDeclension(termText.Text, language);
            if (forms == null)
                return null;

            TermTextPart[] words = termText.Words ?? new TermTextPart[0];
            TermTextMorphologyInfo info = new TermTextMorphologyInfo();
            info.TermForms = forms;
            info.WordForms = new List<string>[words.Length];
            info.WordComponentForms = new List<string>[words.Length][];
            info.WordComponentProblemFlags = new MorphologyTermWordProblemFlags[words.Length][];

            for (int i = 0; i < words.Length; i++)
            {
                if (!words[i].IsProcessable)
                    continue;

                int partCount = words[i].Parts == null ? 1 : words[i].Parts.Length;
                info.WordForms[i] = new List<string>();
                info.WordComponentForms[i] = new List<string>[partCount];
                info.WordComponentProblemFlags[i] = new MorphologyTermWordProblemFlags[partCount];
                for (int j = 0; j < partCount; j++)
                    info.WordComponentForms[i][j] = new List<string>();
            }

            // A piece after a delimiter keeps its leading space; the forms get it too, so that their words line up.
            string leadingSpace = termText.Text.Substring(0, termText.Text.Length - termText.Text.TrimStart().Length);
            foreach (string form in forms)
            {
                List<TermText> read = _reader.Read(leadingSpace + form);
                TermTextPart[] formWords = read.Count > 0 ? read[0].Words : null;

                for (int i = 0; i < words.Length; i++)
                {
                    if (!words[i].IsProcessable)
                        continue;

                    // A form whose words do not line up with the term's tells nothing about this word.
                    if (formWords == null || formWords.Length != words.Length || !formWords[i].IsProcessable)
                    {
                        SetProblem(info.WordComponentProblemFlags[i], MorphologyTermWordProblemFlags.WordFormMismatches);
                        continue;
                    }

                    AddForm(info.WordForms[i], formWords[i].Text);

                    int partCount = info.WordComponentForms[i].Length;
                    int formPartCount = formWords[i].Parts == null ? 1 : formWords[i].Parts.Length;
                    if (formPartCount != partCount)
                    {
                        SetProblem(info.WordComponentProblemFlags[i], MorphologyTermWordProblemFlags.WordFormMismatches);
                        continue;
                    }

                    for (int j = 0; j < partCount; j++)
                        AddForm(info.WordComponentForms[i][j], formWords[i].Parts == null ? formWords[i].Text : formWords[i].Parts[j].Text);
                }
            }

            return info;
        }

        private static void AddForm(List<string> forms, string form)
        {
            if (!forms.Contains(form))
                forms.Add(form);
        }

        private static void SetProblem(MorphologyTermWordProblemFlags[] flags, MorphologyTermWordProblemFlags problem)
        {
            for (int j = 0; j < flags.Length; j++)
                flags[j] |= problem;
        }
    }
}
