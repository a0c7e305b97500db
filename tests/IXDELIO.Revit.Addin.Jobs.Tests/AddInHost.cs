using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IXDELIO.Revit.Addin.Commands;
using IXDELIO.SDK;
using IXDELIO.SDK.Tests;
using Microsoft.Win32;
using Microsoft.Toolkit.Forms.UI.Controls;
using Xunit;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.Revit.Addin.Jobs.Tests
{
    /// <summary>
    /// Does the host's part once for all tests: points the add-in's settings at a content server
    /// started on a free port, starts the add-in (OnStartup) and runs its search-and-add command
    /// on stand-in projects, answering its dialogs in-process. The tests run with a home folder of
    /// their own (tests.runsettings), so the settings are theirs.
    /// </summary>
    public sealed class AddInHost : IDisposable
    {
        private const string SettingsKey = @"Software\SYREDEX\IXDELIO for Revit";
        private readonly IXDELIOApplication application = new IXDELIOApplication();
        private readonly UIControlledApplication uiControlledApplication;
        private readonly ContentServerFixture server = new ContentServerFixture();
        private readonly Application revit = new Application("2023");

        public AddInHost()
        {
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey + @"\Authorization", false);
            SetSetting("User", "Registered", "1");
            SetSetting("User", "Language", "en-US");
            foreach (var name in new[] { "ContentServiceUrl", "DataServiceUrl", "ValidationFunctionUrl" })
            {
                SetSetting("Customer", name, server.BaseUrl + "/api");
            }

            SetSetting("Customer", "AuthenticationRedirectUrl", server.BaseUrl + "/signin-callback");
            SetSetting("Customer", "AuthorizationServerUrl", server.BaseUrl);
            SetSetting("Customer", "SearchUrl", server.BaseUrl + "/search");
            SetSetting("Customer", "RegistrationUrl", server.BaseUrl + "/registration");
            SetSetting("Customer", "UpdateFileUrl", server.BaseUrl + "/update/version.txt");
            SetSetting("Customer", "PlaceTestContent", "0");
            SetSetting("Customer", "UseMinor", "0");

            // The test signs in by the password grant; a user signs in by the login dialog.
            SDKGlobals.Username = "demo";
            SDKGlobals.Password = "demo";

            uiControlledApplication = new UIControlledApplication(new ControlledApplication(revit), IntPtr.Zero);
            UIApplication = new UIApplication(revit);
            Assert.Equal(Result.Succeeded, Answering(() => application.OnStartup(uiControlledApplication), form => form.Close()));
        }

        public UIApplication UIApplication { get; }

        /// <summary>
        /// A new active project with the MEP types a project template brings.
        /// </summary>
        public Document NewProject()
        {
            var document = revit.NewProjectDocument(UnitSystem.Metric);
            ProjectContent.AddTo(document);
            return UIApplication.ActivateDocument(document).Document;
        }

        public void SetSetting(string subKey, string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(SettingsKey + @"\" + subKey))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// Runs the command as the host does; the picker gets the link with the text, the type name
        /// box its proposal, and every other dialog is read and closed. The texts of the dialogs
        /// read are returned.
        /// </summary>
        public (Result Result, List<string> Dialogs) Run(string link, Action<WebView> browse = null)
        {
            var dialogs = new List<string>();
            var answered = new HashSet<Form>();
            var clicked = false;
            var message = string.Empty;
            var result = Answering(() => new AddIXDELIOInstancesExternalCommand().Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet()), form =>
            {
                if (form.Name == "Browser")
                {
                    var button = Controls(form).OfType<Button>().FirstOrDefault(candidate => candidate.Text == link);
                    if (!clicked && (button != null || browse != null))
                    {
                        clicked = true;
                        if (button != null)
                        {
                            button.PerformClick();
                        }
                        else
                        {
                            browse(Controls(form).OfType<WebView>().First());
                        }
                    }

                    return;
                }

                if (!answered.Add(form))
                {
                    return;
                }

                // Mono's message box paints its text, which it keeps in a field.
                var boxText = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(form) as string;
                dialogs.Add(form.Name + ": " + string.Join(" | ", new[] { form.Text, boxText }.Concat(Controls(form).Select(control => control.Text)).Where(text => !string.IsNullOrEmpty(text))));
                var ok = Controls(form).OfType<Button>().FirstOrDefault(button => button.Name == "buttonOK");
                if (ok != null)
                {
                    ok.PerformClick();
                }
                else
                {
                    form.Close();
                }
            });
            return (result, dialogs);
        }

        public void Dispose()
        {
            application.OnShutdown(uiControlledApplication);
            server.Dispose();
        }

        private static IEnumerable<Control> Controls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));

        /// <summary>
        /// Runs a call that opens modal forms; a WinForms timer offers every open form to the
        /// answer until the call returns. Forms still open after two minutes are closed.
        /// </summary>
        private static T Answering<T>(Func<T> show, Action<Form> answer)
        {
            var deadline = DateTime.UtcNow.AddMinutes(2);
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form.Visible).ToList())
                    {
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
                return show();
            }
        }
    }

    [CollectionDefinition(Name)]
    public sealed class AddInCollection : ICollectionFixture<AddInHost>
    {
        public const string Name = "Add-in";
    }
}
