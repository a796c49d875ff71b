/*
 * Wraps an OpenAI-compatible chat service for generating word inflections. It covers model-name
 * and API-key checks, prompt templating, one chat completion call and mapping of HTTP errors to
 * user-facing messages. A template is checked by IsValidPrompt, filled by GetPrompt and sent by
 * GetAiResponse, which returns the first choice text with its token counts. Both network methods
 * build a new client for each call from AppProperties.Instance settings and dispose it afterwards.
 * RewriteOpenAiException and IsCriticalOpenAiException test the same message markers in the same
 * order, so a change to one should be mirrored in the other.
 */
using OpenAI;
using OpenAI.Chat;
using OpenAI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;


namespace TME
{
    /// <summary>
    /// Immutable result of one completion; token counts are 0 when the service reports no usage.
    /// </summary>
    internal class AiResponse
    {
        public AiResponse(string responseText, int responseTokenCount, int requestTokenCount)
        {
            ResponseText = responseText;
            ResponseTokenCount = responseTokenCount;
            RequestTokenCount = requestTokenCount;
        }

        public string ResponseText { get; }

        public int ResponseTokenCount { get; }

        public int RequestTokenCount { get; }
    }


    internal class OpenAiHelpers
    {
        #region Models

        public const string ModelGpt35_Chat_Turbo = "gpt-3.5-turbo";
        public const string ModelGpt40_Chat = "gpt-4";
        public const string ModelGpt40_o_Chat = "gpt-4o";
        public const string ModelGpt40_Chat_Turbo = "gpt-4-turbo";
        /// <summary>
        /// CheckValidModel returns false for this name, as it does for the names below.
        /// </summary>
        public const string ModelGpt35_Chat_Turbo_Instruct = "gpt-3.5-turbo-instruct";
        // These models are not supported
        public const string ModelGpt35_DaVinci_003 = "text-davinci-003";
        public const string ModelGpt35_DaVinci_002 = "text-davinci-002";
        public const string ModelGpt30_DaVinci = "davinci";
        public const string ModelGpt30_Cury = "curie";
        public const string ModelGpt30_Babbage = "babbage";
        public const string ModelGpt30_Ada = "ada";
        public const string ModelGpt30_Cury_001 = "text-curie-001";
        public const string ModelGpt30_Babbage_001 = "text-babbage-001";
        public const string ModelGpt30_Ada_001 = "text-ada-001";

        #endregion

        #region Prompt

        /// <summary>
        /// Placeholders are these names wrapped in braces by GetPromptVariablePlaceholder, e.g.
        /// "{language}", and are matched case-insensitively.
        /// </summary>
        public const string PromptVariableLanguageName = "language";
        public const string PromptVariableTerm = "term";
        // explicitly request all word forms to be provided separated by semicolon
        public const string DefaultPrompt = "Provide all possible inflections of the following {language} word/phrase: “{term}”. Only provide word forms that can appear in written text; use lower-case except for words that are acronyms. Separate all word forms with semicolon, do not provide any comments.";

        #endregion

        /// <summary>
        /// After trimming, keys that start with this literal or are shorter than MinApiKeyLength
        /// are reported as incorrectly copied rather than blank.
        /// </summary>
        private const string InvalidSubstring1 = "sk-...";
        private const int MinApiKeyLength = 51;

