/*
 * Tests the SALES005 export end to end in an AddInHost: the manifest is loaded in the constructor.
 * Each test builds a family file, loads it into a saved project with one instance per type, runs
 * the export command and reads the XML and attachments it writes. Family runs a fill action that
 * adds type parameters, types and size tables, and saves the family in the test folder.
 * Project(out, path) loads it, places instances and stores metadata on each type. Run opens the
 * document, selects the instances, runs the command and collects the text of every modal form
 * through Answering's timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using IXDELIO.Models;
using Newtonsoft.Json;
using RevitHost;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace IXDELIO.Revit.Addin.Export.Tests
{
    /// <summary>
    /// The SALES005 export as the host example runs it: the add-in started from its manifest, a saved project
    /// with IXDELIO content open and its instances selected, the export command run and its dialogs answered.
    /// </summary>
    public class ExportSales5Tests : IDisposable
    {
        /// <summary>
        /// Commands from the host are matched by this full class name.
        /// </summary>
        private const string ExportCommand = "IXDELIO.Revit.Addin.Commands.ExportSales5ExternalCommand";
        /// <summary>
        /// Every element the tests look up in the export XML lives in this namespace.
        /// </summary>
        private static readonly XNamespace Sales = "http://www.ketenstandaard.nl/productgegevens/SALES/005";
        /// <summary>
        /// The family, the project and the size table are saved here, and the tests look for the
        /// export's XML and attachments here too.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The host runs version "2023" with no owner window handle.
        /// </summary>
        private readonly AddInHost host = new AddInHost("2023", IntPtr.Zero);

        public ExportSales5Tests()
        {
            Directory.CreateDirectory(folder);
            // the first-run forms (welcome, registration) are closed unanswered
            Answering(() => host.LoadManifest(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXDELIO.Revit.Addin.addin")));
            // The manifest must load without reported errors before any test runs.
            Assert.Empty(host.Errors);
        }

        public void Dispose()
        {
            // The host is shut down before its test folder is deleted.
            host.Shutdown();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExportWritesTheSelectedTypesAsProductsWithTheirImages()
        {
            // The colour characteristic gets a code value here; the next test puts in free text
            // instead.
            string project = Project("EV000080", out List<ElementId> instances);

            List<string> dialogs = Run(project, select: true);

            // One export run writes exactly one BulkExport XML file.
            string xmlPath = Directory.GetFiles(folder, "BulkExport*.xml").Single();
            // The only dialog is the message naming the XML path, formatted from the resource
            // text.
            Assert.Equal(string.Format(Properties.Resources.Publish_ExportPath, xmlPath), dialogs.Single());
            var lines = XDocument.Load(xmlPath).Root.Elements(Sales + "ProductLine").ToList();
            // One product line per type, in type name order, each described as family name, "_",
            // type name.
            Assert.Equal(new[] { "IXDELIO Downlight_D160", "IXDELIO Downlight_D200" }, lines.Select(l => l.Descendants(Sales + "ProductDescription").Single().Element(Sales + "Description").Value));
            // The product id joins the class code, model code and instance id, in the same order
            // as the placed instances.
            Assert.Equal(instances.Select(id => "UOB_EC000062_MC000410_" + id.IntegerValue), lines.Select(l => l.Descendants(Sales + "ManufacturersProductId").Single().Value));
            // The model description comes from the uob_MC_description text parameter.
            Assert.Equal("Downlight D160", lines[0].Element(Sales + "ProductDescriptions").Element(Sales + "ProductModel").Element(Sales + "Description").Value);

            // Maps each characteristic code to the name=value pairs of every child after the first
            // two, joined with ";".
            var characteristics = lines[1].Descendants(Sales + "ProductClassificationCharacteristic")
                .ToDictionary(c => c.Element(Sales + "InternationalCharacteristicCode").Value, c => string.Join(";", c.Elements().Skip(2).Select(e => e.Name.LocalName + "=" + e.Value)));
            // the MC variant of a characteristic wins over the EC one; a range gives its lower and upper value
            Assert.Equal("NumericalValue=200", characteristics["EF000008"]);
            // A text value is written as a code value.
            Assert.Equal("InternationalCharacteristicCodeValue=EV000080", characteristics["EF000139"]);
            // The yes/no parameter set to 1 is written as LogicalValue 1.
            Assert.Equal("LogicalValue=1", characteristics["EF000040"]);
            // The Min and Max parameters of D200 give 1000 and 200 * 10 = 2000.
            Assert.Equal("CharacteristicLowerValue=1000;CharacteristicUpperValue=2000", characteristics["EF000200"]);

            foreach (var line in lines)
            {
                // The attachment link is relative to the test folder, and the file it names must
                // not be empty.
                string link = line.Element(Sales + "Attachment").Element(Sales + "LocalLink").Value;
                Assert.True(new FileInfo(Path.Combine(folder, link)).Length > 0, link);
            }
        }

        [Fact]
        public void ValuesThatMissTheListPatternAreWarnedOfAndLeftOut()
        {
            string project = Project("warm white", out _);

            // The warning is the only dialog this run shows.
            string dialog = Run(project, select: true).Single();

            Assert.Contains(Properties.Resources.TaskDialogSales005Warning_MainContent, dialog);
            Assert.Contains("Error setting parameter for IXDELIO Downlight_D200, pattern wasn't matched. ParameterName: EC_EF000139_0_ Value: warm white", dialog);
            var colour = XDocument.Load(Directory.GetFiles(folder, "BulkExport*.xml").Single()).Descendants(Sales + "ProductClassificationCharacteristic")
                .First(c => c.Element(Sales + "InternationalCharacteristicCode").Value == "EF000139");
            // The characteristic is still written, but without its value element.
            Assert.Null(colour.Element(Sales + "InternationalCharacteristicCodeValue"));
        }

        [Fact]
        public void ATypeWithALookupTableGivesOneProductPerTableKey()
        {
            string table = Path.Combine(folder, "TraySizes.csv");
            // A size table whose first column is the lookup key and whose second fills the width
            // parameter, read as a length in millimetres; the key "Tray 100" appears twice.
            File.WriteAllLines(table, new[] { ",EC_EF000008_0_##length##millimeters", "Tray 100,100", "Dummy 200,200", "Tray 100,300" });
            string project = Project(out List<ElementId> instances, Family("IXDELIO Tray", (family, add) =>
            {
                FamilyManager manager = family.FamilyManager;
                // uob_MC_csv names the size table, which takes its name from the imported file,
                // "TraySizes".
                FamilyParameter ec = add("uob_prod_ETIM_EC", ParameterType.Text), mc = add("uob_MC", ParameterType.Text), csv = add("uob_MC_csv", ParameterType.Text);
                FamilyParameter width = add("EC_EF000008_0_", ParameterType.Length);
                manager.NewType("Tray");
                manager.Set(ec, "EC000062");
                manager.Set(mc, "MC000410");
                manager.Set(csv, "TraySizes");
                // The type's own width of 50 mm is not expected in the output; the table rows give
                // the values.
                manager.Set(width, Mm(50));
                FamilySizeTableManager.GetFamilySizeTableManager(family, family.OwnerFamily.Id).ImportSizeTable(family, table, new FamilySizeTableErrorInfo());
            }));

            Run(project, select: true);

            var lines = XDocument.Load(Directory.GetFiles(folder, "BulkExport*.xml").Single()).Root.Elements(Sales + "ProductLine").ToList();
            // "dummy" keys become "default", a repeated key keeps its first row, and the row number joins the id
            Assert.Equal(new[] { "IXDELIO Tray_Tray 100", "IXDELIO Tray_default 200" }, lines.Select(l => l.Descendants(Sales + "ProductDescription").Single().Element(Sales + "Description").Value));
            // The third row, 300, is not exported because its key repeats the first row's.
            Assert.Equal(new[] { "100", "200" }, lines.Select(l => l.Descendants(Sales + "NumericalValue").Single().Value));
            Assert.Equal(new[] { 1, 2 }.Select(row => $"UOB_EC000062_MC000410_{instances.Single().IntegerValue}|{row}"), lines.Select(l => l.Descendants(Sales + "ManufacturersProductId").Single().Value));
            // Each product from the table gets its own PNG in the Attachments subfolder.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Attachments"), "IXDELIO Tray_*.png").Length);
        }

        [Fact]
        public void FamilyDocumentsAndUnsavedProjectsAreRefused()
        {
            string family = Path.Combine(folder, "Family.rfa");
            // A family document saved under a file name, so it is refused for its kind and not for
            // being unsaved.
            host.Application.NewFamilyDocument(null).SaveAs(family);

            Assert.Equal(Properties.Resources.MessageBoxNoFamilyDocument, Run(family, select: false).Single());
            // Null opens a new project that was never saved, which gets the save-first message.
            Assert.Equal(Properties.Resources.MessageBoxFamilyDocumentNotSavedSaveFirst_Text, Run(null, select: false).Single());
            // Neither refused run writes any XML.
            Assert.Empty(Directory.GetFiles(folder, "*.xml"));
        }

        /// <summary>
        /// A saved project with one instance of each of the two types of an IXDELIO family: class, model class and
        /// EC/MC characteristics of every value type; the ids of the instances.
        /// </summary>
        private string Project(string colour, out List<ElementId> instances) => Project(out instances, Family("IXDELIO Downlight", (family, add) =>
        {
            FamilyManager manager = family.FamilyManager;
            // Text parameters for the class code, model class code and model description.
            FamilyParameter ec = add("uob_prod_ETIM_EC", ParameterType.Text), mc = add("uob_MC", ParameterType.Text), description = add("uob_MC_description", ParameterType.Text);
            // An EC and an MC parameter for the same characteristic, so the export has to choose
            // one.
            FamilyParameter width = add("EC_EF000008_0_", ParameterType.Length), diameter = add("MC_EF000008_0_Diameter", ParameterType.Length);
            FamilyParameter list = add("EC_EF000139_0_", ParameterType.Text), dimmable = add("EC_EF000040_0_", ParameterType.YesNo);
            // A Min and Max pair of one MC characteristic, exported as a range.
            FamilyParameter min = add("MC_EF000200_0_Length_Min", ParameterType.Length), max = add("MC_EF000200_0_Length_Max", ParameterType.Length);
            // NewType makes the new type current, so the Set calls that follow fill that type.
            foreach (int size in new[] { 160, 200 })
            {
                manager.NewType("D" + size);
                manager.Set(ec, "EC000062");
                manager.Set(mc, "MC000410");
                manager.Set(description, "Downlight D" + size);
                // The width is 10 mm below the diameter, so the exported value shows which of the
                // two was taken.
                manager.Set(width, Mm(size - 10));
                manager.Set(diameter, Mm(size));
                manager.Set(list, colour);
                manager.Set(dimmable, 1);
                manager.Set(min, Mm(1000));
                // The upper value is 1600 mm for D160 and 2000 mm for D200.
                manager.Set(max, Mm(size * 10));
            }
        }));

        /// <summary>
        /// Converts millimetres to the internal feet that familyManager.Set expects for lengths.
        /// </summary>
        private static double Mm(double value) => UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);

        /// <summary>A family file whose type parameters, types and size tables the fill adds.</summary>
        private string Family(string name, Action<Document, Func<string, ParameterType, FamilyParameter>> fill)
        {
            Document family = host.Application.NewFamilyDocument(null);
            FamilyManager manager = family.FamilyManager;
            using (var transaction = new Transaction(family, "IXDELIO family"))
            {
                transaction.Start();
                // The add callback makes each parameter a type parameter (not instance) in the
                // data group.
                fill(family, (parameter, type) => manager.AddParameter(parameter, BuiltInParameterGroup.PG_DATA, type, false));
                transaction.Commit();
            }
            string path = Path.Combine(folder, name + ".rfa");
            family.SaveAs(path);
            return path;
        }

        /// <summary>A saved project with the family loaded, one instance of each type and IXDELIOData on the types.</summary>
        private string Project(out List<ElementId> instances, string familyPath)
        {
            Document project = host.Application.NewProjectDocument(UnitSystem.Metric);
            List<FamilySymbol> symbols;
            using (var transaction = new Transaction(project, "Place"))
            {
                transaction.Start();
                // Loading the family changes the project, so it runs inside the transaction.
                project.LoadFamily(familyPath, out Family loaded);
                // Symbols are sorted by name so that instances, and the expected product order, go
                // D160 before D200.
                symbols = loaded.GetFamilySymbolIds().Select(project.GetElement).Cast<FamilySymbol>().OrderBy(s => s.Name).ToList();
                symbols.ForEach(symbol => symbol.Activate());
                // Instances are placed 10 feet apart along X, one per symbol.
                instances = symbols.Select((symbol, i) => project.Create.NewFamilyInstance(new XYZ(10 * i, 0, 0), symbol, StructuralType.NonStructural).Id).ToList();
                transaction.Commit();
            }
            foreach (FamilySymbol symbol in symbols)
            {
                // Each type gets JSON metadata carrying the class and model codes.
                new ExtensibleStorageHelper().SaveIXDELIOData(symbol, JsonConvert.SerializeObject(new CADMetadata { Etim = new ETIM { ClassCode = "EC000062", ModelCode = "MC000410" } }));
            }
            string path = Path.Combine(folder, "Project.rvt");
            // The project is saved in the test folder and opened again by Run through this path.
            project.SaveAs(path);
            return path;
        }

        /// <summary>
        /// Opens the document in the host (a new unsaved project for null), selects its instances, runs the export
        /// as the host does and gives back the texts of the dialogs it showed.
        /// </summary>
        private List<string> Run(string document, bool select)
        {
            UIDocument uiDocument = host.OpenDocument(document);
            if (select)
            {
                // Every family instance in the opened document is selected.
                uiDocument.Selection.SetElementIds(new FilteredElementCollector(uiDocument.Document).OfClass(typeof(FamilyInstance)).ToElementIds());
            }
            var dialogs = new List<string>();
            // Each form text is added to the dialogs list as the form is closed.
            CommandOutcome outcome = Answering(() => host.RunCommand(host.GetCommands().Single(c => c.FullClassName == ExportCommand)), dialogs.Add);
            // No exception escaped the command.
            Assert.Null(outcome.Exception);
            // the command reports Failed on every path
            Assert.Equal(Result.Failed, outcome.Result);
            return dialogs;
        }

        /// <summary>
        /// For calls whose form texts are not needed: the result is a dummy 0 and the texts are
        /// dropped.
        /// </summary>
        private static void Answering(Action action) => Answering(() => { action(); return 0; }, _ => { });

        /// <summary>Runs a call that opens modal forms; a WinForms timer notes the text of each form and closes it.</summary>
        private static T Answering<T>(Func<T> call, Action<string> noteText)
        {
            // A WinForms timer fires on the UI thread whenever a message loop runs, and a modal
            // form runs one, so ticks come while the call waits in a dialog.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // OpenForms changes as forms close, so the visible ones are copied to a list
                    // before the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        // Mono's message box draws its text itself
                        var messageBoxText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;
                        // Other forms give the text of their labels and text boxes, one per line.
                        noteText(messageBoxText ?? string.Join("\n", Texts(form)));
                        form.Close();
                    }
                };
                timer.Start();
                // The call returns once its modal forms are closed; the timer is disposed when the
                // using block ends.
                return call();
            }
        }

        /// <summary>
        /// Depth first, a label or text box with text comes before any text within it; controls
        /// without text are passed through to their children.
        /// </summary>
        private static IEnumerable<string> Texts(Control control) =>
            control.Controls.Cast<Control>().SelectMany(child =>
                (child is Label || child is TextBoxBase) && !string.IsNullOrEmpty(child.Text) ? new[] { child.Text }.Concat(Texts(child)) : Texts(child));
    }
}
