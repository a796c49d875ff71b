/*
 * Shows which terms contain each of three delimiters, with one toggle button per delimiter and a
 * list of the matching terms. The caller assigns DelimiterMatches, a tuple whose Item1, Item2 and
 * Item3 feed optDelimiter1, optDelimiter2 and optDelimiter3. Each assignment hides the buttons
 * whose list is null or empty, slides the remaining buttons left, checks the first one left and
 * fills the list box. Switching buttons afterwards refills the list through the CheckedChanged
 * handler. OnLayout repositions every control on each layout pass, using an 8-pixel border and
 * 4-pixel gaps.
 */
using TME.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.UI;

namespace TME
{
    public partial class DelimiterMatchesPreview : Form
    {

        /// <summary>
        /// Stays null until DelimiterMatches is set; a null tuple or null item means that delimiter
        /// has no terms to show.
        /// </summary>
        private Tuple<List<string>, List<string>, List<string>> _delimiterMatches;

        public DelimiterMatchesPreview()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the resource strings replace the designer's texts.
            LocalizeUi();
        }

        /// <summary>
        /// Write-only, and every assignment reruns the whole refresh, including the automatic
        /// selection.
        /// </summary>
        public Tuple<List<string>, List<string>, List<string>> DelimiterMatches
        {
            set
            {
                _delimiterMatches = value;
                UpdateDelimiterMatchesUi();
            }
        }

        // Automatic layout
        protected override void OnLayout(LayoutEventArgs levent)
        {
            this.lblFormTitle.Location = new Point(8, 8);
            // Caps the auto-sized label at the client width minus 8 on each side so long text
            // wraps; a height of 0 leaves the height unlimited.
            this.lblFormTitle.MaximumSize = new Size(this.ClientSize.Width - 8 - 8, 0);  // client left edge is 8

            this.optDelimiter1.Location = new Point(this.lblFormTitle.Left, this.lblFormTitle.Bottom + this.lblFormTitle.Margin.Bottom + 4 + this.optDelimiter1.Margin.Top);
            this.optDelimiter2.Location = new Point(this.optDelimiter1.Right + this.optDelimiter1.Margin.Right + this.optDelimiter2.Margin.Left, this.optDelimiter1.Top);
            this.optDelimiter3.Location = new Point(this.optDelimiter2.Right + this.optDelimiter2.Margin.Right + this.optDelimiter3.Margin.Left, this.optDelimiter1.Top);
            // Widens the window rather than clipping the last button. For example, if
            // optDelimiter3.Right is 370 with a right margin of 3 and the client width is 368,
            // then 370 + 3 + 8 = 381 > 368, so the width becomes 381.
            if (this.optDelimiter3.Right + this.optDelimiter3.Margin.Right + 8 > this.ClientSize.Width)
            {
                this.ClientSize = new Size(optDelimiter3.Right + this.optDelimiter3.Margin.Right + 8, this.ClientSize.Height);
            }

            this.lstPreview.Location = new Point(this.optDelimiter1.Left, this.optDelimiter1.Bottom + this.optDelimiter1.Margin.Bottom + 4 + this.lstPreview.Margin.Top);
            // The list takes whatever height remains. Subtracted from the bottom are the 8-pixel
            // border, the Close button and its margins, a 4-pixel gap, the separator and its
            // margins, and another 4-pixel gap.
            this.lstPreview.Size = new Size(this.ClientSize.Width - this.lstPreview.Left - 8, this.ClientSize.Height - this.btnClose.Height - this.btnClose.Margin.Vertical - 4 - this.horizontalSeparator1.Height - this.horizontalSeparator1.Margin.Vertical - 4 - this.lstPreview.Top - this.lstPreview.Margin.Bottom - 8);

            this.horizontalSeparator1.Location = new Point(this.lstPreview.Left, this.lstPreview.Bottom + this.lstPreview.Margin.Bottom + 4 + this.horizontalSeparator1.Margin.Top);
            this.horizontalSeparator1.Width = this.lstPreview.Width;

            ControlLayoutHelpers.AutosizeSinglelineButton(this.btnClose, this.ClientSize.Width / 3, 130, true);
            // Aligns the button's right edge with the list's right edge and sits it 8 pixels plus
            // its bottom margin above the client bottom.
            this.btnClose.Location = new Point(this.lstPreview.Right - this.btnClose.Width, this.ClientSize.Height - this.btnClose.Height - this.btnClose.Margin.Bottom - 8);

            base.OnLayout(levent);
        }