        /// <summary>
        /// Matches service error text such as: The model `gpt-x` does not exist. The colon is
        /// optional, the quote may be a backtick, single or double quote, and letter case is
        /// ignored.
        /// </summary>
        private static Regex _unavailableModelExtractor = new Regex(@"model\:?\s+[`'""]([\p{L}0-9_-]+)[`'""] does not exist", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string GetDefaultModelName()
        {
            return ModelGpt35_Chat_Turbo;
        }

        /// <summary>
        /// Only these three are offered, although CheckValidModel also accepts "gpt-4" and any
        /// unknown name.
        /// </summary>
        public static string[] GetAvailableModelList()
        {
            // some models derived from default model are not supported by chat epdpoint
            return new[] { ModelGpt35_Chat_Turbo, ModelGpt40_Chat_Turbo, ModelGpt40_o_Chat };
        }

        /// <summary>
        /// Unknown names fall through to true, so custom model names pass. Example: " GPT-4o " is
        /// trimmed and lower-cased to "gpt-4o" and returns true; "Ada" becomes "ada" and returns
        /// false.
        /// </summary>
        public static bool CheckValidModel(string model)
        {
            if (string.IsNullOrWhiteSpace(model))
            {
                return false;
            }

            model = model.Trim().ToLowerInvariant();
            if (model == ModelGpt40_Chat || model == ModelGpt35_Chat_Turbo || model == ModelGpt40_o_Chat || model == ModelGpt40_Chat_Turbo)
            {
                return true;
            }
            switch (model)
            {
                case ModelGpt35_DaVinci_003:
                case ModelGpt35_DaVinci_002:
                case ModelGpt30_Babbage_001:
                case ModelGpt35_Chat_Turbo_Instruct:
                case ModelGpt30_DaVinci:
                case ModelGpt30_Babbage:
                case ModelGpt30_Cury:
                case ModelGpt30_Ada:
                case ModelGpt30_Cury_001:
                case ModelGpt30_Ada_001:
                    return false;
            }

            return true;
        }

        public static OpenAiApiKeyCheckStatus CheckValidApiKey(string apiKey)
        {
            // Trimming first means padded keys are judged on their content; null skips this and
            // returns Blank below.
            if (apiKey != null)
            {
                apiKey = apiKey.Trim();
            }
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                return OpenAiApiKeyCheckStatus.Blank;
            }
            if (apiKey.StartsWith(InvalidSubstring1, StringComparison.Ordinal))
            {
                return OpenAiApiKeyCheckStatus.IncorrectlyCopiedKey;
            }
            // Example: a 40-character key without the literal prefix still returns
            // IncorrectlyCopiedKey.
            if (apiKey.Length < MinApiKeyLength)
            {
                return OpenAiApiKeyCheckStatus.IncorrectlyCopiedKey;
            }

            return OpenAiApiKeyCheckStatus.Success;
        }

        public static async Task<IReadOnlyList<string>> GetAllOpenAiModels()
        {
            // Reads the stored key and service address directly, unlike GetAiResponse, which takes
            // the key as a parameter.
            using (var api = new OpenAIClient(new OpenAIAuthentication(AppProperties.Instance.OpenAiApiKey), new OpenAIClientSettings(AppProperties.Instance.OpenAiServiceAddress)))
            {
                var models = await api.ModelsEndpoint.GetModelsAsync();
                // Each model is turned into text with ToString.
                return models.Select(m => m.ToString()).ToList();
            }
        }

        #region Prompt

