// Stand-in: the OpenAI web API's chat-completions and models endpoints, under /openai/v1/.
// It accepts the API keys listed in the environment variable LOCALSERVICES_OPENAI_KEYS (separated by commas or
// semicolons) and answers any other key with the service's 401 "invalid_api_key" error; a model it does not
// list gets the service's 404 "model_not_found" error. A chat completion answers the inflection prompt with the
// forms of the quoted term, computed by a few noun and adjective ending rules (Russian, Ukrainian, English),
// separated by semicolons as the prompt asks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;

namespace LocalServices
{
    internal static partial class Routes
    {
        private const string OpenAiKeysVariable = "LOCALSERVICES_OPENAI_KEYS";

        /// <summary>
        /// The service lists many more models, and which ones depends on the key; this stub offers
        /// only these four, for both the model list and the model check in chat completions.
        /// </summary>
        private static readonly string[] OpenAiModels = { "gpt-3.5-turbo", "gpt-4", "gpt-4-turbo", "gpt-4o" };

        static partial void AddOpenAi(Dictionary<string, Action<HttpListenerContext>> routes)
        {
            // Neither route checks the HTTP method, while the service takes chat completions only
            // as a POST and gives the model list only for a GET.
            routes["/openai/v1/chat/completions"] = OpenAiChatCompletions;
            routes["/openai/v1/models"] = OpenAiModelList;
        }

        private static void OpenAiModelList(HttpListenerContext context)
        {
            if (!OpenAiKeyAccepted(context))
                return;

            // Each call reports the current time as every model's creation time, where the service
            // reports a fixed creation time for each model.
            long created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string data = string.Join(",", OpenAiModels.Select(m =>
                $"{{\"id\":{JsonString(m)},\"object\":\"model\",\"created\":{created},\"owned_by\":\"openai\"}}"));
            Reply(context, 200, $"{{\"object\":\"list\",\"data\":[{data}]}}");
        }

        private static void OpenAiChatCompletions(HttpListenerContext context)
        {
            if (!OpenAiKeyAccepted(context))
                return;

            ChatBody body;
            // Only model and messages are read, so temperature and the other request fields have
            // no effect. A body that is not valid JSON throws here and ends as the 500 answer from
            // the catch in Main, where the service answers 400.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(ReadBody(context))))
                body = (ChatBody)new DataContractJsonSerializer(typeof(ChatBody)).ReadObject(stream);

            if (body.Model == null || !OpenAiModels.Contains(body.Model))
            {
                OpenAiError(context, 404, $"The model `{body.Model}` does not exist or you do not have access to it.", "model_not_found");
                return;
            }

            string prompt = body.Messages?.LastOrDefault(m => m.Role == "user")?.Content ?? string.Empty;
            // The answer is not generated by a model. It is the inflected forms of the term found
            // in the last user message, so any other prompt gets back a rule-based rewrite of its
            // quoted or trailing text.
            List<string> forms = InflectPromptTerm(prompt);
            string answer = string.Join("; ", forms);

            // Usage counts runs of non-space characters, not the tokens of the service's
            // tokenizer, so these numbers differ from what the service reports for the same text.
            int promptTokens = Regex.Matches(prompt, @"\S+").Count;
            int completionTokens = Regex.Matches(answer, @"\S+").Count;
            // The answer always has one choice whose finish reason is stop, whatever the request
            // asks for, unlike the service, which honours n and can stop for other reasons.
            Reply(context, 200,
                $"{{\"id\":\"chatcmpl-{Guid.NewGuid():N}\",\"object\":\"chat.completion\",\"created\":{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}," +
                $"\"model\":{JsonString(body.Model)},\"choices\":[{{\"index\":0,\"message\":{{\"role\":\"assistant\",\"content\":{JsonString(answer)}}}," +
                $"\"finish_reason\":\"stop\"}}],\"usage\":{{\"prompt_tokens\":{promptTokens},\"completion_tokens\":{completionTokens}," +
                $"\"total_tokens\":{promptTokens + completionTokens}}}}}");
        }

        /// <summary>Checks the bearer key; answers the service's error for a key it was not told to accept.</summary>
        private static bool OpenAiKeyAccepted(HttpListenerContext context)
        {
            string header = context.Request.Headers["Authorization"] ?? string.Empty;
            string key = header.StartsWith("Bearer ", StringComparison.Ordinal) ? header.Substring(7).Trim() : string.Empty;
            string[] accepted = (Environment.GetEnvironmentVariable(OpenAiKeysVariable) ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()).ToArray();
            if (key.Length > 0 && accepted.Contains(key))
                return true;

            string shown = key.Length > 8 ? key.Substring(0, 3) + "***" + key.Substring(key.Length - 4) : key;
            OpenAiError(context, 401, $"Incorrect API key provided: {shown}.", "invalid_api_key");
            return false;
        }

