/*
 * An About dialog that shows the application title, build version and description, and offers a
 * manual update check. InitializeComponent builds the panel layout with placeholder texts, then
 * SetLabels replaces every visible text with resource strings.
 */
using System;
using System.Windows.Forms;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;

namespace IXDELIO.Revit.Addin.Forms
{
    public class About : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolTip toolTipForm;
        private Panel panelBottom;
        private Panel panelTop;
        private Label lblInformation;
        private Panel panelButtons;
        private Button btnOk;
        private Panel panelMiddle;
        private Label lblDescription;
        private Label lblBuildInfo;
        private Button buttonCheckForUpdates;

        public About()
        {
            // This must run before SetLabels, which writes to the controls it creates.
            this.InitializeComponent();
            this.Icon = Resources.Logo_UOB;
            this.SetLabels();
        }

        private void SetLabels()
        {
            this.Text = Resources.Application_Title;
            this.lblInformation.Text = Resources.About_Information;
            // The prefix and the assembly version are joined by one space.
            this.lblBuildInfo.Text = Resources.About_BuildInformationPrefix + " " + ApplicationGlobals.AssemblyVersion.ToString();
            this.lblDescription.Text = Resources.About_Description;
            this.buttonCheckForUpdates.Text = Resources.About_CheckForUpdates;
            this.btnOk.Text = Resources.About_OkButtonText;
        }

        private void About_Load(object sender, EventArgs e)
        {
        }

        private void ButtonCheckForUpdates_Click(object sender, EventArgs e)
        {
            UpdateHelper updateHelper = new UpdateHelper();
            // Each click creates a new helper and runs a check. Because the button also carries
            // DialogResult.OK, a modally shown dialog closes after this handler returns.
            updateHelper.CheckForUpdate(Models.UpdateMessageLevel.AllMessages);
        }

        protected override void Dispose(bool disposing)
        {
            // The container holds the tooltip, so it is released only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTipForm = new ToolTip(components);
            panelBottom = new Panel();
            panelButtons = new Panel();
            buttonCheckForUpdates = new Button();
            btnOk = new Button();
            panelTop = new Panel();
            lblInformation = new Label();
            panelMiddle = new Panel();
            lblDescription = new Label();
            lblBuildInfo = new Label();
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
            panelBottom.Location = new System.Drawing.Point(0, 181);
            panelBottom.Margin = new Padding(15);
            panelBottom.MinimumSize = new System.Drawing.Size(353, 30);
            panelBottom.Name = "panelBottom";
            panelBottom.Padding = new Padding(15);
            panelBottom.Size = new System.Drawing.Size(353, 60);
            panelBottom.TabIndex = 43;
            // 
            // panelButtons
            // 
            panelButtons.AutoSize = true;
            panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelButtons.Controls.Add(buttonCheckForUpdates);
            panelButtons.Controls.Add(btnOk);
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Location = new System.Drawing.Point(15, 15);
            panelButtons.Margin = new Padding(15);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new System.Drawing.Size(323, 30);
            panelButtons.TabIndex = 10;
            // 
            // buttonCheckForUpdates
            // 
            buttonCheckForUpdates.Anchor = AnchorStyles.Left;
            buttonCheckForUpdates.AutoSize = true;
            buttonCheckForUpdates.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonCheckForUpdates.BackColor = System.Drawing.Color.FromArgb(255, 96, 0);
            buttonCheckForUpdates.DialogResult = DialogResult.OK;
            buttonCheckForUpdates.FlatAppearance.BorderSize = 0;
            buttonCheckForUpdates.FlatStyle = FlatStyle.Flat;
            buttonCheckForUpdates.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            buttonCheckForUpdates.ForeColor = System.Drawing.Color.White;
            buttonCheckForUpdates.Location = new System.Drawing.Point(0, 0);
            buttonCheckForUpdates.Margin = new Padding(0);
            buttonCheckForUpdates.MinimumSize = new System.Drawing.Size(100, 30);
            buttonCheckForUpdates.Name = "buttonCheckForUpdates";
            buttonCheckForUpdates.Size = new System.Drawing.Size(140, 30);
            buttonCheckForUpdates.TabIndex = 46;
            buttonCheckForUpdates.Text = "Check for updates";
            buttonCheckForUpdates.UseVisualStyleBackColor = false;
            buttonCheckForUpdates.Click += ButtonCheckForUpdates_Click;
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
            btnOk.Location = new System.Drawing.Point(223, 0);
            btnOk.Margin = new Padding(0);
            btnOk.MinimumSize = new System.Drawing.Size(100, 30);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(100, 30);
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
            panelTop.Name = "panelTop";
            panelTop.Padding = new Padding(5);
            panelTop.Size = new System.Drawing.Size(353, 46);
            panelTop.TabIndex = 44;
            // 
            // lblInformation
            // 
            lblInformation.AutoSize = true;
            lblInformation.BackColor = System.Drawing.Color.FromArgb(12, 64, 112);
            lblInformation.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblInformation.ForeColor = System.Drawing.Color.White;
            lblInformation.Location = new System.Drawing.Point(11, 0);
            lblInformation.Name = "lblInformation";
            lblInformation.Padding = new Padding(10);
            lblInformation.Size = new System.Drawing.Size(248, 41);
            lblInformation.TabIndex = 2;
            lblInformation.Text = "RalneFen IXDELIO about screen";
            lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelMiddle
            // 
            panelMiddle.AutoSize = true;
            panelMiddle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelMiddle.Controls.Add(lblDescription);
            panelMiddle.Controls.Add(lblBuildInfo);
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Location = new System.Drawing.Point(0, 46);
            panelMiddle.Name = "panelMiddle";
            panelMiddle.Padding = new Padding(10);
            panelMiddle.Size = new System.Drawing.Size(353, 135);
            panelMiddle.TabIndex = 45;
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblDescription.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            lblDescription.Location = new System.Drawing.Point(12, 64);
            lblDescription.Margin = new Padding(0, 10, 0, 10);
            lblDescription.Name = "lblDescription";
            lblDescription.Padding = new Padding(10);
            lblDescription.Size = new System.Drawing.Size(141, 39);
            lblDescription.TabIndex = 45;
            lblDescription.Text = "Description: xxxxxx";
            lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBuildInfo
            // 
            lblBuildInfo.AutoSize = true;
            lblBuildInfo.Font = new System.Drawing.Font("Segoe UI", 10F);
            lblBuildInfo.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            lblBuildInfo.Location = new System.Drawing.Point(12, 13);
            lblBuildInfo.Margin = new Padding(0, 10, 0, 10);
            lblBuildInfo.Name = "lblBuildInfo";
            lblBuildInfo.Padding = new Padding(10);
            lblBuildInfo.Size = new System.Drawing.Size(99, 39);
            lblBuildInfo.TabIndex = 43;
            lblBuildInfo.Text = "Build: x.x.x.x";
            lblBuildInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // About
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(353, 241);
            Controls.Add(panelMiddle);
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "About";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            TopMost = true;
            Load += About_Load;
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