        private void LocalizeUi()
        {
            this.Text = Resources.DelimiterMatchesPreview_Title;
            this.lblFormTitle.Text = Resources.DelimiterMatchesPreview_Message;
            this.optDelimiter1.Text = Resources.DelimiterMatchesPreview_Semicolon;
            this.optDelimiter2.Text = Resources.DelimiterMatchesPreview_Comma;
            this.optDelimiter3.Text = Resources.DelimiterMatchesPreview_Slash;
            this.btnClose.Text = Resources.Button_Close;
        }

        // Show/hide/layout the option buttons and preview buttons as needed
        private void UpdateDelimiterMatchesUi()
        {
            var hasDelimiter1Term = false;
            var hasDelimiter2Term = false;
            var hasDelimiter3Term = false;

            if (this._delimiterMatches != null)
            {
                // If there are terms for the delimiter, leave its radiobutton visible; otherwise hide its radiobutton.
                if (this._delimiterMatches.Item1 != null && this._delimiterMatches.Item1.Count > 0)
                {
                    hasDelimiter1Term = true;
                }

                if (this._delimiterMatches.Item2 != null && this._delimiterMatches.Item2.Count > 0)
                {
                    hasDelimiter2Term = true;
                }

                if (this._delimiterMatches.Item3 != null && this._delimiterMatches.Item3.Count > 0)
                {
                    hasDelimiter3Term = true;
                }
            }

            this.optDelimiter1.Visible = hasDelimiter1Term;
            this.optDelimiter2.Visible = hasDelimiter2Term;
            this.optDelimiter3.Visible = hasDelimiter3Term;

            // A hidden button hands its slot to the next one, and the two checks chain. If only
            // optDelimiter3 has terms, optDelimiter2 moves to optDelimiter1's spot and
            // optDelimiter3 then moves to that same spot.
            if (!hasDelimiter1Term)
            {
                this.optDelimiter2.Location = this.optDelimiter1.Location;
            }
            else
            {
                ControlLayoutHelpers.OffsetRightFromControlEdge(this.optDelimiter2, this.optDelimiter1, 0);
            }

            if (!hasDelimiter2Term)
            {
                this.optDelimiter3.Location = this.optDelimiter2.Location;
            }
            else
            {
                ControlLayoutHelpers.OffsetRightFromControlEdge(this.optDelimiter3, this.optDelimiter2, 0);
            }

            // The handler is called directly because setting Checked raises CheckedChanged only
            // when the value changes. optDelimiter1 starts checked, so without the direct call the
            // list would not refill.
            if (hasDelimiter1Term)
            {
                this.optDelimiter1.Checked = true;
                OnDelimiterSelect(optDelimiter1, new EventArgs());
            }
            else if (hasDelimiter2Term)
            {
                this.optDelimiter2.Checked = true;
                OnDelimiterSelect(optDelimiter2, new EventArgs());
            }
            else if (hasDelimiter3Term)
            {
                this.optDelimiter3.Checked = true;
                OnDelimiterSelect(optDelimiter3, new EventArgs());
            }
        }

        /// <summary>
        /// The sender alone picks the list; the button's Checked state is not consulted.
        /// </summary>
        private void OnDelimiterSelect(object sender, EventArgs e)
        {
            // Get delimiter-terms to preview
            List<string> terms = null;
            if (this.optDelimiter1 == sender)
            {
                if (this._delimiterMatches != null)
                {
                    terms = this._delimiterMatches.Item1;
                }
            }
            else if (this.optDelimiter2 == sender)
            {
                if (this._delimiterMatches != null)
                {
                    terms = this._delimiterMatches.Item2;
                }
            }
            else if (this.optDelimiter3 == sender)
            {
                if (this._delimiterMatches != null)
                {
                    terms = this._delimiterMatches.Item3;
                }
            }

            // Populate preview of delimiter-terms.
            this.lstPreview.Items.Clear();
            // A null list leaves the preview empty, because Items was cleared just before.
            if (terms != null)
            {
                foreach (var term in terms)
                {
                    this.lstPreview.Items.Add(term);
                }
            }
        }

        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // btnClose is also the form's CancelButton, so pressing Escape comes through here too.
            this.Close();
        }

    }
}
