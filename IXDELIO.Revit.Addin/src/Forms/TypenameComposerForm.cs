/*
 * A dialog for composing a typename as an ordered list of rows, where each row is one field plus
 * its delimiter. On load the form turns the items it was given into rows, or shows one blank row
 * when there are none. Every row edit, deletion or drag-reorder raises the row's change event; the
 * form handles it by re-anchoring the rows and rebuilding the syntax preview label from the rows
 * in their current order. When OK is clicked, a fresh list of items is read back from the rows in
 * the same order and replaces the TypenameSyntaxItems property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;
namespace IXDELIO.Revit.Addin.Forms
{
    #region Class: TypenameComposerForm
    /// <summary>
    /// Class to create a TypenameComposerForm
    /// </summary>
    internal class TypenameComposerForm : Form
    {
        #region Constructors
        /// <summary>
        /// Constructor for TypenameComposerForm.
        /// </summary>
        /// <param name="typenameSyntaxItems">Typename syntax items.</param>
        public TypenameComposerForm(List<TypenameSyntaxItem> typenameSyntaxItems)
        {
            // The designer controls are built and localized first, so the list can be stored
            // afterwards; it is only read when Load runs.
            InitializeComponent();
            SetLabels();
            // The caller's list is held by reference here, but clicking OK swaps in a new list
            // rather than editing this one, so callers must read the property back.
            TypenameSyntaxItems = typenameSyntaxItems;
        }
        #endregion

        #region Properties
        /// <summary>
        /// List of TypenameSyntaxItem
        /// </summary>
        public List<TypenameSyntaxItem> TypenameSyntaxItems { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Set control labels
        /// </summary>
        private void SetLabels()
        {
            this.Icon = Resources.Logo_MIDENO;
            this.Text = Resources.Application_Title;
            this.labelTitle.Text = Resources.TypenameComposer_Information;
            // No rows exist yet, so the preview starts with an empty syntax until Load refreshes
            // it.
            this.labelSyntax.Text = String.Format(Resources.TypenameComposer_Syntax, String.Empty);
            this.buttonAddField.Text = Resources.TypenameComposer_AddFieldButtonText;
            this.buttonOK.Text = Resources.TypenameComposer_OkButtonText;
            this.buttonCancel.Text = Resources.TypenameComposer_CancelButtonText;
        }
        /// <summary>
        /// Handles Load event of the form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TypenameComposerForm_Load(object sender, EventArgs e)
        {
            // A null or empty list still gets one blank row, so the user always has a row to edit.
            if (this.TypenameSyntaxItems == null || this.TypenameSyntaxItems.Count == 0)
            {
                // Ensure (empty) control is shown
                this.AddTypenameFieldControl(null);
            }
            else
            {
                foreach (TypenameSyntaxItem syntaxItem in this.TypenameSyntaxItems)
                {
                    this.AddTypenameFieldControl(syntaxItem);
                }
            }
            // One refresh after all rows are added sets the anchors and preview once instead of
            // once per row.
            this.SetupAnchorsAndRefreshSyntax();
        }
        /// <summary>
        /// Handles Click event of the buttonAddField control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonAddField_Click(object sender, EventArgs e)
        {
            this.AddTypenameFieldControl(null);
            this.SetupAnchorsAndRefreshSyntax();
        }
        /// <summary>
        /// Add TypenameFieldControl to flowLayoutPanelTypenameFields.
        /// </summary>
        /// <param name="typenameSyntaxItem">Typename syntax item</param>
        private void AddTypenameFieldControl(TypenameSyntaxItem typenameSyntaxItem)
        {
            // A null item makes a row with nothing preselected.
            TypenameFieldControl control = new TypenameFieldControl(typenameSyntaxItem);
            // The handler is attached before the row joins the panel, so every later edit in the
            // row reaches the form.
            control.TypenamePropertyChanged += this.TypenameFieldControl_PropertyChanged;
            this.flowLayoutPanelTypenameFields.Controls.Add(control);
        }
        /// <summary>
        /// Handles the SizeChanged event of the FlowLayoutPanelTypenameFields control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FlowLayoutPanelTypenameFields_SizeChanged(object sender, EventArgs e)
        {
            // Resize
            if (this.flowLayoutPanelTypenameFields.Controls.Count > 0)
            {
                // Only the first row gets an explicit width; the other rows are anchored
                // Left|Right and stretch to match it in the single top-down column. The 6 is the
                // row's left and right margins of 3 each. For example, with a 743-pixel panel and
                // a 17-pixel scroll bar, the width is 743 - 17 - 6 = 720.
                this.flowLayoutPanelTypenameFields.Controls[0].Width = this.flowLayoutPanelTypenameFields.Width - SystemInformation.VerticalScrollBarWidth - 6;
            }
        }
        /// <summary>
        /// Set dock/anchor for the TypenameFieldControls.
        /// </summary>
        private void SetupAnchorsAndRefreshSyntax()
        {
            // Rebuilds the preview by joining the string of every row's item in panel order, so
            // reordering or deleting a row changes the result.
            string syntax = string.Empty;
            bool first = true;
            foreach (object control in this.flowLayoutPanelTypenameFields.Controls)
            {
                TypenameFieldControl typenameFieldControl = control as TypenameFieldControl;
                // Non-row children are skipped, so they neither set the width nor add to the
                // preview.
                if (typenameFieldControl == null)
                {
                    continue;
                }
                // Whichever row is now first sets the width; after that first row is deleted, the
                // next call gives the width to the new first row.
                if (first)
                {
                    typenameFieldControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    typenameFieldControl.Width = this.flowLayoutPanelTypenameFields.Width - SystemInformation.VerticalScrollBarWidth - 6;
                    first = false;
                }
                else
                {
                    // Left|Right anchoring makes the later rows follow the first row's width
                    // rather than keeping their own.
                    typenameFieldControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                }

                syntax += typenameFieldControl.GetNameSyntaxItem().ToString();
            }

            this.labelSyntax.Text = string.Format(Resources.TypenameComposer_Syntax, syntax);
        }

        /// <summary>
        /// Handles user changes in fields
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TypenameFieldControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A row asks to be deleted by sending ControlDeletedEventArgs; the form removes it.
            // Any other event only means the row's contents changed.
            if (e is ControlDeletedEventArgs)
            {
                this.flowLayoutPanelTypenameFields.Controls.Remove(sender as Control);
            }
            this.SetupAnchorsAndRefreshSyntax();
        }
        /// <summary>
        /// Handles the DragEnter event of the FlowLayoutPanelTypenameFields control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void FlowLayoutPanelTypenameFields_DragEnter(object sender, DragEventArgs e)
        {
            // Any drag is accepted here; DragDrop checks whether the data is a row.
            e.Effect = DragDropEffects.All;
        }
        /// <summary>
        /// Handles the DragDrop event of the FlowLayoutPanelTypenameFields control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void FlowLayoutPanelTypenameFields_DragDrop(object sender, DragEventArgs e)
        {
            // GetData with the row type finds the control passed to DoDragDrop by the row's
            // MouseMove handler.
            TypenameFieldControl moveControl = (TypenameFieldControl)e.Data.GetData(typeof(TypenameFieldControl));
            FlowLayoutPanel dropPanel = (FlowLayoutPanel)sender;

            // Only rows that already belong to this panel are reordered. Anything else dropped
            // here is ignored.
            if (moveControl == null || moveControl.Parent != dropPanel)
            {
                return;
            }

            Point dropPoint = dropPanel.PointToClient(new Point(e.X, e.Y));
            Control dragToControl = dropPanel.GetChildAtPoint(dropPoint);

            // The dragged row takes the index of the row it was dropped on, and the rows in
            // between shift. For example, with rows A, B, C, dropping C onto A gives index 0 and
            // the order C, A, B.
            int newIndex = dropPanel.Controls.GetChildIndex(dragToControl, false);
            dropPanel.Controls.SetChildIndex(moveControl, newIndex);
            dropPanel.Invalidate();
            // The new order changes the joined syntax, so the preview is rebuilt.
            this.SetupAnchorsAndRefreshSyntax();
        }

        /// <summary>
        /// Handles the Click event of the ButtonOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // Runs before the dialog closes, because buttonOK carries DialogResult.OK. Cancel
            // leaves the property unchanged.
            this.TypenameSyntaxItems = new List<TypenameSyntaxItem>();

            foreach (object control in this.flowLayoutPanelTypenameFields.Controls)
            {
                TypenameFieldControl typenameFieldControl = control as TypenameFieldControl;
                if (typenameFieldControl == null)
                {
                    continue;
                }

                // Items are read in panel order, so the result matches what the preview showed,
                // including any drag reordering.
                this.TypenameSyntaxItems.Add(typenameFieldControl.GetNameSyntaxItem());
            }
        }

        #endregion

        #region Methods: Designer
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            toolTipForm = new ToolTip(components);
            panelBottom = new Panel();
            panelButtons = new Panel();
            buttonCancel = new Button();
            buttonOK = new Button();
            panelTop = new Panel();
            labelTitle = new Label();
            panelMiddle = new Panel();
            flowLayoutPanelTypenameFields = new FlowLayoutPanel();
            buttonAddField = new Button();
            panelLineSeparator = new Panel();
            labelSyntax = new Label();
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
            panelBottom.BackColor = Color.FromArgb(218, 218, 218);
            panelBottom.Controls.Add(panelButtons);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 490);
            panelBottom.Margin = new Padding(15);
            panelBottom.MinimumSize = new Size(353, 30);
            panelBottom.Name = "panelBottom";
            panelBottom.Padding = new Padding(15);
            panelBottom.Size = new Size(743, 63);
            panelBottom.TabIndex = 2;
            // 
            // panelButtons
            // 
            panelButtons.AutoSize = true;
            panelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);
            panelButtons.Dock = DockStyle.Fill;
            panelButtons.Location = new Point(15, 15);
            panelButtons.Margin = new Padding(15);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(713, 33);
            panelButtons.TabIndex = 0;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.Popup;
            buttonCancel.Font = new Font("Segoe UI", 10F);
            buttonCancel.Location = new Point(614, 1);
            buttonCancel.Margin = new Padding(2);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(98, 31);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "CANCEL";
            buttonCancel.UseVisualStyleBackColor = false;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Right;
            buttonOK.AutoSize = true;
            buttonOK.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonOK.BackColor = Color.FromArgb(255, 96, 0);
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.FlatAppearance.BorderSize = 0;
            buttonOK.FlatStyle = FlatStyle.Flat;
            buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            buttonOK.ForeColor = Color.White;
            buttonOK.Location = new Point(493, 1);
            buttonOK.Margin = new Padding(0);
            buttonOK.MinimumSize = new Size(100, 30);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(100, 30);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = false;
            buttonOK.Click += ButtonOK_Click;
            // 
            // panelTop
            // 
            panelTop.AutoSize = true;
            panelTop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelTop.BackColor = Color.FromArgb(12, 64, 112);
            panelTop.Controls.Add(labelTitle);
            panelTop.Dock = DockStyle.Top;
            panelTop.Location = new Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Padding = new Padding(5);
            panelTop.Size = new Size(743, 46);
            panelTop.TabIndex = 0;
            // 
            // labelTitle
            // 
            labelTitle.AutoSize = true;
            labelTitle.BackColor = Color.FromArgb(12, 64, 112);
            labelTitle.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
            labelTitle.ForeColor = Color.White;
            labelTitle.Location = new Point(11, 0);
            labelTitle.Name = "labelTitle";
            labelTitle.Padding = new Padding(10);
            labelTitle.Size = new Size(356, 41);
            labelTitle.TabIndex = 0;
            labelTitle.Text = "Application Settings > Compose typename";
            labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panelMiddle
            // 
            panelMiddle.AutoSize = true;
            panelMiddle.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelMiddle.BackColor = Color.White;
            panelMiddle.Controls.Add(flowLayoutPanelTypenameFields);
            panelMiddle.Controls.Add(buttonAddField);
            panelMiddle.Controls.Add(panelLineSeparator);
            panelMiddle.Controls.Add(labelSyntax);
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Location = new Point(0, 46);
            panelMiddle.Name = "panelMiddle";
            panelMiddle.Padding = new Padding(10);
            panelMiddle.Size = new Size(743, 444);
            panelMiddle.TabIndex = 1;
            // 
            // flowLayoutPanelTypenameFields
            // 
            flowLayoutPanelTypenameFields.AllowDrop = true;
            flowLayoutPanelTypenameFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanelTypenameFields.AutoScroll = true;
            flowLayoutPanelTypenameFields.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelTypenameFields.Location = new Point(0, 61);
            flowLayoutPanelTypenameFields.Name = "flowLayoutPanelTypenameFields";
            flowLayoutPanelTypenameFields.Size = new Size(743, 310);
            flowLayoutPanelTypenameFields.TabIndex = 5;
            flowLayoutPanelTypenameFields.WrapContents = false;
            flowLayoutPanelTypenameFields.SizeChanged += FlowLayoutPanelTypenameFields_SizeChanged;
            flowLayoutPanelTypenameFields.DragDrop += FlowLayoutPanelTypenameFields_DragDrop;
            flowLayoutPanelTypenameFields.DragEnter += FlowLayoutPanelTypenameFields_DragEnter;
            // 
            // buttonAddField
            // 
            buttonAddField.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonAddField.AutoSize = true;
            buttonAddField.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonAddField.BackColor = Color.FromArgb(255, 96, 0);
            buttonAddField.FlatAppearance.BorderSize = 0;
            buttonAddField.FlatStyle = FlatStyle.Flat;
            buttonAddField.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            buttonAddField.ForeColor = Color.White;
            buttonAddField.Location = new Point(15, 390);
            buttonAddField.Margin = new Padding(0);
            buttonAddField.MinimumSize = new Size(100, 30);
            buttonAddField.Name = "buttonAddField";
            buttonAddField.Size = new Size(100, 30);
            buttonAddField.TabIndex = 3;
            buttonAddField.Text = "Add Field";
            buttonAddField.UseVisualStyleBackColor = false;
            buttonAddField.Click += ButtonAddField_Click;
            // 
            // panelLineSeparator
            // 
            panelLineSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelLineSeparator.BackColor = Color.Black;
            panelLineSeparator.Location = new Point(0, 54);
            panelLineSeparator.Name = "panelLineSeparator";
            panelLineSeparator.Size = new Size(743, 1);
            panelLineSeparator.TabIndex = 1;
            // 
            // labelSyntax
            // 
            labelSyntax.AutoSize = true;
            labelSyntax.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            labelSyntax.ForeColor = Color.FromArgb(100, 99, 99);
            labelSyntax.Location = new Point(11, 18);
            labelSyntax.Margin = new Padding(2, 0, 2, 0);
            labelSyntax.Name = "labelSyntax";
            labelSyntax.Padding = new Padding(10, 0, 10, 0);
            labelSyntax.Size = new Size(78, 19);
            labelSyntax.TabIndex = 0;
            labelSyntax.Text = "Syntax:";
            // 
            // TypenameComposerForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(743, 553);
            Controls.Add(panelMiddle);
            Controls.Add(panelTop);
            Controls.Add(panelBottom);
            MinimumSize = new Size(500, 350);
            Name = "TypenameComposerForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "TypenameComposerForm";
            Load += TypenameComposerForm_Load;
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

        private ToolTip toolTipForm;
        private Panel panelBottom;
        private Panel panelButtons;
        private Button buttonCancel;
        private Button buttonOK;
        private Panel panelTop;
        private Label labelTitle;
        private Panel panelMiddle;
        private Label labelSyntax;
        private Panel panelLineSeparator;
        private Button buttonAddField;
        /// <summary>
        /// Holds one TypenameFieldControl per typename part; its child order is the order used for
        /// the preview and the result.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanelTypenameFields;
        #endregion
    }
    #endregion
    #region Class: TypenameFieldControl
    /// <summary>
    /// Class for a TypenameFieldControl with controls to edit one typename field and its delimiter
    /// </summary>
    internal class TypenameFieldControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// Constructor for TypenameFieldControl.
        /// </summary>
        public TypenameFieldControl()
        {
            // Builds and localizes the controls. The item constructor chains through here before
            // it fills the combo boxes.
            InitializeComponent();
            this.SetLabels();
        }
        /// <summary>
        /// Constructor for TypenameFieldControl.
        /// </summary>
        /// <param name="typenameSyntaxItem">Typename syntax item</param>
        public TypenameFieldControl(TypenameSyntaxItem typenameSyntaxItem)
            : this()
        {
            // Fill comboboxes
            IXDELIOAddInUtilities.FillComboBox(comboBoxFieldValue, TypenameSyntaxItem.PossibleFieldValues, typenameSyntaxItem?.FieldType, Resources.TypenameFieldControl_CueText);
            // With a null item, null is passed as the value to preselect for both combo boxes.
            IXDELIOAddInUtilities.FillComboBox(comboBoxFieldDelimiter, TypenameSyntaxItem.PossibleFieldDelimeters, typenameSyntaxItem?.DelimiterType, Resources.TypenameFieldControl_CueText);
            // Free text is copied only for a Freetext field, so text kept on other field types is
            // not shown.
            if (typenameSyntaxItem?.FieldType == TypenameFieldType.Freetext)
            {
                textBoxFieldValueFreeText.Text = typenameSyntaxItem?.FreeTextValue;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Returns the TypenameSyntaxItem
        /// </summary>
        /// <returns>TypenameSyntaxItem</returns>
        public TypenameSyntaxItem GetNameSyntaxItem()
        {
            // Builds a new item from the current selections each time it is called. FreeTextValue
            // stays empty unless Freetext is selected, so text left in the hidden box is not
            // carried over.
            TypenameSyntaxItem syntaxItem = new TypenameSyntaxItem()
            {
                FreeTextValue = string.Empty
            };

            object comboboxItem = this.comboBoxFieldValue.SelectedItem;
            // Only entries that are KeyValuePair<object, string> with an enum key are used. When
            // nothing or anything else is selected, the field type keeps the new item's default.
            if (comboboxItem is KeyValuePair<object, string> comboboxKeyValueFieldItem)
            {
                if (comboboxKeyValueFieldItem.Key is TypenameFieldType)
                {
                    syntaxItem.FieldType = (TypenameFieldType)comboboxKeyValueFieldItem.Key;
                    if (syntaxItem.FieldType == TypenameFieldType.Freetext)
                    {
                        syntaxItem.FreeTextValue = this.textBoxFieldValueFreeText.Text;
                    }
                }
            }

            comboboxItem = this.comboBoxFieldDelimiter.SelectedItem;
            // The delimiter follows the same rule: without a matching selected entry,
            // DelimiterType keeps its default.
            if (comboboxItem is KeyValuePair<object, string> comboboxKeyValueDelimiterItem)
            {
                if (comboboxKeyValueDelimiterItem.Key is TypenameDelimiterType)
                {
                    syntaxItem.DelimiterType = (TypenameDelimiterType)comboboxKeyValueDelimiterItem.Key;
                }
            }

            return syntaxItem;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised for every edit in the row. A ControlDeletedEventArgs argument is a request for
        /// the host to remove the row, since the row never removes itself.
        /// </summary>
        internal event PropertyChangedEventHandler TypenamePropertyChanged;
        #endregion

        #region Methods
        /// <summary>
        /// Set control labels
        /// </summary>
        private void SetLabels()
        {
            this.labelFieldValue.Text = Resources.TypenameFieldControl_FieldValue;
            this.labelFieldDelimiter.Text = Resources.TypenameFieldControl_FieldDelimiter;
        }
        /// <summary>
        /// Handles the Click event of the buttonDeleteField control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonDeleteField_Click(object sender, EventArgs e)
        {
            // Deletion is left to the subscriber; with no subscriber, clicking the button has no
            // effect.
            this.TypenamePropertyChanged?.Invoke(this, new ControlDeletedEventArgs(this.buttonDeleteField.Name));
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxFieldValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ComboBoxFieldValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool freeTextFieldFunction = false;

            // The box is shown only when the selected entry's key is TypenameFieldType.Freetext.
            // No selection, or any other entry, hides it.
            object comboboxItem = this.comboBoxFieldValue.SelectedItem;
            if (comboboxItem is KeyValuePair<object, string> comboboxKeyValueFieldItem)
            {
                if (comboboxKeyValueFieldItem.Key is TypenameFieldType fieldType)
                {
                    freeTextFieldFunction = fieldType == TypenameFieldType.Freetext;
                }
            }

            this.textBoxFieldValueFreeText.Visible = freeTextFieldFunction;
            this.textBoxFieldValueFreeText.Enabled = freeTextFieldFunction;
            // The free-text box sits at y = 60, so a height of 60 cuts it off and 93 shows it
            // along with its bottom margin.
            this.Height = freeTextFieldFunction ? 93 : 60;
            // Raised after the height change, so the host re-anchors the rows and refreshes the
            // preview with the new field type.
            this.TypenamePropertyChanged?.Invoke(this, new PropertyChangedEventArgs(this.comboBoxFieldValue.Name));
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxFieldDelimiter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ComboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TypenamePropertyChanged?.Invoke(this, new PropertyChangedEventArgs(this.comboBoxFieldDelimiter.Name));
        }
        /// <summary>
        /// Handles the TextChanged event of the textBoxFieldValueFreeText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TextBoxFieldValueFreeText_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke updates the preview through the host.
            this.TypenamePropertyChanged?.Invoke(this, new PropertyChangedEventArgs(this.textBoxFieldValueFreeText.Name));
        }
        /// <summary>
        /// Handles the MouseMove event of the TypenameFieldControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void TypenameFieldControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a left-button move over the row's own background starts a drag, because the
            // child controls receive their own mouse events. The row itself is the drag data that
            // the panel's DragDrop reads back.
            if (e.Button == MouseButtons.Left)
            {
                this.DoDragDrop(this, DragDropEffects.All);
            }
        }
        #endregion

        #region Methods: Designer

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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelFieldValue = new Label();
            comboBoxFieldValue = new ComboBox();
            buttonDeleteField = new Button();
            comboBoxFieldDelimiter = new ComboBox();
            labelFieldDelimiter = new Label();
            textBoxFieldValueFreeText = new TextBox();
            SuspendLayout();
            // 
            // labelFieldValue
            // 
            labelFieldValue.AutoSize = true;
            labelFieldValue.BackColor = Color.White;
            labelFieldValue.Font = new Font("Segoe UI", 10f);
            labelFieldValue.Location = new Point(0, 5);
            labelFieldValue.Name = "labelFieldValue";
            labelFieldValue.Padding = new Padding(12, 0, 12, 0);
            labelFieldValue.Size = new Size(97, 19);
            labelFieldValue.TabIndex = 0;
            labelFieldValue.Text = "Field value";
            // 
            // comboBoxFieldValue
            // 
            comboBoxFieldValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxFieldValue.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFieldValue.Font = new Font("Segoe UI", 10f);
            comboBoxFieldValue.FormattingEnabled = true;
            comboBoxFieldValue.Location = new Point(14, 28);
            comboBoxFieldValue.Margin = new Padding(3, 4, 3, 4);
            comboBoxFieldValue.Name = "comboBoxFieldValue";
            comboBoxFieldValue.Size = new Size(262, 25);
            comboBoxFieldValue.TabIndex = 1;
            comboBoxFieldValue.SelectedIndexChanged += ComboBoxFieldValue_SelectedIndexChanged;
            // 
            // buttonDeleteField
            // 
            buttonDeleteField.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonDeleteField.AutoSize = true;
            buttonDeleteField.BackColor = Color.White;
            buttonDeleteField.BackgroundImage = Resources.Fail;
            buttonDeleteField.BackgroundImageLayout = ImageLayout.Zoom;
            buttonDeleteField.FlatAppearance.BorderSize = 0;
            buttonDeleteField.FlatStyle = FlatStyle.Flat;
            buttonDeleteField.Location = new Point(438, 28);
            buttonDeleteField.Margin = new Padding(3, 4, 3, 4);
            buttonDeleteField.Name = "buttonDeleteField";
            buttonDeleteField.Size = new Size(25, 25);
            buttonDeleteField.TabIndex = 4;
            buttonDeleteField.UseVisualStyleBackColor = false;
            buttonDeleteField.Click += ButtonDeleteField_Click;
            // 
            // comboBoxFieldDelimiter
            // 
            comboBoxFieldDelimiter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            comboBoxFieldDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFieldDelimiter.Font = new Font("Segoe UI", 10f);
            comboBoxFieldDelimiter.FormattingEnabled = true;
            comboBoxFieldDelimiter.Location = new Point(282, 28);
            comboBoxFieldDelimiter.Margin = new Padding(3, 4, 3, 4);
            comboBoxFieldDelimiter.Name = "comboBoxFieldDelimiter";
            comboBoxFieldDelimiter.Size = new Size(150, 25);
            comboBoxFieldDelimiter.TabIndex = 3;
            comboBoxFieldDelimiter.SelectedIndexChanged += ComboBoxFieldDelimiter_SelectedIndexChanged;
            // 
            // labelFieldDelimiter
            // 
            labelFieldDelimiter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelFieldDelimiter.AutoSize = true;
            labelFieldDelimiter.BackColor = Color.White;
            labelFieldDelimiter.Font = new Font("Segoe UI", 10f);
            labelFieldDelimiter.Location = new Point(268, 5);
            labelFieldDelimiter.Name = "labelFieldDelimiter";
            labelFieldDelimiter.Padding = new Padding(12, 0, 12, 0);
            labelFieldDelimiter.Size = new Size(118, 19);
            labelFieldDelimiter.TabIndex = 2;
            labelFieldDelimiter.Text = "Field delimiter";
            // 
            // textBoxFieldValueFreeText
            // 
            textBoxFieldValueFreeText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxFieldValueFreeText.Location = new Point(14, 60);
            textBoxFieldValueFreeText.Margin = new Padding(3, 3, 3, 8);
            textBoxFieldValueFreeText.Name = "textBoxFieldValueFreeText";
            textBoxFieldValueFreeText.Size = new Size(262, 25);
            textBoxFieldValueFreeText.TabIndex = 5;
            textBoxFieldValueFreeText.TextChanged += TextBoxFieldValueFreeText_TextChanged;
            // 
            // TypenameFieldControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.White;
            Controls.Add(textBoxFieldValueFreeText);
            Controls.Add(comboBoxFieldDelimiter);
            Controls.Add(buttonDeleteField);
            Controls.Add(comboBoxFieldValue);
            Controls.Add(labelFieldDelimiter);
            Controls.Add(labelFieldValue);
            Font = new Font("Segoe UI", 10f);
            Margin = new Padding(3, 4, 3, 4);
            Name = "TypenameFieldControl";
            Size = new Size(468, 93);
            MouseMove += TypenameFieldControl_MouseMove;
            ResumeLayout(false);
            PerformLayout();
        }

        private Label labelFieldValue;
        /// <summary>
        /// Lists the possible field types; selecting Freetext reveals textBoxFieldValueFreeText.
        /// </summary>
        private ComboBox comboBoxFieldValue;
        private Button buttonDeleteField;
        private ComboBox comboBoxFieldDelimiter;
        private Label labelFieldDelimiter;
        /// <summary>
        /// Holds the free-text value. It is visible and enabled only while Freetext is selected,
        /// and it is read only in that case.
        /// </summary>
        private TextBox textBoxFieldValueFreeText;
        #endregion
    }
    #endregion
}
