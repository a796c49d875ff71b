/*
 * Covers loading a project into the grid, editing and applying patterns, changing update settings,
 * writing the termbase, closing and the licence refusal, each through the window's own controls.
 * Private fields and methods are reached by reflection with Get and Call, so each test depends on
 * control and handler names as they stand. Answering's timer answers the dialogs the window opens
 * while an action runs, and _seenDialogs records them for the asserts. Each test has its own
 * temporary directory with the CSV and the saved-pattern database, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Languages;
using JaldeNia.Office.Excel;
using JaldeNia.Morphology;
using Microsoft.Win32;
using TenTec.Windows.iGridLib;
using Xunit;
using static TME.Tests.LicensingTests;

namespace TME.Tests
{
    /// <summary>
    /// The main window's jobs, driven through its own handlers on a memoQ CSV project. The project
    /// is set up as CreateTermbaseManagerFromWizard sets it up and handed to OpenProject; the
    /// window's dialogs are answered from the test. Everything runs on the tests' UI thread.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Instance non-public members only, so Get and Call never find static or public members.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private readonly string _dir;
        private readonly string _csvPath;
        /// <summary>
        /// Filled by Answering with every dialog it answered; OpenProject clears it, so the counts
        /// cover only what a test does after loading.
        /// </summary>
        private readonly List<Form> _seenDialogs = new List<Form>();

        public MainWindowTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "tme-mw-" + Path.GetRandomFileName());
            Directory.CreateDirectory(_dir);
            _csvPath = Path.Combine(_dir, "termbase.csv");
            // Two entries, each in Russian and Ukrainian beside an English column, every language
            // followed by its Term_Info; those values are quoted because they hold the semicolon
            // that also separates the columns, and the file gets a byte-order mark.
            File.WriteAllLines(_csvPath, new[]
            {
                "Entry_ID;Entry_Note;English_United_States;Term_Info;Russian;Term_Info;Ukrainian;Term_Info",
                "1;;book;\"CasePermissive;HalfPrefix\";книга;\"CasePermissive;HalfPrefix\";книга;\"CasePermissive;HalfPrefix\"",
                "2;;lamp;\"CasePermissive;HalfPrefix\";лампа;\"CasePermissive;HalfPrefix\";лампа;\"CasePermissive;HalfPrefix\"",
            }, new UTF8Encoding(true));
            // The save-patterns question is asked, not answered from an earlier run.
            DoNotAskMeAgainMessageBox.SetRegistrySetting(DoNotAskMeAgainDialogResult.Ask, RegistryHive.CurrentUser,
                AppProperties.GeneralSettingsRegKeyPath, AppProperties.SaveMorphologyPatternsRegValueName);
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still held open leaves the directory behind
            // instead of failing the test; other errors still surface.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        #region Helpers

        /// <summary>
        /// A misspelt field name makes GetField return null and GetValue throw
        /// NullReferenceException, so a renamed control fails here at run time.
        /// </summary>
        internal static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Private).GetValue(target);
        }

        /// <summary>
        /// Exceptions thrown by the invoked method arrive wrapped in TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Private).Invoke(target, args);
        }

        /// <summary>
        /// Runs action while a timer hands every other open window to answer (once each).
        /// </summary>
        private void Answering(Func<Form, bool> answer, Action action)
        {
            // Each dialog is answered at most once, so one that stays open for a moment after its
            // answer is not answered again.
            var answered = new HashSet<Form>();
            // Mono's modal loop installs its own synchronization context; each tick puts back the
            // UI thread's, which the progress dialogue's tasks then capture (as in ProgressDialogTests).
            SynchronizationContext context = SynchronizationContext.Current;
            // A Windows Forms timer ticks through the UI thread's message loop, so it keeps firing
            // inside any modal loop the action starts; disposing it after the action means no tick
            // outlives this call.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                    // The copy lets an answer close forms without changing the collection being
                    // walked.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // An answer that returns false leaves the form for a later tick, as
                        // CloseWhenLoaded does while loading goes on.
                        if (!(form is MainWindow) && form.Visible && !answered.Contains(form) && answer(form))
                        {
                            answered.Add(form);
                            _seenDialogs.Add(form);
                        }
                    }
                };
                timer.Start();
                // Runs on this thread; if a modal dialog is never answered with true, this call
                // does not return.
                action();
            }
        }

        private static void Click(Form form, string buttonField)
        {
            Get<Button>(form, buttonField).PerformClick();
        }

        /// <summary>Answers a message box (or any dialog) with the given result.</summary>
        private static bool AnswerWith(Form form, DialogResult result)
        {
            // Setting DialogResult on a form shown with ShowDialog ends its modal loop with that
            // result.
            form.DialogResult = result;
            return true;
        }

        /// <summary>Closes the progress dialog once it has finished loading the project.</summary>
        internal static bool CloseWhenLoaded(Form form)
        {
            // The button's text turns to the close text when the work is done; until then false
            // lets the next tick try again.
            if (form is FormProgressDialog && Get<Button>(form, "btnCancel").Text == Properties.Resources.Button_Close)
            {
                form.Close();
                return true;
            }
            return false;
        }

        /// <summary>Shows the main window, whose licence check on the timer is not part of these jobs.</summary>
        internal static MainWindow ShowBehindTheLicenceCheck()
        {
            var window = new MainWindow();
            window.Show();
            var timer = Get<System.Windows.Forms.Timer>(window, "timer1");
            // Up to 100 rounds of about 10 ms wait for the window to enable timer1, which is then
            // stopped whether or not it was enabled in time.
            for (int i = 0; i < 100 && !timer.Enabled; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Stop();
            return window;
        }

        private MainWindow OpenProject(bool applySuggestions = false)
        {
            // Languages are chosen by three-letter codes while their options are keyed by
            // two-letter codes. With applySuggestions false, NoApplySuggestions is set and the
            // rows load unchanged; with true the Hunspell suggestion becomes each row's new term,
            // so all four rows count as changed, as the update-setting test checks.
            var manager = new MemoqCsvTermbaseManager { ProcessCustom = true, ProcessExact = true, ProcessFuzzy = true };
            manager.SelectedLanguages = new List<string> { "rus", "ukr" };
            manager.SelectedLanguageOptions = new Dictionary<string, LanguageOptions>
            {
                ["ru"] = new LanguageOptions { LanguageCode = "ru", MorphologyEngines = MorphologyEngine.Hunspell, NoApplySuggestions = !applySuggestions },
                ["uk"] = new LanguageOptions { LanguageCode = "uk", MorphologyEngines = MorphologyEngine.Hunspell, NoApplySuggestions = !applySuggestions },
            };
            manager.FilePath = _csvPath;
            manager.UseMorpher = true;
            return OpenProject(manager);
        }

        private MainWindow OpenProject(TermbaseManagerBase manager)
        {
            MainWindow window = ShowBehindTheLicenceCheck();
            // The saved-pattern database lives in the test directory, so Dispose removes it
            // together with the CSV.
            manager.SetMorphologyPatternDatabaseOptions(Path.Combine(_dir, "savedpatterns.db"));

            // CloseWhenLoaded closes the progress dialog once loading is done, and the clear keeps
            // that dialog out of the tests' counts.
            Answering(CloseWhenLoaded, () => Call(window, "OpenProject", manager));
            _seenDialogs.Clear();
            return window;
        }

        /// <summary>Update termbase, answering Yes to the confirmation, the save-patterns question and the report.</summary>
        private void UpdateTermbase(MainWindow window)
        {
            Answering(form =>
            {
                // This box is answered through its own Yes button rather than by DialogResult.
                if (form is DoNotAskMeAgainMessageBox)
                {
                    Click(form, "btnYes");
                    return true;
                }
                return AnswerWith(form, DialogResult.Yes);
            }, () =>
            {
                Get<ToolStripButton>(window, "toolStripButtonUpdateTermbase").PerformClick();
                // Up to 500 rounds of about 10 ms while the long operation runs or fewer than
                // three dialogs were answered; if the save-patterns question is not asked, the
                // count stays at two and the loop waits the whole time.
                for (int i = 0; i < 500 && (Get<bool>(window, "_performingLongOperation") || _seenDialogs.Count < 3); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            });
        }

        private static List<iGRow> DataRows(MainWindow window)
        {
            // Data rows only, leaving out the language grouping rows, in grid order.
            return Get<iGrid>(window, "ctlGrid").Rows.Where(r => r.Type == iGRowType.Data).ToList();
        }

        private static TermbaseManagerTermInfo Info(iGRow row)
        {
            // Each row's term info rides in the first cell's AuxValue.
            return (TermbaseManagerTermInfo)row.Cells[0].AuxValue;
        }

        private static void Select(MainWindow window, params iGRow[] rows)
        {
            // Adds to the selection without clearing it; DoEvents then lets the window's selection
            // handlers run before the test asserts.
            foreach (iGRow row in rows)
            {
                row.Selected = true;
            }
            Application.DoEvents();
        }

        private static string Status(MainWindow window, string panel)
        {
            return Get<ToolStripStatusLabel>(window, panel).Text;
        }

        #endregion

        [Fact]
        public void NewMemoqCsvProjectFillsTheGridWithOneGroupPerLanguage()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject())
                {
                    var grid = Get<iGrid>(window, "ctlGrid");
                    var langStyle = Get<iGCellStyle>(window, "_langGroupingRowCellStyle");
                    // Language grouping rows are told apart by their shared cell style: one for
                    // each selected language, each with an icon.
                    var languageRows = grid.Rows.Where(r => r.Type != iGRowType.Data && r.Cells[0].Style == langStyle).ToList();

                    Assert.Equal(2, languageRows.Count);
                    Assert.All(languageRows, r => Assert.True(r.Cells[0].ImageIndex >= 0));
                    Assert.Equal(4, DataRows(window).Count);
                    // Column 5 holds the term text, and each language has both entries.
                    Assert.Equal(new[] { "книга", "лампа", "книга", "лампа" }, DataRows(window).Select(r => r.Cells[5].Value));
                    Assert.True(Get<SplitContainer>(window, "pnlMainContainer").Visible);
                    Assert.StartsWith("4 ", Status(window, "statusPanelCompleteTermCount"));
                }
            });
        }

        [Fact]
        public void SelectingARowShowsItsPatternInTheEditor()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject(applySuggestions: true))
                {
                    iGRow row = DataRows(window)[0];
                    Select(window, row);

                    var editor = Get<SingleWordTermMorphologyEditor>(window, "singleWordTermEditor");
                    Assert.True(editor.Visible);
                    // With suggestions applied, the editor shows the row's new term, which carries
                    // a pipe.
                    Assert.Equal(Info(row).NewTerm.Text, editor.GetTerm().Text);
                    Assert.Contains("|", editor.GetTerm().Text);
                    Assert.Equal(Properties.Resources.PatternSource_Hunspell, Get<Label>(window, "lblEditorTitlePatternSource").Text);
                    // Mono draws no text in a label lower than its preferred height.
                    foreach (Label title in new[] { Get<Label>(window, "lblEditorTitle"), Get<Label>(window, "lblTermbasePatternTitle") })
                        Assert.True(title.Height >= title.PreferredHeight, title.Name);
                }
            });
        }

        [Fact]
        public void AnEditMarksTheRowChangedAndCountsItInTheStatusBar()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject())
                {
                    iGRow row = DataRows(window)[0];
                    Select(window, row);
                    Assert.Equal(string.Empty, Status(window, "statusPanelChanges"));

                    var editor = Get<SingleWordTermMorphologyEditor>(window, "singleWordTermEditor");
                    // Picking the second matching entry in the editor is the edit; the row then
                    // gets an asterisk in its first cell, the Custom mode and the term editor as
                    // its source.
                    Get<ComboBox>(editor, "cboMatching").SelectedIndex = 1;

                    Assert.Equal("*", row.Cells[0].Value);
                    Assert.Equal(FlatTbMatchingMode.Custom, Info(row).NewMatchingMode);
                    Assert.Equal(TermAppSuggestionSource.TermEditor, Info(row).NewTermSource);
                    Assert.Equal(Properties.Resources.MainWindow_Status_UnsavedChanges, Status(window, "statusPanelChanges"));
                    Assert.StartsWith("1 ", Status(window, "statusPanelChangedTermCount"));
                }
            });
        }

        [Fact]
        public void ApplyPatternWithTheHunspellSourceUpdatesTheSelectedRows()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject())
                {
                    List<iGRow> rows = DataRows(window);
                    // Only the first two data rows are selected; row 2, the first one left out,
                    // must end with no source.
                    Select(window, rows[0], rows[1]);

                    bool firstAvailableChecked = false;
                    Answering(form =>
                    {
                        if (!(form is ApplyMorphologyPattern))
                            return false;
                        // Hunspell is the only engine with suggestions, so it is checked first.
                        firstAvailableChecked = Get<RadioButton>(form, "optHunspell").Checked;
                        Click(form, "btnContinue");
                        return true;
                    }, () => Get<ToolStripButton>(window, "toolStripButtonApply").PerformClick());

                    Assert.True(firstAvailableChecked);

                    foreach (iGRow row in rows.Take(2))
                    {
                        // Each selected row takes the Hunspell suggestion as its new term, shows
                        // it in column 2 and gets image 1 in column 4.
                        TermbaseManagerSuggestion hunspell = Info(row).GetSuggestion(TermAppSuggestionSource.Hunspell);
                        Assert.Equal(hunspell.Pattern.Text, Info(row).NewTerm.Text);
                        Assert.Equal(hunspell.Pattern.Text, row.Cells[2].Value);
                        Assert.Equal(1, row.Cells[4].ImageIndex);
                    }
                    Assert.Equal(TermAppSuggestionSource.None, Info(rows[2]).NewTermSource);
                    Assert.StartsWith("2 ", Status(window, "statusPanelChangedTermCount"));
                }
            });
        }

        [Fact]
        public void UpdateTermbaseWritesTheFileAndSavesThePatterns()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject(applySuggestions: true))
                {
                    // Rows load with the suggestion applied, so the pattern to be written is known
                    // before the update.
                    string pattern = Info(DataRows(window)[0]).NewTerm.Text;
                    Assert.Contains("|", pattern);

                    UpdateTermbase(window);

                    Assert.Contains(_seenDialogs, f => f is DoNotAskMeAgainMessageBox);
                    // The written CSV holds the pattern, and the unsaved-changes text is cleared.
                    Assert.Contains(pattern, File.ReadAllText(_csvPath));
                    Assert.Equal(string.Empty, Status(window, "statusPanelChanges"));

                    // A fresh reader on the same database file finds the pattern saved for книга
                    // in Russian for memoQ.
                    var saved = new SavedMorphologyPatterns { DatabasePath = Path.Combine(_dir, "savedpatterns.db") };
                    using (var conn = saved.CreateDbConnection())
                    {
                        conn.Open();
                        Assert.Equal(pattern, saved.FindBestMorphologyPattern(conn, "книга", "ru", false, TermAppCatTool.MemoQ).Pattern);
                    }
                }
            });
        }

        [Fact]
        public void MemoqExcelProjectShowsItsLanguageNamesAndUpdatesTheWorkbook()
        {
            UiThread.Invoke(() =>
            {
                string path = Path.Combine(_dir, "termbase.xlsx");
                // A header row and one term, with columns 1 and 2 mapped to English and Russian
                // below.
                var data = new ExcelData();
                data.AddColumn(1, 0);
                data.AddColumn(2, 1);
                data.AddRow(1, new object[] { "English", "Russian" });
                data.AddRow(2, new object[] { "book", "книга" });
                Assert.True(data.SaveToFile(path, "Terms", false));
                var manager = new MemoqExcelTermbaseManager
                {
                    FirstRowHasColumnNames = true,
                    ColumnLanguageMappings = new List<ColumnLanguageMapping>
                    {
                        new ColumnLanguageMapping { ColumnIndex = 1, LanguageCode = "en" },
                        new ColumnLanguageMapping { ColumnIndex = 2, LanguageCode = "ru" },
                    },
                    SelectedLanguages = new List<string> { "ru" },
                    SelectedLanguageOptions = new Dictionary<string, LanguageOptions>
                    {
                        ["ru"] = new LanguageOptions { LanguageCode = "ru", MorphologyEngines = MorphologyEngine.Hunspell },
                    },
                    FilePath = path,
                };

                // NoApplySuggestions keeps its default here, and the pattern with a pipe shows
                // that suggestions are applied on load.
                using (MainWindow window = OpenProject(manager))
                {
                    var langStyle = Get<iGCellStyle>(window, "_langGroupingRowCellStyle");
                    // Only Russian is selected, so there is exactly one grouping row, named by the
                    // program's resource text for Russian.
                    Assert.Equal(new object[] { Properties.Resources.Language_Russian_Generic },
                        Get<iGrid>(window, "ctlGrid").Rows.Where(r => r.Cells[0].Style == langStyle).Select(r => r.Cells[0].Value));
                    string pattern = Info(DataRows(window)[0]).NewTerm.Text;
                    Assert.Contains("|", pattern);

                    UpdateTermbase(window);

                    // Read back, row 1 is the term under the header and cell 1 is its Russian
                    // column.
                    Assert.True(data.CreateFromFile(path, "Terms", -1));
                    Assert.Equal(pattern, data.Rows[1].CellValues[1]);
                }
            });
        }

        [Fact]
        public void CloseWithUnsavedChangesAsksFirst()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject(applySuggestions: true))
                {
                    ToolStripMenuItem close = Get<ToolStripMenuItem>(window, "menuProjectClose");

                    // No leaves the project open, and the one dialog seen is the question.
                    Answering(form => AnswerWith(form, DialogResult.No), () => close.PerformClick());
                    Assert.Single(_seenDialogs);
                    Assert.NotNull(Get<object>(window, "_termbaseManager"));

                    // _seenDialogs was not cleared, so the second question makes two; Yes lets the
                    // close go on and empties the window.
                    Answering(form => AnswerWith(form, DialogResult.Yes), () => close.PerformClick());
                    Assert.Equal(2, _seenDialogs.Count);
                    Assert.Null(Get<object>(window, "_termbaseManager"));
                    Assert.Empty(Get<iGrid>(window, "ctlGrid").Rows);
                    Assert.False(Get<SplitContainer>(window, "pnlMainContainer").Visible);
                }
            });
        }

        [Fact]
        public void ContextMenuSetsAMatchingMode()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject(applySuggestions: true))
                {
                    iGRow row = DataRows(window)[0];
                    Select(window, row);
                    Assert.Equal(FlatTbMatchingMode.Custom, Info(row).NewMatchingMode);

                    var menu = Get<ContextMenuStrip>(window, "gridContextMenu");
                    // The item must be visible once the menu is shown over the grid; Single throws
                    // unless exactly one item has the exact Tag.
                    menu.Show(Get<iGrid>(window, "ctlGrid"), Point.Empty);
                    ToolStripMenuItem exact = menu.Items.OfType<ToolStripMenuItem>().Single(i => (i.Tag as string) == "exact");
                    Assert.True(exact.Visible);
                    exact.PerformClick();
                    menu.Close();

                    // The exact item sets NoPrefix, removes the pipe and shows the exact-mode text
                    // in column 3.
                    Assert.Equal(FlatTbMatchingMode.NoPrefix, Info(row).NewMatchingMode);
                    Assert.DoesNotContain("|", Info(row).NewTerm.Text);
                    Assert.Equal(Properties.Resources.PatternMatchingMode_Memoq_Exact, row.Cells[3].Value);
                }
            });
        }
        [Fact]
        public void ChangeUpdateSettingKeepsTheSelectedTermsOutOfTheUpdate()
        {
            UiThread.Invoke(() =>
            {
                using (MainWindow window = OpenProject(applySuggestions: true))
                {
                    List<iGRow> rows = DataRows(window);
                    // All four rows count as changed because suggestions were applied on load.
                    Assert.StartsWith("4 ", Status(window, "statusPanelChangedTermCount"));
                    Select(window, rows[0], rows[1]);

                    Answering(form =>
                    {
                        if (!(form is ChangeUpdateSetting))
                            return false;
                        Get<RadioButton>(form, "optNoUpdate").Checked = true;
                        Click(form, "btnContinue");
                        return true;
                    }, () => Get<ToolStripMenuItem>(window, "menuEditDoNotUpdate").PerformClick());

                    // Column 1 holds the update flag; only the selected rows are cleared, so the
                    // count falls from 4 to 2.
                    Assert.Equal(false, rows[0].Cells[1].Value);
                    Assert.Equal(true, rows[2].Cells[1].Value);
                    Assert.StartsWith("2 ", Status(window, "statusPanelChangedTermCount"));
                    // GetUpdateSettings keys the flags by term Id.
                    var updateSettings = (Dictionary<int, bool>)Call(window, "GetUpdateSettings");
                    Assert.False(updateSettings[Info(rows[0]).Id]);
                    Assert.True(updateSettings[Info(rows[2]).Id]);
                }
            });
        }

        [Fact]
        public void LicenceRefusedAtStartClosesTheWindowWithoutAskingAboutChanges()
        {
            UiThread.Invoke(() =>
            {
                MainWindow window = OpenProject(applySuggestions: true);
                // No using block, because the window may dispose itself when the licence is
                // refused; finally disposes it either way.
                try
                {
                    Assert.Contains(DataRows(window), r => Info(r).IsUpdated);

                    // The licence stand-in refuses; the user leaves through Exit.
                    Answering(form => AnswerWith(form, DialogResult.Cancel), () =>
                    {
                        // Restarting timer1 runs the check that ShowBehindTheLicenceCheck held
                        // back; every dialog is answered Cancel, and up to 300 rounds wait for the
                        // window to close or hide.
                        Get<System.Windows.Forms.Timer>(window, "timer1").Start();
                        for (int i = 0; i < 300 && !window.IsDisposed && window.Visible; i++)
                        {
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                    });

                    Assert.True(window.IsDisposed || !window.Visible);
                    // Matched by type name; with updated rows loaded, no changes question may
                    // appear, only the registration or trial dialog.
                    Assert.DoesNotContain(_seenDialogs, f => f.GetType().Name == "MessageBoxForm");
                    Assert.Contains(_seenDialogs, f => f is RegistrationDialog || f is TrialDialog);
                }
                finally
                {
                    window.Dispose();
                }
            });
        }
    }
}