        public static string GetPrompt(string promptTemplate, string language, string term)
        {
            // An empty string throws ArgumentNullException as well as null. The parameter names
            // reported for language and term are the placeholder variable names.
            if (string.IsNullOrEmpty(promptTemplate))
            {
                throw new ArgumentNullException(nameof(promptTemplate));
            }

            if (string.IsNullOrEmpty(language))
            {
                throw new ArgumentNullException(PromptVariableLanguageName);
            }

            if (string.IsNullOrEmpty(term))
            {
                throw new ArgumentNullException(PromptVariableTerm);
            }

            // A MatchEvaluator is used so that "$" in the language or term is inserted literally
            // instead of being read as substitution syntax. Example: "{Language} word {TERM}" with
            // "English" and "run" gives "English word run". Language is replaced before term.
            string prompt = Regex.Replace(promptTemplate, Regex.Escape(GetPromptVariablePlaceholder(PromptVariableLanguageName)), m => language, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return Regex.Replace(prompt, Regex.Escape(GetPromptVariablePlaceholder(PromptVariableTerm)), m => term, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Checks whether prompt contains necessary variables.
        /// </summary>
        public static bool IsValidPrompt(string prompt, bool showMessage = false)
        {
            // A whitespace-only prompt is rejected; the warning box appears only when showMessage
            // is true.
            if (string.IsNullOrWhiteSpace(prompt))
            {
                if (showMessage)
                {
                    MessageBox.Show(Properties.Resources.AiPrompt_Message_TextEmpty, Properties.Resources.AppTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            string[] mandatoryVariables = new[] { PromptVariableLanguageName, PromptVariableTerm };
            // Variables are checked in order, language then term, and the method returns at the
            // first one missing, so at most one message box is shown per call.
            foreach (string variable in mandatoryVariables)
            {
                string varPlaceholder = GetPromptVariablePlaceholder(variable);
                if (prompt.IndexOf(varPlaceholder, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    if (showMessage)
                    {
                        MessageBox.Show(string.Format(Properties.Resources.AiPrompt_Message_VariableMissing_Tpl, varPlaceholder),
                            Properties.Resources.AppTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
            }

            return true;
        }

        public static string GetPromptVariablePlaceholder(string variable)
        {
            return "{" + variable + "}";
        }

        #endregion

        public static Exception RewriteOpenAiException(Exception ex)
        {
            // Only HttpRequestException is rewritten; any other exception is returned unchanged.
            // Checks run in order and the first marker found wins.
            if (ex is HttpRequestException)
            {
                var msg = ex.Message;
                // A plain "invalid_request_error" counts as model-not-found only when the text
                // also matches _unavailableModelExtractor.
                if (msg.IndexOf("\"model_not_found\"", StringComparison.Ordinal) >= 0 ||
                   (msg.IndexOf("\"invalid_request_error\"", StringComparison.Ordinal) >= 0 && _unavailableModelExtractor.IsMatch(msg)))
                {
                    return new OpenAiException(Properties.Resources.OpenAI_Message_ModelNotFound, ex);
                }

                if (msg.IndexOf("\"rate_limit_exceeded\"", StringComparison.Ordinal) >= 0)
                {
                    // A rate-limit marker is reported to the user with the expired-trial-credits
                    // text.
                    return new OpenAiException(Properties.Resources.OpenAI_Message_ExpiredTrialCredits, ex);
                }

                if (msg.IndexOf("\"invalid_api_key\"", StringComparison.Ordinal) >= 0)
                {
                    return new OpenAiException(Properties.Resources.OpenAI_Message_InvalidApiKey, ex);
                }

                if (msg.IndexOf("model is currently overloaded with other requests", StringComparison.Ordinal) >= 0)
                {
                    return new OpenAiException(Properties.Resources.OpenAI_Message_ModelOverloaded, ex);
                }

                // Unrecognised HTTP errors keep their original message but are wrapped in
                // OpenAiException, with the source kept as the inner exception.
                return new OpenAiException(ex.Message, ex);
            }

            return ex;
        }

        /// <summary>
        /// True only for the four markers that RewriteOpenAiException maps to specific messages. A
        /// generic HTTP error is rewritten there but is not critical here, and non-HTTP exceptions
        /// return false.
        /// </summary>
        public static bool IsCriticalOpenAiException(Exception ex)
        {
            if (ex is HttpRequestException)
            {
                var msg = ex.Message;
                if (msg.IndexOf("\"model_not_found\"", StringComparison.Ordinal) >= 0 ||
                   (msg.IndexOf("\"invalid_request_error\"", StringComparison.Ordinal) >= 0 && _unavailableModelExtractor.IsMatch(msg)))
                {
                    return true;
                }

                if (msg.IndexOf("\"rate_limit_exceeded\"", StringComparison.Ordinal) >= 0)
                {
                    return true;
                }

                if (msg.IndexOf("\"invalid_api_key\"", StringComparison.Ordinal) >= 0)
                {
                    return true;
                }

                if (msg.IndexOf("model is currently overloaded with other requests", StringComparison.Ordinal) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static async Task<AiResponse> GetAiResponse(string apiKey, string model, string prompt, bool highThreadPriority = false)
        {
            using (var client = new OpenAIClient(new OpenAIAuthentication(apiKey), new OpenAIClientSettings(AppProperties.Instance.OpenAiServiceAddress)))
            {
                // Without a real token the request cannot be cancelled once started.
                var cancellationToken = CancellationToken.None;
                var messages = new List<OpenAI.Chat.Message>{
                    new OpenAI.Chat.Message(Role.User, prompt)
                };
                // A single user message carries the whole prompt; temperature is fixed at 1.
                var request = new ChatRequest(messages: messages, model: model, temperature: 1d);
                // With highThreadPriority, the request is started inside Task.Run on a thread-pool
                // thread whose priority has been raised to Highest. Task.Run unwraps the returned
                // task, so both branches yield the ChatResponse.
                var apiResult = highThreadPriority
                    ? await Task.Run(() => { Thread.CurrentThread.Priority = ThreadPriority.Highest; return client.ChatEndpoint.GetCompletionAsync(request, cancellationToken); })
                    : await client.ChatEndpoint.GetCompletionAsync(request, cancellationToken);
                return GetChatResponseText(apiResult);
            }
        }

        /// <summary>
        /// A null response yields null instead of throwing. Missing usage data, or null counts
        /// within it, leave the token counts at 0.
        /// </summary>
        private static AiResponse GetChatResponseText(ChatResponse response)
        {
            int requestTokenCount = 0;
            int responseTokenCount = 0;
            if (response != null)
            {
                // try to get used token count
                var usage = response.Usage;
                if (usage != null)
                {
                    requestTokenCount = usage.PromptTokens.GetValueOrDefault();
                    responseTokenCount = usage.CompletionTokens.GetValueOrDefault();
                }

                // Only the first choice is used; its message is passed on as the response text.
                return new AiResponse(response.FirstChoice.Message, responseTokenCount, requestTokenCount);
            }

            return null;
        }
    }
}
