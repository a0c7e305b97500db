/*
 * Shows a modal registration dialog that sends company, email and name to a registration client
 * and, only if that call succeeds, saves a registered flag plus the three values under one
 * registry subkey. Both services are looked up from the application context on every OK click. OK
 * is enabled only while name and email are both non-empty, re-checked on each text change of
 * either box. The email box also rejects a badly formed address when focus leaves it. A failed
 * registration shows the error and keeps the dialog open; success closes it with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Galritra.ClientTools;
using Galritra.ClientTools.Models;
using Galritra.Registration.SDK;

using Microsoft.Extensions.DependencyInjection;

namespace IXDELIO.Revit.Addin.Forms
{
	/// <summary>
	/// Collects company, name and email and registers them.
	/// </summary>
	internal class RegistrationForm : Form
	{
		/// <summary>
		/// Owns the tooltip and is disposed in Dispose; the other controls are released by the base
		/// form.
		/// </summary>
		private IContainer components;
		private ToolTip toolTipForm;
		private Panel panelBottom;
		private Panel panelButtons;
		private Button buttonOK;
		private Panel panelTop;
		private Label labelTitle;
		private Panel panelMiddle;
		private Button buttonCancel;
		private TextBox textBoxCompany;
		private Label labelCompany;
		private Label labelBody;
		private Label labelEmail;
		private TextBox textBoxEmail;
		private Label labelName;
		private TextBox textBoxName;

		/// <summary>
		/// SetLabels must run after InitializeComponent, because the controls it writes to are
		/// created there.
		/// </summary>
		public RegistrationForm()
		{
			// Initialize designer
			InitializeComponent();
			// Set labels
			SetLabels();
		}

		private void SetLabels()
		{
			// Update the form icon
			Icon = Properties.Resources.Logo_UOB;
			// Update the title
			Text = Properties.Resources.Application_Title;
			// Resource strings replace the designer's default texts.
			labelTitle.Text = Properties.Resources.Registration_Title;
			// Update labels
			labelBody.Text = Properties.Resources.Registration_Body;
			labelCompany.Text = Properties.Resources.Registration_Company;
			labelName.Text = Properties.Resources.Registration_Name;
			labelEmail.Text = Properties.Resources.Registration_Email;
			// Set button text
			buttonOK.Text = Properties.Resources.Buttons_OK;
			buttonCancel.Text = Properties.Resources.Buttons_Cancel;
		}

		/// <summary>
		/// The registry is written only after SetUserDataAsync completes, so a throw from it skips
		/// saving.
		/// </summary>
		private async void ButtonOK_Click(object sender, EventArgs e)
		{
			// Obtain registry manager from the application context
			var registryManager = ApplicationGlobals.ApplicationContext.GetService<IRegistryManager>();
			// Obtain the registration client from the application context
			var registrationClient = ApplicationGlobals.ApplicationContext.GetService<IRegistrationClient>();
			// Company may be empty and is then stored as an empty string.
			if(!string.IsNullOrEmpty(textBoxName.Text) && !string.IsNullOrEmpty(textBoxEmail.Text))
			{
				// Create a task to register
				try
				{
					// The arguments go in the order company, email, name, and awaiting hands
					// control back to the message loop until the call finishes.
					await registrationClient.SetUserDataAsync(textBoxCompany.Text, textBoxEmail.Text, textBoxName.Text);
				}
				catch(Exception ex)
				{
					// Returning here leaves the registry untouched and the dialog open, so the
					// user can correct the input or cancel.
					MessageBox.Show(ex.Message, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Create a list of registry items to store
				var registryItems = new List<RegistryItem>
				{
					new RegistryItem
					{
						// Mark as registered
						Key = Properties.Resources.Registry_SubKey_User,
						ValueName = Properties.Resources.Registry_Key_Registered,
						ValueData = "1"
					},
					new RegistryItem
					{
						// Store registered company
						Key = Properties.Resources.Registry_SubKey_User,
						ValueName = Properties.Resources.Registry_Key_RegisteredCompany,
						ValueData = textBoxCompany.Text
					},
					new RegistryItem
					{
						// Store registered name
						Key = Properties.Resources.Registry_SubKey_User,
						ValueName = Properties.Resources.Registry_Key_RegisteredName,
						ValueData = textBoxName.Text
					},
					new RegistryItem
					{
						// Store registered email
						Key = Properties.Resources.Registry_SubKey_User,
						ValueName = Properties.Resources.Registry_Key_RegisteredEmail,
						ValueData = textBoxEmail.Text
					}
				};
				// Save registry items to the registry
				registryManager.SaveItems(registryItems, true, false);
				// buttonOK has DialogResult.None in the designer, so the caller gets OK only from
				// this line, after both the registration and the save have finished.
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			// The designer also sets this result on the button and makes it the CancelButton, so
			// Escape ends the same way.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void TextBoxEmail_Validating(object sender, CancelEventArgs e)
		{
			// Create regular expression for validating email format
			var regex = new Regex(@"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$");
			// If email is wrong
			if(textBoxEmail.Text.Length > 0 && !regex.IsMatch(textBoxEmail.Text))
			{
				// Then notify user
				MessageBox.Show(Properties.Resources.MessageBoxEmailExpected, Properties.Resources.CaptionEmailExpected, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Selecting the whole text lets the next keystroke replace the rejected address.
				textBoxEmail.SelectAll();
				// Cancelling keeps focus in the email box until the text matches or is cleared.
				e.Cancel = true;
			}
		}

		private void TextBoxName_TextChanged(object sender, EventArgs e)
		{
			// Both text boxes share this check; the designer starts OK disabled.
			buttonOK.Enabled = CheckRequired();
		}

		/// <summary>
		/// Company is deliberately left out, and ButtonOK_Click repeats this same test before
		/// registering.
		/// </summary>
		private bool CheckRequired()
		{
			// Return whether we should enable the OK button
			return !string.IsNullOrEmpty(textBoxName.Text) && !string.IsNullOrEmpty(textBoxEmail.Text);
		}

		private void TextBoxEmail_TextChanged(object sender, EventArgs e)
		{
			buttonOK.Enabled = CheckRequired();
		}

		/// <summary>
		/// Releases components, and with it the tooltip, only when disposing is true and components
		/// was created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The Dutch default texts set here are replaced by SetLabels. OK starts disabled and is
		/// the AcceptButton, so Enter submits only once name and email are filled in.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			var resources = new ComponentResourceManager(typeof(RegistrationForm));
			this.toolTipForm = new ToolTip(this.components);
			this.panelBottom = new Panel();
			this.panelButtons = new Panel();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.panelTop = new Panel();
			this.labelTitle = new Label();
			this.panelMiddle = new Panel();
			this.labelEmail = new Label();
			this.textBoxEmail = new TextBox();
			this.labelName = new Label();
			this.textBoxName = new TextBox();
			this.labelCompany = new Label();
			this.labelBody = new Label();
			this.textBoxCompany = new TextBox();
			this.panelBottom.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panelMiddle.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.AutoSize = true;
			this.panelBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelBottom.BackColor = Color.FromArgb(218, 218, 218);
			this.panelBottom.Controls.Add(this.panelButtons);
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Location = new Point(0, 454);
			this.panelBottom.Margin = new Padding(15);
			this.panelBottom.MinimumSize = new Size(353, 30);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Padding = new Padding(15);
			this.panelBottom.Size = new Size(522, 63);
			this.panelBottom.TabIndex = 46;
			// 
			// panelButtons
			// 
			this.panelButtons.AutoSize = true;
			this.panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Dock = DockStyle.Fill;
			this.panelButtons.Location = new Point(15, 15);
			this.panelButtons.Margin = new Padding(15);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size(492, 33);
			this.panelButtons.TabIndex = 10;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.FlatStyle = FlatStyle.Popup;
			this.buttonCancel.Font = new Font("Segoe UI", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonCancel.Location = new Point(392, 1);
			this.buttonCancel.Margin = new Padding(2);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(98, 31);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "ANNULEREN";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Right;
			this.buttonOK.AutoSize = true;
			this.buttonOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.buttonOK.BackColor = Color.FromArgb(255, 96, 0);
			this.buttonOK.DialogResult = DialogResult.None;
			this.buttonOK.Enabled = false;
			this.buttonOK.FlatAppearance.BorderSize = 0;
			this.buttonOK.FlatStyle = FlatStyle.Flat;
			this.buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
			this.buttonOK.ForeColor = Color.White;
			this.buttonOK.Location = new Point(272, 1);
			this.buttonOK.Margin = new Padding(0);
			this.buttonOK.MinimumSize = new Size(100, 30);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(100, 30);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new EventHandler(this.ButtonOK_Click);
			// 
			// panelTop
			// 
			this.panelTop.AutoSize = true;
			this.panelTop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelTop.BackColor = Color.FromArgb(12, 64, 112);
			this.panelTop.Controls.Add(this.labelTitle);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new Padding(5);
			this.panelTop.Size = new Size(522, 46);
			this.panelTop.TabIndex = 47;
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.BackColor = Color.FromArgb(12, 64, 112);
			this.labelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
			this.labelTitle.ForeColor = Color.White;
			this.labelTitle.Location = new Point(11, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Padding = new Padding(10);
			this.labelTitle.Size = new Size(248, 41);
			this.labelTitle.TabIndex = 2;
			this.labelTitle.Text = "RalneFen IXDELIO about screen";
			this.labelTitle.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// panelMiddle
			// 
			this.panelMiddle.AutoSize = true;
			this.panelMiddle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panelMiddle.BackColor = Color.White;
			this.panelMiddle.Controls.Add(this.labelEmail);
			this.panelMiddle.Controls.Add(this.textBoxEmail);
			this.panelMiddle.Controls.Add(this.labelName);
			this.panelMiddle.Controls.Add(this.textBoxName);
			this.panelMiddle.Controls.Add(this.labelCompany);
			this.panelMiddle.Controls.Add(this.labelBody);
			this.panelMiddle.Controls.Add(this.textBoxCompany);
			this.panelMiddle.Dock = DockStyle.Fill;
			this.panelMiddle.Location = new Point(0, 0);
			this.panelMiddle.Name = "panelMiddle";
			this.panelMiddle.Padding = new Padding(10);
			this.panelMiddle.Size = new Size(522, 517);
			this.panelMiddle.TabIndex = 48;
			// 
			// labelEmail
			// 
			this.labelEmail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.labelEmail.AutoSize = true;
			this.labelEmail.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
			this.labelEmail.ForeColor = Color.FromArgb(100, 99, 99);
			this.labelEmail.Location = new Point(11, 384);
			this.labelEmail.Margin = new Padding(2, 0, 2, 0);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Padding = new Padding(10, 0, 10, 0);
			this.labelEmail.Size = new Size(102, 19);
			this.labelEmail.TabIndex = 14;
			this.labelEmail.Text = "Emailadres";
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxEmail.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxEmail.Font = new Font("Segoe UI", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxEmail.ForeColor = Color.FromArgb(100, 99, 99);
			this.textBoxEmail.Location = new Point(24, 408);
			this.textBoxEmail.Margin = new Padding(2);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new Size(484, 25);
			this.textBoxEmail.TabIndex = 13;
			this.textBoxEmail.TextChanged += new EventHandler(this.TextBoxEmail_TextChanged);
			this.textBoxEmail.Validating += new CancelEventHandler(this.TextBoxEmail_Validating);
			// 
			// labelName
			// 
			this.labelName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.labelName.AutoSize = true;
			this.labelName.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
			this.labelName.ForeColor = Color.FromArgb(100, 99, 99);
			this.labelName.Location = new Point(11, 326);
			this.labelName.Margin = new Padding(2, 0, 2, 0);
			this.labelName.Name = "labelName";
			this.labelName.Padding = new Padding(10, 0, 10, 0);
			this.labelName.Size = new Size(69, 19);
			this.labelName.TabIndex = 12;
			this.labelName.Text = "Naam";
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxName.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxName.Font = new Font("Segoe UI", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxName.ForeColor = Color.FromArgb(100, 99, 99);
			this.textBoxName.Location = new Point(24, 350);
			this.textBoxName.Margin = new Padding(2);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new Size(484, 25);
			this.textBoxName.TabIndex = 11;
			this.textBoxName.TextChanged += new EventHandler(this.TextBoxName_TextChanged);
			// 
			// labelCompany
			// 
			this.labelCompany.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.labelCompany.AutoSize = true;
			this.labelCompany.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
			this.labelCompany.ForeColor = Color.FromArgb(100, 99, 99);
			this.labelCompany.Location = new Point(11, 256);
			this.labelCompany.Margin = new Padding(2, 0, 2, 0);
			this.labelCompany.Name = "labelCompany";
			this.labelCompany.Padding = new Padding(10, 0, 10, 0);
			this.labelCompany.Size = new Size(117, 19);
			this.labelCompany.TabIndex = 10;
			this.labelCompany.Text = "Bedrijfsnaam";
			// 
			// labelBody
			// 
			this.labelBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.labelBody.Font = new Font("Segoe UI", 10F);
			this.labelBody.ForeColor = Color.FromArgb(100, 99, 99);
			this.labelBody.Location = new Point(11, 69);
			this.labelBody.Margin = new Padding(2, 0, 2, 0);
			this.labelBody.Name = "labelBody";
			this.labelBody.Padding = new Padding(10);
			this.labelBody.Size = new Size(496, 174);
			this.labelBody.TabIndex = 8;
			this.labelBody.Text = resources.GetString("labelBody.Text");
			// 
			// textBoxCompany
			// 
			this.textBoxCompany.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textBoxCompany.BorderStyle = BorderStyle.FixedSingle;
			this.textBoxCompany.Font = new Font("Segoe UI", 10.125F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxCompany.ForeColor = Color.FromArgb(100, 99, 99);
			this.textBoxCompany.Location = new Point(24, 280);
			this.textBoxCompany.Margin = new Padding(2);
			this.textBoxCompany.Name = "textBoxCompany";
			this.textBoxCompany.Size = new Size(482, 25);
			this.textBoxCompany.TabIndex = 7;
			// 
			// RegistrationForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(522, 517);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.panelMiddle);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.panelBottom.ResumeLayout(false);
			this.panelBottom.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelMiddle.ResumeLayout(false);
			this.panelMiddle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
