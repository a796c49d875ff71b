// Stand-in: the Morpher web service (declension of Russian, Ukrainian and Kazakh phrases), whose
// address the program's MorpherServiceAddress setting names. GET /morpher/{russian|ukrainian|qazaq}/declension?s=<phrase>[&token=<token>]
// answers the case forms as XML, computed by a few noun and adjective ending rules; errors are
// answered with the service's HTTP statuses and an <error><code/><message/></error> body.
// Accepted tokens and their remaining requests come from the environment variable LOCALSERVICES_MORPHER_TOKENS
// ("token=requests;token=requests"); the anonymous user (no token) is not limited.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

namespace LocalServices
{
    internal static partial class Routes
    {
        private static readonly object _morpherLock = new object();
        private static Dictionary<string, int> _morpherQuotas;

        static partial void AddMorpher(Dictionary<string, Action<HttpListenerContext>> routes)
        {
            _morpherQuotas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            string tokens = Environment.GetEnvironmentVariable("LOCALSERVICES_MORPHER_TOKENS") ?? string.Empty;
            foreach (string entry in tokens.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                _morpherQuotas[pair[0].Trim()] = pair.Length > 1 ? int.Parse(pair[1].Trim()) : int.MaxValue;
            }
            routes["/morpher/"] = MorpherDeclension;
        }

        private static void MorpherDeclension(HttpListenerContext context)
        {
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (path.Length != 3 || path[2] != "declension" || !new[] { "russian", "ukrainian", "qazaq" }.Contains(path[1]))
            {
                Routes.Reply(context, 404, "<error><code>0</code><message>Unknown method.</message></error>", "text/xml");
                return;
            }

            Dictionary<string, string> query = ParseQuery(context.Request.RawUrl);
            string phrase, token;
            query.TryGetValue("s", out phrase);
            query.TryGetValue("token", out token);

            if (!string.IsNullOrEmpty(token))
            {
                Guid parsed;
                if (!Guid.TryParse(token, out parsed))
                {
                    MorpherError(context, 497, 10, "The token has a wrong format.");
                    return;
                }
                lock (_morpherLock)
                {
                    int left;
                    if (!_morpherQuotas.TryGetValue(token, out left))
                    {
                        MorpherError(context, 498, 9, "The token was not found.");
                        return;
                    }
                    if (left <= 0)
                    {
                        MorpherError(context, 402, 7, "The account has no requests left.");
                        return;
                    }
                    _morpherQuotas[token] = left - 1;
                }
            }

            if (string.IsNullOrWhiteSpace(phrase))
            {
                MorpherError(context, 400, 6, "The parameter s is missing.");
                return;
            }
            if (phrase.Any(char.IsDigit))
            {
                MorpherError(context, 495, 4, "Numerals are not supported.");
                return;
            }
            string[] words = phrase.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (!words.Any(w => w.Any(c => c >= '\u0400' && c <= '\u04FF')))
            {
                MorpherError(context, 496, 5, "No native words found.");
                return;
            }

            string xml;
            switch (path[1])
            {
                case "russian":
                    xml = DeclensionXml(words, RussianCases, "множественное", new[] { "Р", "Д", "В", "Т", "П" }, new[] { "И", "Р", "Д", "В", "Т", "П" });
                    break;
                case "ukrainian":
                    xml = DeclensionXml(words, UkrainianCases, "множина", new[] { "Р", "Д", "З", "О", "М", "К" }, new[] { "Н", "Р", "Д", "З", "О", "М", "К" });
                    break;
                default:
                    xml = DeclensionXml(words, KazakhCases, "көпше", new[] { "А", "І", "Б", "Т", "Ж", "Ш", "К" }, new[] { "А", "І", "Б", "Т", "Ж", "Ш", "К" });
                    break;
            }
            Routes.Reply(context, 200, xml, "text/xml");
        }

        private static void MorpherError(HttpListenerContext context, int status, int code, string message)
        {
            Routes.Reply(context, status, "<error><code>" + code + "</code><message>" + message + "</message></error>", "text/xml");
        }

        private static Dictionary<string, string> ParseQuery(string rawUrl)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int start = rawUrl.IndexOf('?');
            if (start < 0)
                return result;
            foreach (string pair in rawUrl.Substring(start + 1).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    result[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }
            return result;
        }

