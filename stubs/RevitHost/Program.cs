// Stand-in host (stubs/RevitHost): the example program that does the CAD host's part for an add-in.
//
//   RevitHost.exe <manifest.addin> [document.rvt|.rfa] [--command <FullClassName>] [--version <year>] [--select all|<id,...>] [--dismiss-dialogs]
//
// It starts the add-ins of the manifest (OnStartup), opens the document (a new empty project when none is named),
// shows the main window with the add-ins' commands and calls OnShutdown when the window closes.
// --command runs that command once the window is shown and then closes the window (a scripted run); the exit code
// is 0 for Succeeded, 1 for Failed, 2 for Cancelled and 3 when the host could not start the add-in, open the
// document or find the command. A scripted run writes a failed command's message to the error output.
// --dismiss-dialogs closes every dialog (also the add-in's own forms and message boxes) that is still open after
// two seconds, after writing its class, title and texts to the output: for unattended runs.
// --version sets the host version the add-in sees (default 2023).
// --select selects elements of the opened document, as the user does before running a command: all model elements
// or the listed element ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    internal static class Program
    {
        private const int ExitHostError = 3;

        [STAThread]
        private static int Main(string[] args)
        {
            string manifest = null, document = null, commandName = null, version = "2023", select = null;
            var dismissDialogs = false;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--command" when i + 1 < args.Length:
                        commandName = args[++i];
                        break;
                    case "--version" when i + 1 < args.Length:
                        version = args[++i];
                        break;
                    case "--select" when i + 1 < args.Length:
                        select = args[++i];
                        break;
                    case "--dismiss-dialogs":
                        dismissDialogs = true;
                        break;
                    default:
                        if (args[i].EndsWith(".addin", StringComparison.OrdinalIgnoreCase) && manifest == null)
                        {
                            manifest = args[i];
                        }
                        else if (!args[i].StartsWith("--") && document == null)
                        {
                            document = args[i];
                        }
                        else
                        {
                            return Usage();
                        }
                        break;
                }
            }

            if (manifest == null)
            {
                return Usage();
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var form = new MainForm { Scripted = commandName != null };
            if (dismissDialogs)
            {
                new DialogDismisser(form).Start();
            }

            var host = new AddInHost(version, form.Handle);
            form.Host = host;
            try
            {
                host.LoadManifest(manifest);
                var uiDocument = host.OpenDocument(document);
                if (select != null)
                {
                    uiDocument.Selection.SetElementIds(select == "all"
                        ? new FilteredElementCollector(uiDocument.Document).WhereElementIsNotElementType().ToElementIds()
                        : select.Split(',').Select(id => new ElementId(int.Parse(id))).ToList());
                }

                form.ShowDocument(uiDocument);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                host.Shutdown();
                return ExitHostError;
            }

            var exitCode = ReportErrors(host, form);
            form.ShowCommands(host.GetCommands());
            form.FormClosed += (sender, e) =>
            {
                host.Shutdown();
                exitCode = Math.Max(exitCode, ReportErrors(host, form));
            };

            if (commandName != null)
            {
                form.Shown += (sender, e) => form.BeginInvoke(new Action(() =>
                {
                    // When an add-in did not start, its commands are not run.
                    var command = host.GetCommands().FirstOrDefault(c => c.FullClassName == commandName);
                    if (exitCode != 0)
                    {
                        Console.Error.WriteLine($"'{commandName}' not run: an add-in did not start.");
                    }
                    else if (command == null)
                    {
                        Console.Error.WriteLine($"No command '{commandName}' in the manifest or on the ribbon.");
                        exitCode = ExitHostError;
                    }
                    else
                    {
                        var outcome = form.Run(command);
                        Console.WriteLine($"{commandName}: {outcome.Result}");
                        exitCode = outcome.Result == Result.Succeeded ? 0 : outcome.Result == Result.Failed ? 1 : 2;
                    }

                    form.Close();
                }));
            }

            Application.Run(form);
            return exitCode;
        }

        /// <summary>Writes the add-ins' start and shutdown errors, clears them and tells whether there were any.</summary>
        private static int ReportErrors(AddInHost host, MainForm form)
        {
            var errors = host.Errors.ToList();
            host.Errors.Clear();
            foreach (var error in errors)
            {
                Console.Error.WriteLine(error);
                if (!form.IsDisposed)
                {
                    form.Log(error);
                }
            }

            return errors.Count == 0 ? 0 : ExitHostError;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("Usage: RevitHost.exe <manifest.addin> [document.rvt|.rfa] [--command <FullClassName>] [--version <year>] [--select all|<id,...>] [--dismiss-dialogs]");
            return ExitHostError;
        }
    }

    /// <summary>
    /// For unattended runs: a timer on the UI thread (it also ticks inside modal dialogs) that writes out and
    /// closes every form other than the main window once it has been open for two seconds.
    /// </summary>
    internal class DialogDismisser
    {
        private readonly Form mainForm;
        private readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
        private readonly Timer timer = new Timer { Interval = 250 };

        public DialogDismisser(Form mainForm)
        {
            this.mainForm = mainForm;
            timer.Tick += Tick;
        }

        public void Start()
        {
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != mainForm && f.Visible).ToList())
            {
                if (!seen.TryGetValue(form, out var since))
                {
                    seen[form] = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - since > TimeSpan.FromSeconds(2))
                {
                    seen.Remove(form);
                    Console.WriteLine($"Dialog {form.GetType().FullName} \"{form.Text}\": {string.Join(" | ", Texts(form).Take(12))}");
                    form.Close();
                }
            }
        }

        private static IEnumerable<string> Texts(Control control)
        {
            // Mono's message box is a form that draws its text: the text is in a field of its own.
            if (control.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(control) is string messageText)
            {
                yield return messageText.Replace(Environment.NewLine, " ").Trim();
            }

            foreach (Control child in control.Controls)
            {
                if ((child is Label || child is TextBoxBase) && !string.IsNullOrWhiteSpace(child.Text))
                {
                    var text = child.Text.Replace(Environment.NewLine, " ").Trim();
                    yield return text.Length > 120 ? text.Substring(0, 120) + "..." : text;
                }

                foreach (var text in Texts(child))
                {
                    yield return text;
                }
            }
        }
    }
}
