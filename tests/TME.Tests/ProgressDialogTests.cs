using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using TenTec.Windows.iGridLib;
using Xunit;
using static TME.Tests.LicensingTests;

namespace TME.Tests
{
    /// <summary>
    /// The new-project run: FormProgressDialog reads a memoQ CSV termbase, parses its terms and loads
    /// Morpher suggestions from the local stand-in. Modal dialogues share the one UI thread, so this
    /// class is in the collection of the other dialogue tests.
    /// </summary>
    [Collection("Licence and update dialogs")]
    public class ProgressDialogTests : IClassFixture<LocalMorpherServiceFixture>, IDisposable
    {
        private readonly List<string> _files = new List<string>();

        public void Dispose()
        {
            _files.ForEach(File.Delete);
        }

        private string TempPath(string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), "tme-progress-" + Guid.NewGuid().ToString("N") + extension);
            _files.Add(path);
            return path;
        }

        /// <summary>
        /// A memoQ CSV project with an English and a Russian column, set up as the main window sets
        /// up a manager from the wizard: Morpher for Russian, no engine for English.
        /// </summary>
        private MemoqCsvTermbaseManager CreateManager(IEnumerable<string[]> entries, MorpherUser initialUser, List<MorpherUser> users)
        {
            var lines = new List<string> { "Entry_ID;English;Term_Info;Russian;Term_Info" };
            int id = 1;
            foreach (string[] entry in entries)
            {
                lines.Add(id++ + ";" + entry[0] + ";\"CasePermissive;HalfPrefix\";" + entry[1] + ";\"CasePermissive;HalfPrefix\"");
            }
            string path = TempPath(".csv");
            File.WriteAllLines(path, lines, Encoding.UTF8);

            var manager = new MemoqCsvTermbaseManager
            {
                SelectedLanguages = new List<string> { "eng", "rus" },
                SelectedLanguageOptions = new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase)
                {
                    { "en", new LanguageOptions { LanguageCode = "en", MorphologyEngines = MorphologyEngine.None } },
                    { "ru", new LanguageOptions { LanguageCode = "ru", MorphologyEngines = MorphologyEngine.Morpher } },
                },
                FilePath = path,
                UseMorpher = true,
            };
            var selection = new MorpherUserSelectionManager { ConfiguredUsers = users, InitialUser = initialUser, AutoRetry = false };
            manager.MorpherUser = selection.GetNextUser();
            manager.MorpherUserSelectionManager = selection;
            manager.SetMorpherOptions(TempPath(".db"), true, true);
            return manager;
        }

        /// <summary>
        /// Shows the dialogue for the manager; every 100 ms <paramref name="onTick"/> sees the open
        /// forms (it returns true once it has handled one). The run's end is answered with Close.
        /// Returns the dialogue's heading, its log lines and what it leaves in TermbaseProcessor.
        /// </summary>
        private static (string heading, List<string> log, TermbaseManagerBase processor) Run(TermbaseManagerBase manager, Func<FormProgressDialog, bool> onTick = null)
        {
            return UiThread.Invoke(() =>
            {
                using (var dlg = new FormProgressDialog { TermbaseProcessor = manager })
                {
                    var timer = new Timer { Interval = 100 };
                    DateTime started = DateTime.Now;
                    timer.Tick += (s, e) =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title);
                        if (box != null)
                        {
                            box.DialogResult = DialogResult.Yes;
                            return;
                        }
                        if (onTick != null && onTick(dlg))
                            return;
                        Button close = Find<Button>(dlg, "btnCancel");
                        if ((close.Enabled && close.Text == Properties.Resources.Button_Close && dlg.Visible) || DateTime.Now - started > TimeSpan.FromSeconds(60))
                            close.PerformClick();
                    };
                    timer.Start();
                    dlg.ShowDialog();
                    timer.Dispose();

                    return (Find<Label>(dlg, "lblMessage").Text, ReadLog(dlg), dlg.TermbaseProcessor);
                }
            });
        }

        /// <summary>
        /// The log lines as the grid shows them (the grid asks the dialogue for each row's text).
        /// </summary>
        private static List<string> ReadLog(FormProgressDialog dlg)
        {
            DataGridView view = Find<iGrid>(dlg, "ctlProgress").Controls.OfType<DataGridView>().Single();
            return Enumerable.Range(0, view.RowCount).Select(i => Convert.ToString(view.Rows[i].Cells[0].Value)).ToList();
        }

        [Fact]
        public void AMemoqCsvProjectIsReadParsedAndGivenItsSuggestions()
        {
            var anonymous = MorpherUser.GetAnonymousUser();
            MemoqCsvTermbaseManager manager = CreateManager(new[] { new[] { "tax return", "налоговая декларация" }, new[] { "book", "книга" } },
                anonymous, new List<MorpherUser> { anonymous });

            var (heading, log, processor) = Run(manager);

            Assert.Equal(Properties.Resources.ProgressDialogue_Heading_Finished, heading);
            Assert.Same(manager, processor);
            Assert.Equal(4, manager.GetTermCount());
            Assert.Contains(string.Format(Properties.Resources.ProgressDialogue_Message_ProcessedTermCountTemplate, 4), log);
            TermbaseManagerTermInfo[] russian = manager.GetTerms(null, "rus").ToArray();
            Assert.Equal(new[] { "налоговая декларация", "книга" }, russian.Select(t => t.OldTerm.Text));
            Assert.All(russian, t => Assert.Equal(TermAppSuggestionSource.Morpher, t.NewTermSource));
            Assert.All(russian, t => Assert.NotNull(t.GetSuggestion(TermAppSuggestionSource.Morpher)));
        }
    }
}
