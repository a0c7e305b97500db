/*
 * Builds a fixed-size welcome dialog: InitializeComponent lays out a blue header, a white body
 * with two link labels and a grey footer with an OK button. SetLabels then replaces the designer
 * placeholder texts with localized resources and marks one link span in each label through
 * FindLinkArea. Clicking the body link starts the support URL from resources, and clicking the
 * questions link starts a mailto URI.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using IXDELIO.Revit.Addin.Properties;

namespace IXDELIO.Revit.Addin.Forms
{
    /// <summary>
    /// Welcome dialog; each link label holds one link area, found in the localized text at runtime.
    /// </summary>
    public class WelcomeForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolTip toolTipForm;
        private Panel panelBottom;
        private Panel panelTop;
        private Label lblInformation;
        private Panel panelButtons;
        private Button btnOk;
        private Panel panelMiddle;
        private LinkLabel lblQuestions;
        private LinkLabel lblWelcomeBody;

        public WelcomeForm()
        {
            // Must run first, because SetLabels writes to controls that are only created here.
            this.InitializeComponent();
            this.Icon = Resources.Logo_UOB;
            this.SetLabels();
        }

        private void SetLabels()
        {
            // Semicolon-separated candidates are tried in order, so the link is found whichever
            // language the body text uses.
            var linkHere = "here;hier";
            var linkMail = "info@library.example";

            this.Text = Resources.Application_Title;
            this.lblInformation.Text = Resources.Welcome_Title;
            this.lblWelcomeBody.Text = Resources.Welcome_Body;
            // This is set after the Text above because the area indexes into that exact string.
            this.lblWelcomeBody.LinkArea = FindLinkArea(linkHere.Split(';'), this.lblWelcomeBody.Text);
            this.lblQuestions.Text = Resources.Welcome_Questions;
            this.lblQuestions.LinkArea = FindLinkArea(linkMail.Split(';'), this.lblQuestions.Text);
            this.btnOk.Text = Resources.About_OkButtonText;
        }
        /// <summary>
        /// Takes the last occurrence of the first candidate found past index 0: "Click here" gives
        /// start 6, length 4. No match gives an empty area.
        /// </summary>
        private LinkArea FindLinkArea(string[] links, string text)
        {
            var linkStart = 0;
            var linkLength = 0;

            foreach (var link in links)
            {
                // LastIndexOf returns -1 when the candidate is absent, which fails the test, so
                // the loop moves on to the next candidate.
                linkStart = text.LastIndexOf(link);
                if (linkStart > 0)
                {
                    linkLength = link.Length;
                    break;
                }
            }

            // A miss leaves linkStart at -1 from the final candidate, and it is clamped here to 0
            // with length 0.
            return new LinkArea(linkStart < 0 ? 0 : linkStart, linkLength);
        }

        private void LblWelcomeBody_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Resources.SupportUrl);
        }

        private void LblQuestions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start on a mailto URI opens the default mail client.
            string mailtoCommand = System.Uri.EscapeUriString("mailto:info@library.example");
            Process.Start(mailtoCommand);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal also releases the child controls added to this form.
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Docked controls are laid out in reverse order of Controls.Add, so panelBottom and
        /// panelTop claim their edges before panelMiddle fills the rest. btnOk's DialogResult
        /// closes the dialog when it is shown modally.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTipForm = new ToolTip(components);
            panelBottom = new Panel();
            panelButtons = new Panel();
            btnOk = new Button();
            panelTop = new Panel();
            lblInformation = new Label();
            panelMiddle = new Panel();
            lblQuestions = new LinkLabel();
            lblWelcomeBody = new LinkLabel();
            panelBottom.SuspendLayout();
            panelButtons.SuspendLayout();
            panelTop.SuspendLayout();
            panelMiddle.SuspendLayout();
            SuspendLayout();
            // 
            // panelBottom
            // 
            panelBottom.AutoSize = true;
            panelBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelBottom.BackColor = System.Drawing.Color.FromArgb(218, 218, 218);
            panelBottom.Controls.Add(panelButtons);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new System.Drawing.Point(0, 694);
            panelBottom.Margin = new Padding(30);
            panelBottom.MinimumSize = new System.Drawing.Size(706, 60);
            panelBottom.Name = "panelBottom";
            panelBottom.Padding = new Padding(30);
            panelBottom.Size = new System.Drawing.Size(1262, 120);
            panelBottom.TabIndex = 43;
            // 
            // panelButtons
            // 
            panelButtons.AutoSize = true;
            panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelButtons.Controls.Add(btnOk);
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Location = new System.Drawing.Point(30, 30);
            panelButtons.Margin = new Padding(30);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new System.Drawing.Size(1202, 60);
            panelButtons.TabIndex = 10;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Right;
            btnOk.AutoSize = true;
            btnOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOk.BackColor = System.Drawing.Color.FromArgb(255, 96, 0);
            btnOk.DialogResult = DialogResult.OK;
            btnOk.FlatAppearance.BorderSize = 0;
            btnOk.FlatStyle = FlatStyle.Flat;
            btnOk.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            btnOk.ForeColor = System.Drawing.Color.White;
            btnOk.Location = new System.Drawing.Point(1002, 0);
            btnOk.Margin = new Padding(0);
            btnOk.MinimumSize = new System.Drawing.Size(200, 60);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(200, 60);
            btnOk.TabIndex = 10;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = false;
            // 
            // panelTop
            // 
            panelTop.AutoSize = true;
            panelTop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelTop.BackColor = System.Drawing.Color.FromArgb(12, 64, 112);
            panelTop.Controls.Add(lblInformation);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new System.Drawing.Point(0, 0);
            panelTop.Margin = new Padding(6);
            panelTop.Name = "panelTop";
            panelTop.Padding = new Padding(10);
            panelTop.Size = new System.Drawing.Size(1262, 95);
            panelTop.TabIndex = 44;
            // 
            // lblInformation
            // 
            lblInformation.AutoSize = true;
            lblInformation.BackColor = System.Drawing.Color.FromArgb(12, 64, 112);
            lblInformation.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblInformation.ForeColor = System.Drawing.Color.White;
            lblInformation.Location = new System.Drawing.Point(23, 0);
            lblInformation.Margin = new Padding(6, 0, 6, 0);
            lblInformation.Name = "lblInformation";
            lblInformation.Padding = new Padding(20);
            lblInformation.Size = new System.Drawing.Size(492, 85);
            lblInformation.TabIndex = 2;
            lblInformation.Text = "RalneFen IXDELIO about screen";
            lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelMiddle
            // 
            panelMiddle.AutoSize = true;
            panelMiddle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelMiddle.Controls.Add(lblQuestions);
            panelMiddle.Controls.Add(lblWelcomeBody);
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Location = new System.Drawing.Point(0, 95);
            panelMiddle.Margin = new Padding(6);
            panelMiddle.Name = "panelMiddle";
            panelMiddle.Padding = new Padding(20);
            panelMiddle.Size = new System.Drawing.Size(1262, 599);
            panelMiddle.TabIndex = 45;
            // 
            // lblQuestions
            // 
            lblQuestions.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblQuestions.AutoSize = true;
            lblQuestions.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblQuestions.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            lblQuestions.Location = new System.Drawing.Point(24, 502);
            lblQuestions.Margin = new Padding(0, 20, 0, 20);
            lblQuestions.Name = "lblQuestions";
            lblQuestions.Padding = new Padding(20);
            lblQuestions.Size = new System.Drawing.Size(178, 77);
            lblQuestions.TabIndex = 47;
            lblQuestions.TabStop = true;
            lblQuestions.Text = "linkLabel2";
            lblQuestions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblQuestions.LinkClicked += LblQuestions_LinkClicked;
            // 
            // lblWelcomeBody
            // 
            lblWelcomeBody.AutoSize = true;
            lblWelcomeBody.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblWelcomeBody.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            lblWelcomeBody.Location = new System.Drawing.Point(24, 26);
            lblWelcomeBody.Margin = new Padding(0, 20, 0, 20);
            lblWelcomeBody.Name = "lblWelcomeBody";
            lblWelcomeBody.Padding = new Padding(20, 20, 20, 70);
            lblWelcomeBody.Size = new System.Drawing.Size(192, 127);
            lblWelcomeBody.TabIndex = 46;
            lblWelcomeBody.TabStop = true;
            lblWelcomeBody.Text = "Description";
            lblWelcomeBody.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblWelcomeBody.LinkClicked += LblWelcomeBody_LinkClicked;
            // 
            // WelcomeForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1262, 814);
            Controls.Add(panelMiddle);
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(6, 8, 6, 8);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WelcomeForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            TopMost = true;
            panelBottom.ResumeLayout(false);
            panelBottom.PerformLayout();
            panelButtons.ResumeLayout(false);
            panelButtons.PerformLayout();
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            panelMiddle.ResumeLayout(false);
            panelMiddle.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
