using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Strings;

namespace TME
{
    /// <summary>
    /// The program's settings, kept in one file in the user's application data folder
    /// ("Term Morphology Editor"): a [General] section, one [Language code] section per language
    /// with the lines <see cref="TME.LanguageOptions.GetConfigFileString"/> writes, and one
    /// [Morpher user] section per account, all in Name=value lines.
    /// </summary>
    public class AppProperties
    {
        /// <summary>Registry key (under HKEY_CURRENT_USER) of the general user settings.</summary>
        public const string GeneralSettingsRegKeyPath = "Software\\Term Morphology Editor\\General";

        /// <summary>Registry value holding the answer to "save morphology patterns in the database?".</summary>
        public const string SaveMorphologyPatternsRegValueName = "SaveMorphologyPatterns";

        /// <summary>Registry value holding the date of the next automatic update check.</summary>
        public const string NextVersionCheckDateValueName = "NextVersionCheckDate";

        /// <summary>Address of the local stand-in of the Morpher web service.</summary>
        public const string DefaultMorpherServiceAddress = "http://127.0.0.1:5178/morpher/";

        /// <summary>Address of the local stand-in of the OpenAI web API.</summary>
        public const string DefaultOpenAiServiceAddress = "http://127.0.0.1:5178/openai/v1/";

        private const string SettingsFolderName = "Term Morphology Editor";
        private const string SettingsFileName = "settings.ini";
        private const string GeneralSection = "General";
        private const string LanguageSectionPrefix = "Language ";
        private const string MorpherUserSection = "Morpher user";

        private static AppProperties _instance;
        private static readonly object _instanceLock = new object();

        private readonly string _filePath;

        /// <summary>
        /// Reads the settings from a file; a missing file gives the defaults.
        /// </summary>
        internal AppProperties(string filePath)
        {
            _filePath = filePath;
            MorpherUsers = new List<MorpherUser>();
            LanguageOptions = new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase);
            OpenAiApiKey = string.Empty;
            OpenAiModel = OpenAiHelpers.GetDefaultModelName();
            OpenAiPromptTemplate = OpenAiHelpers.DefaultPrompt;
            MorpherServiceAddress = DefaultMorpherServiceAddress;
            OpenAiServiceAddress = DefaultOpenAiServiceAddress;

            if (File.Exists(filePath))
                Read(File.ReadAllLines(filePath, Encoding.UTF8));
        }

