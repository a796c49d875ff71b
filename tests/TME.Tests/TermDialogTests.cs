using System.Linq;
using System.Windows.Forms;
using JaldeNia.Morphology;
using Xunit;
using static TME.Tests.LicensingTests;

namespace TME.Tests
{
    /// <summary>
    /// The dialogues for the selected terms: apply a pattern, change the update setting.
    /// </summary>
    [Collection("Licence and update dialogs")]
    public class TermDialogTests
    {
        /// <summary>
        /// Shows the dialogue on the UI thread; <paramref name="onShown"/> runs once it is on screen.
        /// </summary>
        private static DialogResult ShowDialog(Form dlg, System.Action onShown)
        {
            return UiThread.Invoke(() =>
            {
                // The actions are posted rather than run inside Shown, so they execute from the
                // modal loop after the form has finished showing; clicking Continue then ends
                // ShowDialog.
                dlg.Shown += (s, e) => dlg.BeginInvoke((MethodInvoker)(() => onShown()));
                return dlg.ShowDialog();
            });
        }

        [Fact]
        public void ApplyPatternOffersOnlyTheSelectionsEnginesAndReturnsTheChosenSource()
        {
            // The available engines decide which source options are visible, and the incomplete
            // flag decides for which of them the warning label appears.
            using (var dlg = new ApplyMorphologyPattern
            {
                AvailableMorphologyEngines = MorphologyEngine.Database | MorphologyEngine.Hunspell,
                IncompleteMorphologyEngines = MorphologyEngine.Hunspell,
            })
            {
                string[] shown = null;
                // Each flag starts opposite to its expected value, so the asserts fail if the
                // callback never runs.
                bool warningForDatabase = true, warningForHunspell = false;

                DialogResult result = ShowDialog(dlg, () =>
                {
                    // Checked in a fixed order; the termbase option is expected even though it is
                    // not one of the engines, while OpenAI and Morpher stay hidden.
                    shown = new[] { "optDatabase", "optOpenAi", "optMorpher", "optHunspell", "optTermbase" }.Where(name => Find<RadioButton>(dlg, name).Visible).ToArray();
                    Find<RadioButton>(dlg, "optDatabase").Checked = true;
                    warningForDatabase = Find<Label>(dlg, "lblWarning").Visible;
                    // Only some selected terms have a Hunspell suggestion: the warning says so.
                    Find<RadioButton>(dlg, "optHunspell").Checked = true;
                    warningForHunspell = Find<Label>(dlg, "lblWarning").Visible;
                    Find<Button>(dlg, "btnContinue").PerformClick();
                });

                Assert.Equal(new[] { "optDatabase", "optHunspell", "optTermbase" }, shown);
                Assert.False(warningForDatabase);
                Assert.True(warningForHunspell);
                Assert.Equal(DialogResult.OK, result);
                // The result is the last option checked before Continue, mapped from its radio
                // button to a suggestion source.
                Assert.Equal(TermAppSuggestionSource.Hunspell, dlg.SelectedMorphologySource);
            }
        }

        [Fact]
        public void ChangeUpdateSettingReturnsTheChosenSetting()
        {
            using (var dlg = new ChangeUpdateSetting())
            {
                // Continue without any change gives UpdateTerms true, so updating is the default
                // choice.
                Assert.Equal(DialogResult.OK, ShowDialog(dlg, () => Find<Button>(dlg, "btnContinue").PerformClick()));
                Assert.True(dlg.UpdateTerms);
            }
            // A new dialogue for the second case, so the first run's choice cannot carry over.
            using (var dlg = new ChangeUpdateSetting())
            {
                DialogResult result = ShowDialog(dlg, () =>
                {
                    Find<RadioButton>(dlg, "optNoUpdate").Checked = true;
                    Find<Button>(dlg, "btnContinue").PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                Assert.False(dlg.UpdateTerms);
            }
        }
    }
}