        private static void OpenAiError(HttpListenerContext context, int status, string message, string code)
        {
            Reply(context, status,
                $"{{\"error\":{{\"message\":{JsonString(message)},\"type\":\"invalid_request_error\",\"param\":null,\"code\":{JsonString(code)}}}}}");
        }

        /// <summary>Finds the quoted term and the language name in the prompt and inflects the term.</summary>
        private static List<string> InflectPromptTerm(string prompt)
        {
            Match quoted = Regex.Match(prompt, "“([^”]+)”|«([^»]+)»|\"([^\"]+)\"");
            string term = quoted.Success
                ? (quoted.Groups[1].Success ? quoted.Groups[1].Value : quoted.Groups[2].Success ? quoted.Groups[2].Value : quoted.Groups[3].Value)
                : prompt.Substring(prompt.LastIndexOf(':') + 1).Trim().TrimEnd('.');
            string rest = quoted.Success ? prompt.Remove(quoted.Index, quoted.Length) : prompt;

            string language = null;
            foreach (var name in new[] { "Russian", "Ukrainian", "English" })
                if (rest.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    language = name;
                    break;
                }

            return InflectPhrase(term.Trim(), language);
        }

        /// <summary>
        /// Inflects a phrase: every word in Russian and Ukrainian (adjectives agree by their own ending), the last
        /// word in English; form k of the phrase is made of form k of each word. Acronyms stay as they are.
        /// </summary>
        private static List<string> InflectPhrase(string term, string language)
        {
            // Words at even positions, the text between them at odd positions.
            string[] tokens = Regex.Split(term, @"([^\p{L}\p{M}'’]+)");
            int lastWord = -1;
            for (int i = 0; i < tokens.Length; i += 2)
                if (tokens[i].Length > 0)
                    lastWord = i;

            var wordForms = new string[tokens.Length][];
            int slots = 1;
            for (int i = 0; i < tokens.Length; i += 2)
            {
                string word = tokens[i];
                if (word.Length == 0 || (word.Length > 1 && word == word.ToUpperInvariant()))
                    continue;
                if (language == "Russian")
                    wordForms[i] = RussianForms(word);
                else if (language == "Ukrainian")
                    wordForms[i] = UkrainianForms(word);
                else if (language == "English" && i == lastWord)
                    wordForms[i] = EnglishForms(word);
                if (wordForms[i] != null)
                    slots = wordForms[i].Length;
            }

            var forms = new List<string>();
            for (int k = 0; k < slots; k++)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < tokens.Length; i++)
                    sb.Append(wordForms[i] != null ? wordForms[i][k] : tokens[i]);
                string form = sb.ToString();
                if (!forms.Contains(form))
                    forms.Add(form);
            }
            return forms;
        }

        /// <summary>Stem plus endings, the word's own ending first.</summary>
        private static string[] WithEndings(string word, int cut, params string[] endings)
        {
            string stem = word.Substring(0, word.Length - cut);
            return endings.Select(e => stem + e).ToArray();
        }

        /// <summary>
        /// Russian: six cases in the singular, then six in the plural (inanimate accusative).
        /// </summary>
        private static string[] RussianForms(string word)
        {
            string w = word.ToLowerInvariant();
            char before(int cut) => w.Length > cut ? w[w.Length - cut - 1] : ' ';
            bool velarOrHushing(int cut) => "гкхжшчщ".IndexOf(before(cut)) >= 0;
            string y(int cut) => velarOrHushing(cut) ? "и" : "ы";

            if (w.Length < 2 || !Regex.IsMatch(w, @"^[а-яё]+$"))
                return null;
            if (w.EndsWith("ый") || w.EndsWith("ой"))
                return WithEndings(word, 2, w.Substring(w.Length - 2), "ого", "ому", w.Substring(w.Length - 2), y(2) + "м", "ом",
                    y(2) + "е", y(2) + "х", y(2) + "м", y(2) + "е", y(2) + "ми", y(2) + "х");
            if (w.EndsWith("ий") && w.Length > 3)
            {
                string o = "гкх".IndexOf(before(2)) >= 0 ? "о" : "е";
                return WithEndings(word, 2, "ий", o + "го", o + "му", "ий", "им", o + "м", "ие", "их", "им", "ие", "ими", "их");
            }
            if (w.EndsWith("ая"))
                return WithEndings(word, 2, "ая", "ой", "ой", "ую", "ой", "ой", y(2) + "е", y(2) + "х", y(2) + "м", y(2) + "е", y(2) + "ми", y(2) + "х");
            if (w.EndsWith("яя"))
                return WithEndings(word, 2, "яя", "ей", "ей", "юю", "ей", "ей", "ие", "их", "им", "ие", "ими", "их");
            if (w.EndsWith("ое"))
                return WithEndings(word, 2, "ое", "ого", "ому", "ое", "ым", "ом", "ые", "ых", "ым", "ые", "ыми", "ых");
            if (w.EndsWith("ия"))
                return WithEndings(word, 2, "ия", "ии", "ии", "ию", "ией", "ии", "ии", "ий", "иям", "ии", "иями", "иях");
            if (w.EndsWith("ие"))
                return WithEndings(word, 2, "ие", "ия", "ию", "ие", "ием", "ии", "ия", "ий", "иям", "ия", "иями", "иях");
            switch (w[w.Length - 1])
            {
                case 'а':
                    return WithEndings(word, 1, "а", y(1), "е", "у", "ой", "е", y(1), "", "ам", y(1), "ами", "ах");
                case 'я':
                    return WithEndings(word, 1, "я", "и", "е", "ю", "ей", "е", "и", "ь", "ям", "и", "ями", "ях");
                case 'о':
                    return WithEndings(word, 1, "о", "а", "у", "о", "ом", "е", "а", "", "ам", "а", "ами", "ах");
                case 'е':
                    return WithEndings(word, 1, "е", "я", "ю", "е", "ем", "е", "я", "ей", "ям", "я", "ями", "ях");
                case 'ь':
                    return WithEndings(word, 1, "ь", "и", "и", "ь", "ью", "и", "и", "ей", "ям", "и", "ями", "ях");
                case 'й':
                    return WithEndings(word, 1, "й", "я", "ю", "й", "ем", "е", "и", "ев", "ям", "и", "ями", "ях");
                case 'и':
                case 'ы':
                case 'у':
                case 'ю':
                case 'э':
                case 'ё':
                    return null;
                default:
                    bool hushing = "жшчщ".IndexOf(w[w.Length - 1]) >= 0;
                    return WithEndings(word, 0, "", "а", "у", "", hushing || w.EndsWith("ц") ? "ем" : "ом", "е",
                        y(0), hushing ? "ей" : "ов", "ам", y(0), "ами", "ах");
            }
        }

        /// <summary>
        /// Ukrainian: seven cases without the vocative, six in the singular then six in the plural.
        /// </summary>
        private static string[] UkrainianForms(string word)
        {
            string w = word.ToLowerInvariant();
            if (w.Length < 2 || !Regex.IsMatch(w, @"^[а-щьюяєіїґ'’]+$"))
                return null;
            if (w.EndsWith("ий"))
                return WithEndings(word, 2, "ий", "ого", "ому", "ий", "им", "ому", "і", "их", "им", "і", "ими", "их");
            switch (w[w.Length - 1])
            {
                case 'а':
                    return WithEndings(word, 1, "а", "и", "і", "у", "ою", "і", "и", "", "ам", "и", "ами", "ах");
                case 'я':
                    return WithEndings(word, 1, "я", "і", "і", "ю", "ею", "і", "і", "ь", "ям", "і", "ями", "ях");
                case 'о':
                    return WithEndings(word, 1, "о", "а", "у", "о", "ом", "і", "а", "", "ам", "а", "ами", "ах");
                case 'ь':
                    return WithEndings(word, 1, "ь", "і", "і", "ь", "ю", "і", "і", "ей", "ям", "і", "ями", "ях");
                case 'е':
                case 'и':
                case 'і':
                case 'ї':
                case 'у':
                case 'ю':
                case 'є':
                case 'й':
                case '\'':
                case '’':
                    return null;
                default:
                    return WithEndings(word, 0, "", "а", "у", "", "ом", "і", "и", "ів", "ам", "и", "ами", "ах");
            }
        }

        /// <summary>English: singular, plural, and their possessives.</summary>
        private static string[] EnglishForms(string word)
        {
            string w = word.ToLowerInvariant();
            if (!Regex.IsMatch(w, "^[a-z]+$"))
                return null;
            string plural = Regex.IsMatch(w, "(s|x|z|ch|sh)$") ? word + "es"
                : Regex.IsMatch(w, "[^aeiou]y$") ? word.Substring(0, word.Length - 1) + "ies"
                : word + "s";
            return new[] { word, plural, word + "'s", plural + "'" };
        }

        private static string JsonString(string text)
        {
            if (text == null)
                return "null";
            var sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                else
                    sb.Append(c);
            }
            return sb.Append('"').ToString();
        }

        [DataContract]
        private sealed class ChatBody
        {
            [DataMember(Name = "model")]
            public string Model { get; set; }

            [DataMember(Name = "messages")]
            public List<ChatMessage> Messages { get; set; }
        }

        [DataContract]
        private sealed class ChatMessage
        {
            [DataMember(Name = "role")]
            public string Role { get; set; }

            [DataMember(Name = "content")]
            public string Content { get; set; }
        }
    }
}