        /// <summary>
        /// Gets the settings of this user, read from the settings file on first use.
        /// </summary>
        public static AppProperties Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SettingsFolderName);
                        _instance = new AppProperties(Path.Combine(folder, SettingsFileName));
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Gets the configured Morpher accounts (the anonymous user included when the preferences put it there).
        /// </summary>
        public List<MorpherUser> MorpherUsers { get; private set; }

        /// <summary>
        /// Gets the default morphology options of each language, by language code.
        /// </summary>
        public Dictionary<string, LanguageOptions> LanguageOptions { get; private set; }

        /// <summary>
        /// Gets or sets whether the database files are kept in the program directory instead of the user's folder.
        /// </summary>
        public bool StoreDatabaseFilesInProgramDirectory { get; set; }

        /// <summary>
        /// Gets or sets the OpenAI API key.
        /// </summary>
        public string OpenAiApiKey { get; set; }

        /// <summary>
        /// Gets or sets the OpenAI model name.
        /// </summary>
        public string OpenAiModel { get; set; }

        /// <summary>
        /// Gets or sets the OpenAI prompt template ({language} and {term} are replaced).
        /// </summary>
        public string OpenAiPromptTemplate { get; set; }

        /// <summary>
        /// Gets or sets the address of the Morpher web service (the language paths follow it).
        /// </summary>
        public string MorpherServiceAddress { get; set; }

        /// <summary>
        /// Gets or sets the base address of the OpenAI web API (chat completions and models follow it).
        /// </summary>
        public string OpenAiServiceAddress { get; set; }

        /// <summary>
        /// Writes the settings to the settings file, creating its folder when needed.
        /// </summary>
        public void SaveFile()
        {
            var text = new StringBuilder();
            text.AppendLine("[" + GeneralSection + "]");
            AppendValue(text, "StoreDatabaseFilesInProgramDirectory", StringHelpers.BoolToString_English(StoreDatabaseFilesInProgramDirectory));
            AppendValue(text, "MorpherServiceAddress", MorpherServiceAddress);
            AppendValue(text, "OpenAiServiceAddress", OpenAiServiceAddress);
            AppendValue(text, "OpenAiApiKey", OpenAiApiKey);
            AppendValue(text, "OpenAiModel", OpenAiModel);
            AppendValue(text, "OpenAiPromptTemplate", OpenAiPromptTemplate);

            foreach (KeyValuePair<string, LanguageOptions> options in LanguageOptions)
            {
                text.AppendLine();
                text.AppendLine("[" + LanguageSectionPrefix + options.Key + "]");
                text.AppendLine(options.Value.GetConfigFileString());
            }

            foreach (MorpherUser user in MorpherUsers)
            {
                text.AppendLine();
                text.AppendLine("[" + MorpherUserSection + "]");
                AppendValue(text, "Name", user.Name);
                AppendValue(text, "Password", user.Password);
                AppendValue(text, "Token", user.Token);
                AppendValue(text, "Primary", StringHelpers.BoolToString_English(user.Primary));
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllText(_filePath, text.ToString(), new UTF8Encoding(false));
        }

        private void Read(string[] lines)
        {
            string section = null;
            LanguageOptions options = null;
            Dictionary<string, string> user = null;

            foreach (string rawLine in lines)
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    AddUser(user);
                    user = null;
                    options = null;
                    section = line.Substring(1, line.Length - 2).Trim();
                    if (section.StartsWith(LanguageSectionPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        // The code is set first: it resets the options to the language's defaults.
                        string code = section.Substring(LanguageSectionPrefix.Length).Trim();
                        options = new LanguageOptions { LanguageCode = code };
                        LanguageOptions[code] = options;
                    }
                    else if (string.Equals(section, MorpherUserSection, StringComparison.OrdinalIgnoreCase))
                    {
                        user = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    }
                    continue;
                }

                int equals = line.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = line.Substring(0, equals).Trim();
                string value = Unescape(line.Substring(equals + 1));

                if (options != null)
                    options.SetProperty(name, value);
                else if (user != null)
                    user[name] = value;
                else if (string.Equals(section, GeneralSection, StringComparison.OrdinalIgnoreCase))
                    SetGeneralValue(name, value);
            }

            AddUser(user);
        }

        private void SetGeneralValue(string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "storedatabasefilesinprogramdirectory":
                    StoreDatabaseFilesInProgramDirectory = StringHelpers.StringToBool(value);
                    break;
                case "morpherserviceaddress":
                    MorpherServiceAddress = value;
                    break;
                case "openaiserviceaddress":
                    OpenAiServiceAddress = value;
                    break;
                case "openaiapikey":
                    OpenAiApiKey = value;
                    break;
                case "openaimodel":
                    OpenAiModel = value;
                    break;
                case "openaiprompttemplate":
                    OpenAiPromptTemplate = value;
                    break;
            }
        }

        private void AddUser(Dictionary<string, string> values)
        {
            if (values == null)
                return;

            string name, password, token, primary;
            values.TryGetValue("Name", out name);
            values.TryGetValue("Password", out password);
            values.TryGetValue("Token", out token);
            values.TryGetValue("Primary", out primary);
            MorpherUsers.Add(new MorpherUser(name, password, token, primary != null && StringHelpers.StringToBool(primary)));
        }

        /// <summary>
        /// Writes one Name=value line; backslashes and line breaks in the value are escaped.
        /// </summary>
        private static void AppendValue(StringBuilder text, string name, string value)
        {
            string escaped = (value ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
            text.AppendLine(name + "=" + escaped);
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    result.Append(value[i] == 'n' ? '\n' : value[i] == 'r' ? '\r' : value[i]);
                }
                else
                {
                    result.Append(value[i]);
                }
            }
            return result.ToString();
        }
    }
}
