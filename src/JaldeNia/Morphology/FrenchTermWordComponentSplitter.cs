using System;
using System.Collections.Generic;

namespace JaldeNia.Morphology
{
    /// <summary>
    /// Splits a French word component like <see cref="GenericTermWordComponentSplitter"/>, and
    /// first splits off an elided article or pronoun: "l'homme" gives "l'" (not processable) and
    /// "homme".
    /// </summary>
    public class FrenchTermWordComponentSplitter : GenericTermWordComponentSplitter
    {
        private static readonly string[] Elisions = new string[]
        {
            "jusqu", "lorsqu", "puisqu", "quoiqu", "qu", "c", "d", "j", "l", "m", "n", "s", "t",
        };

        /// <summary>
        /// Splits a word component into parts whose texts make up the component.
        /// </summary>
        public override IList<TermTextPart> Split(string text)
        {
            if (string.IsNullOrEmpty(text))
                return base.Split(text);

            foreach (string elision in Elisions)
            {
                int length = elision.Length + 1;
                if (text.Length > length && text.StartsWith(elision, StringComparison.OrdinalIgnoreCase) &&
                    (text[elision.Length] == '\'' || text[elision.Length] == '\u2019') && char.IsLetter(text[length]))
                {
                    List<TermTextPart> result = new List<TermTextPart>();
                    result.Add(new TermTextPart() { Text = text.Substring(0, length), IsProcessable = false });
                    result.AddRange(base.Split(text.Substring(length)));
                    return result;
                }
            }

            return base.Split(text);
        }
    }
}
