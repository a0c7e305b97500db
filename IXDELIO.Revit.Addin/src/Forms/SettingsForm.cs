/*
 * Edits three user settings: the UI language and the chosen standard, both read from and written
 * to the registry through RegistryHelper, and the type name syntax stored in the active project.
 * On load the combo boxes are filled from a fixed language list and from the standards of the
 * content service. The type name syntax is read from the project's extensible storage only on the
 * first click of the compose button, and the edited JSON is kept in a field. ButtonOK_Click writes
 * all settings, touching the project only when the syntax was changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Forms
{
    /// <summary>
    /// The user's settings: the language, the standard whose file names downloads take, and the
    /// type name syntax of the active project. Everything is saved on OK.
    /// </summary>
    internal class SettingsForm : Form
    {
        /// <summary>
        /// A saved language outside this list is appended at load, so it can still be selected.
        /// </summary>
        private static readonly string[] Languages = { "nl-NL", "en-GB", "de-DE", "fr-FR" };

        private readonly RegistryHelper registryHelper = new RegistryHelper();
        /// <summary>
        /// Null until the compose button is first clicked. It then caches the project's value and
        /// holds edits until OK.
        /// </summary>
        private string typenameSyntaxJson;
        /// <summary>
        /// Set only when the composer returns OK; it decides whether OK writes to the project.
        /// </summary>
        private bool typenameSyntaxChanged;

        private Panel panelTop;
        private Label labelTitle;
        private Panel panelMiddle;
        private Label labelLanguage;
        private ComboBox comboBoxLanguage;
        private Label labelStandard;
        private ComboBox comboBoxStandard;
        private Button buttonComposeTypename;
        private Panel panelBottom;
        private Button buttonOK;
        private Button buttonCancel;

        public SettingsForm()
        {
            InitializeComponent();
            SetLabels();
        }

        /// <summary>
        /// Null when there is no command data or no active document.
        /// </summary>
        private Autodesk.Revit.DB.Document Document => ApplicationGlobals.ExternalCommandData?.Application?.ActiveUIDocument?.Document;

        private void SetLabels()
        {
            Icon = Resources.Logo_UOB;
            Text = Resources.Application_Title;
            labelTitle.Text = Resources.Settings_Information;
            labelLanguage.Text = Resources.Settings_Language;
            labelStandard.Text = Resources.Settings_Standard;
            buttonComposeTypename.Text = Resources.Settings_ComposeTypename;
            buttonOK.Text = Resources.Settings_OkButtonText;
            buttonCancel.Text = Resources.Settings_CancelButtonText;
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            var language = registryHelper.GetLanguage();
            // For example, a saved language not among the four gives five entries.
            var languages = Languages.Contains(language) ? Languages : Languages.Concat(new[] { language });
            comboBoxLanguage.DisplayMember = "Value";
            comboBoxLanguage.ValueMember = "Key";
            // Each entry pairs the culture name as the value with its native name as the displayed
            // text.
            comboBoxLanguage.DataSource = languages.Select(name => new KeyValuePair<string, string>(name, CultureInfo.GetCultureInfo(name).NativeName)).ToList();
            comboBoxLanguage.SelectedValue = language;

            var standard = registryHelper.GetStandard();
            // Guid.Empty, shown as "-", stands for no standard and is always the first entry.
            var standards = new List<KeyValuePair<Guid, string>> { new KeyValuePair<Guid, string>(Guid.Empty, "-") };
            try
            {
                IXDELIOAddInUtilities.AuthorizeIXDELIO();
                standards.AddRange(IXDELIOAddInUtilities.UIThreadSafeAsync(() => ApplicationGlobals.ApplicationContext.GetService<IUOLClient>().GetStandardsAsync()).Result);
            }
            catch (Exception ex)
            {
                // Without the content service only "no standard" and the saved one are offered.
                ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<SettingsForm>().LogException(ex).Dispose();
            }

            // A saved standard missing from the list, for instance because the service failed, is
            // added under its Guid text, so it stays selected and is saved back unchanged.
            if (!standards.Any(item => item.Key.Equals(standard)))
            {
                standards.Add(new KeyValuePair<Guid, string>(standard, standard.ToString()));
            }

            comboBoxStandard.DisplayMember = "Value";
            comboBoxStandard.ValueMember = "Key";
            comboBoxStandard.DataSource = standards;
            comboBoxStandard.SelectedValue = standard;

            // The type name syntax is kept in the project, so it needs an open project.
            buttonComposeTypename.Enabled = Document != null && !Document.IsFamilyDocument;
        }

        private void ButtonComposeTypename_Click(object sender, EventArgs e)
        {
            // Storage is read only once; later clicks reuse the cached or edited JSON.
            if (typenameSyntaxJson == null)
            {
                typenameSyntaxJson = new ExtensibleStorageProjectHelper(Document).GetIXDELIOTypenameData();
            }

            // A blank JSON value starts the composer with an empty list.
            var syntaxItems = string.IsNullOrWhiteSpace(typenameSyntaxJson) ? new List<TypenameSyntaxItem>() : JsonConvert.DeserializeObject<List<TypenameSyntaxItem>>(typenameSyntaxJson);
            using (var typenameComposerForm = new TypenameComposerForm(syntaxItems))
            {
                if (typenameComposerForm.ShowDialog(this) == DialogResult.OK)
                {
                    // Only an OK from the composer replaces the JSON, so cancelling keeps earlier
                    // edits.
                    typenameSyntaxJson = JsonConvert.SerializeObject(typenameComposerForm.TypenameSyntaxItems);
                    typenameSyntaxChanged = true;
                }
            }
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The value is the culture name, the Key of the selected pair.
            var language = (string)comboBoxLanguage.SelectedValue;
            registryHelper.SetLanguage(language);
            ApplicationGlobals.Language = language;
            // Later resource lookups use the new culture. Labels already set on open forms keep
            // their text.
            Resources.Culture = CultureInfo.GetCultureInfo(language);

            // Choosing "-" stores Guid.Empty.
            registryHelper.SetStandard((Guid)comboBoxStandard.SelectedValue);

            if (typenameSyntaxChanged)
            {
                // Skipped when the composer was never confirmed, so the project is only written
                // after an actual edit.
                new ExtensibleStorageProjectHelper(Document).SetIXDELIOTypenameData(typenameSyntaxJson);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// AcceptButton makes Enter run ButtonOK_Click, and CancelButton makes Escape close with
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            panelTop = new Panel();
            labelTitle = new Label();
            panelMiddle = new Panel();
            labelLanguage = new Label();
            comboBoxLanguage = new ComboBox();
            labelStandard = new Label();
            comboBoxStandard = new ComboBox();
            buttonComposeTypename = new Button();
            panelBottom = new Panel();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            panelTop.BackColor = Color.FromArgb(12, 64, 112);
            panelTop.Dock = DockStyle.Top;
            panelTop.Height = 46;
            panelTop.Name = "panelTop";
            panelTop.Controls.Add(labelTitle);
            labelTitle.AutoSize = true;
            labelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            labelTitle.ForeColor = Color.White;
            labelTitle.Location = new Point(11, 0);
            labelTitle.Padding = new Padding(10);
            labelTitle.Name = "labelTitle";

            panelMiddle.BackColor = Color.White;
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Name = "panelMiddle";
            panelMiddle.Controls.Add(labelLanguage);
            panelMiddle.Controls.Add(comboBoxLanguage);
            panelMiddle.Controls.Add(labelStandard);
            panelMiddle.Controls.Add(comboBoxStandard);
            panelMiddle.Controls.Add(buttonComposeTypename);
            AddRow(labelLanguage, comboBoxLanguage, "Language", 20);
            AddRow(labelStandard, comboBoxStandard, "Standard", 55);
            buttonComposeTypename.BackColor = Color.FromArgb(204, 204, 204);
            buttonComposeTypename.FlatStyle = FlatStyle.Popup;
            buttonComposeTypename.Font = new Font("Segoe UI", 10F);
            buttonComposeTypename.Location = new Point(180, 95);
            buttonComposeTypename.Size = new Size(260, 30);
            buttonComposeTypename.Name = "buttonComposeTypename";
            buttonComposeTypename.Click += ButtonComposeTypename_Click;

            panelBottom.BackColor = Color.FromArgb(218, 218, 218);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Height = 60;
            panelBottom.Name = "panelBottom";
            panelBottom.Controls.Add(buttonOK);
            panelBottom.Controls.Add(buttonCancel);
            buttonOK.BackColor = Color.FromArgb(255, 96, 0);
            buttonOK.FlatAppearance.BorderSize = 0;
            buttonOK.FlatStyle = FlatStyle.Flat;
            buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            buttonOK.ForeColor = Color.White;
            buttonOK.Location = new Point(233, 15);
            buttonOK.Size = new Size(100, 30);
            buttonOK.Name = "buttonOK";
            buttonOK.Click += ButtonOK_Click;
            buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.Popup;
            buttonCancel.Font = new Font("Segoe UI", 10F);
            buttonCancel.Location = new Point(340, 15);
            buttonCancel.Size = new Size(100, 30);
            buttonCancel.Name = "buttonCancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(460, 250);
            Controls.Add(panelMiddle);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Load += SettingsForm_Load;
            ResumeLayout(false);
        }

        /// <summary>
        /// Each combo box is placed at x 180, with its caption at x 20 and 3 px lower. The
        /// DropDownList style limits input to bound items, so SelectedValue always comes from the
        /// data source.
        /// </summary>
        private static void AddRow(Label label, ComboBox comboBox, string name, int top)
        {
            label.AutoSize = true;
            label.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            label.ForeColor = Color.FromArgb(100, 99, 99);
            label.Location = new Point(20, top + 3);
            label.Name = "label" + name;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Font = new Font("Segoe UI", 10F);
            comboBox.Location = new Point(180, top);
            comboBox.Size = new Size(260, 25);
            comboBox.Name = "comboBox" + name;
        }
    }
}