        /// <summary>
        /// Declines every word as the language's rules say (index: singular cases, then plural
        /// cases) and writes the answer: the singular cases, then the plural in its container.
        /// </summary>
        private static string DeclensionXml(string[] words, Func<string[], bool, string[][]> decline, string pluralName, string[] singularNames, string[] pluralNames)
        {
            string[][] singular = decline(words, false);
            string[][] plural = decline(words, true);
            var xml = new StringBuilder("<xml>");
            for (int i = 0; i < singularNames.Length; i++)
                xml.Append("<" + singularNames[i] + ">" + SecurityElement.Escape(string.Join(" ", singular.Select(forms => forms[i + (singular[0].Length - singularNames.Length)]))) + "</" + singularNames[i] + ">");
            xml.Append("<" + pluralName + ">");
            for (int i = 0; i < pluralNames.Length; i++)
                xml.Append("<" + pluralNames[i] + ">" + SecurityElement.Escape(string.Join(" ", plural.Select(forms => forms[i]))) + "</" + pluralNames[i] + ">");
            xml.Append("</" + pluralName + "></xml>");
            return xml.ToString();
        }

        /// <summary>Gives the word the ending, keeping capitals when the whole word is upper case.</summary>
        private static string WithEnding(string word, int cut, string ending)
        {
            bool upper = word.Length > 1 && word == word.ToUpperInvariant();
            return word.Substring(0, word.Length - cut) + (upper ? ending.ToUpperInvariant() : ending);
        }

        /// <summary>Applies one ending table: strip the matched ending, add each case ending.</summary>
        private static string[] Endings(string word, string matched, params string[] endings)
        {
            return endings.Select(e => e == "=" ? word : WithEnding(word, matched.Length, e)).ToArray();
        }

        private static bool EndsWithAny(string word, params string[] endings)
        {
            string lower = word.ToLowerInvariant();
            return endings.Any(lower.EndsWith);
        }

        private static char LastLetter(string word, int fromEnd = 1)
        {
            return word.Length >= fromEnd ? char.ToLowerInvariant(word[word.Length - fromEnd]) : ' ';
        }

        /// <summary>
        /// Russian: adjectives before the head noun agree with it, the head noun (the first word
        /// that is not an adjective) declines, the words after it (a genitive complement) stay.
        /// Six forms a word: И Р Д В Т П.
        /// </summary>
        private static string[][] RussianCases(string[] words, bool plural)
        {
            int head = Array.FindIndex(words, w => !EndsWithAny(w, "ый", "ий", "ой", "ая", "яя", "ое", "ее"));
            if (head < 0) head = words.Length - 1;
            string headLower = words[head].ToLowerInvariant();
            char gender = headLower.EndsWith("а") || headLower.EndsWith("я") || headLower.EndsWith("ь") ? 'f'
                : headLower.EndsWith("о") || headLower.EndsWith("е") ? 'n' : 'm';
            bool hush = "гкхжчшщ".IndexOf(LastLetter(words[head], 2)) >= 0;

            return words.Select((word, i) =>
            {
                if (i > head) return Enumerable.Repeat(word, 6).ToArray();
                if (i < head) return RussianAdjective(word, gender, plural);
                return RussianNoun(word, plural, hush);
            }).ToArray();
        }

        private static string[] RussianAdjective(string word, char gender, bool plural)
        {
            string ending = word.Substring(word.Length - 2);
            bool soft = ending.ToLowerInvariant() == "ий" || ending.ToLowerInvariant() == "яя" || ending.ToLowerInvariant() == "ее";
            bool velar = "гкхжчшщ".IndexOf(LastLetter(word, 3)) >= 0;
            string i = soft || velar ? "и" : "ы";
            if (plural)
                return Endings(word, ending, i + "е", i + "х", i + "м", i + "е", i + "ми", i + "х");
            if (gender == 'f')
                return soft ? Endings(word, ending, "яя", "ей", "ей", "юю", "ей", "ей") : Endings(word, ending, "ая", "ой", "ой", "ую", "ой", "ой");
            string o = soft && !velar ? "е" : "о";
            if (gender == 'n')
                return Endings(word, ending, o + "е", o + "го", o + "му", o + "е", i + "м", o + "м");
            return Endings(word, ending, "=", o + "го", o + "му", "=", i + "м", o + "м");
        }

