/*
 * Builds the control's child controls (a read-only single-line term viewer, a matching-mode label,
 * two hidden detail icons and a full-width apply button) and wires the click, load, font, layout
 * and resize events to handlers in the other part of the class. The positions and widths set here
 * are only starting values, because those handlers recompute them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using TermInflectionApp.Properties;

namespace TermInflectionApp
{
    partial class MorphologyPatternSuggestion
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this branch runs only if something
            // else fills the container. It also runs only from Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MorphologyPatternSuggestion));
            this.lblMatchingMode = new System.Windows.Forms.Label();
            this.picDetailsExclamation = new System.Windows.Forms.PictureBox();
            this.picDetails = new System.Windows.Forms.PictureBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.ctlViewer = new TermInflectionApp.TermMorphologyViewer();
            ((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMatchingMode
            // 
            this.lblMatchingMode.AutoEllipsis = true;
            this.lblMatchingMode.Location = new System.Drawing.Point(336, 7);
            this.lblMatchingMode.Name = "lblMatchingMode";
            this.lblMatchingMode.Size = new System.Drawing.Size(80, 23);
            this.lblMatchingMode.TabIndex = 13;
            this.lblMatchingMode.Text = "label1";
            this.lblMatchingMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picDetailsExclamation
            // 
            this.picDetailsExclamation.BackColor = System.Drawing.SystemColors.Control;
            this.picDetailsExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picDetailsExclamation.Image")));
            this.picDetailsExclamation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picDetailsExclamation.Location = new System.Drawing.Point(406, 11);
            this.picDetailsExclamation.Margin = new System.Windows.Forms.Padding(0);
            this.picDetailsExclamation.Name = "picDetailsExclamation";
            this.picDetailsExclamation.Size = new System.Drawing.Size(_detailsIconSize, _detailsIconSize);
            this.picDetailsExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picDetailsExclamation.TabIndex = 12;
            this.picDetailsExclamation.TabStop = false;
            this.picDetailsExclamation.Visible = false;
            // 
            // picDetails
            // 
            this.picDetails.BackColor = System.Drawing.SystemColors.Control;
            this.picDetails.Image = ((System.Drawing.Image)(resources.GetObject("picDetails.Image")));
            this.picDetails.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picDetails.Location = new System.Drawing.Point(419, 3);
            this.picDetails.Margin = new System.Windows.Forms.Padding(0);
            this.picDetails.Name = "picDetails";
            this.picDetails.Size = new System.Drawing.Size(_detailsIconSize, _detailsIconSize);
            this.picDetails.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picDetails.TabIndex = 11;
            this.picDetails.TabStop = false;
            this.picDetails.Visible = false;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(3, 35);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(440, 23);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "Apply this morphological pattern";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // ctlViewer
            // 
            this.ctlViewer.BackColor = System.Drawing.SystemColors.Window;
            this.ctlViewer.Location = new System.Drawing.Point(3, 3);
            this.ctlViewer.Multiline = false;
            this.ctlViewer.Name = "ctlViewer";
            this.ctlViewer.ReadOnly = true;
            this.ctlViewer.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.ctlViewer.Size = new System.Drawing.Size(327, 26);
            this.ctlViewer.TabIndex = 0;
            this.ctlViewer.Text = "";
            // 
            // MorphologyPatternSuggestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMatchingMode);
            this.Controls.Add(this.picDetailsExclamation);
            this.Controls.Add(this.ctlViewer);
            this.Controls.Add(this.picDetails);
            this.Controls.Add(this.btnApply);
            this.MinimumSize = new System.Drawing.Size(300, 70);
            this.Name = "MorphologyPatternSuggestion";
            this.Size = new System.Drawing.Size(450, 70);
            this.Load += new System.EventHandler(this.MorphologyPatternSuggestion_Load);
            this.FontChanged += new System.EventHandler(this.MorphologyPatternSuggestion_FontChanged);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.MorphologyPatternSuggestion_Layout);
            this.Resize += new System.EventHandler(this.MorphologyPatternSuggestion_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picDetailsExclamation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDetails)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// These fields are created in InitializeComponent, repositioned by LayoutControls, and
        /// btnApply is also written by UiStrings.
        /// </summary>
        private System.Windows.Forms.Button btnApply;
        private TermMorphologyViewer ctlViewer;
        private System.Windows.Forms.PictureBox picDetailsExclamation;
        private System.Windows.Forms.PictureBox picDetails;
        private System.Windows.Forms.Label lblMatchingMode;
    }
}
