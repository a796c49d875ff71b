/*
 * A test form that renders one morphology-annotated term as RTF in a rich text box, lets three
 * colour swatches switch that box's background and text colours, echoes whitespace normalization
 * from one text box into another, and opens a do-not-ask-again dialog from a button. The
 * constructor builds the runs once and stores them in _termRuns. Each swatch click goes through
 * UpdateRichTextBoxColors, which pushes the new text colour into _viewer and regenerates the RTF
 * from the stored runs. InitializeComponent must run first, because the constructor reads the
 * controls it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Morphology;
using JaldeNia.Strings;

namespace TME
{
	public class Form_Tests : Form
	{
		/// <summary>
		/// Long-lived viewer that is re-rendered on every colour change; GenerateRuns uses a
		/// separate local viewer only to build the runs.
		/// </summary>
		private TermMorphologyViewer _viewer = new TermMorphologyViewer();
		/// <summary>
		/// Stays null until GenerateRuns returns, and the null guard in UpdateRichTextBoxColors
		/// skips rendering while it is null.
		/// </summary>
		private List<IMorphologyViewerRun> _termRuns;

		public Form_Tests()
			{
			this.InitializeComponent();

			_viewer.Font = new Font(Font, FontStyle.Regular);
			_viewer.ForeColor = richTextBox1.ForeColor;

			// Set the initial colors of the Pictureboxes to be the actual colors:
			picColor1.BackColor = Color.FromArgb(
				(2 * SystemColors.Highlight.R + 8 * SystemColors.Window.R) / 10,
				(2 * SystemColors.Highlight.G + 8 * SystemColors.Window.G) / 10,
				(2 * SystemColors.Highlight.B + 8 * SystemColors.Window.B) / 10);
			// The first swatch's per-channel blend is 20% highlight and 80% window, e.g. Highlight
			// R 0 and Window R 255 give (0 + 2040) / 10 = 204.
			picColor2.BackColor = System.Drawing.SystemColors.Highlight;
			picColor3.BackColor = richTextBox1.BackColor;

			// The runs must exist before this first update, or the box would stay empty until a
			// swatch is clicked.
			_termRuns = this.GenerateRuns();
			this.UpdateRichTextBoxColors(picColor3.BackColor);

			// Set the onClick event for all of them to snap the appropriate colors to the
			// RichTextBox:
			picColor1.Click += (sender, args) => this.UpdateRichTextBoxColors(picColor1.BackColor);
			picColor2.Click += (sender, args) => this.UpdateRichTextBoxColors(picColor2.BackColor);
			picColor3.Click += (sender, args) => this.UpdateRichTextBoxColors(picColor3.BackColor);

			// Test NormalizeWhitespace:
			textBox1.TextChanged += (sender, args) => textBox2.Text = JaldeNia.Strings.StringHelpers.NormalizeWhitespace(textBox1.Text);
			}

		private void UpdateRichTextBoxColors(Color newBackColor)
			{
			richTextBox1.BackColor = newBackColor;
			// Exact system-colour matches get their paired text colour; the blended first swatch
			// falls through to the else branch.
			if (newBackColor == SystemColors.Window)
				{
				richTextBox1.ForeColor = SystemColors.WindowText;
				}
			else if (newBackColor == SystemColors.Highlight)
				{
				richTextBox1.ForeColor = SystemColors.HighlightText;
				}
			else
				{
				// Blends the text colour the same 20/80 way, e.g. HighlightText R 255 and
				// WindowText R 0 give 510 / 10 = 51.
				richTextBox1.ForeColor = Color.FromArgb(
					(2 * SystemColors.HighlightText.R + 8 * SystemColors.WindowText.R) / 10,
					(2 * SystemColors.HighlightText.G + 8 * SystemColors.WindowText.G) / 10,
					(2 * SystemColors.HighlightText.B + 8 * SystemColors.WindowText.B) / 10);
				}

			// Make sure that the new ForeColor is in place:
			if (_viewer != null && _termRuns != null)
				{
				_viewer.ForeColor = richTextBox1.ForeColor;
				_viewer.SetRuns(_termRuns);
				richTextBox1.Rtf = _viewer.Rtf;
				}
			}

		private List<IMorphologyViewerRun> GenerateRuns()
			{
			WordBreaker wordBreaker
				= new WordBreaker(
					WordBreakOptions.ApostropheIsIWB |
					WordBreakOptions.HyphenMinusIsIWB |
					WordBreakOptions.UseFuzzySymbols |
					WordBreakOptions.SpaceIsThousandSeparator
					);

			GenericTermWordSplitter splitter = new GenericTermWordSplitter();

			TermTextReader Reader = new TermTextReader(wordBreaker, splitter);

			string testString = "юл|а-пил|а";
			List<TermText> termTexts = Reader.Read(testString);

			// If the reader yields no terms, an empty run list is returned, so the viewer renders
			// nothing instead of indexing past the end.
			if (termTexts.Count == 0)
				{
				return new List<IMorphologyViewerRun>();
				}

			TermMorphologyViewer viewer = new TermMorphologyViewer();
			viewer.Font = new Font(Font, FontStyle.Regular);
			viewer.ForeColor = richTextBox1.ForeColor;
			// Only the first parsed term is turned into runs.
			return viewer.GenerateRuns(termTexts[0], FlatTbMatchingMode.Custom, TermAppCatTool.MemoQ);
			}

		private void btnTestDoNotAskDialog_Click(object sender, EventArgs e)
			{
			// The dialog receives a current-user registry path and value name under which it can
			// keep the "do not ask" choice.
			DoNotAskMeAgainMessageBox.Show("Would you like to save morphology patterns to the database in order to improve future suggestions?", "Save morphology patterns to the database?", "Do not ask me again please, or else I will become angry and blow off my top", true, AppProperties.GeneralSettingsRegKeyPath, AppProperties.SaveMorphologyPatternsRegValueName, RegistryHive.CurrentUser);
			}

		protected override void Dispose(bool disposing)
			{
			if (disposing && components != null)
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		#region Windows Form Designer generated code

		private void InitializeComponent()
			{
			this.richTextBox1 = new RichTextBox();
			this.picColor1 = new PictureBox();
			this.picColor2 = new PictureBox();
			this.picColor3 = new PictureBox();
			this.textBox1 = new TextBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.textBox2 = new TextBox();
			this.btnTestDoNotAskDialogue = new Button();
			((ISupportInitialize)(this.picColor1)).BeginInit();
			((ISupportInitialize)(this.picColor2)).BeginInit();
			((ISupportInitialize)(this.picColor3)).BeginInit();
			this.SuspendLayout();
			//
			// richTextBox1
			//
			this.richTextBox1.Location = new Point(13, 13);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new Size(335, 51);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			//
			// picColor1
			//
			this.picColor1.Location = new Point(13, 70);
			this.picColor1.Name = "picColor1";
			this.picColor1.Size = new Size(32, 32);
			this.picColor1.TabIndex = 1;
			this.picColor1.TabStop = false;
			//
			// picColor2
			//
			this.picColor2.Location = new Point(51, 70);
			this.picColor2.Name = "picColor2";
			this.picColor2.Size = new Size(32, 32);
			this.picColor2.TabIndex = 2;
			this.picColor2.TabStop = false;
			//
			// picColor3
			//
			this.picColor3.Location = new Point(89, 70);
			this.picColor3.Name = "picColor3";
			this.picColor3.Size = new Size(32, 32);
			this.picColor3.TabIndex = 3;
			this.picColor3.TabStop = false;
			//
			// textBox1
			//
			this.textBox1.Location = new Point(13, 143);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(221, 20);
			this.textBox1.TabIndex = 4;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(13, 124);
			this.label1.Name = "label1";
			this.label1.Size = new Size(59, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Input string";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(13, 166);
			this.label2.Name = "label2";
			this.label2.Size = new Size(67, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "Output string";
			//
			// textBox2
			//
			this.textBox2.Location = new Point(13, 185);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new Size(221, 20);
			this.textBox2.TabIndex = 6;
			//
			// btnTestDoNotAskDialogue
			//
			this.btnTestDoNotAskDialogue.Location = new Point(13, 226);
			this.btnTestDoNotAskDialogue.Name = "btnTestDoNotAskDialogue";
			this.btnTestDoNotAskDialogue.Size = new Size(183, 23);
			this.btnTestDoNotAskDialogue.TabIndex = 8;
			this.btnTestDoNotAskDialogue.Text = "Test Do Not Ask dialogue";
			this.btnTestDoNotAskDialogue.UseVisualStyleBackColor = true;
			this.btnTestDoNotAskDialogue.Click += new EventHandler(this.btnTestDoNotAskDialog_Click);
			//
			// Form_Tests
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(507, 298);
			this.Controls.Add(this.btnTestDoNotAskDialogue);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.picColor3);
			this.Controls.Add(this.picColor2);
			this.Controls.Add(this.picColor1);
			this.Controls.Add(this.richTextBox1);
			this.Name = "Form_Tests";
			this.Text = "Form_Tests";
			((ISupportInitialize)(this.picColor1)).EndInit();
			((ISupportInitialize)(this.picColor2)).EndInit();
			((ISupportInitialize)(this.picColor3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			}

		#endregion

		private IContainer components;
		private RichTextBox richTextBox1;
		private PictureBox picColor1;
		private PictureBox picColor2;
		private PictureBox picColor3;
		private TextBox textBox1;
		private Label label1;
		private Label label2;
		private TextBox textBox2;
		private Button btnTestDoNotAskDialogue;
		}
	}
