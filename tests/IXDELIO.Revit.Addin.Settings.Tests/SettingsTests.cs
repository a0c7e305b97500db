/*
 * Runs the add-in's jobs in the host, one fresh HostRun per test, against the server of the
 * content fixture. The constructor empties the add-in's branch of the current user's registry and
 * writes the service addresses of the test server, so every test starts as a new, unregistered
 * user. Answers handed to HostRun drive the forms. Results are then read from the registry's user
 * values, the project's extensible storage, the server's data folder and the dialog texts HostRun
 * noted. Dispose shuts the host down and removes the test's temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Result = Autodesk.Revit.UI.Result;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.SDK;
using IXDELIO.SDK.Tests;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Newtonsoft.Json;
using RevitHost;
using Xunit;

namespace IXDELIO.Revit.Addin.Settings.Tests
{
    /// <summary>
    /// The jobs as the host example runs them: settings, about with the update check, the first-run
    /// welcome and registration, and the family check, against the content server stand-in.
    /// </summary>
    [Collection(ContentServerCollection.Name)]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets subkey names be appended directly. It is trimmed for
        /// DeleteSubKeyTree, which takes the key's own path.
        /// </summary>
        private const string ApplicationKey = @"Software\SYREDEX\IXDELIO for Revit\";
        private static readonly Guid ModellingStandard = new Guid("a3d2e4b5-7c6f-4e8d-9b0a-1f2e3d4c5b06");
        private readonly ContentServerFixture server;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ixdelio-settings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each test assigns its own run, and the null check in Dispose covers a test that fails
        /// before a host starts.
        /// </summary>
        private HostRun run;

        public SettingsTests(ContentServerFixture server)
        {
            this.server = server;
            Directory.CreateDirectory(folder);
            // A new user of the add-in, whose environment points at the test server.
            Registry.CurrentUser.DeleteSubKeyTree(ApplicationKey.TrimEnd('\\'), false);
            using (var customer = Registry.CurrentUser.CreateSubKey(ApplicationKey + "Customer"))
            {
                customer.SetValue("ContentServiceUrl", server.BaseUrl + "/api");
                customer.SetValue("DataServiceUrl", server.BaseUrl + "/api");
                customer.SetValue("ValidationFunctionUrl", server.BaseUrl + "/api");
                customer.SetValue("AuthenticationRedirectUrl", server.BaseUrl + "/signin-callback");
                customer.SetValue("AuthorizationServerUrl", server.BaseUrl);
                customer.SetValue("SearchUrl", server.BaseUrl + "/search");
                customer.SetValue("RegistrationUrl", server.BaseUrl + "/registration");
                customer.SetValue("UpdateFileUrl", server.BaseUrl + "/update/version.txt");
            }
        }

        public void Dispose()
        {
            run?.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FirstStartWelcomesAndRegistersTheUser()
        {
            // A unique address picks this run's entry out of a registrations file that earlier
            // runs also wrote to.
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var shown = new List<string>();

            // The constructor offers the forms shown at start to this answer, and the welcome form
            // is expected before the registration form.
            run = new HostRun(form =>
            {
                shown.Add(form.Name);
                if (form.Name == "WelcomeForm")
                {
                    HostRun.Find<Button>(form, "btnOk").PerformClick();
                }
                else if (form.Name == "RegistrationForm")
                {
                    HostRun.Find<TextBox>(form, "textBoxCompany").Text = "Installers Ltd";
                    HostRun.Find<TextBox>(form, "textBoxName").Text = "Jan Jansen";
                    HostRun.Find<TextBox>(form, "textBoxEmail").Text = email;
                    HostRun.Find<Button>(form, "buttonOK").PerformClick();
                }

                return true;
            });

            Assert.Empty(run.Host.Errors);
            Assert.Equal(new[] { "WelcomeForm", "RegistrationForm" }, shown);
            // The form closes once the service has taken the registration.
            Assert.True(SpinWait(() => UserValue("RegisteredEmail") == email), "not registered");
            Assert.Equal(new[] { "1", "Installers Ltd", "Jan Jansen" }, new[] { "Registered", "RegisteredCompany", "RegisteredName" }.Select(UserValue));
            // The server keeps accepted registrations in its data folder.
            var kept = File.ReadAllText(Path.Combine(server.DataFolder, "registrations.json"));
            Assert.Contains(email, kept);
            Assert.Contains("Installers Ltd", kept);

            // A registered user starts without the first-run forms.
            run.Dispose();
            shown.Clear();
            // The second host offers its start forms to an answer that would record them, so an
            // empty list shows that no first-run form appeared.
            run = new HostRun(form => { shown.Add(form.Name); form.Close(); return true; });
            Assert.Empty(shown);
        }

        [Fact]
        public void RegistrationThatTheServiceRefusesIsShownAndTheFormStays()
        {
            using (var customer = Registry.CurrentUser.CreateSubKey(ApplicationKey + "Customer"))
            {
                // The override points registration at an address the server answers with 404.
                customer.SetValue("RegistrationUrl", server.BaseUrl + "/registration/closed");
            }

            DateTime? clicked = null;
            var stayed = false;
            run = new HostRun(form =>
            {
                if (form.Name != "RegistrationForm")
                {
                    form.Close();
                    return true;
                }

                // The first offer fills and submits the form and then declines it, so HostRun
                // offers the form again on later ticks.
                if (clicked == null)
                {
                    HostRun.Find<TextBox>(form, "textBoxName").Text = "Jan Jansen";
                    HostRun.Find<TextBox>(form, "textBoxEmail").Text = "jan@example.com";
                    HostRun.Find<Button>(form, "buttonOK").PerformClick();
                    clicked = DateTime.UtcNow;
                    return false;
                }

                // The refusal has come back by now; the user may correct the input or cancel.
                if (DateTime.UtcNow - clicked < TimeSpan.FromSeconds(2))
                {
                    return false;
                }

                stayed = true;
                HostRun.Find<Button>(form, "buttonCancel").PerformClick();
                return true;
            });

            Assert.True(stayed);
            // HostRun noted the refusal's message box while the form was still waiting.
            Assert.Contains(run.Messages, message => message.Contains("The registration was refused (404"));
            Assert.Null(UserValue("Registered"));
        }

        [Fact]
        public void RegistrationRefusesABadEmail()
        {
            var stayed = false;
            run = new HostRun(form =>
            {
                if (form.Name == "RegistrationForm")
                {
                    // The user types a bad address and moves on to OK: the address is refused and the
                    // cursor stays in it.
                    var email = HostRun.Find<TextBox>(form, "textBoxEmail");
                    HostRun.Find<TextBox>(form, "textBoxName").Text = "Jan Jansen";
                    // Moving the focus from the bad address to OK triggers its validation. The
                    // check passes only if the focus stays in the address box.
                    email.Focus();
                    email.Text = "jan@@example";
                    HostRun.Find<Button>(form, "buttonOK").Focus();
                    stayed = form.ActiveControl == email;
                    email.Text = string.Empty;
                    HostRun.Find<Button>(form, "buttonCancel").PerformClick();
                }
                else
                {
                    form.Close();
                }

                return true;
            });

            Assert.True(stayed);
            // Exactly one message box is expected: the resource text asking for an e-mail address.
            Assert.Equal(new[] { Text("MessageBoxEmailExpected") }, run.Messages);
            Assert.Null(UserValue("Registered"));
        }

        [Fact]
        public void SettingsKeepLanguageStandardAndTheProjectsTypenameSyntax()
        {
            // Marking the user registered keeps the welcome and registration forms from appearing
            // when the host starts.
            Registered();
            run = new HostRun();
            var document = run.OnUIThread(() => run.Host.OpenDocument(null).Document);
            List<string> standards = null;

            var outcome = run.Run("ShowSettingsExternalCommand", form =>
            {
                // The form is answered once its Load is over (the sign-in in it lets other messages run).
                if (form.Name == "SettingsForm" && HostRun.Find<Button>(form, "buttonOK").CanSelect)
                {
                    var standard = HostRun.Find<ComboBox>(form, "comboBoxStandard");
                    // The standard box lists id and name pairs, and their names are recorded in
                    // their shown order.
                    standards = standard.Items.Cast<KeyValuePair<Guid, string>>().Select(item => item.Value).ToList();
                    HostRun.Find<ComboBox>(form, "comboBoxLanguage").SelectedValue = "en-GB";
                    standard.SelectedValue = ModellingStandard;
                    // The typename composer opens as a separate form, which this same answer
                    // handles, before OK closes the settings.
                    HostRun.Find<Button>(form, "buttonComposeTypename").PerformClick();
                    HostRun.Find<Button>(form, "buttonOK").PerformClick();
                    return true;
                }

                if (form.Name == "TypenameComposerForm")
                {
                    // After one field is added the form holds two rows. Row 0 becomes brand plus
                    // dash, and row 1 becomes product code with no delimiter.
                    HostRun.Find<Button>(form, "buttonAddField").PerformClick();
                    var fields = form.Controls.Find("comboBoxFieldValue", true).Cast<ComboBox>().ToList();
                    var delimiters = form.Controls.Find("comboBoxFieldDelimiter", true).Cast<ComboBox>().ToList();
                    Select(fields[0], TypenameFieldType.Brand);
                    Select(delimiters[0], TypenameDelimiterType.Dash);
                    Select(fields[1], TypenameFieldType.Productcode);
                    Select(delimiters[1], TypenameDelimiterType.None);
                    HostRun.Find<Button>(form, "buttonOK").PerformClick();
                    return true;
                }

                // Other forms, and the settings form before it is ready, are declined.
                return false;
            });

            Assert.Null(outcome.Exception);
            Assert.Equal(Result.Succeeded, outcome.Result);
            // The first entry is the "-" placeholder, followed by the two standards.
            Assert.Equal(new[] { "-", "NL-SfB installations", "IXDELIO modelling standard" }, standards);
            Assert.Equal("en-GB", UserValue("Language"));
            Assert.Equal(ModellingStandard.ToString(), UserValue("Standard"));
            // The composed syntax is kept as JSON in the project's extensible storage, and its
            // order matches the rows.
            var syntax = JsonConvert.DeserializeObject<List<TypenameSyntaxItem>>(new ExtensibleStorageProjectHelper(document).GetIXDELIOTypenameData());
            Assert.Equal(new[] { "Brand", "Productcode" }, syntax.Select(item => item.FieldType.ToString()));
            Assert.Equal(new[] { "Dash", "None" }, syntax.Select(item => item.DelimiterType.ToString()));
        }

        [Fact]
        public void SearchAndAddNamesTheTypeByTheProjectsSyntaxAndTheFileByTheStandard()
        {
            Registered();
            run = new HostRun();
            var document = run.OnUIThread(() => run.Host.OpenDocument(null).Document);
            // What the settings keep: the standard for the user, the syntax in the project.
            new RegistryHelper().SetStandard(ModellingStandard);
            var syntax = new[]
            {
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Brand, DelimiterType = TypenameDelimiterType.Dash },
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Productcode, DelimiterType = TypenameDelimiterType.None }
            };
            run.OnUIThread(() => new ExtensibleStorageProjectHelper(document).SetIXDELIOTypenameData(JsonConvert.SerializeObject(syntax)));

            // The valve's content is released again with a file name for each standard.
            run.OnUIThread(() =>
            {
                IXDELIOAddInUtilities.AuthorizeIXDELIO();
                var client = ApplicationGlobals.ApplicationContext.GetService<IUOLClient>();
                var etim = new ETIM { ClassCode = "EC010101", ClassCodeVersion = "1", ModelCode = "MC000101", ModelCodeVersion = "1" };
                var application = new CADApplication { Name = "Revit", Version = "2019|2020|2021|2022|2023" };
                using (var content = File.OpenRead(Path.Combine(server.DataFolder, "content", "aquaflow-ball-valve", "1.0.rfa")))
                {
                    client.PublishContentAsync(content, new[]
                    {
                        new CADMetadata
                        {
                            Application = application, Etim = etim, Type = "Template", LanguageCode = "nl|en", BaseFilename = "Aquaflow ball valve", FileExtension = "rfa", Category = "GenericModel",
                            StandardFilenames = new List<CADStandardFileName>
                            {
                                new CADStandardFileName { StandardId = new Guid("6f1c1f7e-3c1a-4f7e-9a51-0c2b6d1e8a01"), Filename = "Valve NL-SfB" },
                                new CADStandardFileName { StandardId = ModellingStandard, Filename = "Valve modelling standard" }
                            }
                        }
                    }).Wait();
                }

                client.ReleaseContentAsync(application, etim, "with standard file names", "Template", "nl|en").Wait();
                return true;
            });

            var proposal = new List<string>();
            var outcome = run.Run("AddIXDELIOInstancesExternalCommand", form =>
            {
                // The input box shows the proposed type name and file, and its texts are kept for
                // the assertions.
                if (form.Name == "InputBox")
                {
                    proposal.AddRange(HostRun.Texts(form));
                    HostRun.Find<Button>(form, "buttonOK").PerformClick();
                    return true;
                }

                if (form.Text == "Pick point")
                {
                    // The new type is offered for placement; the user places none.
                    HostRun.Find<Button>(form, "cancel").PerformClick();
                    return true;
                }

                // The browser is declined until the product button appears.
                var link = form.Name == "Browser" ? Controls(form).OfType<Button>().FirstOrDefault(button => button.Text == "Aquaflow ball valve DN 20") : null;
                link?.PerformClick();
                return link != null;
            });

            Assert.Null(outcome.Exception);
            Assert.Equal(Result.Succeeded, outcome.Result);
            // The proposal names the file after the selected standard. The type is named by the
            // syntax as brand, dash and product code.
            Assert.Contains(proposal, text => text.Contains("(Valve modelling standard.rfa)"));
            Assert.Contains("Aquaflow-AF-BV-20", proposal);
            var symbol = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(candidate => candidate.Name == "Aquaflow-AF-BV-20");
            Assert.Equal("Valve modelling standard", symbol.FamilyName);
        }


        [Fact]
        public void AboutShowsTheVersionAndTheUpdateCheckTellsWhetherThereIsANewOne()
        {
            Registered();
            run = new HostRun();
            var version = typeof(IXDELIOApplication).Assembly.GetName().Version;
            var versionFile = Path.Combine(server.DataFolder, "update", "version.txt");
            // The version file sits in the server's shared data folder, so it is restored in
            // finally for the other tests.
            var seedVersion = File.ReadAllText(versionFile);
            try
            {
                var about = new List<string>();
                Func<Form, bool> checkForUpdates = form =>
                {
                    if (form.Name != "About")
                    {
                        return false;
                    }

                    about.AddRange(HostRun.Texts(form));
                    HostRun.Find<Button>(form, "buttonCheckForUpdates").PerformClick();
                    return true;
                };

                // When the server's version equals the add-in's own, the check reports that there
                // is no update. The first line of the single message is compared.
                File.WriteAllText(versionFile, version.ToString());
                Assert.Equal(Result.Succeeded, run.Run("ShowAboutExternalCommand", checkForUpdates).Result);
                Assert.Contains(Text("About_BuildInformationPrefix") + " " + version, about);
                Assert.Equal(Text("BodyNoUpdate"), run.Messages.Single().Split('\n')[0]);

                File.WriteAllText(versionFile, new Version(version.Major, version.Minor + 1, 0, 0).ToString());
                Assert.Equal(Result.Succeeded, run.Run("ShowAboutExternalCommand", checkForUpdates).Result);
                var update = run.Messages.Single();
                Assert.StartsWith(Text("BodyMinorUpdate"), update);
                Assert.Contains(new Version(version.Major, version.Minor + 1, 0, 0).ToString(), update);
            }
            finally
            {
                File.WriteAllText(versionFile, seedVersion);
            }
        }

        [Fact]
        public void CheckFamiliesAddsTheMissingParametersOfTheFamilyAndShowsTheLines()
        {
            Registered();
            run = new HostRun();
            var path = Path.Combine(folder, "Valve.rfa");
            // A new family gets text parameters for the class and model codes, one type holding
            // the two codes, and is saved to the temporary folder and opened as the active
            // document.
            run.OnUIThread(() =>
            {
                var family = run.Host.Application.NewFamilyDocument(null);
                using (var transaction = new Transaction(family, "IXDELIO codes"))
                {
                    transaction.Start();
                    var classCode = family.FamilyManager.AddParameter("uob_prod_ETIM_EC", BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
                    var modelCode = family.FamilyManager.AddParameter("uob_MC", BuiltInParameterGroup.PG_DATA, ParameterType.Text, false);
                    family.FamilyManager.NewType("DN 20");
                    family.FamilyManager.Set(classCode, "EC010101");
                    family.FamilyManager.Set(modelCode, "MC000101");
                    transaction.Commit();
                }

                family.SaveAs(path);
                return run.Host.OpenDocument(path);
            });

            // No form is expected, so no answer is given.
            var outcome = run.Run("CheckFamiliesExternalCommand");

            Assert.Null(outcome.Exception);
            Assert.Equal(Result.Succeeded, outcome.Result);
            // The single message lists one semicolon-separated line for each parameter, with file,
            // parameter name and what was done.
            var lines = run.Messages.Single().Split('\n').Select(line => line.Trim()).ToList();
            Assert.Contains("Valve.rfa;EC_EF000008_0_;ADDED", lines);
            var names = run.OnUIThread(() => run.Host.UIApplication.ActiveUIDocument.Document.FamilyManager.Parameters.Cast<FamilyParameter>().Select(parameter => parameter.Definition.Name).ToList());
            Assert.Contains("EC_EF000008_0_", names);

            // A project is refused.
            run.OnUIThread(() => run.Host.OpenDocument(null));
            Assert.Equal(Result.Failed, run.Run("CheckFamiliesExternalCommand").Result);
            Assert.Equal(new[] { Text("MessageBoxNoFamilyDocument_Text") }, run.Messages);
        }

        private static void Registered()
        {
            using (var user = Registry.CurrentUser.CreateSubKey(ApplicationKey + "User"))
            {
                user.SetValue("Registered", "1");
            }
        }

        /// <summary>
        /// Gives null when the key is missing or the value is not a string.
        /// </summary>
        private static string UserValue(string name)
        {
            using (var user = Registry.CurrentUser.OpenSubKey(ApplicationKey + "User"))
            {
                return user?.GetValue(name) as string;
            }
        }

        private static IEnumerable<Control> Controls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));

        /// <summary>
        /// Reads the add-in's resource text that the tests expect to see shown.
        /// </summary>
        private static string Text(string name) => Properties.Resources.ResourceManager.GetString(name);

        private static void Select(ComboBox comboBox, object key)
        {
            // The items are pairs keyed by enum values, and Single throws unless exactly one key
            // matches.
            comboBox.SelectedItem = comboBox.Items.Cast<KeyValuePair<object, string>>().Single(item => item.Key.Equals(key));
        }

        private static bool SpinWait(Func<bool> condition)
        {
            // Polls every 100 ms and gives up after 30 seconds.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                System.Threading.Thread.Sleep(100);
            }

            return true;
        }
    }
}
