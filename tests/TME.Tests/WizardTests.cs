/*
 * Drives the new-project wizard through its pages as a user would, then checks what it reports
 * once closed. Each test passes FormDriver a list of steps: predicates that click buttons, fill
 * dialogs and read controls. A timer on the shared UI thread repeats each step until it returns
 * true. Steps save what they observe in captured locals, and the asserts read these after the
 * dialog has returned. FormDriver's helpers find forms and controls by name or type and post
 * clicks, so a modal dialog they open never blocks the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Office.Excel;
using TenTec.Windows.iGridLib;
using Xunit;

namespace TME.Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one after another. These tests share the UI thread,
    /// Application.OpenForms and the saved app properties with the licence and update dialog tests.
    /// </summary>
    [Collection("Licence and update dialogs")]
    public class WizardTests
    {
        [Fact]
        public void MemoqCsvWizardGivesCsvOptionsAndShowsTheMorpherPageForRussian()
        {
            // A semicolon-separated export with English and Russian columns. The Russian column is
            // what brings the wizard's page 4 into the flow.
            string path = TempPath(".csv");
            File.WriteAllLines(path, new[]
            {
                "Entry_ID;English_United_States;Term_Info;Russian;Term_Info",
                "1;house;Noun;дом;Noun",
            }, Encoding.UTF8);
            var pages = new List<int>();
            // Starts true, so the later assert proves the button really was read as disabled.
            bool nextWithoutFile = true;

            NewProjectWizard wizard = RunWizard(w => new List<Func<bool>>
            {
                () => FormDriver.Click(w, "btnNext"),
                () =>
                {
                    // The step returns false until the click from the step before has moved the
                    // wizard to page 1. The timer then tries it again on the next tick.
                    if (w.PageIndex != 1)
                        return false;
                    // At this point no file has been chosen yet.
                    nextWithoutFile = Find<Button>(w, "btnNext").Enabled;
                    return FormDriver.Click(w, "btnFileLocation");
                },
                () => FormDriver.ChooseFile(path),
                () => Find<Button>(w, "btnNext").Enabled && FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 2 && FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 3 && Set(Find<CheckBox>(w, "chkProcessExact"), true) && FormDriver.Click(w, "btnNext"),
                () => { pages.Add(w.PageIndex); return FormDriver.Click(w, "btnNext"); },
                () => { pages.Add(w.PageIndex); return FormDriver.Click(w, "btnNext"); },
            });

            Assert.False(nextWithoutFile);
            // After the options page, Next passes through pages 4 and 5 in turn, and each index is
            // recorded before leaving it.
            Assert.Equal(new[] { 4, 5 }, pages);
            Assert.Equal(TermAppCatTool.MemoQ, wizard.SelectedTool);
            Assert.Equal(path, wizard.SelectedFilePath);
            Assert.Equal(new[] { "eng-US", "rus" }, wizard.SelectedLanguages);
            // A CSV file has no column mapping, so the wizard reports null here and false below.
            Assert.Null(wizard.ExcelColumnLanguageMappings);
            Assert.False(wizard.ExcelFirstRowHasColumnNames);
            Assert.Equal(new[] { "en", "ru" }, wizard.SelectedLanguageOptions.Keys.OrderBy(k => k));
            Assert.True(wizard.SelectedLanguageOptions["ru"].MorphologyEngines.HasFlag(JaldeNia.Morphology.MorphologyEngine.Morpher));
            // For the MemoQ tool, the additional options include the fuzzy key. The Memsource test
            // expects only the two process keys.
            Assert.Equal(new[] { "ProcessCustom", "ProcessExact", "ProcessFuzzyMemoq" }, wizard.AdditionalOptions.Keys.OrderBy(k => k));
            Assert.Equal(true, wizard.AdditionalOptions["ProcessExact"]);
            Assert.True(wizard.UseMorpher);
            // The Morpher page was passed without choosing an account, so the user is an empty
            // string rather than null.
            Assert.Equal("", wizard.MorpherUser);
            wizard.Dispose();
        }

        [Fact]
        public void NewProjectFromTheMainWindowReachesEveryLanguagesOptionsAndTheGrid()
        {
            // Two terms in three languages, which gives 2 × 3 = 6 grid rows once the project
            // loads.
            string path = TempPath(".csv");
            File.WriteAllLines(path, new[]
            {
                "Entry_ID;English_United_States;Term_Info;Russian;Term_Info;Ukrainian;Term_Info",
                "1;book;;книга;;книга;",
                "2;lamp;;лампа;;лампа;",
            }, Encoding.UTF8);
            MainWindow window = null;
            NewProjectWizard w = null;
            bool scrollBar = false, lastInView = false;

            // The wizard is opened by the main window's command, at the size the window gives it.
            FormDriver.Run(() => window = MainWindowTests.ShowBehindTheLicenceCheck(),
                () => MainWindowTests.Get<ToolStripMenuItem>(window, "menuProjectNew").PerformClick(), () => new List<Func<bool>>
            {
                () => (w = Application.OpenForms.OfType<NewProjectWizard>().SingleOrDefault()) != null && FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 1 && FormDriver.Click(w, "btnFileLocation"),
                () => FormDriver.ChooseFile(path),
                () => Find<Button>(w, "btnNext").Enabled && FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 2 && FormDriver.Click(w, "btnNext"),
                () =>
                {
                    if (w.PageIndex != 3)
                        return false;
                    // With three languages, the stacked selectors overflow the container at the
                    // size the main window gives the wizard.
                    var panel = Find<JaldeNia.UI.VerticalStackPanel>(w, "pnlLangOptionsContainer");
                    LanguageOptionsSelector last = panel.Controls.OfType<LanguageOptionsSelector>().Last();
                    scrollBar = panel.VerticalScroll.Visible;
                    panel.ScrollControlIntoView(last);
                    // After scrolling, the last selector must lie fully inside the panel's client
                    // area, which shows it can be reached.
                    lastInView = last.Top >= 0 && last.Bottom <= panel.ClientSize.Height;
                    // Hunspell, or None for a language without it: the last engine offered.
                    foreach (LanguageOptionsSelector selector in panel.Controls.OfType<LanguageOptionsSelector>())
                    {
                        var engines = Find<ComboBox>(selector, "cboEngine");
                        // Picks the last item of every engine list, so Ukrainian ends up with
                        // Hunspell as its only engine.
                        engines.SelectedIndex = engines.Items.Count - 1;
                    }
                    return FormDriver.Click(w, "btnNext");
                },
                () => w.PageIndex > 3 && FormDriver.Click(w, "btnNext"),
                () => Application.OpenForms.OfType<FormProgressDialog>().Any(MainWindowTests.CloseWhenLoaded),
            });

            // The window is read and disposed on the thread that made it, as the other tests do.
            LicensingTests.UiThread.Invoke(() =>
            {
                // The window was made on the UI thread, so it is checked and disposed there.
                // `using` disposes it even when an assert fails.
                using (window)
                {
                    Assert.True(scrollBar);
                    Assert.True(lastInView);
                    var manager = MainWindowTests.Get<TermbaseManagerBase>(window, "_termbaseManager");
                    Assert.Equal(JaldeNia.Morphology.MorphologyEngine.Hunspell, manager.SelectedLanguageOptions["uk"].MorphologyEngines);
                    List<TermbaseManagerTermInfo> terms = MainWindowTests.Get<iGrid>(window, "ctlGrid").Rows
                        .Where(r => r.Type == iGRowType.Data).Select(r => (TermbaseManagerTermInfo)r.Cells[0].AuxValue).ToList();
                    Assert.Equal(6, terms.Count);
                    // Both Ukrainian terms must carry a Hunspell suggestion, which shows the
                    // engine chosen in the wizard was applied.
                    Assert.Equal(2, terms.Count(t => t.Language == "ukr" && t.GetSuggestion(TermAppSuggestionSource.Hunspell) != null));
                }
            });
        }

        [Fact]
        public void MemoqExcelWizardRefusesNextUntilAColumnHasALanguageAndGivesTheMapping()
        {
            string path = TempPath(".xlsx");
            // Three columns: two term columns and a remark column, under a header row and two data
            // rows.
            var data = new ExcelData();
            data.AddColumn(1, 0);
            data.AddColumn(2, 1);
            data.AddColumn(3, 2);
            data.AddRow(1, new object[] { "Term A", "Term B", "Remark" });
            // "house; home" is the only cell holding the delimiter. It is what the split preview
            // is expected to list.
            data.AddRow(2, new object[] { "house; home", "Haus", "x" });
            data.AddRow(3, new object[] { "tree", "Baum", "y" });
            Assert.True(data.SaveToFile(path, "Terms", false));
            string refusal = null;
            // -1 and null mark values never read. The asserts fail if a step did not record them.
            int pageAfterRefusal = -1;
            bool optionsNextEnabledWithNoLanguage = true;
            List<string> delimitedCells = null;

            NewProjectWizard wizard = RunWizard(w => new List<Func<bool>>
            {
                () => FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 1 && FormDriver.Click(w, "btnFileLocation"),
                () => FormDriver.ChooseFile(path),
                // No column has a language yet: Next answers with a message and stays on the page.
                () => Find<Button>(w, "btnNext").Enabled && FormDriver.Click(w, "btnNext"),
                () => (refusal = FormDriver.CloseMessageBox()) != null,
                () =>
                {
                    // Taken right after the message box closes, to show the refusal kept the
                    // wizard on page 1.
                    pageAfterRefusal = w.PageIndex;
                    var selector = Find<XlColumnSelector>(w, "ctlExcelColumnSelector");
                    var grid = (iGrid)selector.Controls.Find("ctlColumnGrid", true).Single();
                    // Grid rows stand for the sheet's columns and grid column 1 holds the
                    // language. This maps the first column to en and the second to de, which the
                    // wizard reports as "1:en" and "2:de".
                    grid.Cells[0, 1].Value = "en";
                    grid.Cells[1, 1].Value = "de";
                    Set(selector.Controls.Find("chkFirstRowIsHeader", true).OfType<CheckBox>().Single(), true);
                    return FormDriver.Click(w, "btnNext");
                },
                () =>
                {
                    if (w.PageIndex != 2)
                        return false;
                    var list = Find<CheckedListBox>(w, "lstLanguages");
                    // With every language unchecked, Next must be disabled. Both are checked again
                    // so the wizard can go on.
                    list.SetItemChecked(0, false);
                    list.SetItemChecked(1, false);
                    optionsNextEnabledWithNoLanguage = Find<Button>(w, "btnNext").Enabled;
                    list.SetItemChecked(0, true);
                    list.SetItemChecked(1, true);
                    return FormDriver.Click(w, "btnNext");
                },
                () => w.PageIndex == 3 && Set(Find<CheckBox>(w, "chkSeparateTerms"), true) && FormDriver.Click(w, "btnOptionSplitTermsPreview"),
                () =>
                {
                    // The preview opens from a posted click, so the step waits until its form
                    // exists.
                    var preview = Application.OpenForms.OfType<DelimiterMatchesPreview>().SingleOrDefault();
                    if (preview == null)
                        return false;
                    delimitedCells = Find<ListBox>(preview, "lstPreview").Items.Cast<object>().Select(i => i.ToString()).ToList();
                    return FormDriver.Click(preview, "btnClose");
                },
                () => !Application.OpenForms.OfType<DelimiterMatchesPreview>().Any() && FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 5 && FormDriver.Click(w, "btnNext"),
            });

            Assert.Equal(Properties.Resources.Wizard_NoLanguagesSelected, refusal);
            Assert.Equal(1, pageAfterRefusal);
            Assert.False(optionsNextEnabledWithNoLanguage);
            Assert.Equal(path, wizard.SelectedFilePath);
            Assert.Equal(new[] { "de", "en" }, wizard.SelectedLanguages);
            Assert.Equal(new[] { "1:en", "2:de" }, wizard.ExcelColumnLanguageMappings.Select(m => m.ColumnIndex + ":" + m.LanguageCode));
            Assert.True(wizard.ExcelFirstRowHasColumnNames);
            Assert.Equal(new[] { "de", "en" }, wizard.SelectedLanguageOptions.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "house; home" }, delimitedCells);
            // The split delimiter is saved under its own key as the string ";".
            Assert.Equal(";", wizard.AdditionalOptions["SplitTermTextDelimiter"]);
            Assert.False(wizard.UseMorpher);
            wizard.Dispose();
        }

        [Fact]
        public void AnExcelFileThatCannotBeReadLeavesNextOff()
        {
            string path = TempPath(".xlsx");
            // A file with an xlsx name but plain text in it, so reading the workbook fails.
            File.WriteAllText(path, "not a workbook");
            bool nextEnabled = true;

            RunWizard(w => new List<Func<bool>>
            {
                () => FormDriver.Click(w, "btnNext"),
                () => w.PageIndex == 1 && FormDriver.Click(w, "btnFileLocation"),
                () => FormDriver.ChooseFile(path),
                () => Find<TextBox>(w, "txtFileLocation").Text == path,
                () => { nextEnabled = Find<Button>(w, "btnNext").Enabled; return FormDriver.Click(w, "btnCancel"); },
                () => FormDriver.CloseMessageBox("Yes") != null,
            }, DialogResult.Cancel);

            Assert.False(nextEnabled);
        }

        [Fact]
        public void MemsourceWizardTakesTheAccountAddedThroughTheMorpherTab()
        {
            string path = TempPath(".xlsx");
            var data = new ExcelData();
            // A header of id, language and flag columns, from which the wizard takes en and ru
            // with no mapping page.
            object[] header = { "cid", "en", "exact", "ru", "exact" };
            for (int c = 0; c < header.Length; c++)
                data.AddColumn(c + 1, c);
            data.AddRow(1, header);
            data.AddRow(2, new object[] { 1.0, "login", false, "вход", false });
            Assert.True(data.SaveToFile(path, "Glossary", false));
            int tabShown = -1;
            string accountShown = null;

            // The test adds an account and saves the app properties file, so the list is copied
            // here and written back in the finally block.
            var savedUsers = AppProperties.Instance.MorpherUsers.ToList();
            try
            {
                NewProjectWizard wizard = RunWizard(w => new List<Func<bool>>
                {
                    () => Set(Find<RadioButton>(w, "optMemsource"), true) && FormDriver.Click(w, "btnNext"),
                    () => w.PageIndex == 1 && FormDriver.Click(w, "btnFileLocation"),
                    () => FormDriver.ChooseFile(path),
                    () => Find<Button>(w, "btnNext").Enabled && FormDriver.Click(w, "btnNext"),
                    () => w.PageIndex == 2 && FormDriver.Click(w, "btnNext"),
                    () => w.PageIndex == 3 && FormDriver.Click(w, "btnNext"),
                    () => w.PageIndex == 4 && FormDriver.Click(w, "btnMorpherConfigure"),
                    () =>
                    {
                        var dlg = Application.OpenForms.OfType<SettingsDialogue>().SingleOrDefault();
                        if (dlg == null)
                            return false;
                        // The dialog must open on its third tab, index 2.
                        tabShown = Find<TabControl>(dlg, "tabControl1").SelectedIndex;
                        FormDriver.FillAccount(dlg, "translator", "secret", "token-1");
                        return FormDriver.Click(dlg, "btnSave");
                    },
                    () =>
                    {
                        // Waits until saving has closed the dialog. Then the new account must be
                        // the last item in the wizard's user list.
                        if (Application.OpenForms.OfType<SettingsDialogue>().Any())
                            return false;
                        var users = Find<ComboBox>(w, "cboMorpherUser");
                        accountShown = users.Items.Cast<object>().Last().ToString();
                        users.SelectedIndex = users.Items.Count - 1;
                        return FormDriver.Click(w, "btnNext");
                    },
                    () => w.PageIndex == 5 && FormDriver.Click(w, "btnNext"),
                });

                Assert.Equal(2, tabShown);
                Assert.Equal("translator", accountShown);
                Assert.Equal(TermAppCatTool.Memsource, wizard.SelectedTool);
                Assert.Equal(new[] { "en", "ru" }, wizard.SelectedLanguages);
                Assert.Null(wizard.ExcelColumnLanguageMappings);
                // Unlike the MemoQ CSV test, there is no fuzzy key for the Memsource tool.
                Assert.Equal(new[] { "ProcessCustom", "ProcessExact" }, wizard.AdditionalOptions.Keys.OrderBy(k => k));
                Assert.True(wizard.UseMorpher);
                Assert.Equal("translator", wizard.MorpherUser);
                // The account was saved to the shared properties with its token, not only shown in
                // the wizard.
                Assert.Contains(AppProperties.Instance.MorpherUsers, u => u.Name == "translator" && u.Token == "token-1");
                wizard.Dispose();
            }
            finally
            {
                AppProperties.Instance.MorpherUsers.Clear();
                AppProperties.Instance.MorpherUsers.AddRange(savedUsers);
                AppProperties.Instance.SaveFile();
            }
        }

        [Fact]
        public void TheExportLinkShowsTheToolsInstructionsInAHelpBox()
        {
            var texts = new List<string>();
            int pictures = 0;

            RunWizard(w => new List<Func<bool>>
            {
                () =>
                {
                    // The link's private click handler is found by reflection and called with null
                    // sender and arguments.
                    var handler = typeof(NewProjectWizard).GetMethod("OnExportTermbaseInstructionsLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Posted, so the help box runs its own modal loop while the timer keeps
                    // ticking. The step itself returns at once.
                    w.BeginInvoke((MethodInvoker)(() => handler.Invoke(w, new object[] { null, null })));
                    return true;
                },
                () =>
                {
                    var box = Application.OpenForms.OfType<JaldeNia.UI.HelpBox>().SingleOrDefault();
                    if (box == null)
                        return false;
                    var content = box.Controls.Find("pnlContent", true).Single().Controls;
                    texts.AddRange(content.OfType<Label>().Select(l => l.Text));
                    pictures = content.OfType<PictureBox>().Count();
                    // The help box's "do not show" box is hidden for these instructions.
                    Assert.False(box.Controls.Find("chkDoNotShowThisMessage", true).Single().Visible);
                    return FormDriver.Click(box, "btnClose");
                },
                () => !Application.OpenForms.OfType<JaldeNia.UI.HelpBox>().Any() && FormDriver.Click(w, "btnCancel"),
            }, DialogResult.Cancel);

            // The labels appear in this order: title, first step, description. One picture goes
            // with them.
            Assert.Equal(new[] { Properties.Resources.Help_MemoqExport_Title, Properties.Resources.Help_MemoqExport_Step0, Properties.Resources.Help_MemoqExport_Description }, texts);
            Assert.Equal(1, pictures);
        }

        [Fact]
        public void ASavedNoneEngineStaysNoneWhenTheOptionsPageShowsTheSelector()
        {
            // The selector is a control, so it is made and shown on the shared UI thread.
            LicensingTests.UiThread.Invoke(() =>
            {
                using (var page = new Form())
                {
                    // As the options page sets up English with its saved default None; showing it refills the list.
                    var selector = new LanguageOptionsSelector { LanguageCode = "en", MorphologyEngines = JaldeNia.Morphology.MorphologyEngine.None };
                    page.Controls.Add(selector);
                    // Showing the form refills the engine list. The assert checks the refill kept
                    // None and did not switch to another engine.
                    page.Show();
                    Assert.Equal(JaldeNia.Morphology.MorphologyEngine.None, selector.MorphologyEngines);
                }
            });
        }

        [Fact]
        public void MemoqTxtExportCountsAsCsv()
        {
            // A .txt name counts as CSV, and the extension check ignores case.
            Assert.True(AppHelpers.IsCsvFile("export.txt"));
            Assert.True(AppHelpers.IsCsvFile("export.CSV"));
            Assert.False(AppHelpers.IsCsvFile("export.xlsx"));
        }

        /// <summary>
        /// ShowDialog blocks while FormDriver runs the steps, and the result is checked against the
        /// expected value. The wizard is returned still undisposed so its properties can be read,
        /// and callers dispose it.
        /// </summary>
        private static NewProjectWizard RunWizard(Func<NewProjectWizard, List<Func<bool>>> steps, DialogResult expected = DialogResult.OK)
        {
            NewProjectWizard wizard = null;
            DialogResult result = DialogResult.None;
            FormDriver.Run(() => wizard = new NewProjectWizard(), () => result = wizard.ShowDialog(), () => steps(wizard));
            Assert.Equal(expected, result);
            return wizard;
        }

        /// <summary>
        /// Returns true so it can be chained with &amp;&amp; inside a step predicate.
        /// </summary>
        private static bool Set(CheckBox box, bool value)
        {
            box.Checked = value;
            return true;
        }

        private static bool Set(RadioButton option, bool value)
        {
            option.Checked = value;
            return true;
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Single throws when zero or several controls have the name. Inside a step, the
            // timer's catch turns that into the test failure.
            return (T)root.Controls.Find(name, true).Single();
        }

        private static string TempPath(string extension)
        {
            // A random file name in the temp folder keeps files from different tests apart.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        }
    }

    /// <summary>
    /// Drives modal forms on the tests' UI thread: a timer runs one step at a time, each step
    /// repeated until it returns true. Clicks are posted, so a dialog they open runs its own loop
    /// while the timer goes on ticking.
    /// </summary>
    internal static class FormDriver
    {
        /// <summary>
        /// Everything runs inside one UiThread.Invoke call. The create action runs first. Then the
        /// steps are built, since they may capture what create made. The show action then blocks in
        /// its own loop while the timer works through the steps.
        /// </summary>
        public static void Run(Action create, Action show, Func<List<Func<bool>>> steps)
        {
            Exception failure = null;
            // done is the index of the step running now, and total is kept for the final check
            // outside the UI thread.
            int done = 0, total = 0;
            LicensingTests.UiThread.Invoke(() =>
            {
                // What an earlier test left in the queue is handled before this form is made.
                Application.DoEvents();
                create();
                List<Func<bool>> list = steps();
                total = list.Count;
                // ticks is never reset, so the limit covers the whole run: 300 ticks at 100 ms is
                // about 30 seconds.
                int ticks = 0;
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    try
                    {
                        // A step that never returns true ends the run with a TimeoutException
                        // naming its index.
                        if (++ticks > 300)
                            throw new TimeoutException("Step " + done + " did not finish.");
                        // A step that returns false is tried again on the next tick. Only a true
                        // result moves on.
                        if (done < list.Count && list[done]())
                            done++;
                        if (done == list.Count)
                            timer.Stop();
                    }
                    catch (Exception ex)
                    {
                        // Open forms are disposed from the last opened back, so nested dialogs
                        // close first and the blocked show call can return.
                        failure = ex;
                        timer.Stop();
                        foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                            form.Dispose();
                    }
                };
                timer.Start();
                try
                {
                    // Runs until the shown form closes. The finally block stops the timer even if
                    // show throws.
                    show();
                }
                finally
                {
                    timer.Stop();
                    timer.Dispose();
                }
                // Steps that wait for the form to close may find it closed already.
                while (failure == null && done < list.Count && list[done]())
                    done++;
            });
            // Any step failure is rethrown here, off the UI thread, wrapped with the exception
            // that caused it.
            if (failure != null)
                throw new Exception("Form step failed", failure);
            // Fails if the form closed before every step had returned true.
            Assert.Equal(total, done);
        }

        public static bool Click(Control root, string name)
        {
            // A tick can come before the shown form has its handle.
            if (!root.IsHandleCreated)
                return false;
            var button = (Button)root.Controls.Find(name, true).Single();
            // Posting the click lets the tick handler return first. A click that opens a modal
            // dialog would otherwise block the timer inside the handler.
            root.BeginInvoke((MethodInvoker)(() => button.PerformClick()));
            return true;
        }

        /// <summary>
        /// Types the path into the open file dialog and confirms it.
        /// </summary>
        public static bool ChooseFile(string path)
        {
            // The open file dialog is found by the type name of its form.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
            if (dialog == null)
                return false;
            // The file name box is the editable combo box. The file type list is a DropDownList.
            ComboBox fileName = dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList);
            fileName.Text = path;
            Button open = dialog.Controls.OfType<Button>().First(b => b.Text == "Open");
            dialog.BeginInvoke((MethodInvoker)(() => open.PerformClick()));
            return true;
        }

        /// <summary>
        /// Closes an open message box with the named button and gives its text; null while none
        /// is open.
        /// </summary>
        public static string CloseMessageBox(string button = "OK")
        {
            // Found by the type name of its form. While none is open, the step returns null and
            // the caller keeps waiting.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null)
                return null;
            // The message text is read from the form's private msgbox_text field by reflection.
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            // Button captions may have & for a mnemonic, so it is stripped before comparing with
            // the given name.
            Button answer = box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button);
            box.BeginInvoke((MethodInvoker)(() => answer.PerformClick()));
            return text;
        }

        /// <summary>
        /// Adds a Morpher account row to the Preferences grid as the user would type it.
        /// </summary>
        public static void FillAccount(Form dialog, string name, string password, string token)
        {
            var grid = (iGrid)dialog.Controls.Find("ctlUserAccounts", true).Single();
            // Adds a new grid row and fills columns 0 to 3 with name, password, token and true.
            int row = grid.Rows.Add().Index;
            grid.Cells[row, 0].Value = name;
            grid.Cells[row, 1].Value = password;
            grid.Cells[row, 2].Value = token;
            grid.Cells[row, 3].Value = true;
            ((SettingsDialogue)dialog).IsDirty = true;
        }
    }
}
