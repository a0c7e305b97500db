using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using RevitHost;
using IXDELIO.SDK.Tests;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.Revit.Addin.Publish.Tests
{
    /// <summary>
    /// Does what the host example does, on a UI thread of its own: points the add-in's settings at a
    /// content server started for the tests, starts the add-in from its manifest with a main window,
    /// opens documents and runs the manifest's commands. A WinForms timer answers the dialogs the
    /// commands open: message boxes are noted and closed, the login dialog signs in by itself, every
    /// other form is offered to the running test; after two minutes a run's forms are closed. Unreleased (minor) versions count as content, and the
    /// content language is one the seed catalogue has no content in.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        /// <summary>
        /// The content language: the seed catalogue holds no content in it, so what the tests publish
        /// is all there is.
        /// </summary>
        public const string Language = "de-DE";

        private const string CommandNamespace = "IXDELIO.Revit.Addin.Commands.";
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly List<string> folders = new List<string>();
        private readonly ResourceManager resources;
        private Form window;
        private Func<Form, bool> answer;
        private DateTime deadline;

        public HostFixture()
        {
            Server = new ContentServerFixture();
            WriteSettings(Server.BaseUrl);
            var manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXDELIO.Revit.Addin.addin");

            Exception error = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    window = new Form { Text = "Host", ShowInTaskbar = false };
                    var timer = new Timer { Interval = 100 };
                    timer.Tick += Answer;
                    timer.Start();
                    Host = new AddInHost("2023", window.Handle);
                    Host.LoadManifest(manifest);
                    if (Host.Errors.Count > 0)
                    {
                        throw new InvalidOperationException(string.Join(Environment.NewLine, Host.Errors));
                    }
                }
                catch (Exception exception)
                {
                    error = exception;
                }

                ready.Set();
                if (error == null)
                {
                    Application.Run(window);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (error != null)
            {
                Server.Dispose();
                throw error;
            }

            resources = new ResourceManager("IXDELIO.Revit.Addin.Properties.Resources", typeof(IXDELIOApplication).Assembly);
        }

        public ContentServerFixture Server { get; }

        public AddInHost Host { get; private set; }

        /// <summary>
        /// The texts of the message boxes of the last run, in order.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// A text of the add-in's resources.
        /// </summary>
        public string Text(string name) => resources.GetString(name);

        /// <summary>
        /// Runs the code on the host's UI thread.
        /// </summary>
        public T OnUIThread<T>(Func<T> function) => (T)window.Invoke(function);

        /// <summary>
        /// Copies the sample family of the host example into a folder of its own and opens it.
        /// </summary>
        public UIDocument OpenSampleFamily()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ixdelio-publish-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            folders.Add(folder);
            var path = Path.Combine(folder, "Ball Valve.rfa");
            File.Copy(Path.Combine(FindRepository(), "stubs", "RevitHost", "samples", "Ball Valve.rfa"), path);
            return OnUIThread(() => Host.OpenDocument(path));
        }

        /// <summary>
        /// Runs the command of the manifest on the active document, as the host's menu does; each
        /// open form is offered to the answer until it returns true.
        /// </summary>
        public CommandOutcome Run(string commandClassName, Func<Form, bool> answerForm = null)
        {
            Messages.Clear();
            deadline = DateTime.UtcNow.AddMinutes(2);
            answer = answerForm;
            try
            {
                return OnUIThread(() => Host.RunCommand(Host.GetCommands().Single(command => command.FullClassName == CommandNamespace + commandClassName)));
            }
            finally
            {
                answer = null;
            }
        }

        public void Dispose()
        {
            if (window != null && Host != null)
            {
                OnUIThread(() =>
                {
                    Host.Shutdown();
                    window.Close();
                    return true;
                });
            }

            Server.Dispose();
            folders.ForEach(folder => Directory.Delete(folder, true));
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form == window || !form.Visible || answered.Contains(form))
                {
                    continue;
                }

                if (answer != null && DateTime.UtcNow > deadline)
                {
                    // A run that does not end on its own is ended, so the tests cannot hang.
                    form.Close();
                    continue;
                }

                var messageText = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (messageText != null)
                {
                    answered.Add(form);
                    Messages.Add((string)messageText.GetValue(form));
                    form.Close();
                }
                else if (answer == null && form.Name != "Browser")
                {
                    // Outside a command (the update check at start): closed.
                    answered.Add(form);
                    form.Close();
                }
                else if (answer != null)
                {
                    // A form the answer leaves (not ready yet, or not its own) is offered again.
                    answered.Add(form);
                    if (!answer(form))
                    {
                        answered.Remove(form);
                    }
                }
            }
        }

        /// <summary>
        /// The add-in's service addresses (Customer settings) point at the test server; the user counts
        /// as registered, so the first-run forms stay closed.
        /// </summary>
        private static void WriteSettings(string baseUrl)
        {
            const string applicationKey = @"Software\SYREDEX\IXDELIO for Revit\";
            using (var customer = Registry.CurrentUser.CreateSubKey(applicationKey + "Customer"))
            {
                customer.SetValue("ContentServiceUrl", baseUrl + "/api");
                customer.SetValue("DataServiceUrl", baseUrl + "/api");
                customer.SetValue("ValidationFunctionUrl", baseUrl + "/api");
                customer.SetValue("AuthenticationRedirectUrl", baseUrl + "/signin-callback");
                customer.SetValue("RegistrationUrl", baseUrl + "/registration");
                customer.SetValue("UpdateFileUrl", baseUrl + "/update/version.txt");
                customer.SetValue("UseMinor", "1");
            }

            using (var user = Registry.CurrentUser.CreateSubKey(applicationKey + "User"))
            {
                user.SetValue("Registered", "1");
                user.SetValue("Language", Language);
            }
        }

        private static string FindRepository()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "RevitHost")))
            {
                folder = folder.Parent;
            }

            return folder.FullName;
        }
    }

    [CollectionDefinition(Name)]
    public sealed class HostCollection : ICollectionFixture<HostFixture>
    {
        public const string Name = "Host";
    }
}
