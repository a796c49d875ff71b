/*
 * Holds a simple form with one button, whose click handler is wired in the constructor.
 */
namespace TME
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Form1 : Form
    {
        private IContainer components;
        private Button button1;

        public Form1()
        {
            this.InitializeComponent();
            // Hooked up here after InitializeComponent has created button1.
            this.button1.Click += this.Button1_Click;
        }

        private void Button1_Click(object sender, System.EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.SuspendLayout();

            // button1
            this.button1.Location = new Point(33, 31);
            this.button1.Name = "button1";
            this.button1.Size = new Size(112, 34);
            this.button1.TabIndex = 0;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;

            // Form1
            this.AutoScaleDimensions = new SizeF(10F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Controls.Add(this.button1);
            this.Name = "Form1";
            this.Text = " ";
            this.ResumeLayout(false);
        }
    }
}
