/*
 * Dialog with a coloured title band, one labelled text box with a red error label below it, and an
 * OK/Cancel bar. OK and Enter run the validator on the trimmed text. Cancel and Escape close the
 * form with DialogResult.Cancel without validating.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IXDELIO.Revit.Addin.Properties;

namespace IXDELIO.Revit.Addin.Forms
{
    /// <summary>
    /// Asks for one text value. OK closes the form only when the validation returns no error text.
    /// </summary>
    internal class InputBox : Form
    {
        /// <summary>
        /// Returns the error text for a value, or null or empty to accept it. When no validator is
        /// given, every value is accepted.
        /// </summary>
        private readonly Func<string, string> validate;
        private Panel panelTop;
        private Label labelTitle;
        private Panel panelMiddle;
        private Label labelProperty;
        private TextBox textBoxValue;
        private Label labelError;
        private Panel panelBottom;
        private Button buttonOK;
        private Button buttonCancel;

        public InputBox(string information, string property, string value, Func<string, string> validate)
        {
            this.validate = validate;
            InitializeComponent();
            Icon = Resources.Logo_UOB;
            Text = Resources.Application_Title;
            labelTitle.Text = information;
            labelProperty.Text = property;
            textBoxValue.Text = value;
            buttonOK.Text = Resources.InputBox_OkButtonText;
            buttonCancel.Text = Resources.InputBox_CancelButtonText;
        }

        /// <summary>
        /// The text entered, trimmed.
        /// </summary>
        public string Value => textBoxValue.Text.Trim();

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The trimmed Value is checked, so "  A1 " is validated as "A1".
            var error = validate?.Invoke(Value);
            if (!string.IsNullOrEmpty(error))
            {
                // The new error replaces any earlier one, and the form stays open for another try.
                labelError.Text = error;
                return;
            }

            // This line also runs for Enter, because buttonOK is the AcceptButton.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            panelTop = new Panel();
            labelTitle = new Label();
            panelMiddle = new Panel();
            labelProperty = new Label();
            textBoxValue = new TextBox();
            labelError = new Label();
            panelBottom = new Panel();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            panelTop.BackColor = Color.FromArgb(12, 64, 112);
            panelTop.Dock = DockStyle.Top;
            panelTop.Height = 46;
            panelTop.Controls.Add(labelTitle);
            labelTitle.AutoSize = true;
            labelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            labelTitle.ForeColor = Color.White;
            labelTitle.Location = new Point(11, 0);
            labelTitle.Padding = new Padding(10);
            labelTitle.Name = "labelTitle";

            panelMiddle.BackColor = Color.White;
            panelMiddle.Dock = DockStyle.Fill;
            panelMiddle.Controls.Add(labelProperty);
            panelMiddle.Controls.Add(textBoxValue);
            panelMiddle.Controls.Add(labelError);
            labelProperty.AutoSize = true;
            labelProperty.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            labelProperty.ForeColor = Color.FromArgb(100, 99, 99);
            labelProperty.Location = new Point(20, 15);
            labelProperty.Name = "labelProperty";
            textBoxValue.BorderStyle = BorderStyle.FixedSingle;
            textBoxValue.Font = new Font("Segoe UI", 10F);
            textBoxValue.Location = new Point(20, 40);
            textBoxValue.Size = new Size(440, 25);
            textBoxValue.Name = "textBoxValue";
            labelError.AutoSize = true;
            labelError.Font = new Font("Segoe UI", 9F);
            labelError.ForeColor = Color.FromArgb(192, 0, 0);
            labelError.Location = new Point(20, 70);
            labelError.Name = "labelError";

            panelBottom.BackColor = Color.FromArgb(218, 218, 218);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Height = 60;
            panelBottom.Controls.Add(buttonOK);
            panelBottom.Controls.Add(buttonCancel);
            buttonOK.BackColor = Color.FromArgb(255, 96, 0);
            buttonOK.FlatAppearance.BorderSize = 0;
            buttonOK.FlatStyle = FlatStyle.Flat;
            buttonOK.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            buttonOK.ForeColor = Color.White;
            buttonOK.Location = new Point(255, 15);
            buttonOK.Size = new Size(100, 30);
            buttonOK.Name = "buttonOK";
            buttonOK.Click += ButtonOK_Click;
            buttonCancel.BackColor = Color.FromArgb(204, 204, 204);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.FlatStyle = FlatStyle.Popup;
            buttonCancel.Font = new Font("Segoe UI", 10F);
            buttonCancel.Location = new Point(362, 15);
            buttonCancel.Size = new Size(100, 30);
            buttonCancel.Name = "buttonCancel";

            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(480, 210);
            Controls.Add(panelMiddle);
            Controls.Add(panelBottom);
            Controls.Add(panelTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "InputBox";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
