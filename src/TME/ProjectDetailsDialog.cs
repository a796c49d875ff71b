/*
 * Shows a read-only block of project details text under a heading, with one Close button that also
 * acts as the form's cancel button. The constructor builds the designer controls, swaps their text
 * for resource strings, then caps the heading width so it wraps. Each layout pass then pins the
 * heading to the top, the button to the bottom-right, and stretches the text box between them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia.UI;

namespace TME
{
    public partial class ProjectDetailsDialog : Form
    {
        public ProjectDetailsDialog()
        {
            InitializeComponent();
            LocalizeUi();
            SetMessageMaximumSize();
        }

        public string Details
        {
            get => txtDetails.Text;
            // A null value is stored as an empty string.
            set => txtDetails.Text = value ?? string.Empty;
        }

        void SetMessageMaximumSize()
        {
            // A maximum height of 0 leaves height unlimited, so the label wraps within the client
            // width minus equal side margins.
            lblMessage.MaximumSize = new Size(this.ClientSize.Width - (lblMessage.Left * 2), 0);
        }

        void LocalizeUi()
        {
            Text = Properties.Resources.ProjectDetails_Title;
            lblMessage.Text = Properties.Resources.ProjectDetails_Heading;
            btnClose.Text = Properties.Resources.Button_Close;
        }

        void OnTextboxEnter(object sender, EventArgs e)
        {
            txtDetails.SelectionStart = 0;
            txtDetails.SelectionLength = 0;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            lblMessage.Location = new Point(8, 8);
            lblMessage.MaximumSize = new Size(ClientSize.Width - 8 - 8, 0);

            // The button may take at most half the inner width, e.g. (477 - 16) / 2 = 230.
            var widthPerButton = (ClientSize.Width - 8 - 8) / 2;
            ControlLayoutHelpers.AutosizeSinglelineButtonsSameWidth(new [] { btnClose }, widthPerButton, 100, true);
            btnClose.Location = new Point(ClientSize.Width - btnClose.Width - 8, ClientSize.Height - btnClose.Height - 8);

            txtDetails.Location = new Point(8, lblMessage.Bottom + lblMessage.Margin.Bottom + txtDetails.Margin.Top);
            // The text box is sized after the button is placed, so it can fill the space down to
            // the button's top.
            txtDetails.Size = new Size(ClientSize.Width - 8 - 8, btnClose.Top - btnClose.Margin.Top - txtDetails.Margin.Bottom - txtDetails.Top);

            base.OnLayout(levent);
        }
    }
}