        /// <summary>
        /// Endings are chosen only from the last letters, with no dictionary behind them. A noun
        /// with a fleeting vowel, such as "отец", falls to the last rule and its genitive becomes
        /// "отеца", whereas the real Morpher service answers "отца".
        /// </summary>
        private static string[] RussianNoun(string word, bool plural, bool hush)
        {
            string y = hush ? "и" : "ы";
            if (EndsWithAny(word, "ия"))
                return plural ? Endings(word, "я", "и", "й", "ям", "и", "ями", "ях") : Endings(word, "я", "я", "и", "и", "ю", "ей", "и");
            if (EndsWithAny(word, "а"))
                return plural ? Endings(word, "а", y, "", "ам", y, "ами", "ах") : Endings(word, "а", "а", y, "е", "у", "ой", "е");
            if (EndsWithAny(word, "я"))
                return plural ? Endings(word, "я", "и", "ь", "ям", "и", "ями", "ях") : Endings(word, "я", "я", "и", "е", "ю", "ей", "е");
            if (EndsWithAny(word, "ь"))
                return plural ? Endings(word, "ь", "и", "ей", "ям", "и", "ями", "ях") : Endings(word, "ь", "ь", "и", "и", "ь", "ью", "и");
            if (EndsWithAny(word, "й"))
                return plural ? Endings(word, "й", "и", "ев", "ям", "и", "ями", "ях") : Endings(word, "й", "й", "я", "ю", "й", "ем", "е");
            if (EndsWithAny(word, "ие"))
                return plural ? Endings(word, "е", "я", "й", "ям", "я", "ями", "ях") : Endings(word, "е", "е", "я", "ю", "е", "ем", "и");
            if (EndsWithAny(word, "о"))
                return plural ? Endings(word, "о", "а", "", "ам", "а", "ами", "ах") : Endings(word, "о", "о", "а", "у", "о", "ом", "е");
            if (EndsWithAny(word, "е"))
                return plural ? Endings(word, "е", "я", "ей", "ям", "я", "ями", "ях") : Endings(word, "е", "е", "я", "ю", "е", "ем", "е");
            bool sibilant = "жчшщ".IndexOf(LastLetter(word)) >= 0;
            string yc = "гкхжчшщ".IndexOf(LastLetter(word)) >= 0 ? "и" : "ы";
            return plural ? Endings(word, "", yc, sibilant ? "ей" : "ов", "ам", yc, "ами", "ах") : Endings(word, "", "", "а", "у", "", "ом", "е");
        }

        /// <summary>
        /// Ukrainian: as Russian, adjectives before the head noun agree with it and the words after
        /// it stay. Seven forms a word: Н Р Д З О М К.
        /// </summary>
        private static string[][] UkrainianCases(string[] words, bool plural)
        {
            int head = words.Length - 1;
            for (int k = 0; k < words.Length - 1; k++)
            {
                // An adjective ends in -ий/-ій, or in -а/-е agreeing with a following word of that ending.
                string next = words[k + 1].ToLowerInvariant();
                bool agrees = (EndsWithAny(words[k], "а") && (next.EndsWith("а") || next.EndsWith("я")))
                    || (EndsWithAny(words[k], "е") && (next.EndsWith("о") || next.EndsWith("е") || next.EndsWith("я")));
                if (!EndsWithAny(words[k], "ий", "ій") && !agrees)
                {
                    head = k;
                    break;
                }
            }
            string headLower = words[head].ToLowerInvariant();
            char gender = headLower.EndsWith("а") || headLower.EndsWith("я") ? 'f' : headLower.EndsWith("о") || headLower.EndsWith("е") ? 'n' : 'm';

            return words.Select((word, i) =>
            {
                if (i > head) return Enumerable.Repeat(word, 7).ToArray();
                if (i < head) return UkrainianAdjective(word, gender, plural);
                return UkrainianNoun(word, plural);
            }).ToArray();
        }

        private static string[] UkrainianAdjective(string word, char gender, bool plural)
        {
            string ending = EndsWithAny(word, "ий", "ій") ? word.Substring(word.Length - 2) : word.Substring(word.Length - 1);
            if (plural)
                return Endings(word, ending, "і", "их", "им", "і", "ими", "их", "і");
            if (gender == 'f')
                return Endings(word, ending, "а", "ої", "ій", "у", "ою", "ій", "а");
            if (gender == 'n')
                return Endings(word, ending, "е", "ого", "ому", "е", "им", "ому", "е");
            return Endings(word, ending, "ий", "ого", "ому", "ий", "им", "ому", "ий");
        }

