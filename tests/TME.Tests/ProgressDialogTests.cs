using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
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
                // Mono's modal loop installs its own synchronization context, which posts to the
                // thread that first made a control (maybe another test's); each tick puts back the
                // UI thread's, which the dialogue's tasks and progress reports then capture.
                SynchronizationContext context = SynchronizationContext.Current;
                using (var dlg = new FormProgressDialog { TermbaseProcessor = manager })
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    DateTime started = DateTime.Now;
                    bool closing = false;
                    timer.Tick += (s, e) =>
                    {
                        SynchronizationContext.SetSynchronizationContext(context);
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Properties.Resources.ProgressDialogue_Prompt_CancelOperation_Title);
                        if (box != null)
                        {
                            box.DialogResult = DialogResult.Yes;
                            return;
                        }
                        if (onTick != null && onTick(dlg))
                            return;
                        Button close = Find<Button>(dlg, "btnCancel");
                        if (close.Enabled && close.Text == Properties.Resources.Button_Close && !closing)
                        {
                            closing = true;
                            Click(close);
                        }
                        else if (DateTime.Now - started > TimeSpan.FromSeconds(60) && !closing)
                        {
                            closing = true;
                            dlg.BeginInvoke((MethodInvoker)dlg.Close);
                        }
                    };
                    timer.Start();
                    dlg.ShowDialog();
                    timer.Dispose();

                    return (Find<Label>(dlg, "lblMessage").Text, ReadLog(dlg), dlg.TermbaseProcessor);
                }
            });
        }

        /// <summary>
        /// Clicks the button after the timer's tick has returned: Mono does not tick a timer again
        /// while its handler runs, and the click may open a message box that the timer answers.
        /// </summary>
        private static void Click(Button button)
        {
            button.BeginInvoke((MethodInvoker)button.PerformClick);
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
        [Fact]
        public void AQuotaFailureAsksForAnotherAccountAndTheRunResumesWhereItStopped()
        {
            var exhausted = new MorpherUser("exhausted", LocalMorpherServiceFixture.ExhaustedToken);
            var good = new MorpherUser("good", LocalMorpherServiceFixture.GoodToken);
            MemoqCsvTermbaseManager manager = CreateManager(new[] { new[] { "tax return", "налоговая декларация" }, new[] { "book", "книга" } },
                exhausted, new List<MorpherUser> { exhausted, MorpherUser.GetAnonymousUser(), good });
            List<string> offered = null;
            string failure = null;

            var (heading, log, processor) = Run(manager, dlg =>
            {
                MorpherUsernameSelector selector = Application.OpenForms.OfType<MorpherUsernameSelector>().FirstOrDefault(f => f.Visible);
                if (selector == null)
                    return false;
                ComboBox users = Find<ComboBox>(selector, "cboUsers");
                offered = users.Items.Cast<object>().Select(Convert.ToString).ToList();
                failure = Find<Label>(selector, "lblFailure").Text;
                users.SelectedIndex = offered.IndexOf("good");
                Find<Button>(selector, "btnContinue").PerformClick();
                return true;
            });

            // The account that failed is not offered again.
            Assert.Equal(new[] { "< Anonymous user >", "good" }, offered);
            Assert.Contains("\"exhausted\"", failure);
            Assert.Same(manager, processor);
            Assert.Same(good, manager.MorpherUser);
            Assert.Equal(MorpherFailureReason.QuotaExceeded, exhausted.LastFailureReason);
            Assert.All(manager.GetTerms(null, "rus"), t => Assert.Equal(TermAppSuggestionSource.Morpher, t.NewTermSource));
            // The English term before the failing one was processed once: the run resumed at the
            // Russian term rather than starting again.
            Assert.Single(log, line => line.EndsWith(": tax return"));
            Assert.Equal(2, log.Count(line => line.EndsWith(": налоговая декларация")));
            Assert.Equal(Properties.Resources.ProgressDialogue_Heading_FinishedWithErrors, heading);
        }

        [Fact]
        public void CancellingByClosingTheWindowStopsTheRun()
        {
            var anonymous = MorpherUser.GetAnonymousUser();
            var entries = Enumerable.Range(0, 400).Select(i => new[] { "word", "слово" + (char)('а' + i % 32) + (char)('а' + i / 32) }).ToList();
            MemoqCsvTermbaseManager manager = CreateManager(entries, anonymous, new List<MorpherUser> { anonymous });
            bool cancelAsked = false;

            var (heading, log, processor) = Run(manager, dlg =>
            {
                // Close the window once suggestions are loading (the bar starts that step at 20 %);
                // the dialogue asks, cancels the run and closes when the run has stopped.
                if (cancelAsked || Find<ProgressBar>(dlg, "progressBar1").Value < 20)
                    return false;
                cancelAsked = true;
                dlg.BeginInvoke((MethodInvoker)dlg.Close);
                return true;
            });

            Assert.True(cancelAsked);
            Assert.Equal(Properties.Resources.ProgressDialogue_Heading_Cancelled, heading);
            Assert.Contains(Properties.Resources.ProgressDialogue_Cancelling, log);
            // A cancel while suggestions load keeps the parsed termbase; the terms after the stop
            // have no suggestion.
            Assert.Same(manager, processor);
            Assert.Equal(800, manager.GetTermCount());
            Assert.Contains(manager.GetTerms(null, "rus"), t => t.NewTermSource == TermAppSuggestionSource.None);
        }
    }
}
