/*
 * Drives the publish, definition-publish and search-and-add commands through the shared host
 * fixture and answers their dialogs with callbacks that fill text boxes and click buttons. Each
 * test opens a document on the host's UI thread and runs a command by its class name with an
 * answer. It then checks the command's result and the message texts the fixture collected. It also
 * reads the published-version parameter of the family and what the content client returns for the
 * same class and model codes. Click defers its presses until the answer has returned, and Find and
 * Controls search the whole control tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.UI;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using IXDELIO.Models;
using IXDELIO.SDK;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace IXDELIO.Revit.Addin.Publish.Tests
{
    /// <summary>
    /// Publishing the sample family and its definition through the commands, as the host example
    /// runs them, against the content server.
    /// </summary>
    [Collection(HostCollection.Name)]
    public class PublishTests
    {
        private const string PublishCommand = "PublishIXDELIOExternalCommand";
        private const string DefinitionCommand = "PublishIXDELIODefinitionExternalCommand";
        /// <summary>
        /// xUnit gives every test class in the collection this same fixture, so documents opened by
        /// one test can still be open in the next.
        /// </summary>
        private readonly HostFixture host;

        public PublishTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void PublishedFamilyIsStampedVersionedAndAddedBySearch()
        {
            var document = host.OpenSampleFamily().Document;
            // Returning false declines the form, so the one-off version of this answer handles
            // only the publish form. It does so only once the application box has a value, before
            // it writes the standard file name and presses OK.
            bool Answer(Form form)
            {
                if (form.GetType().Name != "PublishForm" || string.IsNullOrEmpty(Find(form, "textBoxApplication").Text))
                {
                    return false;
                }

                Find(form, "textBoxStandard0").Text = "Valve standard.rfa";
                Click(form, "buttonOK");
                return true;
            }

            // The first stamp is read between the two runs. This shows that each publish raises
            // the last number of the stamp, 0.1 on the first run and 0.2 on the second.
            var first = host.Run(PublishCommand, Answer);
            var firstStamp = PublishedVersion(document);
            var second = host.Run(PublishCommand, Answer);

            Assert.Null(first.Exception);
            Assert.Equal(new[] { host.Text("Publish_Succeeded") }, host.Messages);
            Assert.Equal(Result.Succeeded, second.Result);
            // The stamp is the parameter's formula, and a text formula holds its value as a quoted
            // string, hence the escaped quotes.
            Assert.Equal("\"de.8.8.2023.0.1\"", firstStamp);
            Assert.Equal("\"de.8.8.2023.0.2\"", PublishedVersion(document));
            // Stamping the family leaves no unsaved change behind.
            Assert.False(document.IsModified);
            var etim = new ETIM { ClassCode = "EC010101", ModelCode = "MC000101" };
            // The server lists both published versions newest first, so the minor versions come
            // back as 2 and then 1.
            var versions = RevitGlobals.ApplicationContext.GetService<IUOLClient>().GetCadContentVersionsAsync(new CADApplication { Name = "Revit", Version = "2023" }, etim, "Template", "de").Result;
            Assert.Equal(new[] { 2, 1 }, versions.Versions.Select(version => version.MinorVersion));

            // The search-and-add command picks a product of the class and loads the published family.
            var project = host.OnUIThread(() => host.Host.OpenDocument(null)).Document;
            var added = host.Run("AddIXDELIOInstancesExternalCommand", form =>
            {
                // The browser's product entry is a button whose text is the product name. The
                // input box is accepted with OK. Any other form has its texts noted, so a failing
                // run shows what appeared, and is then closed.
                var link = form.Name == "Browser" ? Controls(form).OfType<Button>().FirstOrDefault(button => button.Text == "Aquaflow ball valve DN 20") : null;
                if (link != null || form.Name == "InputBox")
                {
                    Click(form, link != null ? link.Text : "buttonOK");
                }
                else if (form.Name != "Browser")
                {
                    host.Messages.Add(string.Join(" | ", Controls(form).Select(control => control.Text)));
                    form.Close();
                }

                // A browser without the product button yet is declined so that it can be offered
                // again once its results are shown.
                return form.Name != "Browser" || link != null;
            });

            Assert.Equal(Result.Succeeded, added.Result);
            // Single fails unless exactly one type of that name was loaded. The loaded family must
            // carry the second publish's stamp.
            var symbol = new FilteredElementCollector(project).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(candidate => candidate.Name == "Aquaflow ball valve DN 20");
            Assert.Equal(PublishedVersion(document), PublishedVersion(project.EditFamily(symbol.Family)));
        }

        [Fact]
        public void PublishRefusesProjectsUnsavedAndModifiedFamilies()
        {
            // Any form shown makes the answer throw, so a refusal must come only as a noted
            // message. Assert.Single fails unless exactly one was noted.
            string Refusal(Func<UIDocument> open)
            {
                host.OnUIThread(open);
                var outcome = host.Run(PublishCommand, form => throw new InvalidOperationException("No form may open: " + form.Name));
                Assert.Equal(Result.Failed, outcome.Result);
                return Assert.Single(host.Messages);
            }

            Assert.Equal(host.Text("MessageBoxNoFamilyDocument_Text"), Refusal(() => host.Host.OpenDocument(null)));
            // A new family document has no path yet, so it counts as unsaved rather than as a
            // project.
            Assert.Equal(host.Text("MessageBoxFamilyDocumentNotSavedSaveFirst_Text"), Refusal(() => host.Host.UIApplication.ActivateDocument(host.Host.Application.NewFamilyDocument(null))));
            var sample = host.OpenSampleFamily();
            Assert.Equal(host.Text("MessageBoxFamilyDocumentIsModifiedSaveFirst_Text"), Refusal(() =>
            {
                // Adding a type in a committed transaction makes the saved sample family modified
                // without saving it.
                using (var transaction = new Transaction(sample.Document, "Edit"))
                {
                    transaction.Start();
                    sample.Document.FamilyManager.NewType("DN20");
                    transaction.Commit();
                }

                return sample;
            }));
        }

        [Fact]
        public void DefinitionIsExportedPublishedAndReleased()
        {
            var document = host.OpenSampleFamily().Document;
            // A fresh class code has no content on the server yet, so its first release is major
            // version 1 ("…1.0") whatever earlier runs published.
            var classCode = UniqueClassCode();
            // The answer declines forms until the definition form's first base-name box exists. It
            // fills the codes, adds a mapping row and fills the row's fields suffixed 1. It then
            // clicks Export followed by the given button, OK to publish or Release to release.
            Func<Form, bool> Answer(string button) => form =>
            {
                if (form.GetType().Name != "PublishDefinitionForm" || Find(form, "textBoxBaseName0") == null)
                {
                    return false;
                }

                Find(form, "textBoxBaseName0").Text = "Ball Valve definition";
                Find(form, "textBoxEtimClassCode").Text = classCode;
                Find(form, "textBoxModelClassCode").Text = "MC000101";
                ((Button)Find(form, "buttonAddMapping")).PerformClick();
                Find(form, "textBoxFeatureCode1").Text = "EF000008";
                Find(form, "textBoxDrawingCode1").Text = "W";
                Click(form, "buttonExport", button);
                return true;
            };

            var published = host.Run(DefinitionCommand, Answer("buttonOK"));
            // The export is written beside the family file with the extension changed to .xml, and
            // its path is the first message noted.
            var xml = XDocument.Load(Path.ChangeExtension(document.PathName, ".xml"));
            Assert.Equal(new[] { string.Format(host.Text("Publish_ExportPath"), Path.ChangeExtension(document.PathName, ".xml")), host.Text("PublishDefinition_Succeeded") }, host.Messages);
            Assert.Equal(Result.Succeeded, published.Result);
            // The second run exports again and then releases, and the release message is expected
            // to come last.
            var released = host.Run(DefinitionCommand, Answer("buttonRelease"));

            Assert.Null(released.Exception);
            var characteristics = xml.Descendants().Where(element => element.Name.LocalName == "ProductClassificationCharacteristic").ToList();
            Assert.Equal(3, characteristics.Count);
            Assert.Contains(characteristics, element => element.Elements().Any(code => code.Name.LocalName == "InternationalCharacteristicCode" && code.Value == "EF000008"));
            Assert.Equal(string.Format(host.Text("Publish_ReleaseSucceeded"), "de.8.8.2023.1.0"), host.Messages.Last());

            var application = new CADApplication { Name = "Revit", Version = "2023" };
            var etim = new ETIM { ClassCode = classCode, ModelCode = "MC000101" };
            var client = RevitGlobals.ApplicationContext.GetService<IUOLClient>();
            // The released definition is downloaded as a stream, read as JSON, and must hold
            // exactly the one mapping entered in the form.
            var content = client.DownloadCadContentAsync(application, etim, "Template", "de", -1, 0).Result;
            Assert.Equal(1, content.ContentVersion.MajorVersion);
            var definition = JsonConvert.DeserializeObject<CADProductDefinition>(new StreamReader(content.CadByteStream).ReadToEnd());
            var mapping = Assert.Single(definition.PropertyMapping);
            Assert.Equal(("EF000008", "W"), (mapping.FeatureCode, mapping.DrawingCode));
        }

        /// <summary>
        /// For example, a Guid beginning 3f9a0c… gives "EC3f9a0c".
        /// </summary>
        private static string UniqueClassCode() => "EC" + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Clicks the buttons in turn once the answer has returned, so that the dialogs they open
        /// are answered by the host's timer. Each is clicked where a user sees it: the control found
        /// at its centre, from the form's client area down, must be the button itself; where it is
        /// not, that is noted and the form is closed.
        /// </summary>
        private void Click(Form form, params string[] buttons) =>
            form.BeginInvoke(new Action(() => Array.ForEach(buttons, name =>
            {
                // A control without the name, such as the browser's product button, is found by
                // its text instead. The cast throws if the match is not a button.
                var button = (Button)(Find(form, name) ?? Controls(form).First(control => control.Text == name));
                // The centre in client coordinates is half the size, for example (40, 12) for an
                // 80 by 24 button, converted to screen coordinates.
                var centre = button.PointToScreen(new System.Drawing.Point(button.Width / 2, button.Height / 2));
                Control hit = null;
                // Descends from the form to the child under the point for as long as the point
                // lies in the level's client area. The last level reached is the control a click
                // there would hit.
                for (Control level = form; level != null && level.ClientRectangle.Contains(level.PointToClient(centre)); level = level.GetChildAtPoint(level.PointToClient(centre)))
                {
                    hit = level;
                }

                // A button that is covered, scrolled away or clipped by its parent fails this
                // check, and the form is closed instead of the click being faked.
                if (hit != button)
                {
                    host.Messages.Add(name + " is not where a user can click it");
                    form.Close();
                    return;
                }

                button.PerformClick();
            })));

        /// <summary>
        /// Searches all descendants and gives null when there is no match, so callers can test for
        /// a form not yet built.
        /// </summary>
        private static Control Find(Form form, string name) => form.Controls.Find(name, true).FirstOrDefault();

        /// <summary>
        /// Flattens the tree depth first, with each parent before its children.
        /// </summary>
        private static IEnumerable<Control> Controls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));

        /// <summary>
        /// Gives null for a family without the parameter.
        /// </summary>
        private static string PublishedVersion(Document document) => document.FamilyManager.get_Parameter("uob_PublishedVersion")?.Formula;
    }
}
