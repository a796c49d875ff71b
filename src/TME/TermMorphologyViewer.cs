using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Morphology;
using JaldeNia.RTF;

namespace TME
{
    /// <summary>
    /// Read-only control that shows the morphology pattern of a whole term: every word component
    /// with its fixed, variable and frozen parts, and the text between the words as it is.
    /// </summary>
    internal class TermMorphologyViewer : RichTextBox
    {
        private List<IMorphologyViewerRun> _runs = new List<IMorphologyViewerRun>();
        private string _rtf;

        /// <summary>
        /// Initializes a new instance of the <see cref="TermMorphologyViewer"/> class.
        /// </summary>
        public TermMorphologyViewer()
            : base()
        {
            this.ReadOnly = true;
            this.BackColor = SystemColors.Window;
            this.ScrollBars = RichTextBoxScrollBars.None;
            this.Multiline = false;
        }

        /// <summary>
        /// Gets and sets the current font used to display text.
        /// </summary>
        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                UpdateRtf();
            }
        }

        /// <summary>
        /// Gets or sets the RTF of the control. The getter gives back the RTF as it was set, with its colours
        /// and marks, so that it can be shown elsewhere (a RichTextBox may write its content in another form).
        /// </summary>
        public new string Rtf
        {
            get => _rtf ?? base.Rtf;
            set
            {
                _rtf = value;
                base.Rtf = value;
            }
        }

        /// <summary>
        /// Shows the pattern of the term; a null term clears the control.
        /// </summary>
        public void SetTerm(TermText term, FlatTbMatchingMode matchingMode, TermAppCatTool catTool)
        {
            SetRuns(term == null ? new List<IMorphologyViewerRun>() : GenerateRuns(term, matchingMode, catTool));
        }

        /// <summary>
        /// Splits the term into runs: one spacing run per non-processable word and one run per
        /// word component, with its parts as the word editors show them.
        /// </summary>
        public List<IMorphologyViewerRun> GenerateRuns(TermText term, FlatTbMatchingMode matchingMode, TermAppCatTool catTool)
        {
            List<IMorphologyViewerRun> runs = new List<IMorphologyViewerRun>();
            if (term == null || term.Words == null)
                return runs;

            // The last component of the term is the one that gets memoQ's implicit "*".
            int componentCount = 0;
            foreach (TermTextPart word in term.Words)
            {
                if (word.IsProcessable)
                    componentCount += word.Parts.Length;
            }

            int componentIndex = -1;
            foreach (TermTextPart word in term.Words)
            {
                if (!word.IsProcessable)
                {
                    runs.Add(new MorphologyViewerSpacingRun(word.Text));
                    continue;
                }

                foreach (TermTextPart part in word.Parts)
                {
                    componentIndex++;
                    string txt;
                    int start, frozenStart, minFixed, maxPercent;
                    AppHelpers.GetMorphologyEditorInfo(part.Text, matchingMode, catTool, componentIndex == componentCount - 1,
                        out txt, out start, out frozenStart, out minFixed, out maxPercent);
                    runs.Add(new MorphologyViewerWordRun(txt, start, frozenStart));
                }
            }

            return runs;
        }

        /// <summary>
        /// Shows the given runs in the current font and colour.
        /// </summary>
        public void SetRuns(List<IMorphologyViewerRun> runs)
        {
            _runs = runs ?? new List<IMorphologyViewerRun>();
            UpdateRtf();
        }

        private void UpdateRtf()
        {
            if (_runs == null)
                return;

            int count = _runs.Count;
            string[] fixedParts = new string[count];
            string[] variableParts = new string[count];
            string[] frozenParts = new string[count];
            bool[] variablePartIsZero = new bool[count];

            for (int i = 0; i < count; i++)
            {
                if (_runs[i] is MorphologyViewerWordRun wordRun)
                {
                    fixedParts[i] = wordRun.FixedPart;
                    variableParts[i] = wordRun.VariablePart;
                    frozenParts[i] = wordRun.FrozenPart;
                    variablePartIsZero[i] = wordRun.VariablePartIsZero;
                }
                else
                {
                    fixedParts[i] = ((MorphologyViewerSpacingRun)_runs[i]).Text;
                    variablePartIsZero[i] = true;
                }
            }

            Rtf = RichTextHelpers.GenerateMorphologyRtf(fixedParts, variableParts, frozenParts, variablePartIsZero,
                Font.Name, Font.Size, ForeColor);
        }
    }

    /// <summary>
    /// Text between the words of a term, shown as it is.
    /// </summary>
    internal class MorphologyViewerSpacingRun : IMorphologyViewerRun
    {
        public MorphologyViewerSpacingRun(string text)
        {
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// Gets the text of the run.
        /// </summary>
        public string Text { get; }

        /// <inheritdoc/>
        public bool IsSpacing() => true;
    }

    /// <summary>
    /// One word component split into its fixed, variable and frozen parts.
    /// </summary>
    internal class MorphologyViewerWordRun : IMorphologyViewerRun
    {
        /// <summary>
        /// Splits the display text at the variable and frozen part starts (-1 for none).
        /// </summary>
        public MorphologyViewerWordRun(string text, int variablePartStart, int frozenPartStart)
        {
            VariablePartIsZero = variablePartStart == -1;
            if (VariablePartIsZero)
            {
                FixedPart = text;
                return;
            }

            int end = frozenPartStart == -1 ? text.Length : frozenPartStart;
            FixedPart = text.Substring(0, variablePartStart);
            VariablePart = text.Substring(variablePartStart, end - variablePartStart);
            FrozenPart = text.Substring(end);
        }

        /// <summary>
        /// Gets the part that never changes.
        /// </summary>
        public string FixedPart { get; }

        /// <summary>
        /// Gets the ending that may change; empty when it has zero length.
        /// </summary>
        public string VariablePart { get; } = string.Empty;

        /// <summary>
        /// Gets the trailing hyphen that stays after the variable part.
        /// </summary>
        public string FrozenPart { get; } = string.Empty;

        /// <summary>
        /// Gets a value indicating whether the component has no variable part at all.
        /// </summary>
        public bool VariablePartIsZero { get; }

        /// <inheritdoc/>
        public bool IsSpacing() => false;
    }
}
