/*
 * Drives the single-word and multi-word term editors and the suggestion viewer through their named
 * child controls and public methods, then checks the pattern text, matching mode and Changed count
 * they give back. Each test builds its terms with Read and hosts its controls on one form that
 * Dispose tears down. In a pattern, "|" marks where the variable part begins and "*" follows a
 * word in some modes; the assertions spell out how clicks and mode changes move these marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using Xunit;

namespace TME.Tests
{
    // The term editors and the suggestion viewer, shown in a form as the main window shows them.
    [Collection("WinForms")]
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test and calls Dispose afterwards, so each
        /// test gets a fresh form, and the controls added to it are disposed with it.
        /// </summary>
        private readonly Form _form = new Form();

        public void Dispose()
        {
            _form.Dispose();
        }

        /// <summary>
        /// Single requires the reader to yield exactly one term, so a pattern that parses into zero
        /// or several terms fails the test here rather than in an assertion.
        /// </summary>
        private static TermText Read(string text)
        {
            WordBreaker wb = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
            return new TermTextReader(wb, new GenericTermWordSplitter()).Read(text).Single();
        }

        /// <summary>
        /// The fixed width and the shown form give the control a handle and a layout before the
        /// test clicks buttons or reads combo boxes.
        /// </summary>
        private T Show<T>(T control) where T : Control
        {
            control.Width = 500;
            _form.Controls.Add(control);
            _form.Show();
            return control;
        }

        /// <summary>
        /// Searches the whole child tree (the true argument), and Single fails the test if a
        /// control name is missing or appears twice.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// MemoQ is the default tool, because most tests use it.
        /// </summary>
        private static SingleWordTermMorphologyEditor SingleWordEditor(TermAppCatTool tool = TermAppCatTool.MemoQ)
        {
            return new SingleWordTermMorphologyEditor() { CatTool = tool };
        }

        /// <summary>
        /// One click moves the marker one letter left ("сетев|ой" becomes "сете|вой") in both the
        /// term text and its first word part, raising Changed once. The last assertion shows the
        /// term passed to SetTerm keeps its old text.
        /// </summary>
        [Fact]
        public void SingleWordEditorWidensTheVariablePartAndRaisesChangedOnce()
        {
            SingleWordTermMorphologyEditor editor = Show(SingleWordEditor());
            TermText term = Read("сетев|ой");
            TermTextMorphologyInfo info = new TermTextMorphologyInfo()
            {
                WordForms = new[] { new List<string> { "сетевой", "сетевого", "сетевому" } },
                WordComponentForms = new[] { new[] { new List<string> { "сетевой", "сетевого", "сетевому" } } },
                WordComponentProblemFlags = new[] { new[] { MorphologyTermWordProblemFlags.NoProblems } },
            };
            editor.SetTerm(term, FlatTbMatchingMode.Custom, info);
            int changed = 0;
            editor.Changed += (s, e) => changed++;

            Find<Button>(editor, "btnExpandVariablePart").PerformClick();

            Assert.Equal("сете|вой", editor.GetTerm().Text);
            Assert.Equal("сете|вой", editor.GetTerm().Words[0].Parts[0].Text);
            Assert.Equal(FlatTbMatchingMode.Custom, editor.GetMatchingMode());
            Assert.Equal(1, changed);
            Assert.Equal(DetailsIconType.Details, editor.DetailsIconType);
            Assert.Equal("сетев|ой", term.Text);
        }

        /// <summary>
        /// Round trip: with no edit, GetTerm must return the pattern text unchanged, including a
        /// trailing hyphen, a "*" and a comma-separated number.
        /// </summary>
        [Theory]
        [InlineData("юл|а-", TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom, "юл|а-")]
        [InlineData("дом", TermAppCatTool.MemoQ, FlatTbMatchingMode.HalfPrefix, "дом")]
        [InlineData("дом*", TermAppCatTool.MemoQ, FlatTbMatchingMode.HalfPrefix, "дом*")]
        [InlineData("сто|л", TermAppCatTool.Memsource, FlatTbMatchingMode.Custom, "сто|л")]
        [InlineData("10, 20", TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom, "10, 20")]
        public void SingleWordEditorGivesBackThePatternItWasGiven(string pattern, TermAppCatTool tool, FlatTbMatchingMode mode, string expected)
        {
            SingleWordTermMorphologyEditor editor = Show(SingleWordEditor(tool));
            editor.SetTerm(Read(pattern), mode, null);

            Assert.Equal(expected, editor.GetTerm().Text);
        }

        [Fact]
        public void SingleWordEditorListLabelsFollowTheLocalizableStrings()
        {
            // This editor is never added to the form, so the test disposes it itself at the end.
            SingleWordTermMorphologyEditor editor = SingleWordEditor();
            editor.LocalizableStrings.MemoqCustomListLabel = "Eigenes";
            editor.LocalizableStrings.UpdateListLabels();

            ComboBox combo = Find<ComboBox>(editor, "cboMatching");
            // Only the Custom entry takes the changed string; the other three entries keep their
            // default text.
            Assert.Equal(new[] { "Default (50% Prefix)", "Eigenes", "Exact", "Fuzzy" }, combo.Items.Cast<object>().Select(i => i.ToString()));
            editor.Dispose();
        }

        /// <summary>
        /// Starting from Prefix and NoPrefix, switching basic modes on must move both combo boxes
        /// to index 0 and hide the fuzzy label.
        /// </summary>
        [Fact]
        public void BasicModesSwitchedOnTurnFuzzyAndExactIntoTheDefaultMode()
        {
            SingleWordTermMorphologyEditor single = Show(SingleWordEditor());
            single.SetTerm(Read("дом"), FlatTbMatchingMode.Prefix, null);
            MultiWordTermMorphologyEditor multi = Show(new MultiWordTermMorphologyEditor() { CatTool = TermAppCatTool.MemoQ });
            multi.SetTerm(Read("сетевой адаптер"), FlatTbMatchingMode.NoPrefix, null);

            single.UseBasicMatchingModes = true;
            multi.UseBasicMatchingModes = true;

            Assert.Equal(0, Find<ComboBox>(single, "cboMatching").SelectedIndex);
            Assert.False(Find<Label>(single, "picFuzzy").Visible);
            Assert.Equal(0, Find<ComboBox>(multi, "cboMatching").SelectedIndex);
        }

        /// <summary>
        /// Each word has its own button, and the suffix digit is the word index.
        /// </summary>
        [Fact]
        public void MultiWordEditorEditsTwoWordsIndependently()
        {
            MultiWordTermMorphologyEditor editor = Show(new MultiWordTermMorphologyEditor() { CatTool = TermAppCatTool.MemoQ });
            editor.SetTerm(Read("сетев|ой адаптер*"), FlatTbMatchingMode.Custom, null);
            int changed = 0;
            editor.Changed += (s, e) => changed++;

            Find<Button>(editor, "btnExpandVariablePart0").PerformClick();
            Find<Button>(editor, "btnExpandVariablePart0").PerformClick();
            Find<Button>(editor, "btnExpandVariablePart1").PerformClick();

            TermText result = editor.GetTerm();
            // Two clicks take word 0 from "сетев|ой" to "сет|евой"; one click turns "адаптер*"
            // into "адапте|р". Each click raises Changed, so the count is 3.
            Assert.Equal("сет|евой адапте|р", result.Text);
            // The space between the words comes back as a word of its own.
            Assert.Equal(new[] { "сет|евой", " ", "адапте|р" }, result.Words.Select(w => w.Text));
            Assert.Equal(FlatTbMatchingMode.Custom, editor.GetMatchingMode());
            Assert.Equal(3, changed);
        }

        /// <summary>
        /// Each case starts from HalfPrefix. NoPrefix and HalfPrefix drop all markers, MemoQ Custom
        /// puts "*" after each word, and Memsource Custom puts "|" before each word's last letter.
        /// One SetMatchingMode call must raise Changed once.
        /// </summary>
        [Theory]
        [InlineData("юл|а-пил|а", TermAppCatTool.MemoQ, FlatTbMatchingMode.NoPrefix, "юла-пила")]
        [InlineData("юл|а-пил|а", TermAppCatTool.MemoQ, FlatTbMatchingMode.HalfPrefix, "юла-пила")]
        [InlineData("сетевой адаптер", TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom, "сетевой* адаптер*")]
        [InlineData("сетевой адаптер", TermAppCatTool.Memsource, FlatTbMatchingMode.Custom, "сетево|й адапте|р")]
        public void MultiWordEditorMatchingModeMovesEveryComponent(string pattern, TermAppCatTool tool, FlatTbMatchingMode mode, string expected)
        {
            MultiWordTermMorphologyEditor editor = Show(new MultiWordTermMorphologyEditor() { CatTool = tool });
            editor.SetTerm(Read(pattern), FlatTbMatchingMode.HalfPrefix, null);
            int changed = 0;
            editor.Changed += (s, e) => changed++;

            editor.SetMatchingMode(mode);

            Assert.Equal(expected, editor.GetTerm().Text);
            Assert.Equal(mode, editor.GetMatchingMode());
            Assert.Equal(1, changed);
        }

        /// <summary>
        /// Both halves of the hyphenated compound keep their own markers.
        /// </summary>
        [Fact]
        public void MultiWordEditorGivesBackACompoundWithFrozenHyphen()
        {
            MultiWordTermMorphologyEditor editor = Show(new MultiWordTermMorphologyEditor() { CatTool = TermAppCatTool.MemoQ });
            editor.SetTerm(Read("юл|а-пил|а"), FlatTbMatchingMode.Custom, null);

            Assert.Equal("юл|а-пил|а", editor.GetTerm().Text);
        }

        [Fact]
        public void SuggestionViewerApplyRaisesApplyButtonClickedWithItsPatternAndMode()
        {
            MorphologyPatternSuggestion viewer = Show(new MorphologyPatternSuggestion());
            TermText term = Read("network adapt|er");
            viewer.SetTerm(term, FlatTbMatchingMode.Custom, TermAppCatTool.MemoQ, null);
            TermText applied = null;
            FlatTbMatchingMode appliedMode = FlatTbMatchingMode.NoPrefix;
            viewer.ApplyButtonClicked += (s, e) =>
            {
                applied = ((MorphologyPatternSuggestion)s).GetTerm();
                appliedMode = ((MorphologyPatternSuggestion)s).GetMatchingMode();
            };

            Find<Button>(viewer, "btnApply").PerformClick();

            // Assert.Same requires the very object passed to SetTerm, not an equal copy.
            Assert.Same(term, applied);
            Assert.Equal(FlatTbMatchingMode.Custom, appliedMode);
            // The variable part is marked; Mono keeps such marks for Latin text only.
            RichTextBox box = Find<RichTextBox>(viewer, "ctlViewer");
            Assert.Equal("network adapter", box.Text);
            // "adapt|er" sits at offsets 8 to 14 of "network adapter", so index 12 is "t", before
            // the marker, and is not underlined, while index 13 is "e", the first letter of the
            // variable part, and is underlined.
            Assert.Equal(new[] { false, true }, new[] { 12, 13 }.Select(i => { box.Select(i, 1); return box.SelectionFont.Underline; }));
            Assert.Equal("Custom", Find<Label>(viewer, "lblMatchingMode").Text);
            // TermAppCatTool.None is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => viewer.SetTerm(term, FlatTbMatchingMode.Custom, TermAppCatTool.None, null));
        }

        [Fact]
        public void TestFormShowsTheCompoundPattern()
        {
            // The test form is built but never shown; its own constructor fills the box.
            using (Form_Tests form = new Form_Tests())
            {
                // Trim removes surrounding whitespace from the box text before the comparison.
                RichTextBox box = Find<RichTextBox>(form, "richTextBox1");

                // The viewer's runs reach the box through its Rtf.
                Assert.Equal("юла-пила", box.Text.Trim());
            }
        }
    }
}
