/*
 * Offers a dialog for choosing where the morphology pattern for the selected terms comes from. It
 * shows one radio button per engine that the caller marks available in a flags value, plus a
 * termbase option that is always shown. The caller sets AvailableMorphologyEngines and
 * IncompleteMorphologyEngines, shows the form, and after OK reads SelectedMorphologySource.
 * Assigning the available engines checks the highest-priority available option. OnLayout shows
 * only the available options, stacks them top to bottom, puts a red warning under the checked
 * option when its engine is flagged incomplete, and fits the form height. Each option's
 * CheckedChanged handler re-runs layout so the warning follows the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.Morphology;
using JaldeNia.UI;
using TME.Properties;

namespace TME
{
    /// <summary>
    /// Lets the user choose which source supplies the morphology pattern for the selected terms.
    /// </summary>
    public class ApplyMorphologyPattern : Form
    {
        /// <summary>
        /// Gap in pixels at the form edges; it is also added to the control margins between stacked
        /// controls.
        /// </summary>
        private const int EdgeMargin = 8;
        /// <summary>
        /// Left offset of the warning relative to the option it belongs to.
        /// </summary>
        private const int WarningIndent = 25;
        private const int ButtonGap = 6;
        private const int MinimumButtonWidth = 100;

        private System.ComponentModel.IContainer components;
        private Button btnContinue;
        private Button btnCancel;
        private RadioButton optHunspell;
        private Label lblMessage;
        private RadioButton optMorpher;
        private RadioButton optTermbase;
        private Label lblWarning;
        private RadioButton optDatabase;
        private RadioButton optOpenAi;

        public ApplyMorphologyPattern()
        {
            InitializeComponent();
            // The engine options start hidden because OnLayout decides their visibility from
            // AvailableMorphologyEngines. The warning appears only when OnLayout finds the checked
            // engine incomplete.
            optDatabase.Visible = false;
            optOpenAi.Visible = false;
            optMorpher.Visible = false;
            optHunspell.Visible = false;
            lblWarning.Visible = false;
            // This runs before the caller can set the engine flags, so the choice made here is
            // replaced when AvailableMorphologyEngines is assigned.
            CheckFirstOptionButton();
            LocalizeUi();
            SetMessageMaximumSize();
        }

        public MorphologyEngine AvailableMorphologyEngines
        {
            get { return availableMorphologyEngines; }
            // Each assignment re-checks the highest-priority available option, which discards any
            // earlier selection.
            set
            {
                availableMorphologyEngines = value;
                CheckFirstOptionButton();
            }
        }

        private MorphologyEngine availableMorphologyEngines;

        /// <summary>
        /// Engines whose option gets the warning when checked. It is read only during layout, and
        /// assigning it does not trigger layout.
        /// </summary>
        public MorphologyEngine IncompleteMorphologyEngines { get; set; }

        public TermAppSuggestionSource SelectedMorphologySource
        {
            // Returns None when the termbase option is checked, since that option has no
            // suggestion source.
            get
            {
                if (optDatabase.Checked)
                {
                    return TermAppSuggestionSource.Database;
                }
                if (optOpenAi.Checked)
                {
                    return TermAppSuggestionSource.OpenAI;
                }
                if (optMorpher.Checked)
                {
                    return TermAppSuggestionSource.Morpher;
                }
                if (optHunspell.Checked)
                {
                    return TermAppSuggestionSource.Hunspell;
                }
                return TermAppSuggestionSource.None;
            }
        }

        /// <summary>
        /// True only when every bit of engine is set in engines. For example, engines = Database |
        /// Hunspell gives true for Hunspell and false for Morpher.
        /// </summary>
        private static bool HasEngine(MorphologyEngine engines, MorphologyEngine engine)
        {
            return (engines & engine) == engine;
        }

        /// <summary>
        /// Checks the first available engine in the order Database, OpenAI, Morpher, Hunspell, and
        /// falls back to the termbase option. Because the radio buttons share one container,
        /// checking one unchecks the rest.
        /// </summary>
        private void CheckFirstOptionButton()
        {
            RadioButton firstOption = optTermbase;
            if (HasEngine(AvailableMorphologyEngines, MorphologyEngine.Database))
            {
                firstOption = optDatabase;
            }
            else if (HasEngine(AvailableMorphologyEngines, MorphologyEngine.OpenAI))
            {
                firstOption = optOpenAi;
            }
            else if (HasEngine(AvailableMorphologyEngines, MorphologyEngine.Morpher))
            {
                firstOption = optMorpher;
            }
            else if (HasEngine(AvailableMorphologyEngines, MorphologyEngine.Hunspell))
            {
                firstOption = optHunspell;
            }
            firstOption.Checked = true;
        }

        private void SetMessageMaximumSize()
        {
            // Wraps the message at the client width less its left offset on both sides, 558 - 8 *
            // 2 = 542 with the designer sizes. A height of 0 leaves the height unlimited.
            lblMessage.MaximumSize = new Size(ClientSize.Width - lblMessage.Left * 2, 0);
        }

        private void LocalizeUi()
        {
            Text = Resources.ApplyMorphologyPattern_Title;
            lblMessage.Text = Resources.ApplyMorphologyPattern_Message;
            optDatabase.Text = Resources.ApplyMorphologyPattern_DatabaseOption;
            optOpenAi.Text = Resources.ApplyMorphologyPattern_OpenAiOption;
            optMorpher.Text = Resources.ApplyMorphologyPattern_MorpherOption;
            optHunspell.Text = Resources.ApplyMorphologyPattern_HunspellOption;
            optTermbase.Text = Resources.ApplyMorphologyPattern_TermbaseOption;
            lblWarning.Text = Resources.ApplyMorphologyPattern_Warning;
            btnCancel.Text = Resources.Button_Cancel;
            btnContinue.Text = Resources.Button_Continue;
        }

        private void OnDatabaseOptionChecked(object sender, EventArgs e)
        {
            // CheckedChanged fires both for the option being unchecked and for the one being
            // checked. Acting only on the checked one gives a single layout per selection change,
            // which moves, shows or hides the warning.
            if (optDatabase.Checked)
            {
                PerformLayout();
            }
        }

        private void OnMorpherOptionChecked(object sender, EventArgs e)
        {
            if (optMorpher.Checked)
            {
                PerformLayout();
            }
        }

        private void OnHunspellOptionChecked(object sender, EventArgs e)
        {
            if (optHunspell.Checked)
            {
                PerformLayout();
            }
        }

        private void OnOpenAiOptionChecked(object sender, EventArgs e)
        {
            if (optOpenAi.Checked)
            {
                PerformLayout();
            }
        }

        private void OnTermbaseOptionChecked(object sender, EventArgs e)
        {
            if (optTermbase.Checked)
            {
                PerformLayout();
            }
        }

        private void OnContinueButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // With the designer width of 558, the content area is 542 pixels wide.
            int contentWidth = ClientSize.Width - EdgeMargin * 2;

            lblMessage.Location = new Point(EdgeMargin, EdgeMargin);
            lblMessage.MaximumSize = new Size(contentWidth, 0);

            // previous tracks the lowest placed control so each visible option stacks under it.
            // Hidden engines leave it unchanged.
            Control previous = lblMessage;
            bool showWarning = false;
            // The order of these calls fixes the on-screen order of the engine options.
            LayoutEngineOption(optDatabase, MorphologyEngine.Database, ref previous, ref showWarning);
            LayoutEngineOption(optOpenAi, MorphologyEngine.OpenAI, ref previous, ref showWarning);
            LayoutEngineOption(optMorpher, MorphologyEngine.Morpher, ref previous, ref showWarning);
            LayoutEngineOption(optHunspell, MorphologyEngine.Hunspell, ref previous, ref showWarning);
            // Visibility is set once after all options are placed, because only the single checked
            // option can request the warning.
            lblWarning.Visible = showWarning;

            optTermbase.Visible = true;
            // The termbase option goes below the last engine option or the warning. With 3-pixel
            // margins under a control ending at 59, its top is 59 + 3 + 3 + 8 = 73.
            optTermbase.Location = new Point(EdgeMargin, previous.Bottom + previous.Margin.Bottom + optTermbase.Margin.Top + EdgeMargin);
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(optTermbase, contentWidth);

            // Both buttons are sized by the shared helper, which is given a third of the client
            // width (186 for 558) and the 100-pixel minimum.
            ControlLayoutHelpers.AutosizeSinglelineButtonsSameWidth(new[] { btnCancel, btnContinue }, ClientSize.Width / 3, MinimumButtonWidth, true);
            // Cancel sits at the right edge, and Continue sits to its left, separated by their
            // facing margins.
            btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width - EdgeMargin,
                optTermbase.Bottom + optTermbase.Margin.Bottom + btnCancel.Margin.Top + ButtonGap);
            btnContinue.Location = new Point(btnCancel.Left - btnCancel.Margin.Left - btnContinue.Margin.Right - btnContinue.Width, btnCancel.Top);
            // Only the height changes: the form ends EdgeMargin below the buttons, so hiding
            // options or the warning makes the dialog shorter.
            ClientSize = new Size(ClientSize.Width, btnContinue.Bottom + btnContinue.Margin.Bottom + EdgeMargin);

            base.OnLayout(levent);
        }

        /// <summary>
        /// Shows and positions the option of an available engine below the previous control,
        /// followed by the warning if that option is checked and the engine is incomplete.
        /// </summary>
        private void LayoutEngineOption(RadioButton option, MorphologyEngine engine, ref Control previous, ref bool showWarning)
        {
            // An unavailable engine is hidden and skipped, leaving previous as it was so the next
            // option takes its place.
            if (!HasEngine(AvailableMorphologyEngines, engine))
            {
                option.Visible = false;
                return;
            }

            option.Visible = true;
            option.Location = new Point(EdgeMargin, previous.Bottom + previous.Margin.Bottom + option.Margin.Top + EdgeMargin);
            // Passes the content width, 542 for a 558-wide form, to the shared helper that sizes
            // the option.
            ControlLayoutHelpers.AutosizeMultilineRadiobutton(option, ClientSize.Width - EdgeMargin * 2);
            previous = option;

            if (option.Checked && HasEngine(IncompleteMorphologyEngines, engine))
            {
                // Location is set first because the maximum width is computed from the warning's
                // new left edge. For example, left = 8 + 25 = 33 and maximum width = 558 - 33 - 8
                // = 517.
                lblWarning.Location = new Point(option.Left + WarningIndent, option.Bottom + option.Margin.Bottom + lblWarning.Margin.Top);
                lblWarning.MaximumSize = new Size(ClientSize.Width - lblWarning.Left - EdgeMargin, 0);
                showWarning = true;
                // Making the warning the previous control pushes the following options below it.
                previous = lblWarning;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// At runtime, LocalizeUi replaces the designer texts, OnLayout replaces the positions, and
        /// CheckFirstOptionButton replaces the checked option. AcceptButton and CancelButton map
        /// Enter and Escape to the two buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnContinue = new Button();
            this.btnCancel = new Button();
            this.lblMessage = new Label();
            this.lblWarning = new Label();
            this.optTermbase = new RadioButton();
            this.optHunspell = new RadioButton();
            this.optMorpher = new RadioButton();
            this.optDatabase = new RadioButton();
            this.optOpenAi = new RadioButton();
            this.SuspendLayout();
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new Point(184, 266);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(131, 35);
            this.btnContinue.TabIndex = 6;
            this.btnContinue.Text = "Continue";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new EventHandler(this.OnContinueButtonClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(323, 266);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(131, 35);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.OnCancelButtonClick);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(8, 9);
            this.lblMessage.MaximumSize = new Size(443, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(435, 50);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Use the following morphological pattern for selected terms:";
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.ForeColor = Color.Red;
            this.lblWarning.Location = new Point(24, 245);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new Size(59, 25);
            this.lblWarning.TabIndex = 5;
            this.lblWarning.Text = "label1";
            // 
            // optTermbase
            // 
            this.optTermbase.AutoSize = true;
            this.optTermbase.Location = new Point(12, 206);
            this.optTermbase.Name = "optTermbase";
            this.optTermbase.Size = new Size(220, 29);
            this.optTermbase.TabIndex = 4;
            this.optTermbase.Text = "Initial termbase pattern";
            this.optTermbase.UseVisualStyleBackColor = true;
            this.optTermbase.CheckedChanged += new EventHandler(this.OnTermbaseOptionChecked);
            // 
            // optHunspell
            // 
            this.optHunspell.AutoSize = true;
            this.optHunspell.Location = new Point(12, 171);
            this.optHunspell.Name = "optHunspell";
            this.optHunspell.Size = new Size(303, 29);
            this.optHunspell.TabIndex = 3;
            this.optHunspell.Text = "Suggestion from Hunspell engine";
            this.optHunspell.UseVisualStyleBackColor = true;
            this.optHunspell.CheckedChanged += new EventHandler(this.OnHunspellOptionChecked);
            // 
            // optMorpher
            // 
            this.optMorpher.AutoSize = true;
            this.optMorpher.Location = new Point(12, 136);
            this.optMorpher.Name = "optMorpher";
            this.optMorpher.Size = new Size(341, 29);
            this.optMorpher.TabIndex = 2;
            this.optMorpher.Text = "Suggestion from Morpher web service";
            this.optMorpher.UseVisualStyleBackColor = true;
            this.optMorpher.CheckedChanged += new EventHandler(this.OnMorpherOptionChecked);
            // 
            // optDatabase
            // 
            this.optDatabase.AutoSize = true;
            this.optDatabase.Checked = true;
            this.optDatabase.Location = new Point(12, 66);
            this.optDatabase.Name = "optDatabase";
            this.optDatabase.Size = new Size(582, 29);
            this.optDatabase.TabIndex = 1;
            this.optDatabase.TabStop = true;
            this.optDatabase.Text = "Suggestion from database of previously saved morphology patterns";
            this.optDatabase.UseVisualStyleBackColor = true;
            this.optDatabase.CheckedChanged += new EventHandler(this.OnDatabaseOptionChecked);
            // 
            // optOpenAi
            // 
            this.optOpenAi.AutoSize = true;
            this.optOpenAi.Location = new Point(12, 101);
            this.optOpenAi.Name = "optOpenAi";
            this.optOpenAi.Size = new Size(295, 29);
            this.optOpenAi.TabIndex = 8;
            this.optOpenAi.Text = "Suggestion from OpenAI service";
            this.optOpenAi.UseVisualStyleBackColor = true;
            this.optOpenAi.CheckedChanged += new EventHandler(this.OnOpenAiOptionChecked);
            // 
            // ApplyMorphologyPattern
            // 
            this.AcceptButton = this.btnContinue;
            this.AutoScaleDimensions = new SizeF(10F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(558, 312);
            this.Controls.Add(this.optOpenAi);
            this.Controls.Add(this.optDatabase);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.optTermbase);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.optHunspell);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.optMorpher);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplyMorphologyPattern";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ApplyMorphologyPattern";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