        private static string[] UkrainianNoun(string word, bool plural)
        {
            if (EndsWithAny(word, "ія"))
                return plural ? Endings(word, "я", "ї", "й", "ям", "ї", "ями", "ях", "ї") : Endings(word, "я", "я", "ї", "ї", "ю", "єю", "ї", "є");
            if (EndsWithAny(word, "а"))
                return plural ? Endings(word, "а", "и", "", "ам", "и", "ами", "ах", "и") : Endings(word, "а", "а", "и", "і", "у", "ою", "і", "о");
            if (EndsWithAny(word, "я"))
                return plural ? Endings(word, "я", "і", "ь", "ям", "і", "ями", "ях", "і") : Endings(word, "я", "я", "і", "і", "ю", "ею", "і", "е");
            if (EndsWithAny(word, "о"))
                return plural ? Endings(word, "о", "а", "", "ам", "а", "ами", "ах", "а") : Endings(word, "о", "о", "а", "у", "о", "ом", "і", "о");
            if (EndsWithAny(word, "й"))
                return plural ? Endings(word, "й", "ї", "їв", "ям", "ї", "ями", "ях", "ї") : Endings(word, "й", "й", "ю", "ю", "й", "єм", "ї", "ю");
            if (EndsWithAny(word, "ь"))
                return plural ? Endings(word, "ь", "і", "ей", "ям", "і", "ями", "ях", "і") : Endings(word, "ь", "ь", "і", "і", "ь", "ю", "і", "е");
            return plural ? Endings(word, "", "и", "ів", "ам", "и", "ами", "ах", "и") : Endings(word, "", "", "у", "у", "", "ом", "і", "е");
        }

        /// <summary>
        /// Kazakh: only the last word takes the case suffix, chosen by vowel harmony (back or front
        /// vowels) and by the last sound. Seven forms a word: А І Б Т Ж Ш К.
        /// </summary>
        private static string[][] KazakhCases(string[] words, bool plural)
        {
            return words.Select((word, i) => i < words.Length - 1 ? Enumerable.Repeat(word, 7).ToArray() : KazakhNoun(word, plural)).ToArray();
        }

        private static string[] KazakhNoun(string word, bool plural)
        {
            const string Vowels = "аәеиоөуұүыіэюя";
            const string Voiceless = "кқпстфхцчшщ";
            string lower = word.ToLowerInvariant();
            char vowel = lower.LastOrDefault(c => Vowels.IndexOf(c) >= 0);
            bool front = "әеіөүэи".IndexOf(vowel) >= 0;
            Func<string, string, string> h = (back, frontForm) => front ? frontForm : back;

            if (plural)
            {
                char last = LastLetter(word);
                string suffix = Vowels.IndexOf(last) >= 0 || "рйу".IndexOf(last) >= 0 ? h("лар", "лер")
                    : Voiceless.IndexOf(last) >= 0 ? h("тар", "тер") : h("дар", "дер");
                word = WithEnding(word, 0, suffix);
            }

            char end = LastLetter(word);
            bool vowelEnd = Vowels.IndexOf(end) >= 0;
            bool voiceless = Voiceless.IndexOf(end) >= 0;
            bool nasal = "мнң".IndexOf(end) >= 0;
            bool sonorant = "лрйу".IndexOf(end) >= 0;
            return new[]
            {
                word,
                WithEnding(word, 0, vowelEnd || nasal ? h("ның", "нің") : voiceless ? h("тың", "тің") : h("дың", "дің")),
                WithEnding(word, 0, voiceless ? h("қа", "ке") : h("ға", "ге")),
                WithEnding(word, 0, vowelEnd ? h("ны", "ні") : voiceless ? h("ты", "ті") : h("ды", "ді")),
                WithEnding(word, 0, voiceless ? h("та", "те") : h("да", "де")),
                WithEnding(word, 0, nasal ? h("нан", "нен") : voiceless ? h("тан", "тен") : h("дан", "ден")),
                WithEnding(word, 0, vowelEnd || sonorant ? "мен" : voiceless ? "пен" : "бен"),
            };
        }
    }
}
