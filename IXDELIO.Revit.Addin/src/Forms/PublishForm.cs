/*
 * Shows the current family type of the active document for publishing: on load it analyses that
 * type into FamilyInfo, fetches the standards from the content service and fills the fields, the
 * template-name rows, one file-name box per standard and the parameter grid. ButtonOK_Click reads
 * everything back into FamilyInfo, CADStandardFileNames and TypeSuffix, then closes with
 * DialogResult.OK. The standards list is the state shared by both steps: row i of the standards
 * table and the text box named textBoxStandard{i} belong to standards[i]. Template-name and
 * parameter rows are matched back by index in the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Forms
{
    /// <summary>
    /// Edits what is published with the open family as a template: its names per language, the
    /// application and ETIM codes, category and status, the type suffix, the file name per standard
    /// and per parameter whether it is required, makes a new type or filters templates.
    /// </summary>
    internal class PublishForm : Form
    {
        private readonly FamilyHelper familyHelper = new FamilyHelper();
        /// <summary>
        /// Filled once on load. The position of each pair is also the row, and the name suffix, of
        /// its file-name text box in tableLayoutPanelStandards.
        /// </summary>
        private readonly List<KeyValuePair<Guid, string>> standards = new List<KeyValuePair<Guid, string>>();

        private ToolTip toolTipForm;
        private Panel panelTop;
        private Label labelTitle;
        private Panel panelMiddle;
        private Panel panelBottom;
        private Button buttonOK;
        private Button buttonCancel;
        private Label labelTemplateNames;
        private TableLayoutPanel tableLayoutPanelTemplateNames;
        private Button buttonAddTemplateName;
        private TextBox textBoxApplication;
        private TextBox textBoxApplicationVersion;
        private TextBox textBoxEtimClassCode;
        private TextBox textBoxECVersion;
        private TextBox textBoxModelClassCode;
        private TextBox textBoxMCVersion;
        private ComboBox comboBoxCategory;
        private ComboBox comboBoxStatus;
        private TextBox textBoxLookupTable;
        private TextBox textBoxType;
        private TableLayoutPanel tableLayoutPanelStandards;
        private DataGridView dataGridViewParameters;

        /// <summary>
        /// Replaced on load by the result of AnalyzeFamily, then updated in place on OK.
        /// </summary>
        internal CADObjectInfo FamilyInfo { get; set; } = new CADObjectInfo();

        /// <summary>
        /// Stays empty unless OK is pressed.
        /// </summary>
        internal IEnumerable<CADStandardFileName> CADStandardFileNames { get; set; } = new List<CADStandardFileName>();

        /// <summary>
        /// Appended to the content type "Template".
        /// </summary>
        internal string TypeSuffix { get; set; } = string.Empty;

        public PublishForm()
        {
            // Controls must exist before the resource texts and tooltips below can be assigned to
            // them.
            InitializeComponent();
            Icon = Resources.Logo_UOB;
            Text = Resources.Application_Title;
            labelTitle.Text = Resources.Publish_Information;
            buttonOK.Text = Resources.Publish_MinorButtonText;
            buttonCancel.Text = Resources.Settings_CancelButtonText;
            toolTipForm.SetToolTip(buttonAddTemplateName, Resources.Publish_AddTemplateName);
            toolTipForm.SetToolTip(textBoxApplicationVersion, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxEtimClassCode, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxECVersion, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxMCVersion, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxType, Resources.Publish_TooltipType);
        }

        private void PublishForm_Load(object sender, EventArgs e)
        {
            // The family type currently selected in the family manager of the active document is
            // what gets analysed.
            var familyType = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.CurrentType;
            FamilyInfo = familyHelper.AnalyzeFamily(familyType, false);

            try
            {
                IXDELIOAddInUtilities.AuthorizeIXDELIO();
                // Blocking on Result means the list is complete before FillInfo builds one row per
                // standard. An exception from the task arrives wrapped in an AggregateException,
                // which the catch below also handles.
                standards.AddRange(IXDELIOAddInUtilities.UIThreadSafeAsync(() => ApplicationGlobals.ApplicationContext.GetService<IUOLClient>().GetStandardsAsync()).Result);
            }
            catch (Exception ex)
            {
                // Without the content service the family is published without standard file names.
                ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<PublishForm>().LogException(ex).Dispose();
            }

            // Runs even when loading the standards failed; the standards table then has no rows to
            // fill.
            FillInfo();
        }

        private void FillInfo()
        {
            foreach (var languageData in FamilyInfo.LanguageData)
            {
                AddTemplateNameRow(languageData.BaseFilename, languageData.LanguageCode);
            }

            textBoxApplication.Text = FamilyInfo.CadApplication;
            textBoxApplicationVersion.Text = FamilyInfo.CadApplicationVersion;
            textBoxEtimClassCode.Text = FamilyInfo.EtimClassCode;
            // An empty version is prefilled with versions 1 to 8, separated by "|".
            textBoxECVersion.Text = string.IsNullOrEmpty(FamilyInfo.EtimClassCodeVersion) ? "1|2|3|4|5|6|7|8" : FamilyInfo.EtimClassCodeVersion;
            textBoxModelClassCode.Text = FamilyInfo.ModelClassCode;
            textBoxMCVersion.Text = string.IsNullOrEmpty(FamilyInfo.EtimModelClassCodeVersion) ? "1|2|3|4|5|6|7|8" : FamilyInfo.EtimModelClassCodeVersion;
            textBoxLookupTable.Text = FamilyInfo.LookupTable;

            // The data source is bound before SelectedItem is set, so the selection can match an
            // item of the bound enum list.
            comboBoxStatus.DataSource = Enum.GetValues(typeof(CADObjectStatus));
            comboBoxStatus.SelectedItem = FamilyInfo.Status;
            comboBoxCategory.DataSource = Enum.GetValues(typeof(PartCategory));
            // Category is stored as text. An empty or unparsable value falls back to GenericModel.
            comboBoxCategory.SelectedItem = Enum.TryParse<PartCategory>(FamilyInfo.Category, out var category) ? category : PartCategory.GenericModel;

            var row = 0;
            // Kept at one or more rows, so the table keeps a row when there are no standards.
            tableLayoutPanelStandards.RowCount = Math.Max(1, standards.Count);
            foreach (var standard in standards)
            {
                tableLayoutPanelStandards.Controls.Add(new Label { Text = standard.Value, AutoSize = true, Font = new Font("Segoe UI", 10F) }, 0, row);
                // The name carries the index of the standard; ButtonOK_Click finds the box by that
                // name.
                tableLayoutPanelStandards.Controls.Add(new TextBox { Name = $"textBoxStandard{row}", Dock = DockStyle.Fill, Font = new Font("Segoe UI", 10F) }, 1, row);
                row++;
            }

            foreach (var parameter in FamilyInfo.Parameters)
            {
                // The cell order must match the column order in InitializeComponent, because
                // ButtonOK_Click reads cells 3, 4 and 5 back by position.
                dataGridViewParameters.Rows.Add(parameter.Name, parameter.Unit, parameter.Value, parameter.Required, parameter.NewType, parameter.FilterValue);
            }
        }

        private void AddTemplateNameRow(string baseFilename, string languageCode)
        {
            // Each row holds two text boxes, so half the control count is the next free row. For
            // example, after three rows there are 6 controls and the new row is 3.
            var row = tableLayoutPanelTemplateNames.Controls.Count / 2;
            tableLayoutPanelTemplateNames.RowCount = row + 1;
            tableLayoutPanelTemplateNames.Controls.Add(new TextBox { Name = $"textBoxBaseName{row}", Text = baseFilename, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 10F) }, 0, row);
            tableLayoutPanelTemplateNames.Controls.Add(new TextBox { Name = $"textBoxLanguage{row}", Text = languageCode, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 10F) }, 1, row);
        }

        private void ButtonAddTemplateName_Click(object sender, EventArgs e)
        {
            // Empty rows are harmless: ButtonOK_Click skips any row without both a name and a
            // language.
            AddTemplateNameRow(string.Empty, string.Empty);
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // If this throws, the handler stops before any value below is copied and DialogResult
            // is not set.
            IXDELIOAddInUtilities.AuthorizeIXDELIO();

            FamilyInfo.CadApplication = textBoxApplication.Text;
            FamilyInfo.CadApplicationVersion = textBoxApplicationVersion.Text;
            FamilyInfo.EtimClassCode = textBoxEtimClassCode.Text;
            FamilyInfo.EtimClassCodeVersion = textBoxECVersion.Text;
            FamilyInfo.ModelClassCode = textBoxModelClassCode.Text;
            FamilyInfo.EtimModelClassCodeVersion = textBoxMCVersion.Text;
            FamilyInfo.Status = (CADObjectStatus)comboBoxStatus.SelectedItem;
            // Stored as the enum name, the form that FillInfo parses back.
            FamilyInfo.Category = comboBoxCategory.SelectedItem.ToString();

            // Rows with an empty name or language are not published.
            FamilyInfo.LanguageData.Clear();
            // The row count is recomputed the same way AddTemplateNameRow does, and each row is
            // read through its indexed control names.
            for (var i = 0; i < tableLayoutPanelTemplateNames.Controls.Count / 2; i++)
            {
                var baseFilename = tableLayoutPanelTemplateNames.Controls[$"textBoxBaseName{i}"].Text.Trim();
                var languageCode = tableLayoutPanelTemplateNames.Controls[$"textBoxLanguage{i}"].Text.Trim();
                // Both values are checked after trimming, so a row holding only spaces is also
                // dropped.
                if (!string.IsNullOrEmpty(baseFilename) && !string.IsNullOrEmpty(languageCode))
                {
                    FamilyInfo.LanguageData.Add(new LanguageInfo { BaseFilename = baseFilename, LanguageCode = languageCode });
                }
            }

            // Grid row i was filled from Parameters[i] in FillInfo. Only the three editable
            // columns are copied back.
            for (var i = 0; i < FamilyInfo.Parameters.Count; i++)
            {
                var cells = dataGridViewParameters.Rows[i].Cells;
                // Convert.ToBoolean turns a null cell value into false.
                FamilyInfo.Parameters[i].Required = Convert.ToBoolean(cells[3].Value);
                FamilyInfo.Parameters[i].NewType = Convert.ToBoolean(cells[4].Value);
                FamilyInfo.Parameters[i].FilterValue = Convert.ToString(cells[5].Value)?.Trim();
            }

            // Standards without a file name are left out.
            CADStandardFileNames = standards
                .Select((standard, i) => new CADStandardFileName { StandardId = standard.Key, StandardName = standard.Value, Filename = tableLayoutPanelStandards.Controls[$"textBoxStandard{i}"].Text.Trim() })
                .Where(standardFileName => !string.IsNullOrEmpty(standardFileName.Filename))
                .ToList();
            // Trimmed, so input of only spaces gives an empty suffix.
            TypeSuffix = textBoxType.Text.Trim();

            // Closing with Cancel leaves CADStandardFileNames and TypeSuffix at their defaults,
            // while FamilyInfo already holds the analysed family from load.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Builds the layout in code and wires the Load and Click handlers. panelMiddle is added
        /// before panelBottom and panelTop, so the two edge panels are docked first and the filled
        /// middle panel takes the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            toolTipForm = new ToolTip();
            panelTop = new Panel();
            labelTitle = new Label();
            panelMiddle = new Panel();
            panelBottom = new Panel();
            buttonOK = new Button();
            buttonCancel = new Button();
            labelTemplateNames = new Label();
            tableLayoutPanelTemplateNames = new TableLayoutPanel();
            buttonAddTemplateName = new Button();
            textBoxApplication = new TextBox();
            textBoxApplicationVersion = new TextBox();
            textBoxEtimClassCode = new TextBox();
            textBoxECVersion = new TextBox();
            textBoxModelClassCode = new TextBox();
            textBoxMCVersion = new TextBox();
            comboBoxCategory = new ComboBox();
            comboBoxStatus = new ComboBox();
            textBoxLookupTable = new TextBox();
            textBoxType = new TextBox();
            tableLayoutPanelStandards = new TableLayoutPanel();
            dataGridViewParameters = new DataGridView();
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
            panelMiddle.Size = new Size(962, 544);
            panelMiddle.AutoScroll = true;
            panelMiddle.Name = "panelMiddle";

            AddLabel(labelTemplateNames, Resources.Publish_TemplateNames, 12, 15);
            tableLayoutPanelTemplateNames.ColumnCount = 2;
            tableLayoutPanelTemplateNames.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 85F));
            tableLayoutPanelTemplateNames.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            tableLayoutPanelTemplateNames.AutoScroll = true;
            tableLayoutPanelTemplateNames.Location = new Point(200, 12);
            tableLayoutPanelTemplateNames.Size = new Size(640, 62);
            tableLayoutPanelTemplateNames.Name = "tableLayoutPanelTemplateNames";
            panelMiddle.Controls.Add(tableLayoutPanelTemplateNames);
            buttonAddTemplateName.BackgroundImage = Resources.Add;
            buttonAddTemplateName.BackgroundImageLayout = ImageLayout.Stretch;
            buttonAddTemplateName.FlatStyle = FlatStyle.Flat;
            buttonAddTemplateName.Location = new Point(154, 14);
            buttonAddTemplateName.Size = new Size(25, 27);
            buttonAddTemplateName.Name = "buttonAddTemplateName";
            buttonAddTemplateName.Click += ButtonAddTemplateName_Click;
            panelMiddle.Controls.Add(buttonAddTemplateName);

            AddField(Resources.Publish_Application, textBoxApplication, "textBoxApplication", 12, 85, 120);
            textBoxApplication.Enabled = false;
            AddField(Resources.Publish_ApplicationVersion, textBoxApplicationVersion, "textBoxApplicationVersion", 350, 85, 160);
            AddField(Resources.Publish_Status, comboBoxStatus, "comboBoxStatus", 640, 85, 100);
            AddField(Resources.Publish_EtimClassCode, textBoxEtimClassCode, "textBoxEtimClassCode", 12, 116, 310);
            AddField(Resources.Publish_ECVersion, textBoxECVersion, "textBoxECVersion", 640, 116, 100);
            AddField(Resources.Publish_ModelClassCode, textBoxModelClassCode, "textBoxModelClassCode", 12, 147, 120);
            AddField(Resources.Publish_MCVersion, textBoxMCVersion, "textBoxMCVersion", 350, 147, 160);
            AddField(Resources.Publish_Category, comboBoxCategory, "comboBoxCategory", 640, 147, 160);
            AddField(Resources.Publish_LookupTable, textBoxLookupTable, "textBoxLookupTable", 12, 178, 120);
            textBoxLookupTable.ReadOnly = true;
            AddField(Resources.Publish_Type, textBoxType, "textBoxType", 350, 178, 160);
            comboBoxStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;

            AddLabel(new Label(), Resources.Settings_Standard, 12, 215);
            tableLayoutPanelStandards.ColumnCount = 2;
            tableLayoutPanelStandards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tableLayoutPanelStandards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            tableLayoutPanelStandards.AutoScroll = true;
            tableLayoutPanelStandards.Location = new Point(200, 212);
            tableLayoutPanelStandards.Size = new Size(640, 62);
            tableLayoutPanelStandards.Name = "tableLayoutPanelStandards";
            panelMiddle.Controls.Add(tableLayoutPanelStandards);

            AddLabel(new Label(), Resources.Publish_Parameters, 12, 285);
            dataGridViewParameters.AllowUserToAddRows = false;
            dataGridViewParameters.AllowUserToDeleteRows = false;
            dataGridViewParameters.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewParameters.BackgroundColor = Color.White;
            dataGridViewParameters.RowHeadersVisible = false;
            dataGridViewParameters.Location = new Point(12, 310);
            dataGridViewParameters.Size = new Size(930, 220);
            dataGridViewParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridViewParameters.Name = "dataGridViewParameters";
            dataGridViewParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Resources.Publish_ParameterName, ReadOnly = true, FillWeight = 200 });
            dataGridViewParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Resources.Publish_ParameterUnit, ReadOnly = true });
            dataGridViewParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Resources.Publish_ParameterValue, ReadOnly = true });
            dataGridViewParameters.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = Resources.Publish_ParameterRequired, ToolTipText = Resources.Publish_TooltipRequired, FillWeight = 50 });
            dataGridViewParameters.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = Resources.Publish_NewType, ToolTipText = Resources.Publish_TooltipNewType, FillWeight = 50 });
            dataGridViewParameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Resources.Publish_ParameterFilterValue, ToolTipText = Resources.Publish_ParameterFilterValueOption });
            panelMiddle.Controls.Add(dataGridViewParameters);

            panelBottom.BackColor = Color.FromArgb(218, 218, 218);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Size = new Size(962, 60);
            panelBottom.Name = "panelBottom";
            panelBottom.Controls.Add(buttonOK);
            panelBottom.Controls.Add(buttonCancel);
            buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonOK.BackColor = Color.FromArgb(255, 96, 0);
            buttonOK.FlatAppearance.BorderSize = 0;
            buttonOK.FlatStyle = FlatStyle.Flat;
            buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            buttonOK.ForeColor = Color.White;
            buttonOK.Location = new Point(735, 15);
            buttonOK.Size = new Size(100, 30);
            buttonOK.Name = "buttonOK";
            buttonOK.Click += ButtonOK_Click;
            buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.Popup;
            buttonCancel.Font = new Font("Segoe UI", 10F);
            buttonCancel.Location = new Point(842, 15);
            buttonCancel.Size = new Size(100, 30);
            buttonCancel.Name = "buttonCancel";

            CancelButton = buttonCancel;
            ClientSize = new Size(962, 650);
            Controls.Add(panelMiddle);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            Name = "PublishForm";
            StartPosition = FormStartPosition.CenterParent;
            Load += PublishForm_Load;
            ResumeLayout(false);
        }

        /// <summary>
        /// Adds a bold grey caption to panelMiddle at the given position.
        /// </summary>
        private void AddLabel(Label label, string text, int left, int top)
        {
            label.AutoSize = true;
            label.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            label.ForeColor = Color.FromArgb(100, 99, 99);
            label.Location = new Point(left, top);
            label.Text = text;
            panelMiddle.Controls.Add(label);
        }

        private void AddField(string labelText, Control control, string name, int left, int top, int width)
        {
            // The caption sits 2 px lower than its control.
            AddLabel(new Label(), labelText, left, top + 2);
            control.Font = new Font("Segoe UI", 10F);
            // Controls in the left column (left 12) start at x 200, level with the two table
            // panels. Other columns sit 120 px right of their caption, for example 350 gives 470
            // and 640 gives 760.
            control.Location = new Point(left + (left == 12 ? 188 : 120), top);
            control.Size = new Size(width, 25);
            control.Name = name;
            panelMiddle.Controls.Add(control);
        }
    }
}
