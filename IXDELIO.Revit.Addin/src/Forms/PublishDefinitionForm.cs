/*
 * Collects template-definition metadata for the family document open in Revit, writes product data
 * XML for each of its family types, and releases the template to a remote content service. On
 * load, the current type is analysed and FillInfo rebuilds two grids whose cells carry indexed
 * names. PublishData later looks those cells up by the same names and fills FamilyInfo and
 * CadProductDefinition. OK and Release both run PublishData. Export does not: it analyses every
 * family type itself and ignores the form fields. Release also queries versions, releases, and
 * queries again through a client resolved from the service container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Galritra.ClientTools.Revit.Models;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Forms
{
    /// <summary>
    /// Edits the template definition for the open family, exports its types as product data XML,
    /// and releases it to the object library.
    /// </summary>
    internal class PublishDefinitionForm : Form
    {
        private IContainer components;
        private ToolTip toolTipForm;
        private Panel panelBottom;
        private Panel panelButtons;
        private Button buttonCancel;
        private Button buttonOK;
        private Panel panelTop;
        private Label labelTitle;
        private Panel panelMiddle;
        private Label labelTemplateNames;
        private TextBox textBoxModelClassCode;
        private Label labelModelClassCode;
        private TextBox textBoxEtimClassCode;
        private Label labelEtimClassCode;
        private TextBox textBoxApplicationVersion;
        private Label labelApplicationVersion;
        private TextBox textBoxApplication;
        private Label labelApplication;
        private TableLayoutPanel tableLayoutPanelParameters;
        /// <summary>
        /// The four parameter boxes and the two template-name boxes below come from the designer as
        /// placeholders. FillInfo removes them from their grids, so no code reads them.
        /// </summary>
        private TextBox textBoxParameterValue1;
        private TextBox textBoxParameterUnit1;
        private TextBox textBoxParameterType1;
        private TextBox textBoxParameterName1;
        private Label labelParameterMapping;
        private Label labelCategory;
        private TextBox textBoxPartInfo;
        private Label labelPartInfo;
        private TableLayoutPanel tableLayoutPanelTemplateNames;
        private TextBox textBoxLanguage1;
        private TextBox textBoxFamilyName1;
        private Button buttonAddTemplateName;
        private ComboBox comboBoxCategory;
        private TextBox textBoxMCVersion;
        private Label labelMCVersion;
        private TextBox textBoxECVersion;
        private Label labelECVersion;
        private ComboBox comboBoxStatus;
        private Label labelStatus;
        private Button buttonAddMapping;
        private TextBox textBoxComments;
        private Label labelComments;
        private Button buttonRelease;
        private Button buttonExport;

        /// <summary>
        /// The one helper instance is used by three steps: the load-time analysis, the per-type
        /// analysis in ExportData and the local publish in ButtonRelease_Click.
        /// </summary>
        private readonly FamilyHelper familyHelper = new FamilyHelper();

        /// <summary>
        /// Replaced on load by the analysis result. PublishData then overwrites its fields from the
        /// form on every call.
        /// </summary>
        internal CADObjectInfo FamilyInfo { get; set; } = new CADObjectInfo();
        /// <summary>
        /// Filled by PublishData from the form fields and the parameter mapping grid.
        /// </summary>
        internal CADProductDefinition CadProductDefinition { get; set; } = new CADProductDefinition();

        /// <summary>
        /// Initializes a new instance of the <see cref="PublishDefinitionForm" /> class.
        /// </summary>
        public PublishDefinitionForm()
        {
            // SetLabels writes to controls created here, so it has to run after
            // InitializeComponent or it would hit null fields.
            InitializeComponent();
            SetLabels();
        }

        private void SetLabels()
        {
            // These values replace the designer's window text and icon.
            this.Icon = Properties.Resources.Logo_UOB;
            this.Text = Properties.Resources.Application_Title;

            // The label texts come from resources and replace the literals set in
            // InitializeComponent. Only labelStatus keeps its designer text.
            labelApplication.Text = Resources.Publish_Application;
            labelApplicationVersion.Text = Resources.Publish_ApplicationVersion;
            labelCategory.Text = Resources.Publish_Category;
            labelECVersion.Text = Resources.Publish_ECVersion;
            labelEtimClassCode.Text = Resources.Publish_EtimClassCode;
            labelPartInfo.Text = Resources.PublishDefinition_PartInfo;
            labelMCVersion.Text = Resources.Publish_MCVersion;
            labelModelClassCode.Text = Resources.Publish_ModelClassCode;
            labelParameterMapping.Text = Resources.PublishDefinition_ParameterMapping;
            labelTemplateNames.Text = Resources.Publish_TemplateNames;
            labelTitle.Text = Resources.PublishDefinition_Information;
            labelComments.Text = Resources.Publish_Comments;

            //ToolTip
            toolTipForm.SetToolTip(buttonAddTemplateName, Resources.Publish_AddTemplateName);
            // The same multiple-values hint is attached to four boxes, including both version
            // boxes that FillInfo fills with a pipe-separated list.
            toolTipForm.SetToolTip(textBoxApplicationVersion, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxEtimClassCode, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxECVersion, Resources.Publish_TooltipMultipleValues);
            toolTipForm.SetToolTip(textBoxMCVersion, Resources.Publish_TooltipMultipleValues);

            // Only OK and Cancel are localised here. Release and Export keep the text given in
            // InitializeComponent.
            buttonOK.Text = Resources.Settings_OkButtonText;
            buttonCancel.Text = Resources.Settings_CancelButtonText;
        }

        /// <summary>
        /// Runs once when the form is first shown, after the constructor, so every designer control
        /// already exists.
        /// </summary>
        private void PublishDefinitionForm_Load(object sender, EventArgs e)
        {
            // The analysis on load covers only the family's current type. ExportData walks all
            // types.
            var familyType = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.CurrentType;

            // Replaces the empty CADObjectInfo created at construction. FillInfo reads only its
            // language entries and application fields.
            FamilyInfo = this.familyHelper.AnalyzeFamily(familyType, false);

            FillInfo();
        }

        /// <summary>
        /// Copies the editable fields into FamilyInfo and CadProductDefinition. Called by the OK
        /// and Release handlers before they use either object. Reading SelectedItem, and the
        /// indexed cell lookups, throw if the expected item or control is missing.
        /// </summary>
        private void PublishData()
        {
            // textBoxApplication is disabled in the designer, so this value is the one FillInfo
            // loaded from the analysis, not user input.
            FamilyInfo.CadApplication = textBoxApplication.Text;
            FamilyInfo.CadApplicationVersion = textBoxApplicationVersion.Text;
            FamilyInfo.EtimClassCode = textBoxEtimClassCode.Text;
            FamilyInfo.EtimClassCodeVersion = textBoxECVersion.Text;
            FamilyInfo.ModelClassCode = textBoxModelClassCode.Text;
            FamilyInfo.EtimModelClassCodeVersion = textBoxMCVersion.Text;
            // Unboxing requires a selected item. FillInfo binds this list to CADObjectStatus
            // values, so the item is of that type.
            FamilyInfo.Status = (CADObjectStatus)comboBoxStatus.SelectedItem;
            // Stored as the enum member name, not its numeric value.
            FamilyInfo.Category = comboBoxCategory.SelectedItem.ToString();

            // Rebuilt from the grid on every call rather than merged with loaded entries.
            FamilyInfo.LanguageData.Clear();
            // Row indices run from 0 to RowCount-1, matching the names FillInfo and
            // ButtonAddTemplateName_Click assign.
            for (int i = 0; i < tableLayoutPanelTemplateNames.RowCount; i++)
            {
                // Controls are found by the name given when the row was built. The
                // ControlCollection string indexer returns null for an unknown key, so a renamed
                // control makes .Text throw. Rows with an empty name or an empty language are
                // dropped.
                if (!string.IsNullOrEmpty(tableLayoutPanelTemplateNames.Controls[$"textBoxBaseName{i}"].Text) &&
                    !string.IsNullOrEmpty(tableLayoutPanelTemplateNames.Controls[$"textBoxLanguage{i}"].Text))
                {
                    // Each kept row becomes one LanguageInfo, in grid order. For example, rows
                    // ("Chair", "NL") and ("", "EN") yield a single entry.
                    FamilyInfo.LanguageData.Add(new LanguageInfo() { BaseFilename = tableLayoutPanelTemplateNames.Controls[$"textBoxBaseName{i}"].Text, LanguageCode = tableLayoutPanelTemplateNames.Controls[$"textBoxLanguage{i}"].Text });
                }
            }

            // These come from FamilyInfo just after it was filled from the text boxes, so they
            // equal the EC and MC code boxes.
            this.CadProductDefinition.EtimClassCode = FamilyInfo.EtimClassCode;
            this.CadProductDefinition.ModellingClassCode = FamilyInfo.ModelClassCode;
            this.CadProductDefinition.PartInfo = textBoxPartInfo.Text;

            // A mapping row is kept when both its feature code and drawing code are non-empty. The
            // formula may be empty.
            var propertyMapping = new List<CADPropertyMapping>();
            // A fresh list is assigned each time, so mappings from an earlier call are not kept.
            this.CadProductDefinition.PropertyMapping = propertyMapping;
            // Starts at 1 because row 0 holds the header labels added in FillInfo. Rows added by
            // ButtonAddMapping_Click get indices from 1 upward, so their names match this loop.
            for (int i = 1; i < tableLayoutPanelParameters.RowCount; i++)
            {
                if (!string.IsNullOrEmpty(tableLayoutPanelParameters.Controls[$"textBoxFeatureCode{i}"].Text) &&
                    !string.IsNullOrEmpty(tableLayoutPanelParameters.Controls[$"textBoxDrawingCode{i}"].Text))
                {
                    // The cast is valid because ButtonAddMapping_Click binds each value list to
                    // CADPropertyMappingValue and makes it a drop-down list.
                    propertyMapping.Add(new CADPropertyMapping() { FeatureCode = tableLayoutPanelParameters.Controls[$"textBoxFeatureCode{i}"].Text, DrawingCode = tableLayoutPanelParameters.Controls[$"textBoxDrawingCode{i}"].Text, Value = (CADPropertyMappingValue)((ComboBox)tableLayoutPanelParameters.Controls[$"comboBoxValue{i}"]).SelectedItem, Formula = tableLayoutPanelParameters.Controls[$"textBoxFormula{i}"].Text });
                }
            }
        }

        /// <summary>
        /// buttonOK has DialogResult.OK, so when the form is shown modally its caller sees OK once
        /// the form closes.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // Authorisation runs before any field is read or published.
            IXDELIOAddInUtilities.AuthorizeIXDELIO();

            PublishData();
            // After this call the caller can read CadProductDefinition and FamilyInfo.
            Close();
        }

        /// <summary>
        /// Resets the form from FamilyInfo: it rebuilds both grids, binds the two drop-downs to
        /// enum values and sets default texts. It then empties FamilyInfo's lookup table and
        /// parameter list.
        /// </summary>
        private void FillInfo()
        {
            // The designer's placeholder boxes are removed here, so only controls created below
            // under indexed names exist when PublishData looks them up.
            tableLayoutPanelTemplateNames.Controls.Clear();
            // The template-name grid keeps a single 25-pixel absolute row style after the clear.
            tableLayoutPanelTemplateNames.RowStyles.Clear();
            tableLayoutPanelTemplateNames.RowStyles.Add(new RowStyle() { Height = 25, SizeType = SizeType.Absolute });

            // Clearing the parameter grid removes the designer placeholders. The header labels are
            // added again further down.
            tableLayoutPanelParameters.Controls.Clear();
            tableLayoutPanelParameters.RowStyles.Clear();
            tableLayoutPanelParameters.RowStyles.Add(new RowStyle() { Height = 35, SizeType = SizeType.Absolute });

            // Binding to Enum.GetValues selects the first member by default, so PublishData finds
            // a selected item unless the enum has no members.
            comboBoxStatus.DataSource = Enum.GetValues(typeof(CADObjectStatus));
            comboBoxCategory.DataSource = Enum.GetValues(typeof(PartCategory));

            // With no language entries the grid has zero rows until the add button is used.
            // PublishData then records no languages.
            tableLayoutPanelTemplateNames.RowCount = FamilyInfo.LanguageData.Count;
            int i = 0;
            foreach (var languageData in FamilyInfo.LanguageData)
            {
                // The base name is blanked before its text box is created, so every language row
                // opens empty and has to be typed. Rows left empty are not published.
                languageData.BaseFilename = string.Empty;
                // Cells are named textBoxBaseName0, textBoxLanguage0, textBoxBaseName1 and so on.
                // These are the keys PublishData and ButtonRelease_Click use.
                tableLayoutPanelTemplateNames.Controls.Add(CreateControl<TextBox>($"textBoxBaseName{i}", languageData.BaseFilename, false), 0, i);
                tableLayoutPanelTemplateNames.Controls.Add(CreateControl<TextBox>($"textBoxLanguage{i}", languageData.LanguageCode, false), 1, i);
                i++;
            }

            // Application name and version are shown as the analysis found them. The EC and MC
            // codes and the part info start empty whatever the analysis held.
            textBoxApplication.Text = FamilyInfo.CadApplication;
            textBoxApplicationVersion.Text = FamilyInfo.CadApplicationVersion;
            textBoxEtimClassCode.Text = string.Empty;
            // Pipe-separated list of versions; the tooltip set in SetLabels marks this box as
            // taking multiple values.
            textBoxECVersion.Text = "1|2|3|4|5|6|7|8";
            textBoxModelClassCode.Text = string.Empty;
            // Same default list as the EC version box.
            textBoxMCVersion.Text = "1|2|3|4|5|6|7|8";

            textBoxPartInfo.Text = string.Empty;

            // Only the header row remains. The first added mapping row therefore gets index 1,
            // matching PublishData's loop start.
            tableLayoutPanelParameters.RowCount = 1;
            // The four header labels sit in row 0 and get fixed names. They are the only labels in
            // the grid, so they alone are rendered bold.
            i = 0;
            tableLayoutPanelParameters.Controls.Add(CreateControl<Label>("labelFeatureCode", Resources.PublishDefinition_FeatureCode, false), 0, i);
            tableLayoutPanelParameters.Controls.Add(CreateControl<Label>("labelDrawingCode", Resources.PublishDefinition_DrawingCode, false), 1, i);
            tableLayoutPanelParameters.Controls.Add(CreateControl<Label>("labelValue", Resources.PublishDefinition_Value, false), 2, i);
            tableLayoutPanelParameters.Controls.Add(CreateControl<Label>("labelFormula", Resources.PublishDefinition_Formula, false), 3, i);
            i++;
            // Clearing these means FamilyInfo carries no parameters or lookup table to the local
            // publish. PublishData does not refill them.
            FamilyInfo.LookupTable = string.Empty;
            FamilyInfo.Parameters.Clear();
        }

        /// <summary>
        /// Creates a named control for a grid cell. showReadonly true disables it. A CheckBox is
        /// built separately, with a fixed 25x25 size and its state parsed from value. Every other
        /// type fills its cell and shows value as its text, in bold for labels.
        /// </summary>
        private Control CreateControl<T>(string name, string value, bool showReadonly)
            where T : Control, new()
        {
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace;
            // any other value, including an empty string, throws FormatException.
            if (typeof(T).Equals(typeof(CheckBox)))
            {
                return new CheckBox
                {
                    Name = name,
                    Checked = bool.Parse(value),
                    Anchor = AnchorStyles.Top,
                    Size = new Size(25, 25),
                    Font = new Font("Segoe UI", 10F),
                    Enabled = !showReadonly
                };
            }

            // new T() relies on the parameterless-constructor constraint on T.
            return new T
            {
                Name = name,
                Text = value,
                Dock = DockStyle.Fill,
                Font = new Font("Segoe UI", 10F, (typeof(T).Equals(typeof(Label)) ? FontStyle.Bold : FontStyle.Regular)),
                Enabled = !showReadonly
            };
        }

        private void ButtonAddTemplateName_Click(object sender, EventArgs e)
        {
            // RowCount is raised first, so RowCount - 1 is the new row's index. This keeps names
            // 0-based and in step with PublishData's loop over 0..RowCount-1.
            tableLayoutPanelTemplateNames.RowCount++;
            // Both cells of the new row share the same index, so PublishData pairs them when it
            // reads the grid.
            tableLayoutPanelTemplateNames.Controls.Add(CreateControl<TextBox>($"textBoxBaseName{tableLayoutPanelTemplateNames.RowCount - 1}", string.Empty, false), 0, tableLayoutPanelTemplateNames.RowCount - 1);
            tableLayoutPanelTemplateNames.Controls.Add(CreateControl<TextBox>($"textBoxLanguage{tableLayoutPanelTemplateNames.RowCount - 1}", string.Empty, false), 1, tableLayoutPanelTemplateNames.RowCount - 1);
        }

        /// <summary>
        /// Export does not call PublishData, so values typed into the form are not part of the XML.
        /// Each line is built from the per-type analysis.
        /// </summary>
        private void ButtonExport_Click(object sender, EventArgs e)
        {
            var exportPath = this.ExportData();
            // The resource string receives the written path as its only format argument.
            MessageBox.Show(string.Format(Resources.Publish_ExportPath, exportPath));
        }

        /// <summary>
        /// Writes one XML document covering every family type and returns the path it wrote to.
        /// </summary>
        private string ExportData()
        {
            // The XML is written beside the family file, e.g. "C:\Lib\Chair.rfa" becomes
            // "C:\Lib\Chair.xml". Only the file's own extension is changed, in any case.
            // XmlWriter.Create overwrites an existing file at that path.
            string xmlFullPath = Path.ChangeExtension(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName, ".xml");

            // One ProductLine is written per family type, in the order returned, numbered from 1.
            var familyTypeInfos = familyHelper.AnalyzeFamilyTypes(true);

            // Disposing the writer at the end of the using block flushes and closes the file.
            using (XmlWriter xmlWriter = XmlWriter.Create(xmlFullPath))
            {
                xmlWriter.WriteStartDocument();

                xmlWriter.WriteStartElement("ProductData", "http://www.ketenstandaard.nl/productgegevens/SALES/005");
                // Declared on the root so the xsi prefix on the next attribute is bound there.
                xmlWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                // Written as the xsi-prefixed attribute bound by the declaration above.
                xmlWriter.WriteAttributeString("xsi", "schemaLocation", null, "http://www.ketenstandaard.nl/productgegevens/SALES/005 Productgegevens_SALES005.xsd");

                // Message header values are fixed strings. Only MessageDate changes, taking the
                // local date in yyyy-MM-dd form.
                xmlWriter.WriteElementString("MessageNumber", "1");
                xmlWriter.WriteElementString("MutationCode", "4");
                xmlWriter.WriteElementString("MessageDate", DateTime.Now.ToString("yyyy-MM-dd"));

                // The version block is constant and does not depend on the EC version box.
                xmlWriter.WriteStartElement("ETIMVersion");
                xmlWriter.WriteElementString("VersionNumber", "ETIM-7.0");
                xmlWriter.WriteElementString("IssueDate", "2019-05-25");
                xmlWriter.WriteEndElement();

                // The same identifier is written again as the manufacturer identifier in every
                // product line.
                xmlWriter.WriteStartElement("Datapool");
                xmlWriter.WriteElementString("GLN", "2220000101950");
                xmlWriter.WriteEndElement();

                int lineNumber = 1;
                foreach (var familyTypeInfo in familyTypeInfos)
                {
                    // Key is the family type name and Value is that type's analysis. lineNumber
                    // goes 1, 2, 3 in enumeration order.
                    FillProductLine(xmlWriter, lineNumber, familyTypeInfo.Key, familyTypeInfo.Value);
                    lineNumber++;
                }

                // Close the ProductData element
                xmlWriter.WriteEndElement();
                // Closes any element still open and ends the document.
                xmlWriter.WriteEndDocument();                
            }

            return xmlFullPath;
        }

        /// <summary>
        /// Writes one ProductLine for a family type, in this order: identification, descriptions,
        /// ETIM classification with model class, then one characteristic per qualifying parameter.
        /// </summary>
        private void FillProductLine(XmlWriter xmlWriter, int lineNumber, string name, CADObjectInfo familyTypeInfo)
        {
            // Exact, case-sensitive name match. When this parameter is found, it supplies the
            // ProductModel description.
            var shortDescriptionParameter = familyTypeInfo.Parameters.FirstOrDefault(p => p.Name.Equals("uob_prod_ShortDescription"));
            xmlWriter.WriteStartElement("ProductLine");
            xmlWriter.WriteElementString("LineNumber", lineNumber.ToString());
            xmlWriter.WriteElementString("StatusCode", "126");
            xmlWriter.WriteStartElement("ProductIdentification");
            xmlWriter.WriteStartElement("ManufacturersProductIdentification");
            xmlWriter.WriteElementString("ManufacturersProductId", $"UOB_{familyTypeInfo.EtimClassCode}_{familyTypeInfo.ModelClassCode}_{lineNumber}");
            xmlWriter.WriteStartElement("Manufacturer");
            xmlWriter.WriteElementString("GLN", "2220000101950");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            // These three ends close Manufacturer, ManufacturersProductIdentification and
            // ProductIdentification, in that order.
            xmlWriter.WriteEndElement();

            // ProductDescriptions holds four blocks, Brand, ProductModel, ProductVariation and
            // ProductDescription, each with a Description and a LanguageCode.
            xmlWriter.WriteStartElement("ProductDescriptions");
            xmlWriter.WriteStartElement("Brand");
            xmlWriter.WriteElementString("Description", "UOB");
            // Every LanguageCode in this line comes from the first LanguageData entry,
            // upper-cased. The type needs at least one entry with a non-null code; FirstOrDefault
            // yields null on an empty list and the member access then throws.
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ProductModel");
            // The description is capped at 35 characters: a 50-character value keeps its first 35,
            // a 20-character value is kept whole. The parameter is preferred when present, even if
            // its value is empty; otherwise the first entry's BaseFilename is used.
            xmlWriter.WriteElementString("Description", shortDescriptionParameter != null ? shortDescriptionParameter.Value.Substring(0, shortDescriptionParameter.Value.Length < 35 ? shortDescriptionParameter.Value.Length : 35) : familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Substring(0, familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Length < 35 ? familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Length : 35));
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement();

            // The variation description is always the fixed text "Default".
            xmlWriter.WriteStartElement("ProductVariation");
            xmlWriter.WriteElementString("Description", "Default");
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ProductDescription");
            // The type name is written in full, unlike the 35-character model description.
            xmlWriter.WriteElementString("Description", name);
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement();
            // This second end closes ProductDescriptions.
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ProductclassificationETIM");

            xmlWriter.WriteStartElement("ProductClass");
            // Class codes come from the type's analysis, not from the form boxes.
            xmlWriter.WriteElementString("InternationalProductClassCode", familyTypeInfo.EtimClassCode);
            xmlWriter.WriteEndElement(); // Close ProductClass element

            xmlWriter.WriteStartElement("ModellingClass");
            xmlWriter.WriteElementString("Code", familyTypeInfo.ModelClassCode);
            // The modelling class version is always written as "1".
            xmlWriter.WriteElementString("Version", "1");
            xmlWriter.WriteEndElement(); // Close ModellingClass element

            // Write the classification characteristics
            foreach (var parameter in familyTypeInfo.Parameters)
            {
                // Characteristic parameters are named PREFIX_CODE_PORT with an "EC" or "MC" prefix
                // in any case; all other parameters are skipped. For "EC_X_Y", fields[1] is "X"
                // and fields[2] is "Y". A prefixed name with fewer than three '_'-separated parts
                // throws IndexOutOfRangeException at fields[2].
                var fields = parameter.Name.Split('_');
                if (!fields[0].Equals("EC", StringComparison.InvariantCultureIgnoreCase) && !fields[0].Equals("MC", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                // Values come from this type's own parameters by exact, case-sensitive name. A
                // characteristic with an empty value is left out entirely rather than written empty.
                var param = familyTypeInfo.Parameters.FirstOrDefault(p => p.Name.Equals(parameter.Name));
                // When several parameters share a name, each of them is written with the first
                // match's value.
                if (param == null || string.IsNullOrEmpty(param.Value))
                {
                    continue;
                }

                xmlWriter.WriteStartElement("ProductClassificationCharacteristic");
                xmlWriter.WriteElementString("PortCode", fields[2]);
                xmlWriter.WriteElementString("InternationalCharacteristicCode", fields[1]);

                if (param != null)
                {
                    // ValueType selects the element that carries the value. Any value other than
                    // "A", "N" or "L" still writes the characteristic, but with only port and
                    // code.
                    switch (parameter.ValueType)
                    {
                        // The ValueType comes from the parameter being iterated. The value comes
                        // from the match found above.
                        case "A":
                            xmlWriter.WriteElementString("InternationalCharacteristicCodeValue", param.Value);
                            break;
                        case "N":
                            xmlWriter.WriteElementString("NumericalValue", param.Value);
                            break;
                        case "L":
                            xmlWriter.WriteElementString("LogicalValue", param.Value);
                            break;
                    }
                }

                xmlWriter.WriteEndElement(); // Close ProductClassificationCharacteristic element
            }

            // Characteristics whose value is empty were skipped, so this element may hold only
            // ProductClass and ModellingClass.
            xmlWriter.WriteEndElement(); // Close ProductclassificationETIM element

            // Close the ProductLine element
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends one mapping row. Because FillInfo leaves RowCount at 1 for the header, the first
        /// added row gets index 1 and the names textBoxFeatureCode1, comboBoxValue1 and so on.
        /// </summary>
        private void ButtonAddMapping_Click(object sender, EventArgs e)
        {
            // Raising RowCount first makes RowCount - 1 the index of the row being added.
            tableLayoutPanelParameters.RowCount++;
            // A mapping row always has four controls: feature code, drawing code, value list and
            // formula. PublishData reads all four by these names.
            tableLayoutPanelParameters.Controls.Add(CreateControl<TextBox>($"textBoxFeatureCode{tableLayoutPanelParameters.RowCount - 1}", string.Empty, false), 0, tableLayoutPanelParameters.RowCount - 1);
            tableLayoutPanelParameters.Controls.Add(CreateControl<TextBox>($"textBoxDrawingCode{tableLayoutPanelParameters.RowCount - 1}", string.Empty, false), 1, tableLayoutPanelParameters.RowCount - 1);
            // The value list is created empty, then looked up by name to set its style and bind it
            // to CADPropertyMappingValue. With DropDownList the user can only pick a member, never
            // type one.
            tableLayoutPanelParameters.Controls.Add(CreateControl<ComboBox>($"comboBoxValue{tableLayoutPanelParameters.RowCount - 1}", string.Empty, false), 2, tableLayoutPanelParameters.RowCount - 1);
            tableLayoutPanelParameters.Controls.Add(CreateControl<TextBox>($"textBoxFormula{tableLayoutPanelParameters.RowCount - 1}", string.Empty, false), 3, tableLayoutPanelParameters.RowCount - 1);
            ((ComboBox)tableLayoutPanelParameters.Controls[$"comboBoxValue{tableLayoutPanelParameters.RowCount - 1}"]).DropDownStyle = ComboBoxStyle.DropDownList;
            ((ComboBox)tableLayoutPanelParameters.Controls[$"comboBoxValue{tableLayoutPanelParameters.RowCount - 1}"]).DataSource = Enum.GetValues(typeof(CADPropertyMappingValue));
        }

        /// <summary>
        /// Runs authorisation and PublishData, publishes locally, and then calls the service twice:
        /// first for existing versions, then to release and reload. buttonRelease has
        /// DialogResult.Yes, so a modally shown form closes after this handler returns, on the
        /// refused path as well.
        /// </summary>
        private void ButtonRelease_Click(object sender, EventArgs e)
        {
            IXDELIOAddInUtilities.AuthorizeIXDELIO();

            PublishData();
            // The local publish runs before the server is asked for versions. It has already
            // happened even when the release is refused below.
            this.familyHelper.PublishDefinition(this.CadProductDefinition, FamilyInfo);

            // Built straight from the text boxes, so the service receives the same strings
            // PublishData stored, including the pipe-separated version lists.
            var application = new CADApplication() { Name = textBoxApplication.Text, Version = textBoxApplicationVersion.Text };
            var etim = new ETIM() { ClassCode = textBoxEtimClassCode.Text, ClassCodeVersion = textBoxECVersion.Text, ModelCode = textBoxModelClassCode.Text, ModelCodeVersion = textBoxMCVersion.Text };

            // "NL" is used only when every language box is empty. Otherwise the last non-empty row
            // wins: rows "NL" then "EN" give "EN".
            var languageCode = "NL";
            // Reads the same language cells PublishData reads, ignoring whether the matching name
            // cell is filled.
            for (int i = 0; i < tableLayoutPanelTemplateNames.RowCount; i++)
            {
                if (!string.IsNullOrEmpty(tableLayoutPanelTemplateNames.Controls[$"textBoxLanguage{i}"].Text))
                {
                    languageCode = tableLayoutPanelTemplateNames.Controls[$"textBoxLanguage{i}"].Text;
                }
            }

            // .Result blocks this handler until the query finishes. A failed task surfaces here as
            // an AggregateException.
            var versions = IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
            {
                // The client is resolved and initialised again inside each call, not kept between
                // them.
                var client = ApplicationGlobals.ApplicationContext.GetService<IUOLClient>();

                client.Initialize();
                return client.GetCadContentVersionsAsync(application, etim, "Template", languageCode);
            }).Result;

            // Release is attempted only when the server reports at least one existing version.
            if (versions == null || versions.Versions == null || versions.Versions.Count() == 0)
            {
                // The handler returns without releasing. The local publish above has already run.
                MessageBox.Show(Resources.Publish_ReleaseNotPossible);
                return;
            }

            // Read into a local so the lambda below does not touch the control.
            var comments = textBoxComments.Text;
            // Release and the follow-up version query run together inside one helper call, and
            // this call blocks the same way as the first.
            versions = IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
            {
                var client = ApplicationGlobals.ApplicationContext.GetService<IUOLClient>();

                client.Initialize();
                // Waiting ensures the versions fetched next include this release. A failure
                // surfaces as an AggregateException from Wait.
                client.ReleaseContentAsync(application, etim, comments, "Template", languageCode).Wait();
                return client.GetCadContentVersionsAsync(application, etim, "Template", languageCode);
            }).Result;

            // Reports the Current version from the refreshed result, which follows the release
            // just made.
            MessageBox.Show(string.Format(Resources.Publish_ReleaseSucceeded, versions.Current.Version), Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip along with the
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers: Load to PublishDefinitionForm_Load, and clicks
        /// on Release, Export, OK and the two add buttons. Cancel has no handler and closes only
        /// through its DialogResult. Most label texts set here are replaced in SetLabels, and the
        /// grid placeholders are removed in FillInfo.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTipForm = new ToolTip(this.components);
            this.panelBottom = new Panel();
            this.panelButtons = new Panel();
            this.buttonRelease = new Button();
            this.buttonExport = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.panelTop = new Panel();
            this.labelTitle = new Label();
            this.panelMiddle = new Panel();
            this.textBoxComments = new TextBox();
            this.labelComments = new Label();
            this.buttonAddMapping = new Button();
            this.comboBoxStatus = new ComboBox();
            this.labelStatus = new Label();
            this.textBoxMCVersion = new TextBox();
            this.labelMCVersion = new Label();
            this.textBoxECVersion = new TextBox();
            this.labelECVersion = new Label();
            this.comboBoxCategory = new ComboBox();
            this.buttonAddTemplateName = new Button();
            this.tableLayoutPanelTemplateNames = new TableLayoutPanel();
            this.textBoxLanguage1 = new TextBox();
            this.textBoxFamilyName1 = new TextBox();
            this.tableLayoutPanelParameters = new TableLayoutPanel();
            this.textBoxParameterValue1 = new TextBox();
            this.textBoxParameterUnit1 = new TextBox();
            this.textBoxParameterType1 = new TextBox();
            this.textBoxParameterName1 = new TextBox();
            this.labelParameterMapping = new Label();
            this.labelCategory = new Label();
            this.textBoxPartInfo = new TextBox();
            this.labelPartInfo = new Label();
            this.textBoxModelClassCode = new TextBox();
            this.labelModelClassCode = new Label();
            this.textBoxEtimClassCode = new TextBox();
            this.labelEtimClassCode = new Label();
            this.textBoxApplicationVersion = new TextBox();
            this.labelApplicationVersion = new Label();
            this.textBoxApplication = new TextBox();
            this.labelApplication = new Label();
            this.labelTemplateNames = new Label();
            this.panelBottom.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelMiddle.SuspendLayout();
            this.tableLayoutPanelTemplateNames.SuspendLayout();
            this.tableLayoutPanelParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.AutoSize = true;
            this.panelBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelBottom.BackColor = Color.FromArgb(218, 218, 218);
            this.panelBottom.Controls.Add(this.panelButtons);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 467);
            this.panelBottom.Margin = new Padding(15);
            this.panelBottom.MinimumSize = new Size(353, 30);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Padding = new Padding(15);
            this.panelBottom.Size = new Size(962, 63);
            this.panelBottom.TabIndex = 49;
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panelButtons.Controls.Add(this.buttonRelease);
            this.panelButtons.Controls.Add(this.buttonExport);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Dock = DockStyle.Fill;
            this.panelButtons.Location = new Point(15, 15);
            this.panelButtons.Margin = new Padding(15);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(932, 33);
            this.panelButtons.TabIndex = 10;
            // 
            // buttonRelease
            // 
            this.buttonRelease.Anchor = AnchorStyles.Right;
            this.buttonRelease.AutoSize = true;
            this.buttonRelease.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonRelease.BackColor = Color.FromArgb(255, 96, 0);
            this.buttonRelease.DialogResult = DialogResult.Yes;
            this.buttonRelease.FlatAppearance.BorderSize = 0;
            this.buttonRelease.FlatStyle = FlatStyle.Flat;
            this.buttonRelease.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.buttonRelease.ForeColor = Color.White;
            this.buttonRelease.Location = new Point(590, 1);
            this.buttonRelease.Margin = new Padding(0);
            this.buttonRelease.MinimumSize = new Size(100, 30);
            this.buttonRelease.Name = "buttonRelease";
            this.buttonRelease.Size = new Size(100, 30);
            this.buttonRelease.TabIndex = 103;
            this.buttonRelease.Text = "Release";
            this.buttonRelease.UseVisualStyleBackColor = false;
            this.buttonRelease.Click += new EventHandler(this.ButtonRelease_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Anchor = AnchorStyles.Left;
            this.buttonExport.AutoSize = true;
            this.buttonExport.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonExport.BackColor = Color.FromArgb(255, 96, 0);
            this.buttonExport.FlatAppearance.BorderSize = 0;
            this.buttonExport.FlatStyle = FlatStyle.Flat;
            this.buttonExport.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.buttonExport.ForeColor = Color.White;
            this.buttonExport.Location = new Point(2, 1);
            this.buttonExport.Margin = new Padding(0);
            this.buttonExport.MinimumSize = new Size(100, 30);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new Size(100, 30);
            this.buttonExport.TabIndex = 102;
            this.buttonExport.Text = "Export";
            this.buttonExport.UseVisualStyleBackColor = false;
            this.buttonExport.Click += new EventHandler(this.ButtonExport_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Popup;
            this.buttonCancel.Font = new Font("Segoe UI", 10.125F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new Point(833, 1);
            this.buttonCancel.Margin = new Padding(2);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(98, 31);
            this.buttonCancel.TabIndex = 100;
            this.buttonCancel.Text = "ANNULEREN";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Right;
            this.buttonOK.AutoSize = true;
            this.buttonOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonOK.BackColor = Color.FromArgb(255, 96, 0);
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.buttonOK.ForeColor = Color.White;
            this.buttonOK.Location = new Point(712, 1);
            this.buttonOK.Margin = new Padding(0);
            this.buttonOK.MinimumSize = new Size(100, 30);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.TabIndex = 99;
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
            this.panelTop.Size = new Size(962, 46);
            this.panelTop.TabIndex = 50;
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
            this.panelMiddle.Controls.Add(this.textBoxComments);
            this.panelMiddle.Controls.Add(this.labelComments);
            this.panelMiddle.Controls.Add(this.buttonAddMapping);
            this.panelMiddle.Controls.Add(this.comboBoxStatus);
            this.panelMiddle.Controls.Add(this.labelStatus);
            this.panelMiddle.Controls.Add(this.textBoxMCVersion);
            this.panelMiddle.Controls.Add(this.labelMCVersion);
            this.panelMiddle.Controls.Add(this.textBoxECVersion);
            this.panelMiddle.Controls.Add(this.labelECVersion);
            this.panelMiddle.Controls.Add(this.comboBoxCategory);
            this.panelMiddle.Controls.Add(this.buttonAddTemplateName);
            this.panelMiddle.Controls.Add(this.tableLayoutPanelTemplateNames);
            this.panelMiddle.Controls.Add(this.tableLayoutPanelParameters);
            this.panelMiddle.Controls.Add(this.labelParameterMapping);
            this.panelMiddle.Controls.Add(this.labelCategory);
            this.panelMiddle.Controls.Add(this.textBoxPartInfo);
            this.panelMiddle.Controls.Add(this.labelPartInfo);
            this.panelMiddle.Controls.Add(this.textBoxModelClassCode);
            this.panelMiddle.Controls.Add(this.labelModelClassCode);
            this.panelMiddle.Controls.Add(this.textBoxEtimClassCode);
            this.panelMiddle.Controls.Add(this.labelEtimClassCode);
            this.panelMiddle.Controls.Add(this.textBoxApplicationVersion);
            this.panelMiddle.Controls.Add(this.labelApplicationVersion);
            this.panelMiddle.Controls.Add(this.textBoxApplication);
            this.panelMiddle.Controls.Add(this.labelApplication);
            this.panelMiddle.Controls.Add(this.labelTemplateNames);
            this.panelMiddle.Dock = DockStyle.Fill;
            this.panelMiddle.Location = new Point(0, 0);
            this.panelMiddle.Name = "panelMiddle";
            this.panelMiddle.Padding = new Padding(10);
            this.panelMiddle.Size = new Size(962, 530);
            this.panelMiddle.TabIndex = 51;
            // 
            // textBoxComments
            // 
            this.textBoxComments.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxComments.Font = new Font("Segoe UI", 10F);
            this.textBoxComments.Location = new Point(199, 264);
            this.textBoxComments.Multiline = true;
            this.textBoxComments.Name = "textBoxComments";
            this.textBoxComments.Size = new Size(636, 41);
            this.textBoxComments.TabIndex = 70;
            // 
            // labelComments
            // 
            this.labelComments.AutoSize = true;
            this.labelComments.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelComments.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelComments.Location = new Point(12, 264);
            this.labelComments.Margin = new Padding(2, 0, 2, 0);
            this.labelComments.Name = "labelComments";
            this.labelComments.Padding = new Padding(10, 0, 10, 0);
            this.labelComments.Size = new Size(100, 19);
            this.labelComments.TabIndex = 71;
            this.labelComments.Text = "Comments";
            // 
            // buttonAddMapping
            // 
            this.buttonAddMapping.BackgroundImage = Resources.Add;
            this.buttonAddMapping.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonAddMapping.FlatStyle = FlatStyle.Flat;
            this.buttonAddMapping.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddMapping.Image = Resources.Add;
            this.buttonAddMapping.Location = new Point(154, 323);
            this.buttonAddMapping.Name = "buttonAddMapping";
            this.buttonAddMapping.Size = new Size(25, 27);
            this.buttonAddMapping.TabIndex = 69;
            this.buttonAddMapping.TextAlign = ContentAlignment.TopCenter;
            this.buttonAddMapping.UseVisualStyleBackColor = true;
            this.buttonAddMapping.Click += new EventHandler(this.ButtonAddMapping_Click);
            // 
            // comboBoxStatus
            // 
            this.comboBoxStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxStatus.Font = new Font("Segoe UI", 10F);
            this.comboBoxStatus.FormattingEnabled = true;
            this.comboBoxStatus.Location = new Point(738, 138);
            this.comboBoxStatus.Name = "comboBoxStatus";
            this.comboBoxStatus.Size = new Size(98, 25);
            this.comboBoxStatus.TabIndex = 4;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelStatus.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelStatus.Location = new Point(641, 140);
            this.labelStatus.Margin = new Padding(2, 0, 2, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Padding = new Padding(10, 0, 10, 0);
            this.labelStatus.Size = new Size(69, 19);
            this.labelStatus.TabIndex = 67;
            this.labelStatus.Text = "Status";
            // 
            // textBoxMCVersion
            // 
            this.textBoxMCVersion.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxMCVersion.Font = new Font("Segoe UI", 10F);
            this.textBoxMCVersion.Location = new Point(448, 200);
            this.textBoxMCVersion.Name = "textBoxMCVersion";
            this.textBoxMCVersion.Size = new Size(163, 25);
            this.textBoxMCVersion.TabIndex = 8;
            // 
            // labelMCVersion
            // 
            this.labelMCVersion.AutoSize = true;
            this.labelMCVersion.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelMCVersion.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelMCVersion.Location = new Point(351, 202);
            this.labelMCVersion.Margin = new Padding(2, 0, 2, 0);
            this.labelMCVersion.Name = "labelMCVersion";
            this.labelMCVersion.Padding = new Padding(0, 0, 10, 0);
            this.labelMCVersion.Size = new Size(68, 19);
            this.labelMCVersion.TabIndex = 65;
            this.labelMCVersion.Text = "Version";
            // 
            // textBoxECVersion
            // 
            this.textBoxECVersion.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxECVersion.Font = new Font("Segoe UI", 10F);
            this.textBoxECVersion.Location = new Point(738, 169);
            this.textBoxECVersion.Name = "textBoxECVersion";
            this.textBoxECVersion.Size = new Size(98, 25);
            this.textBoxECVersion.TabIndex = 6;
            // 
            // labelECVersion
            // 
            this.labelECVersion.AutoSize = true;
            this.labelECVersion.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelECVersion.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelECVersion.Location = new Point(641, 171);
            this.labelECVersion.Margin = new Padding(2, 0, 2, 0);
            this.labelECVersion.Name = "labelECVersion";
            this.labelECVersion.Padding = new Padding(10, 0, 10, 0);
            this.labelECVersion.Size = new Size(78, 19);
            this.labelECVersion.TabIndex = 63;
            this.labelECVersion.Text = "Version";
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCategory.Font = new Font("Segoe UI", 10F);
            this.comboBoxCategory.FormattingEnabled = true;
            this.comboBoxCategory.Location = new Point(448, 231);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new Size(388, 25);
            this.comboBoxCategory.TabIndex = 10;
            // 
            // buttonAddTemplateName
            // 
            this.buttonAddTemplateName.BackgroundImage = Resources.Add;
            this.buttonAddTemplateName.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonAddTemplateName.FlatStyle = FlatStyle.Flat;
            this.buttonAddTemplateName.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddTemplateName.Image = Resources.Add;
            this.buttonAddTemplateName.Location = new Point(154, 72);
            this.buttonAddTemplateName.Name = "buttonAddTemplateName";
            this.buttonAddTemplateName.Size = new Size(25, 27);
            this.buttonAddTemplateName.TabIndex = 61;
            this.buttonAddTemplateName.TextAlign = ContentAlignment.TopCenter;
            this.buttonAddTemplateName.UseVisualStyleBackColor = true;
            this.buttonAddTemplateName.Click += new EventHandler(this.ButtonAddTemplateName_Click);
            // 
            // tableLayoutPanelTemplateNames
            // 
            this.tableLayoutPanelTemplateNames.AutoScroll = true;
            this.tableLayoutPanelTemplateNames.ColumnCount = 2;
            this.tableLayoutPanelTemplateNames.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90F));
            this.tableLayoutPanelTemplateNames.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            this.tableLayoutPanelTemplateNames.Controls.Add(this.textBoxLanguage1, 0, 0);
            this.tableLayoutPanelTemplateNames.Controls.Add(this.textBoxFamilyName1, 0, 0);
            this.tableLayoutPanelTemplateNames.Location = new Point(195, 72);
            this.tableLayoutPanelTemplateNames.Name = "tableLayoutPanelTemplateNames";
            this.tableLayoutPanelTemplateNames.RowCount = 1;
            this.tableLayoutPanelTemplateNames.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanelTemplateNames.Size = new Size(641, 60);
            this.tableLayoutPanelTemplateNames.TabIndex = 1;
            // 
            // textBoxLanguage1
            // 
            this.textBoxLanguage1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxLanguage1.Dock = DockStyle.Fill;
            this.textBoxLanguage1.Font = new Font("Segoe UI", 10F);
            this.textBoxLanguage1.Location = new Point(579, 3);
            this.textBoxLanguage1.Name = "textBoxLanguage1";
            this.textBoxLanguage1.Size = new Size(59, 25);
            this.textBoxLanguage1.TabIndex = 56;
            // 
            // textBoxFamilyName1
            // 
            this.textBoxFamilyName1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxFamilyName1.Dock = DockStyle.Fill;
            this.textBoxFamilyName1.Font = new Font("Segoe UI", 10F);
            this.textBoxFamilyName1.Location = new Point(3, 3);
            this.textBoxFamilyName1.Name = "textBoxFamilyName1";
            this.textBoxFamilyName1.Size = new Size(570, 25);
            this.textBoxFamilyName1.TabIndex = 55;
            // 
            // tableLayoutPanelParameters
            // 
            this.tableLayoutPanelParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanelParameters.AutoScroll = true;
            this.tableLayoutPanelParameters.ColumnCount = 4;
            this.tableLayoutPanelParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 125F));
            this.tableLayoutPanelParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 176F));
            this.tableLayoutPanelParameters.Controls.Add(this.textBoxParameterValue1, 3, 0);
            this.tableLayoutPanelParameters.Controls.Add(this.textBoxParameterUnit1, 0, 0);
            this.tableLayoutPanelParameters.Controls.Add(this.textBoxParameterType1, 0, 0);
            this.tableLayoutPanelParameters.Controls.Add(this.textBoxParameterName1, 0, 0);
            this.tableLayoutPanelParameters.Location = new Point(198, 321);
            this.tableLayoutPanelParameters.Name = "tableLayoutPanelParameters";
            this.tableLayoutPanelParameters.RowCount = 2;
            this.tableLayoutPanelParameters.RowStyles.Add(new RowStyle(SizeType.Absolute, 297F));
            this.tableLayoutPanelParameters.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanelParameters.Size = new Size(749, 134);
            this.tableLayoutPanelParameters.TabIndex = 11;
            // 
            // textBoxParameterValue1
            // 
            this.textBoxParameterValue1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxParameterValue1.Dock = DockStyle.Fill;
            this.textBoxParameterValue1.Font = new Font("Segoe UI", 10F);
            this.textBoxParameterValue1.Location = new Point(576, 3);
            this.textBoxParameterValue1.Name = "textBoxParameterValue1";
            this.textBoxParameterValue1.Size = new Size(170, 25);
            this.textBoxParameterValue1.TabIndex = 59;
            // 
            // textBoxParameterUnit1
            // 
            this.textBoxParameterUnit1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxParameterUnit1.Dock = DockStyle.Fill;
            this.textBoxParameterUnit1.Font = new Font("Segoe UI", 10F);
            this.textBoxParameterUnit1.Location = new Point(451, 3);
            this.textBoxParameterUnit1.Name = "textBoxParameterUnit1";
            this.textBoxParameterUnit1.Size = new Size(119, 25);
            this.textBoxParameterUnit1.TabIndex = 57;
            // 
            // textBoxParameterType1
            // 
            this.textBoxParameterType1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxParameterType1.Dock = DockStyle.Fill;
            this.textBoxParameterType1.Font = new Font("Segoe UI", 10F);
            this.textBoxParameterType1.Location = new Point(3, 3);
            this.textBoxParameterType1.Name = "textBoxParameterType1";
            this.textBoxParameterType1.Size = new Size(218, 25);
            this.textBoxParameterType1.TabIndex = 56;
            this.textBoxParameterType1.Text = "EF000000";
            // 
            // textBoxParameterName1
            // 
            this.textBoxParameterName1.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxParameterName1.Dock = DockStyle.Fill;
            this.textBoxParameterName1.Font = new Font("Segoe UI", 10F);
            this.textBoxParameterName1.Location = new Point(227, 3);
            this.textBoxParameterName1.Name = "textBoxParameterName1";
            this.textBoxParameterName1.Size = new Size(218, 25);
            this.textBoxParameterName1.TabIndex = 55;
            // 
            // labelParameterMapping
            // 
            this.labelParameterMapping.AutoSize = true;
            this.labelParameterMapping.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelParameterMapping.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelParameterMapping.Location = new Point(12, 321);
            this.labelParameterMapping.Margin = new Padding(2, 0, 2, 0);
            this.labelParameterMapping.Name = "labelParameterMapping";
            this.labelParameterMapping.Padding = new Padding(10, 0, 10, 0);
            this.labelParameterMapping.Size = new Size(106, 19);
            this.labelParameterMapping.TabIndex = 57;
            this.labelParameterMapping.Text = "Parameters";
            // 
            // labelCategory
            // 
            this.labelCategory.AutoSize = true;
            this.labelCategory.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelCategory.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelCategory.Location = new Point(351, 233);
            this.labelCategory.Margin = new Padding(2, 0, 2, 0);
            this.labelCategory.Name = "labelCategory";
            this.labelCategory.Padding = new Padding(0, 0, 10, 0);
            this.labelCategory.Size = new Size(103, 19);
            this.labelCategory.TabIndex = 55;
            this.labelCategory.Text = "Systeem cat.";
            // 
            // textBoxPartInfo
            // 
            this.textBoxPartInfo.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxPartInfo.Font = new Font("Segoe UI", 10F);
            this.textBoxPartInfo.Location = new Point(199, 231);
            this.textBoxPartInfo.Name = "textBoxPartInfo";
            this.textBoxPartInfo.Size = new Size(121, 25);
            this.textBoxPartInfo.TabIndex = 9;
            // 
            // labelPartInfo
            // 
            this.labelPartInfo.AutoSize = true;
            this.labelPartInfo.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelPartInfo.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelPartInfo.Location = new Point(12, 233);
            this.labelPartInfo.Margin = new Padding(2, 0, 2, 0);
            this.labelPartInfo.Name = "labelPartInfo";
            this.labelPartInfo.Padding = new Padding(10, 0, 10, 0);
            this.labelPartInfo.Size = new Size(87, 19);
            this.labelPartInfo.TabIndex = 53;
            this.labelPartInfo.Text = "Part Info";
            // 
            // textBoxModelClassCode
            // 
            this.textBoxModelClassCode.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxModelClassCode.Font = new Font("Segoe UI", 10F);
            this.textBoxModelClassCode.Location = new Point(199, 200);
            this.textBoxModelClassCode.Name = "textBoxModelClassCode";
            this.textBoxModelClassCode.Size = new Size(121, 25);
            this.textBoxModelClassCode.TabIndex = 7;
            // 
            // labelModelClassCode
            // 
            this.labelModelClassCode.AutoSize = true;
            this.labelModelClassCode.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelModelClassCode.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelModelClassCode.Location = new Point(12, 202);
            this.labelModelClassCode.Margin = new Padding(2, 0, 2, 0);
            this.labelModelClassCode.Name = "labelModelClassCode";
            this.labelModelClassCode.Padding = new Padding(10, 0, 10, 0);
            this.labelModelClassCode.Size = new Size(90, 19);
            this.labelModelClassCode.TabIndex = 51;
            this.labelModelClassCode.Text = "MC Code";
            // 
            // textBoxEtimClassCode
            // 
            this.textBoxEtimClassCode.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxEtimClassCode.Font = new Font("Segoe UI", 10F);
            this.textBoxEtimClassCode.Location = new Point(199, 169);
            this.textBoxEtimClassCode.Name = "textBoxEtimClassCode";
            this.textBoxEtimClassCode.Size = new Size(412, 25);
            this.textBoxEtimClassCode.TabIndex = 5;
            // 
            // labelEtimClassCode
            // 
            this.labelEtimClassCode.AutoSize = true;
            this.labelEtimClassCode.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelEtimClassCode.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelEtimClassCode.Location = new Point(12, 169);
            this.labelEtimClassCode.Margin = new Padding(2, 0, 2, 0);
            this.labelEtimClassCode.Name = "labelEtimClassCode";
            this.labelEtimClassCode.Padding = new Padding(10, 0, 10, 0);
            this.labelEtimClassCode.Size = new Size(84, 19);
            this.labelEtimClassCode.TabIndex = 49;
            this.labelEtimClassCode.Text = "EC Code";
            // 
            // textBoxApplicationVersion
            // 
            this.textBoxApplicationVersion.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxApplicationVersion.Font = new Font("Segoe UI", 10F);
            this.textBoxApplicationVersion.Location = new Point(448, 138);
            this.textBoxApplicationVersion.Name = "textBoxApplicationVersion";
            this.textBoxApplicationVersion.Size = new Size(163, 25);
            this.textBoxApplicationVersion.TabIndex = 3;
            // 
            // labelApplicationVersion
            // 
            this.labelApplicationVersion.AutoSize = true;
            this.labelApplicationVersion.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelApplicationVersion.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelApplicationVersion.Location = new Point(351, 140);
            this.labelApplicationVersion.Margin = new Padding(2, 0, 2, 0);
            this.labelApplicationVersion.Name = "labelApplicationVersion";
            this.labelApplicationVersion.Padding = new Padding(0, 0, 10, 0);
            this.labelApplicationVersion.Size = new Size(68, 19);
            this.labelApplicationVersion.TabIndex = 47;
            this.labelApplicationVersion.Text = "Version";
            // 
            // textBoxApplication
            // 
            this.textBoxApplication.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxApplication.Enabled = false;
            this.textBoxApplication.Font = new Font("Segoe UI", 10F);
            this.textBoxApplication.Location = new Point(199, 138);
            this.textBoxApplication.Name = "textBoxApplication";
            this.textBoxApplication.Size = new Size(121, 25);
            this.textBoxApplication.TabIndex = 2;
            // 
            // labelApplication
            // 
            this.labelApplication.AutoSize = true;
            this.labelApplication.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelApplication.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelApplication.Location = new Point(12, 140);
            this.labelApplication.Margin = new Padding(2, 0, 2, 0);
            this.labelApplication.Name = "labelApplication";
            this.labelApplication.Padding = new Padding(10, 0, 10, 0);
            this.labelApplication.Size = new Size(106, 19);
            this.labelApplication.TabIndex = 45;
            this.labelApplication.Text = "Application";
            // 
            // labelTemplateNames
            // 
            this.labelTemplateNames.AutoSize = true;
            this.labelTemplateNames.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.labelTemplateNames.ForeColor = Color.FromArgb(100, 99, 99);
            this.labelTemplateNames.Location = new Point(11, 72);
            this.labelTemplateNames.Margin = new Padding(2, 0, 2, 0);
            this.labelTemplateNames.Name = "labelTemplateNames";
            this.labelTemplateNames.Padding = new Padding(10, 0, 10, 0);
            this.labelTemplateNames.Size = new Size(138, 19);
            this.labelTemplateNames.TabIndex = 44;
            this.labelTemplateNames.Text = "Template names";
            // 
            // PublishDefinitionForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(962, 530);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelMiddle);
            this.Name = "PublishDefinitionForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "SettingsForm";
            this.Load += new EventHandler(this.PublishDefinitionForm_Load);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelMiddle.ResumeLayout(false);
            this.panelMiddle.PerformLayout();
            this.tableLayoutPanelTemplateNames.ResumeLayout(false);
            this.tableLayoutPanelTemplateNames.PerformLayout();
            this.tableLayoutPanelParameters.ResumeLayout(false);
            this.tableLayoutPanelParameters.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
