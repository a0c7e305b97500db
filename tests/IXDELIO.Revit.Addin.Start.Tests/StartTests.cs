/*
 * Starts the add-in the way the Revit host does and checks what the start leaves behind:
 * registered services, the first-run welcome and registration forms, and the commands the manifest
 * offers. The constructor saves six of the add-in's registry values, then points the registration
 * and update URLs at the content server fixture, and Dispose writes the saved values back. Start
 * creates a host on a never-shown main window and loads the manifest inside Answering. Answering's
 * timer passes every form that appears to the test's answer callback and records the form's class
 * name. Tests in the content server collection share one server and run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Galritra.ClientTools;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.UI;
using Galritra.ClientTools.Revit.UI.Managers;
using Galritra.Logging;
using Galritra.Registration.SDK;
using Galritra.Revit.Ribbon.API;
using IXDELIO.SDK;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Controls;
using IXDELIO.SDK.Converters;
using IXDELIO.SDK.Tests;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using RevitHost;
using Xunit;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.Revit.Addin.Start.Tests
{
    /// <summary>
    /// The add-in's start as the host calls it: the host example reads the add-in's manifest from the
    /// output folder and calls OnStartup; the forms the start shows are answered in-process. The
    /// registration and the update check go to the content server stand-in, whose addresses the
    /// tests put in the add-in's settings (and restore after).
    /// </summary>
    [Collection(ContentServerCollection.Name)]
    public sealed class StartTests : IDisposable
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER; settings are written as "Section|Name", where
        /// Section is appended as a subkey and Name is the value inside it, e.g. "User|Registered"
        /// is value Registered in key ...\User.
        /// </summary>
        private const string AddInKey = @"Software\SYREDEX\IXDELIO for Revit\";
        /// <summary>
        /// The manifest must sit next to the test assembly in the output folder, where LoadManifest
        /// reads it.
        /// </summary>
        private static readonly string Manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXDELIO.Revit.Addin.addin");

        private readonly ContentServerFixture server;
        /// <summary>
        /// Prior values keyed by "Section|Name"; a setting that was absent is stored as null, so
        /// Dispose deletes the test's value instead of keeping it.
        /// </summary>
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        /// <summary>
        /// Only its handle is used: reading Handle creates the window without showing it, and that
        /// handle becomes the host's main window.
        /// </summary>
        private readonly Form mainWindow = new Form();

        public StartTests(ContentServerFixture server)
        {
            this.server = server;
            // All six settings are read before anything is written, so the URLs restored later are
            // the user's own and not the fixture's.
            foreach (var setting in new[] { "User|Registered", "User|RegisteredCompany", "User|RegisteredName", "User|RegisteredEmail", "Customer|RegistrationUrl", "Customer|UpdateFileUrl" })
            {
                saved[setting] = Registry.CurrentUser.OpenSubKey(AddInKey + setting.Split('|')[0])?.GetValue(setting.Split('|')[1]);
            }

            // Registration posts and the update check go to the fixture's base URL plus
            // /registration and /update/version.txt.
            SetSetting("Customer|RegistrationUrl", server.BaseUrl + "/registration");
            SetSetting("Customer|UpdateFileUrl", server.BaseUrl + "/update/version.txt");
        }

        public void Dispose()
        {
            foreach (var setting in saved)
            {
                SetSetting(setting.Key, setting.Value as string);
            }

            mainWindow.Dispose();
        }

        [Fact]
        public void OnStartupRegistersEveryServiceTheCommandsResolveAndOnShutdownSucceeds()
        {
            SetSetting("User|Registered", "1");
            // Registered is set first so the first-run forms are skipped; any form the start still
            // shows is closed at once.
            var host = Start(out _, form => form.Close());
            Assert.Empty(host.Errors);

            var context = RevitGlobals.ApplicationContext;
            var services = new[]
            {
                typeof(IMonitoredExecutionContext), typeof(IUOLClientControls), typeof(IUOLClient), typeof(IPropertyValueConverter),
                typeof(IDataTableConverter), typeof(IDefaultPropertyValueSetter), typeof(IAuthorizationService), typeof(ICADHost),
                typeof(IParameterManager), typeof(ILookupTableManager), typeof(ISystemManager), typeof(IFamilyManager),
                typeof(ISelectionManager), typeof(IPlacementManager), typeof(IWindowManager), typeof(IRegistryManager),
                typeof(IUpdateManager), typeof(IRegistrationClient), typeof(IRibbonCreator)
            };
            // Collects the service types the context cannot resolve; an empty list means every
            // command dependency was registered during startup.
            Assert.Empty(services.Where(service => context.GetService(service) == null));
            // Checks by type name that the CAD host is not the implementation named NoOpCADHost.
            Assert.NotEqual("NoOpCADHost", context.GetService<ICADHost>().GetType().Name);
            // The host window the add-in keeps must be the handle given to AddInHost in Start.
            Assert.Equal(mainWindow.Handle, RevitGlobals.HostWindow.Handle);

            host.Shutdown();
            // Errors are checked again because shutdown can record its own.
            Assert.Empty(host.Errors);
        }

        [Fact]
        public void FirstRunFormsShowUntilTheUserHasRegistered()
        {
            // Deleting Registered makes the start behave as a first run.
            SetSetting("User|Registered", null);
            // A fresh e-mail per run lets the registrations file, which the shared server keeps
            // across tests, prove that this run registered.
            var email = "jan" + Guid.NewGuid().ToString("N") + "@example.com";
            Start(out var firstRun, form =>
            {
                // Every other form, such as the welcome form, is closed to let the start continue.
                if (form.GetType().Name != "RegistrationForm")
                {
                    form.Close();
                }
                else if (Find<TextBox>(form, "textBoxEmail").Text != email)
                {
                    // The timer offers the form on every tick while it is visible; the e-mail
                    // check makes sure the fields are filled and OK is clicked only once.
                    Find<TextBox>(form, "textBoxCompany").Text = "Installers Ltd";
                    Find<TextBox>(form, "textBoxName").Text = "Jan Jansen";
                    Find<TextBox>(form, "textBoxEmail").Text = email;
                    Find<System.Windows.Forms.Button>(form, "buttonOK").PerformClick();
                }
            }).Shutdown();

            // The registration form closes at once; its registration finishes in the host's message loop.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            // Polls the registry for up to 30 seconds, pumping messages with DoEvents so the
            // pending registration work on this thread can run.
            while (!"1".Equals(Registry.CurrentUser.OpenSubKey(AddInKey + "User")?.GetValue("Registered")) && DateTime.UtcNow < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            // Other forms are filtered out; the welcome form must come before the registration
            // form, and each must appear exactly once.
            Assert.Equal(new[] { "WelcomeForm", "RegistrationForm" }, firstRun.Where(name => name == "WelcomeForm" || name == "RegistrationForm"));
            Assert.Equal("1", Registry.CurrentUser.OpenSubKey(AddInKey + "User")?.GetValue("Registered"));
            Assert.Contains(email, File.ReadAllText(Path.Combine(server.DataFolder, "registrations.json")));

            // A second start after registering must skip both first-run forms.
            Start(out var later, form => form.Close()).Shutdown();
            Assert.DoesNotContain("WelcomeForm", later);
            Assert.DoesNotContain("RegistrationForm", later);
        }

        [Fact]
        public void TheHostOffersTheManifestCommandsAndAboutOpensTheAboutForm()
        {
            SetSetting("User|Registered", "1");
            var host = Start(out _, form => form.Close());
            host.OpenDocument(null);
            // Only commands under External Tools are compared, in the host's order, against the
            // seven command classes expected from the manifest.
            var commands = host.GetCommands().Where(command => command.Location == "External Tools").ToList();
            Assert.Equal(
                new[] { "AddIXDELIOInstancesExternalCommand", "PublishIXDELIOExternalCommand", "PublishIXDELIODefinitionExternalCommand", "ExportSales5ExternalCommand", "CheckFamiliesExternalCommand", "ShowAboutExternalCommand", "ShowSettingsExternalCommand" }
                    .Select(name => "IXDELIO.Revit.Addin.Commands." + name),
                commands.Select(command => command.FullClassName));

            var shown = new List<string>();
            // The About command opens a modal form, which Answering closes and records;
            // RunCommand's outcome carries the command's result and any exception.
            var outcome = Answering(() => host.RunCommand(commands.Single(c => c.FullClassName.EndsWith("ShowAboutExternalCommand"))), form => form.Close(), shown);
            host.Shutdown();

            Assert.Null(outcome.Exception);
            Assert.Equal(Result.Succeeded, outcome.Result);
            Assert.Equal(new[] { "About" }, shown);
        }

        /// <summary>
        /// A host on the test's main window that has loaded the add-in's manifest; the names of the
        /// form classes shown meanwhile are listed in order.
        /// </summary>
        private AddInHost Start(out List<string> shown, Action<Form> answer)
        {
            var host = new AddInHost("2023", mainWindow.Handle);
            shown = new List<string>();
            Answering(() =>
            {
                // Loading the manifest calls OnStartup, which can show modal forms, so it runs
                // inside Answering; the host is returned only to fill Answering's generic result.
                host.LoadManifest(Manifest);
                return host;
            }, answer, shown);
            return host;
        }

        /// <summary>
        /// Runs a call that opens modal forms on this thread, as the host's UI thread does; a WinForms
        /// timer offers every visible form to the answer until the call returns. Forms still open
        /// after a minute are closed.
        /// </summary>
        private static T Answering<T>(Func<T> call, Action<Form> answer, List<string> shown)
        {
            // The current context is kept for restoring; the WinForms context posts awaited
            // continuations back to this thread's message loop, as on the host's UI thread.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Forms are tracked by instance, so a form visible over many ticks is recorded once,
            // while a new instance of the same class is recorded again.
            var seen = new HashSet<Form>();
            // One deadline covers the whole call: after 60 seconds forms are closed instead of
            // answered, so a stuck dialog cannot hold the test.
            var deadline = DateTime.UtcNow.AddSeconds(60);
            try
            {
                // A WinForms timer ticks only while a message loop runs on this thread; a modal
                // form's own loop pumps it, so ticks reach forms shown during call.
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (sender, e) =>
                    {
                        // ToList snapshots the visible forms, because closing one changes
                        // Application.OpenForms while it is being enumerated.
                        foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                        {
                            if (seen.Add(form))
                            {
                                shown.Add(form.GetType().Name);
                            }

                            if (DateTime.UtcNow > deadline)
                            {
                                form.Close();
                            }
                            else
                            {
                                answer(form);
                            }
                        }
                    };
                    timer.Start();
                    // Returning disposes the timer and stops the ticks; if call throws, the timer
                    // is still disposed and the finally block restores the context.
                    return call();
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at every depth; Single throws when no control or several
            // controls have the name, and the cast throws on a control of another type.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void SetSetting(string setting, string value)
        {
            var parts = setting.Split('|');
            // CreateSubKey opens the key, or creates it if it is missing, so writing works on a
            // first run too.
            using (var key = Registry.CurrentUser.CreateSubKey(AddInKey + parts[0]))
            {
                if (value == null)
                {
                    // A null value deletes the setting; false means a value that is already
                    // missing is not an error.
                    key.DeleteValue(parts[1], false);
                }
                else
                {
                    key.SetValue(parts[1], value);
                }
            }
        }
    }
}
