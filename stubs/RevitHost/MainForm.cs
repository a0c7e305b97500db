// Stand-in host (stubs/RevitHost): the main window. Its Add-Ins menu offers the commands of the loaded add-ins
// (the manifest's Command entries under External Tools, and each ribbon tab's push buttons under the tab and
// panel), File > Save saves the active document, the window title names the active document, and a log shows
// what the host did. A failed command's message is shown in a message box, as the host tells the user of a
// command that did not succeed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using TextBox = System.Windows.Forms.TextBox;

namespace RevitHost
{
    public class MainForm : Form
    {
        private readonly ToolStripMenuItem addInsMenu;
        private readonly TextBox log;

        public MainForm()
        {
            Text = "Revit host (stand-in)";
            Name = "RevitHostMainForm";
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;

            log = new TextBox { Name = "log", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            var menu = new MenuStrip { Name = "menu" };
            var fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (sender, e) => SaveActiveDocument()) { Name = "save", ShortcutKeys = Keys.Control | Keys.S });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (sender, e) => Close()));
            addInsMenu = new ToolStripMenuItem("&Add-Ins") { Name = "addIns" };
            menu.Items.Add(fileMenu);
            menu.Items.Add(addInsMenu);

            Controls.Add(log);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        public AddInHost Host { get; set; }

        /// <summary>When set (scripted runs), a failed command's message goes to the error output, not into a dialog.</summary>
        public bool Scripted { get; set; }

        public void Log(string line)
        {
            log.AppendText(line + Environment.NewLine);
        }

        public void ShowDocument(UIDocument uiDocument)
        {
            var document = uiDocument.Document;
            Text = $"{document.Title} - Revit host (stand-in) {Host.Application.VersionNumber}";
            Log($"Document: {document.Title} ({(document.IsFamilyDocument ? "family" : "project")}) {document.PathName}");
        }

        /// <summary>File > Save: saves the active document to its file; a document that has no file yet is not saved.</summary>
        public void SaveActiveDocument()
        {
            var document = Host.UIApplication.ActiveUIDocument.Document;
            try
            {
                document.Save();
                Log($"Saved: {document.Title} {document.PathName}");
            }
            catch (Exception exception)
            {
                Log($"Not saved: {document.Title}: {exception.Message}");
            }
        }

        /// <summary>One menu item per command, below a submenu per place (External Tools, tab/panel/pulldown).</summary>
        public void ShowCommands(IEnumerable<HostCommand> commands)
        {
            addInsMenu.DropDownItems.Clear();
            foreach (var group in commands.GroupBy(c => c.Location))
            {
                var parent = addInsMenu;
                foreach (var part in group.Key.Split('/'))
                {
                    var existing = parent.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Text == part);
                    if (existing == null)
                    {
                        existing = new ToolStripMenuItem(part);
                        parent.DropDownItems.Add(existing);
                    }

                    parent = existing;
                }

                foreach (var command in group)
                {
                    var item = new ToolStripMenuItem(command.Text) { ToolTipText = command.Description, Name = command.FullClassName, Tag = command };
                    item.Click += (sender, e) => Run(command);
                    parent.DropDownItems.Add(item);
                }

                Log($"{group.Key}: {string.Join(", ", group.Select(c => c.Text))}");
            }
        }

        /// <summary>Runs the command; a failure is shown with its message (or the exception).</summary>
        public CommandOutcome Run(HostCommand command)
        {
            Log($"Running {command.FullClassName} ...");
            var outcome = Host.RunCommand(command);
            var text = outcome.Exception != null ? outcome.Exception.ToString() : outcome.Message;
            Log($"{command.FullClassName}: {outcome.Result}{(string.IsNullOrEmpty(text) ? string.Empty : ": " + text)}");
            if (outcome.Result == Result.Failed && !string.IsNullOrEmpty(text))
            {
                if (Scripted)
                {
                    Console.Error.WriteLine($"{command.FullClassName} failed: {text}");
                }
                else
                {
                    MessageBox.Show(this, text, $"{command.Text} failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return outcome;
        }
    }
}
