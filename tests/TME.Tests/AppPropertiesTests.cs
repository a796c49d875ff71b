/*
 * Checks that AppProperties writes its settings to the given ini file and that a second instance
 * built on the same path reads them back. The settings covered are per-language options, the
 * account list in saved order, the OpenAI key and prompt template, and the storage flag. Each run
 * uses its own temp folder, which is removed afterwards even when an assertion fails.
 */
using System;
using System.IO;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using Xunit;

namespace TME.Tests
{
    public class AppPropertiesTests
    {
        [Fact]
        public void SavedLanguageOptionsAndMorpherAccountsReadBack()
        {
            // A fresh GUID-named folder keeps separate runs from sharing one settings file.
            // Nothing here creates that folder, so the test needs AppProperties to create it when
            // saving.
            string path = Path.Combine(Path.GetTempPath(), "tme-settings-" + Guid.NewGuid().ToString("N"), "settings.ini");
            try
            {
                var fresh = new AppProperties(path);
                // A fresh user talks to the local stand-ins.
                Assert.Equal("http://127.0.0.1:5178/morpher/", fresh.MorpherServiceAddress);
                Assert.Equal("http://127.0.0.1:5178/openai/v1/", fresh.OpenAiServiceAddress);

                fresh.LanguageOptions["ru"] = new LanguageOptions { LanguageCode = "ru", MorphologyEngines = MorphologyEngine.Morpher, AcronymMorphing = true };
                fresh.LanguageOptions["de"] = new LanguageOptions { LanguageCode = "de", MorphologyEngines = MorphologyEngine.None, NoApplySuggestions = true };
                // As SettingsDialogue saves them: the anonymous user first.
                fresh.MorpherUsers.Add(MorpherUser.GetAnonymousUser());
                fresh.MorpherUsers.Add(new MorpherUser("ivan", "secret", "00000000-0000-0000-0000-000000000001", true));
                fresh.MorpherUsers.Add(new MorpherUser("olga", "", "00000000-0000-0000-0000-000000000002", false));
                // The key holds an equals sign and a backslash, and the template holds a newline,
                // which an ini line could split or escape. Equality after the reload shows they
                // survive.
                fresh.OpenAiApiKey = "key=with\\backslash";
                fresh.OpenAiPromptTemplate = "Inflect {term}\nin {language}";
                fresh.StoreDatabaseFilesInProgramDirectory = true;
                fresh.SaveFile();

                var read = new AppProperties(path);
                // The options were stored under "ru" but are read under "RU", so the reloaded
                // dictionary must match language codes regardless of case.
                Assert.Equal(MorphologyEngine.Morpher, read.LanguageOptions["RU"].MorphologyEngines);
                Assert.True(read.LanguageOptions["ru"].AcronymMorphing);
                Assert.Equal(MorphologyEngine.None, read.LanguageOptions["de"].MorphologyEngines);
                Assert.True(read.LanguageOptions["de"].NoApplySuggestions);

                Assert.Equal(new[] { "", "ivan", "olga" }, read.MorpherUsers.ConvertAll(u => u.Name));
                Assert.Equal("secret", read.MorpherUsers[1].Password);
                Assert.Equal("00000000-0000-0000-0000-000000000001", read.MorpherUsers[1].Token);
                Assert.True(read.MorpherUsers[1].Primary);
                Assert.False(read.MorpherUsers[2].Primary);

                Assert.Equal("key=with\\backslash", read.OpenAiApiKey);
                Assert.Equal("Inflect {term}\nin {language}", read.OpenAiPromptTemplate);
                Assert.True(read.StoreDatabaseFilesInProgramDirectory);
                // The model is never set, so its default value must come through a save and reload
                // unchanged.
                Assert.Equal(fresh.OpenAiModel, read.OpenAiModel);
            }
            finally
            {
                if (Directory.Exists(Path.GetDirectoryName(path)))
                    Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}
