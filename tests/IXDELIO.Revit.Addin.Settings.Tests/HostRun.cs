using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using RevitHost;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.Revit.Addin.Settings.Tests
{
    /// <summary>
    /// What the host example does, on a UI thread of its own: a main window, the add-in started from its
    /// manifest, then the window's message loop, in which the commands run. A WinForms timer answers the
    /// dialogs: message boxes are noted and closed, every other form (the login dialog signs in by itself)
    /// is offered to the answer of the running step until it takes it. Forms still open two minutes
    /// after a step started are closed.
    /// </summary>
    internal sealed class HostRun : IDisposable
    {
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private Form window;
        private Func<Form, bool> answer;
        private DateTime deadline = DateTime.UtcNow.AddMinutes(2);

        /// <summary>
        /// Starts the add-in; the forms it shows at start are offered to the answer.
        /// </summary>
        public HostRun(Func<Form, bool> answerStart = null)
        {
            var manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXDELIO.Revit.Addin.addin");
            var ready = new ManualResetEventSlim();
            answer = answerStart;
            var thread = new Thread(() =>
            {
                WindowsFormsSynchronizationContext.AutoInstall = false;
                window = new Form { Text = "Host", ShowInTaskbar = false };
                var timer = new Timer { Interval = 100 };
                timer.Tick += Answer;
                timer.Start();
                Host = new AddInHost("2023", window.Handle);
                SynchronizationContext.SetSynchronizationContext(new WindowSynchronizationContext(window));
                Host.LoadManifest(manifest);
                answer = null;
                ready.Set();
                Application.Run(window);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
        }

        public AddInHost Host { get; private set; }

        /// <summary>
        /// The texts of the dialogs noted since the last step: message boxes and task dialogs.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        public T OnUIThread<T>(Func<T> function)
        {
            deadline = DateTime.UtcNow.AddMinutes(2);
            return (T)window.Invoke(function);
        }

        /// <summary>
        /// Runs the manifest's command on the active document as the host's menu does.
        /// </summary>
        public CommandOutcome Run(string commandClassName, Func<Form, bool> answerForm = null)
        {
            Messages.Clear();
            answer = answerForm;
            try
            {
                return OnUIThread(() => Host.RunCommand(Host.GetCommands().Single(command => command.FullClassName == "IXDELIO.Revit.Addin.Commands." + commandClassName)));
            }
            finally
            {
                answer = null;
            }
        }

        public void Dispose()
        {
            OnUIThread(() =>
            {
                Host.Shutdown();
                window.Close();
                return true;
            });
        }

        /// <summary>
        /// The named control of the form, wherever it sits.
        /// </summary>
        public static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        /// <summary>
        /// The texts of the labels and text boxes of the form.
        /// </summary>
        public static IEnumerable<string> Texts(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child =>
                (child is Label || child is TextBoxBase) && !string.IsNullOrEmpty(child.Text) ? new[] { child.Text }.Concat(Texts(child)) : Texts(child));

        /// <summary>
        /// Mono sends every WinForms continuation to the thread of the first control made in the process, so
        /// the awaits of a later host's forms are sent to that host's window instead.
        /// </summary>
        private sealed class WindowSynchronizationContext : SynchronizationContext
        {
            private readonly Control control;

            public WindowSynchronizationContext(Control control) => this.control = control;

            public override void Post(SendOrPostCallback callback, object state) => control.BeginInvoke(callback, state);

            public override void Send(SendOrPostCallback callback, object state) => control.Invoke(callback, state);
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form == window || !form.Visible)
                {
                    continue;
                }

                if (DateTime.UtcNow > deadline)
                {
                    form.Close();
                    continue;
                }

                if (answered.Contains(form))
                {
                    continue;
                }

                // Mono's message box draws its text itself.
                var messageText = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (messageText != null || form.Controls.Find("mainInstruction", true).Length > 0)
                {
                    answered.Add(form);
                    Messages.Add(messageText != null ? (string)messageText.GetValue(form) : string.Join("\n", Texts(form)));
                    form.Close();
                }
                else if (answer != null)
                {
                    // Run after this tick: the answer may open dialogs of its own, and Mono's timer
                    // does not tick again while its handler runs.
                    var answerForm = answer;
                    answered.Add(form);
                    form.BeginInvoke(new Action(() =>
                    {
                        if (!answerForm(form))
                        {
                            answered.Remove(form);
                        }
                    }));
                }
            }
        }
    }
}
