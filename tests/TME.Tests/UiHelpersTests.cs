/*
 * Tests two UI helpers. The first is the "do not ask me again" message box, whose answer is stored
 * in a registry value under the current user and read back by later calls. The second is
 * MultiStepProgress, which maps progress within each step onto a percentage of the whole bar and
 * raises step and progress events. The message box is driven through its own controls, and the
 * static Show is only called once a silent answer is stored.
 */
using System.Linq;
using System.Windows.Forms;
using JaldeNia.Progress;
using Microsoft.Win32;
using Xunit;

namespace TME.Tests
{
    public class UiHelpersTests
    {
        /// <summary>
        /// The test values stay in the registry between runs, so the test resets its value first.
        /// </summary>
        private const string KeyPath = @"Software\Term Morphology Editor\Tests";

        [Fact]
        public void DoNotAskAgainAnswerIsStoredAndTheNextCallReturnsItWithoutAsking()
        {
            const string valueName = "SavePatternsTest";
            // The reset keeps a silent answer from an earlier run from skipping the box.
            DoNotAskMeAgainMessageBox.SetRegistrySetting(DoNotAskMeAgainDialogResult.Ask, RegistryHive.CurrentUser, KeyPath, valueName);

            using (var box = new DoNotAskMeAgainMessageBox { PromptText = "Save?", CheckboxText = "Do not ask me again" })
            {
                box.SetDoNotShowThisMessageRegistrySaveLocation(RegistryHive.CurrentUser, KeyPath, valueName);
                // Show is not modal, so the clicks below can run on this thread.
                box.Show();
                var checkbox = box.Controls.OfType<CheckBox>().Single();
                var noButton = box.Controls.OfType<Button>().Single(b => b.Name == "btnNo");

                // Answered without the tick: the answer is only remembered as the default.
                noButton.PerformClick();
                Assert.Equal(DoNotAskMeAgainDialogResult.AskDefaultNo,
                    DoNotAskMeAgainMessageBox.GetRegistrySetting(RegistryHive.CurrentUser, KeyPath, valueName));

                // Once the box is ticked, the No answer is stored as SilentNo.
                checkbox.Checked = true;
                noButton.PerformClick();
            }

            Assert.Equal(DoNotAskMeAgainDialogResult.SilentNo,
                DoNotAskMeAgainMessageBox.GetRegistrySetting(RegistryHive.CurrentUser, KeyPath, valueName));
            // No window is shown: a modal box would block this test.
            Assert.Equal(DialogResult.No,
                DoNotAskMeAgainMessageBox.Show("Save?", "Title", "Do not ask me again", false, KeyPath, valueName));

            // SilentYes makes the static Show return Yes without showing anything.
            DoNotAskMeAgainMessageBox.SetRegistrySetting(DoNotAskMeAgainDialogResult.SilentYes, RegistryHive.CurrentUser, KeyPath, valueName);
            Assert.Equal(DialogResult.Yes,
                DoNotAskMeAgainMessageBox.Show("Save?", "Title", "Do not ask me again", true, KeyPath, valueName));
        }

        [Fact]
        public void ProgressDialogStepsAddUpToTheWholeBar()
        {
            // The progress dialog's three steps: 10 % reading, 10 % parsing, the rest for suggestions.
            var progress = new MultiStepProgress();
            progress.AddStep(new ProgressStep { Key = "readtb", PercentOfTotal = 10.0 });
            progress.AddStep(new ProgressStep { Key = "parseterms", PercentOfTotal = 10.0 });
            progress.AddStep(new ProgressStep { Key = "loadsuggestions" });
            var steps = new System.Collections.Generic.List<int>();
            var values = new System.Collections.Generic.List<int>();
            progress.StepChanged += (s, e) => steps.Add(e.StepIndex);
            progress.ProgressChanged += (s, e) => values.Add(e.Value);

            progress.FirstStep();
            Assert.Equal(0, progress.GetTotalPercentInt(0));
            progress.NextStep();
            progress.SetCurrentStepTotal(50);
            progress.IncrementUpTo(25);
            Assert.Equal(15, progress.GetTotalPercentInt(25));
            progress.NextStep();
            progress.SetCurrentStepTotal(200);
            progress.IncrementUpTo(100);
            // Moving back to 90 raises no ProgressChanged, as the recorded values show only 25 and
            // 100. FirstStep raised none either.
            progress.IncrementUpTo(90);

            Assert.Equal(new[] { 0, 1, 2 }, steps);
            Assert.Equal(new[] { 25, 100 }, values);
            Assert.Equal(60, progress.GetTotalPercentInt(100));
            Assert.Equal(100, progress.GetTotalPercentInt(200));
        }

        [Fact]
        public void NotificationSizeThrottlesProgressReports()
        {
            var progress = new MultiStepProgress();
            progress.AddStep(new ProgressStep { Key = "only", PercentOfTotal = 100.0, NotificationSize = 10 });
            int reports = 0;
            progress.ProgressChanged += (s, e) => reports++;
            progress.FirstStep();
            progress.SetCurrentStepTotal(25);

            // Of the 25 single increments, only a few are reported; the rest are held back by
            // NotificationSize.
            for (int i = 1; i <= 25; i++)
                progress.IncrementUpTo(i);

            // At 10, 20 and at the end.
            Assert.Equal(3, reports);
        }
    }
}
