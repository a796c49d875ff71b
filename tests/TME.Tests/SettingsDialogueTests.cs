/*
 * Drives SettingsDialogue on the shared UI thread to check two things: Morpher accounts,
 * per-language options and the OpenAI key, model and prompt are saved to settings.ini and shown
 * again when the dialogue reopens, and a prompt without {language} or a malformed key is refused
 * with its message. FormDriver.Run creates and shows the dialogue, then works through a list of
 * steps that each return false until their condition holds or their action is done.
 * WithSettingsRestored snapshots AppProperties.Instance and writes it back afterwards, so each
 * test changes the real settings only while it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JaldeNia.Morphology.Morpher;
using TenTec.Windows.iGridLib;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// Shares the collection with the other dialogue tests so that xUnit runs them one after
    /// another rather than in parallel on the single UI thread.
    /// </summary>
    [Collection("Licence and update dialogs")]
    public class SettingsDialogueTests
    {
        /// <summary>
        /// The file AppProperties reads and writes, in the user's roaming application data folder;
        /// the first test reads it back directly.
        /// </summary>
        private static readonly string SettingsPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Term Morphology Editor", "settings.ini");

        /// <summary>
        /// The first test saves this key without any message, while the shortened key in the second
        /// test is refused.
        /// </summary>
        private static readonly string ValidKey = "sk-" + new string('k', 48);

        [Fact]
        public void PreferencesSaveAccountsLanguageDefaultsAndOpenAiSettingsAndShowThemWhenReopened()
        {
            // The language list shows localized names, so the English entry is found by this name
            // rather than by its code.
            string english = TermAppResourceHelpers.GetLocalizedLanguageName("en", true, TermAppCatTool.None, "English");
            // The opposite of the current setting, so saving it is a real change and the reopened
            // dialogue cannot show it by chance.
            bool acronyms = !GetOrDefault("en").AcronymMorphing;
            // Contains both variables; the second test shows that a prompt lacking {language} is
            // refused.
            const string prompt = "Give the {language} forms of “{term}”, separated by semicolons.";

            WithSettingsRestored(() =>
            {
                DialogResult result = DialogResult.None;
                SettingsDialogue dlg = null;
                FormDriver.Run(() => dlg = new SettingsDialogue(), () => result = dlg.ShowDialog(), () => new List<Func<bool>>
                {
                    () =>
                    {
                        // The account added here is expected later in the grid's last row, marked
                        // primary.
                        FormDriver.FillAccount(dlg, "editor", "pw", "token-2");
                        SelectLanguage(dlg, english);
                        AcronymBox(dlg).Checked = acronyms;
                        Find<TextBox>(dlg, "txtOpenAiApiKey").Text = ValidKey;
                        Find<ComboBox>(dlg, "cboOpenAiModel").SelectedItem = OpenAiHelpers.ModelGpt40_o_Chat;
                        Find<TextBox>(dlg, "txtOpenAiPrompt").Text = prompt;
                        return FormDriver.Click(dlg, "btnSave");
                    },
                    () => !dlg.Visible,
                });
                Assert.Equal(DialogResult.OK, result);
                dlg.Dispose();

                // A fresh dialogue loads from AppProperties, so what it shows proves the save
                // reached the settings object.
                LicensingTests.UiThread.Invoke(() =>
                {
                    using (var reopened = new SettingsDialogue())
                    {
                        var grid = Find<iGrid>(reopened, "ctlUserAccounts");
                        // Columns 0 to 3 hold name, password, token and the primary flag.
                        Assert.Equal(new object[] { "editor", "pw", "token-2", true },
                            Enumerable.Range(0, 4).Select(c => grid.Cells[grid.Rows.Count - 1, c].Value));
                        // The acronym box reflects the selected language's options, so English
                        // must be selected again before it is read.
                        SelectLanguage(reopened, english);
                        Assert.Equal(acronyms, AcronymBox(reopened).Checked);
                        Assert.Equal(ValidKey, Find<TextBox>(reopened, "txtOpenAiApiKey").Text);
                        Assert.Equal(OpenAiHelpers.ModelGpt40_o_Chat, Find<ComboBox>(reopened, "cboOpenAiModel").Text);
                        Assert.Equal(prompt, Find<TextBox>(reopened, "txtOpenAiPrompt").Text);
                    }
                });

                // A new AppProperties read from the file checks what was written to disk, not just
                // the in-memory instance.
                var stored = new AppProperties(SettingsPath);
                Assert.Contains(stored.MorpherUsers, u => u.Name == "editor" && u.Password == "pw" && u.Token == "token-2" && u.Primary);
                Assert.Equal(acronyms, stored.LanguageOptions["en"].AcronymMorphing);
                Assert.Equal(ValidKey, stored.OpenAiApiKey);
                Assert.Equal(OpenAiHelpers.ModelGpt40_o_Chat, stored.OpenAiModel);
                Assert.Equal(prompt, stored.OpenAiPromptTemplate);
            });
        }

        [Fact]
        public void APromptWithoutItsVariableOrAnIncompleteKeyIsRefusedWithItsMessage()
        {
            var messages = new List<string>();
            int questions = 0;
            string promptBefore = AppProperties.Instance.OpenAiPromptTemplate;

            WithSettingsRestored(() =>
            {
                SettingsDialogue dlg = null;
                DialogResult result = DialogResult.None;
                // The steps save with a bad prompt, collect the message, save with a bad key,
                // collect that message, press Close, answer Yes to the question, and wait for the
                // dialogue to hide.
                FormDriver.Run(() => dlg = new SettingsDialogue(), () => result = dlg.ShowDialog(), () => new List<Func<bool>>
                {
                    () =>
                    {
                        // Keeps {term} but lacks {language}, so the save is refused with the
                        // variable-missing message.
                        Find<TextBox>(dlg, "txtOpenAiPrompt").Text = "Give all forms of “{term}”.";
                        return FormDriver.Click(dlg, "btnSave");
                    },
                    () => Add(messages, FormDriver.CloseMessageBox()),
                    () =>
                    {
                        // The default prompt passes validation, so the next refusal can only be
                        // caused by the key.
                        Find<TextBox>(dlg, "txtOpenAiPrompt").Text = OpenAiHelpers.DefaultPrompt;
                        Find<TextBox>(dlg, "txtOpenAiApiKey").Text = "sk-...k1x2";
                        return FormDriver.Click(dlg, "btnSave");
                    },
                    () => Add(messages, FormDriver.CloseMessageBox()),
                    () => dlg.Visible && FormDriver.Click(dlg, "btnClose"),
                    () =>
                    {
                        // Closing after unsaved edits asks a question; the counter shows it was
                        // asked exactly once, and answering Yes ends the dialogue with Cancel.
                        if (FormDriver.CloseMessageBox("Yes") != null)
                            questions++;
                        return !dlg.Visible;
                    },
                });
                Assert.Equal(DialogResult.Cancel, result);
                dlg.Dispose();
            });

            Assert.Equal(new[]
            {
                string.Format(Properties.Resources.AiPrompt_Message_VariableMissing_Tpl, "{language}"),
                Properties.Resources.ConfigDialog_OpenAiSettings_Message_IncorrectApiKey,
            }, messages);
            Assert.Equal(1, questions);
            Assert.Equal(promptBefore, AppProperties.Instance.OpenAiPromptTemplate);
            // Variable names match regardless of case, and a blank prompt is not valid.
            Assert.True(OpenAiHelpers.IsValidPrompt("{TERM} in {Language}"));
            Assert.False(OpenAiHelpers.IsValidPrompt("  "));
        }

        /// <summary>
        /// Serves as a step: it returns false while no message box has been closed, so the driver
        /// keeps waiting, and true once the text is recorded.
        /// </summary>
        private static bool Add(List<string> messages, string message)
        {
            if (message == null)
                return false;
            messages.Add(message);
            return true;
        }

        private static LanguageOptions GetOrDefault(string code)
        {
            LanguageOptions options;
            // Falls back to a new LanguageOptions for the code when none is stored, so the test
            // can read the default AcronymMorphing value.
            return AppProperties.Instance.LanguageOptions.TryGetValue(code, out options) ? options : new LanguageOptions { LanguageCode = code };
        }

        private static void SelectLanguage(Form dlg, string name)
        {
            var list = Find<ListBox>(dlg, "lstLanguages");
            // Selects by displayed text; a name missing from the list gives index -1, which clears
            // the selection.
            list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(name);
        }

        private static CheckBox AcronymBox(Form dlg)
        {
            // The check box is found by its resource label; Single throws if that label is missing
            // or shared by two boxes.
            return Find<LanguageOptionsSelector>(dlg, "ctlLanguageOptions").Controls.OfType<CheckBox>()
                .Single(c => c.Text == Properties.Resources.LanguageOptionsSelector_AcronymMorphing_Label);
        }

        /// <summary>
        /// Runs the test and puts the settings (and their file) back as they were.
        /// </summary>
        private static void WithSettingsRestored(Action test)
        {
            // The lists are copied with ToList because the test edits the same instance in place.
            AppProperties settings = AppProperties.Instance;
            var users = settings.MorpherUsers.ToList();
            var languages = settings.LanguageOptions.ToList();
            string key = settings.OpenAiApiKey, model = settings.OpenAiModel, prompt = settings.OpenAiPromptTemplate;
            try
            {
                test();
            }
            finally
            {
                // The existing collections are refilled rather than replaced, and SaveFile then
                // overwrites the values the dialogue wrote to the file.
                settings.MorpherUsers.Clear();
                settings.MorpherUsers.AddRange(users);
                settings.LanguageOptions.Clear();
                foreach (var pair in languages)
                    settings.LanguageOptions.Add(pair.Key, pair.Value);
                settings.OpenAiApiKey = key;
                settings.OpenAiModel = model;
                settings.OpenAiPromptTemplate = prompt;
                settings.SaveFile();
            }
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all nested controls; Single throws if no control, or more than one, has the
            // name.
            return (T)root.Controls.Find(name, true).Single();
        }
    }
}
