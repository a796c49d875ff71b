/*
 * Builds a list of language records from a fixed code-to-name table, then answers lookups by code
 * and searches by code, English name or localized name. The constructor turns each table row into
 * a record once. After that, every query scans only that list, so results keep table order. The
 * basic-interface members forward to the extended ones or read the list directly, converting basic
 * search flags to extended ones by integer value. Only Code, Name, IsGeneric and IsoCode1 are
 * filled, and every other record property keeps its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JaldeNia.Languages;

namespace TME {
    /// <summary>
    /// The languages of the program itself: the language codes that the language options, the
    /// pattern database and the engines use (for example "de", "pt-br", "sr-latn-cs"), with their
    /// English names. The CAT providers map their codes to these.
    /// </summary>
    public class TermAppLanguageInfoProvider : IExtendedLanguageInfoProvider, IBasicLanguageInfoProvider {
        /// <summary>
        /// Each row holds a code and an English name. A code without a dash is treated as generic.
        /// Lookups ignore case, and row order only decides which of several matches comes first.
        /// </summary>
        private static readonly string[,] Languages = {
            { "af", "Afrikaans" },
            { "az", "Azeri" },
            { "be", "Belarusian" },
            { "bg", "Bulgarian" },
            { "bs", "Bosnian" },
            { "bs-cyrl-ba", "Bosnian (Cyrillic, Bosnia and Herzegovina)" },
            { "bs-latn-ba", "Bosnian (Latin, Bosnia and Herzegovina)" },
            { "ca", "Catalan" },
            { "cs", "Czech" },
            { "cy", "Welsh" },
            { "da", "Danish" },
            { "de", "German" },
            { "el", "Greek" },
            { "en", "English" },
            { "es", "Spanish" },
            { "et", "Estonian" },
            { "eu", "Basque" },
            { "fi", "Finnish" },
            { "fr", "French" },
            { "fy-nl", "Frisian (Netherlands)" },
            { "ga", "Irish" },
            { "gd", "Gaelic (Scotland)" },
            { "gl", "Galician" },
            { "hr", "Croatian" },
            { "hu", "Hungarian" },
            { "hy", "Armenian" },
            { "id", "Indonesian" },
            { "is", "Icelandic" },
            { "it", "Italian" },
            { "ka", "Georgian" },
            { "kk", "Kazakh" },
            { "ky", "Kyrgyz" },
            { "lb", "Luxembourgish" },
            { "lt", "Lithuanian" },
            { "lv", "Latvian" },
            { "mk", "Macedonian" },
            { "mt", "Maltese" },
            { "nb-no", "Norwegian (Bokmal)" },
            { "nl", "Dutch" },
            { "nn-no", "Norwegian (Nynorsk)" },
            { "pl", "Polish" },
            { "pt-br", "Portuguese (Brazil)" },
            { "pt-pt", "Portuguese (Portugal)" },
            { "ro", "Romanian" },
            { "ru", "Russian" },
            { "sk", "Slovak" },
            { "sl", "Slovenian" },
            { "sq", "Albanian" },
            { "sr", "Serbian" },
            { "sr-cyrl-ba", "Serbian (Cyrillic, Bosnia and Herzegovina)" },
            { "sr-cyrl-cs", "Serbian (Cyrillic, Serbia)" },
            { "sr-latn-ba", "Serbian (Latin, Bosnia and Herzegovina)" },
            { "sr-latn-cs", "Serbian (Latin, Serbia)" },
            { "sv", "Swedish" },
            { "tg", "Tajik" },
            { "tk", "Turkmen" },
            { "tl", "Filipino" },
            { "tt", "Tatar" },
            { "tr", "Turkish" },
            { "uk", "Ukrainian" },
            { "uz-cyrl-uz", "Uzbek (Cyrillic)" },
            { "uz-latn-uz", "Uzbek (Latin)" },
            { "vi", "Vietnamese" },
        };

        /// <summary>
        /// Characters deleted before a fuzzy comparison: square brackets, apostrophe, parentheses
        /// and dot.
        /// </summary>
        private static readonly Regex FuzzyRemove = new Regex(@"[]'[().]", RegexOptions.Singleline);
        /// <summary>
        /// Any run of dashes, whitespace, underscores or commas becomes one underscore. For
        /// example, "Portuguese (Brazil)" ends up as "Portuguese_Brazil" and "pt-br" as "pt_br".
        /// </summary>
        private static readonly Regex FuzzySeparator = new Regex(@"[-\s_,]+", RegexOptions.Singleline);

        /// <summary>
        /// Filled once by the constructor and not changed afterwards, so every query scans the same
        /// table-ordered records.
        /// </summary>
        private readonly List<TermAppLanguageInfo> _languages = new List<TermAppLanguageInfo>();

        /// <summary>
        /// Initializes a new instance of the TermAppLanguageInfoProvider class.
        /// </summary>
        public TermAppLanguageInfoProvider() {
            for(int i = 0; i < Languages.GetLength(0); i++) {
                string code = Languages[i, 0];
                // For "pt-br", dash is 2, so IsGeneric is false and IsoCode1 is "pt". For "de",
                // dash is -1, giving a generic language whose IsoCode1 is the whole code.
                int dash = code.IndexOf('-');
                _languages.Add(new TermAppLanguageInfo {
                    Code = code,
                    Name = Languages[i, 1],
                    IsGeneric = dash < 0,
                    IsoCode1 = dash < 0 ? code : code.Substring(0, dash)
                });
            }
        }

        /// <summary>
        /// Returns the language with the given code (case ignored), or null.
        /// </summary>
        public IExtendedLanguageInfo GetInfo(string code) {
            // A null or empty code throws, while any other unknown code returns null. The linear
            // scan compares ordinally without case, so "PT-BR" finds pt-br.
            if(string.IsNullOrEmpty(code)) { throw new ArgumentNullException(nameof(code)); }
            return _languages.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns all languages.
        /// </summary>
        public IEnumerable<IExtendedLanguageInfo> GetAll() {
            return _languages.Cast<IExtendedLanguageInfo>();
        }

        /// <summary>
        /// Finds the first language whose code or name equals the query (see <see cref="FindAll(string, bool, ttBasicLanguageSearchFields)"/>).
        /// </summary>
        public IExtendedLanguageInfo FindSingle(string query, bool fuzzySearch, ttExtendedLanguageSearchFields searchedFields) {
            // Null when FindAll finds nothing, which includes a null or empty query. Otherwise it
            // is the earliest match in table order.
            return FindAll(query, fuzzySearch, searchedFields).FirstOrDefault();
        }

        /// <summary>
        /// Finds the languages whose searched fields equal the query, case ignored. A fuzzy search
        /// drops brackets, dots and quotes and treats runs of spaces, dashes, underscores and commas
        /// as one underscore. Without an exact match, the part of the query before its first
        /// underscore is tried ("English_United_States" finds English).
        /// </summary>
        public IEnumerable<IExtendedLanguageInfo> FindAll(string query, bool fuzzySearch, ttExtendedLanguageSearchFields searchedFields) {
            // Unlike GetInfo, a null or empty query yields an empty result instead of an
            // exception.
            if(string.IsNullOrEmpty(query)) { return Enumerable.Empty<IExtendedLanguageInfo>(); }
            // When no field is selected, the search falls back to English names only.
            if(searchedFields == ttExtendedLanguageSearchFields.None) { searchedFields = ttExtendedLanguageSearchFields.Name; }

            // The query is trimmed and normalized once. Each language field is normalized on every
            // comparison, so both sides pass through the same fuzzy rules.
            query = Normalize(query.Trim(), fuzzySearch);
            // A language matches when any selected field equals the query. LocalizedName is
            // checked only when it is not null, and nothing here assigns it.
            Func<string, List<TermAppLanguageInfo>> find = q => _languages.Where(l =>
                ((searchedFields & ttExtendedLanguageSearchFields.Code) != 0 && string.Equals(Normalize(l.Code, fuzzySearch), q, StringComparison.OrdinalIgnoreCase)) ||
                ((searchedFields & ttExtendedLanguageSearchFields.Name) != 0 && string.Equals(Normalize(l.Name, fuzzySearch), q, StringComparison.OrdinalIgnoreCase)) ||
                ((searchedFields & ttExtendedLanguageSearchFields.LocalizedName) != 0 && l.LocalizedName != null && string.Equals(Normalize(l.LocalizedName, fuzzySearch), q, StringComparison.OrdinalIgnoreCase))).ToList();

            List<TermAppLanguageInfo> result = find(query);
            int underscore = query.IndexOf('_');
            // The fallback runs only when nothing matched and an underscore follows at least one
            // character. Without fuzzy search, "English_United_States" falls back to "English",
            // but "English United States" keeps its spaces and finds nothing. With fuzzy search,
            // "English (United States)" becomes "English_United_States" and then falls back as
            // well.
            if(result.Count == 0 && underscore > 0) {
                result = find(query.Substring(0, underscore));
            }
            return result.Cast<IExtendedLanguageInfo>();
        }

        IBasicLanguageInfo IBasicLanguageInfoProvider.GetInfo(string code) {
            // The cast succeeds because the record type implements both interfaces, and a null
            // result passes straight through. A null or empty code still throws from GetInfo.
            return (IBasicLanguageInfo)GetInfo(code);
        }

        IEnumerable<IBasicLanguageInfo> IBasicLanguageInfoProvider.GetAll() {
            return _languages.Cast<IBasicLanguageInfo>();
        }

        IBasicLanguageInfo IBasicLanguageInfoProvider.FindSingle(string query, bool fuzzySearch, ttBasicLanguageSearchFields searchedFields) {
            // A basic flag selects whichever extended field has the same bit value.
            return (IBasicLanguageInfo)FindSingle(query, fuzzySearch, (ttExtendedLanguageSearchFields)(int)searchedFields);
        }

        IEnumerable<IBasicLanguageInfo> IBasicLanguageInfoProvider.FindAll(string query, bool fuzzySearch, ttBasicLanguageSearchFields searchedFields) {
            return FindAll(query, fuzzySearch, (ttExtendedLanguageSearchFields)(int)searchedFields).Cast<IBasicLanguageInfo>();
        }

        private static string Normalize(string text, bool fuzzySearch) {
            // Without fuzzy search the text is returned unchanged, and matching is plain
            // case-insensitive equality. Removal runs first so that spaces on both sides of a
            // bracket merge into one underscore: "x ( y" becomes "x_y", not "x__y".
            return fuzzySearch ? FuzzySeparator.Replace(FuzzyRemove.Replace(text, string.Empty), "_") : text;
        }

        /// <summary>
        /// A language of the program.
        /// </summary>
        private class TermAppLanguageInfo : IExtendedLanguageInfo, IBasicLanguageInfo {
            public string Code { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Never assigned in this class, so it stays null, and LocalizedName searches cannot
            /// match any language.
            /// </summary>
            public string LocalizedName { get; set; }
            public bool IsGeneric { get; set; }
            public string IsoCode1 { get; set; }
            /// <summary>
            /// This and the remaining ISO, separator, quote, language id and version properties are
            /// never assigned here and keep their type defaults.
            /// </summary>
            public string IsoCode21 { get; set; }
            public string IsoCode22 { get; set; }
            public string IsoCode3 { get; set; }
            public string ThousandSeparator { get; set; }
            public string AlternativeThousandSeparator { get; set; }
            public string DecimalSeparator { get; set; }
            public ttQuoteStyle QuoteStyleOuter1 { get; set; }
            public ttQuoteStyle QuoteStyleInner1 { get; set; }
            public ttQuoteStyle QuoteStyleOuter2 { get; set; }
            public ttQuoteStyle QuoteStyleInner2 { get; set; }
            public int MicrosoftLangId { get; set; }
            public int MsoMinVersion { get; set; }
            public int MsoMaxVersion { get; set; }

            /// <summary>
            /// Any property name yields null.
            /// </summary>
            public object GetCustomProperty(string name) {
                return null;
            }
        }
    }
}
