/*
 * Runs the add-in's search-and-add command from start to end through the shared AddInHost, on a
 * fresh project per test, and checks what lands in the project: types and their values,
 * lookup-table rows, pipe types and segment sizes, placed instances, the BIM-ready log and the
 * dialog texts the host read and closed. Each test calls NewProject first, then Run with the
 * picker button text or a browse action. Settings changed on the shared host are restored in
 * finally blocks, because the host outlives each test.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Properties;
using Newtonsoft.Json;
using Xunit;

namespace IXDELIO.Revit.Addin.Jobs.Tests
{
    /// <summary>
    /// Search and add IXDELIO content: the picked products come back as types of the project with
    /// their values, by the per-product, lookup-table and MEP system-type paths, in test-content
    /// mode, and with the messages for missing content and an incomplete pick.
    /// </summary>
    [Collection(AddInCollection.Name)]
    public class AddInstancesTests
    {
        /// <summary>
        /// Run matches picker buttons by exact text equality, so this must equal the button's
        /// label.
        /// </summary>
        private const string SelectAll = "Select all 7 products";
        private readonly AddInHost host;

        /// <summary>
        /// xUnit injects the single AddInHost of the "Add-in" collection, so every test here shares
        /// one started add-in and content server, and tests in the collection run one after
        /// another.
        /// </summary>
        public AddInstancesTests(AddInHost host)
        {
            this.host = host;
        }

        [Fact]
        public void PickedProductIsAddedAsTypeWithItsValues()
        {
            var document = host.NewProject();

            var (result, dialogs) = host.Run("Aquaflow ball valve DN 20");

            Assert.Equal(Result.Succeeded, result);
            // A single pick opens the type name box; the host clicks its OK button, which keeps
            // the proposed name that the next line looks up.
            Assert.Contains(dialogs, dialog => dialog.StartsWith("InputBox") && dialog.Contains("Aquaflow ball valve DN 20"));
            var symbol = Symbols(document, "Aquaflow ball valve").Single(candidate => candidate.Name == "Aquaflow ball valve DN 20");
            // The precision argument rounds both values to 6 decimals, which absorbs noise from
            // converting internal feet to millimetres.
            Assert.Equal(52, Millimetres(symbol, "EC_EF000008_0_Width"), 6);
            Assert.Equal(20, Millimetres(symbol, "MC_EF008303_1_D"), 6);
            Assert.Equal("AF-BV-20", Value(symbol, "uob_prod_ProductCode").AsString());
            Assert.Equal(1, Value(symbol, "EC_EF000116_0_WithLever").AsInteger());
            Assert.Equal(1002, Assert.Single(Data(symbol).CADProducts).ProductId);
        }

        [Fact]
        public void SeveralProductsGetComposedNamesLookupRowsAndPipeTypes()
        {
            var document = host.NewProject();

            var (result, dialogs) = host.Run(SelectAll);

            Assert.Equal(Result.Succeeded, result);
            // Several picks open no type name box; the types get composed names, here all starting
            // with the first valve's name and an underscore.
            Assert.DoesNotContain(dialogs, dialog => dialog.StartsWith("InputBox"));
            Assert.Contains(dialogs, dialog => dialog.Contains(Resources.SelectionHasBeenProcessed));
            var valves = Symbols(document, "Aquaflow ball valve").Where(valve => valve.Name.StartsWith("Aquaflow ball valve DN 15_")).ToList();
            Assert.Equal(new[] { "AF-BV-15", "AF-BV-20", "AF-BV-25B" }, valves.Select(valve => Value(valve, "uob_prod_ProductCode").AsString()).OrderBy(code => code));

            var radiator = Symbols(document, "Calora panel radiator").Single(symbol => symbol.Name == "Calora panel radiator type 22, 600 x 800");
            // The family's "Radiator_sizes" table holds one row per stored product, so two
            // products give 2 rows.
            Assert.Equal(2, LookupRows(radiator));
            Assert.Equal(new long?[] { 2001, 2002 }, Data(radiator).CADProducts.Select(product => product.ProductId));

            Assert.Single(new FilteredElementCollector(document).OfClass(typeof(PipeType)).Cast<PipeType>(), type => type.Name == "Tubix copper pipe 15 x 1");
            var segment = new FilteredElementCollector(document).OfClass(typeof(PipeSegment)).Cast<PipeSegment>().Single(candidate => candidate.Name.EndsWith("Tubix copper pipe 15 x 1"));
            // Sizes come back in internal units; after conversion and rounding, the nominal
            // diameters are 12 and 20 mm and the outer diameters 15 and 22 mm.
            Assert.Equal(new[] { 12.0, 20.0 }, segment.GetSizes().Select(size => Math.Round(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters), 6)));
            Assert.Equal(new[] { 15.0, 22.0 }, segment.GetSizes().Select(size => Math.Round(UnitUtils.ConvertFromInternalUnits(size.OuterDiameter, UnitTypeId.Millimeters), 6)));

            // A second run finds the products stored on the lookup type and keeps them.
            (result, dialogs) = host.Run(SelectAll);

            Assert.Equal(Result.Succeeded, result);
            Assert.Contains(dialogs, dialog => dialog.Contains(Resources.TaskDialogAddMultipleCadProductsMsg_LookupTableEditedOpenLog_MainInstruction));
            radiator = Symbols(document, "Calora panel radiator").Single(symbol => symbol.Name == radiator.Name);
            // The stored products and the table rows both go from 2 to 4, so the list and the
            // table grow together.
            Assert.Equal(4, Data(radiator).CADProducts.Count());
            Assert.Equal(4, LookupRows(radiator));
        }

        [Fact]
        public void TestContentIsPlacedAndReportedAsBimReady()
        {
            var document = host.NewProject();
            var logs = Path.Combine(Path.GetDirectoryName(typeof(IXDELIOApplication).Assembly.Location), "logs");
            // The BIM-ready files are counted before the run, or 0 if the logs folder is missing,
            // so a new file can be detected afterwards.
            var before = Directory.Exists(logs) ? Directory.GetFiles(logs, "BIMReadyList_*.json").Length : 0;
            host.SetSetting("Customer", "PlaceTestContent", "1");
            try
            {
                var (result, _) = host.Run(SelectAll);

                Assert.Equal(Result.Succeeded, result);
            }
            finally
            {
                // The setting is reset even if the run throws, so later tests on the shared host
                // do not place content.
                host.SetSetting("Customer", "PlaceTestContent", "0");
            }

            var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
            // Three valves and two radiators are expected, one instance for each picked product of
            // these families.
            Assert.Equal(3, placed.Count(instance => instance.Symbol.FamilyName == "Aquaflow ball valve"));
            Assert.Equal(2, placed.Count(instance => instance.Symbol.FamilyName == "Calora panel radiator"));

            // The valve family holds the coded nominal diameter as a length: each valve gets a
            // remark marker and is not BIM ready.
            var remarks = placed.Where(instance => instance.Symbol.FamilyName == "Error Symbol").ToList();
            Assert.Equal(3, remarks.Count);
            Assert.All(remarks, remark => Assert.Equal("opmerking", remark.Symbol.Name));
            Assert.Contains("EC_EF001234_0_NominalDiameter", remarks[0].LookupParameter("revit_errors").AsString());
            Assert.True(Directory.GetFiles(logs, "BIMReadyList_*.json").Length > before);
            // The newest BIM-ready file by write time maps each product id to its BIM-ready flag.
            var list = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, bool>>(File.ReadAllText(Directory.GetFiles(logs, "BIMReadyList_*.json").OrderBy(File.GetLastWriteTimeUtc).Last()));
            Assert.Equal(new[] { "2001", "2002", "3001", "3002" }, list.Where(product => product.Value).Select(product => product.Key).OrderBy(id => id));
            // The three valves that got remark markers are the only products listed as not BIM
            // ready.
            Assert.Equal(new[] { "1001", "1002", "1003" }, list.Where(product => !product.Value).Select(product => product.Key).OrderBy(id => id));
        }

        [Fact]
        public void MissingContentAndAnIncompletePickAreReported()
        {
            var document = host.NewProject();
            var language = ApplicationGlobals.Language;
            // The language is restored in finally, so other tests on the shared host keep the
            // original one.
            ApplicationGlobals.Language = "de-DE";
            try
            {
                var (single, singleDialogs) = host.Run("Calora panel radiator type 33, 600 x 1200");
                var (several, severalDialogs) = host.Run(SelectAll);

                // The single pick has no content, so the command fails with the not-found text
                // naming the class code; the multiple pick still succeeds but lists its missing
                // classes in one error dialog and adds no radiator types.
                Assert.Equal(Result.Failed, single);
                Assert.Contains(singleDialogs, dialog => dialog.Contains(Resources.MessageBoxCadContentNotFound_Text) && dialog.Contains("EC000125"));
                Assert.Equal(Result.Succeeded, several);
                var errors = Assert.Single(severalDialogs, dialog => dialog.Contains(Resources.TaskDialogAddMultipleCadProductsError_MainInstruction));
                Assert.Contains("EC010101", errors);
                Assert.Contains("EC010725", errors);
                Assert.Empty(Symbols(document, "Calora panel radiator"));
            }
            finally
            {
                ApplicationGlobals.Language = language;
            }

            // A selection the service no longer holds comes back without products.
            var hook = "nl.galritra.ixdelio://requestconceptualcontent?json=" + Uri.EscapeDataString("{\"Id\":\"0\",\"Type\":\"interface\"}");
            // With a null link no button matches, so Run hands the picker's WebView to the action,
            // which navigates straight to the hook.
            var (incomplete, dialogs) = host.Run(null, browser => browser.Navigate(hook));

            Assert.Equal(Result.Failed, incomplete);
            Assert.Contains(dialogs, dialog => dialog.Contains(Resources.MessageBoxCadContentIncomplete_Text));
        }

        private static IQueryable<FamilySymbol> Symbols(Document document, string familyName) =>
            new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Where(symbol => symbol.FamilyName == familyName).AsQueryable();

        /// <summary>
        /// Single makes the test fail when the parameter is missing or appears twice.
        /// </summary>
        private static Parameter Value(Element element, string name) => element.Parameters.Cast<Parameter>().Single(parameter => parameter.Definition.Name == name);

        private static double Millimetres(Element element, string name) => UnitUtils.ConvertFromInternalUnits(Value(element, name).AsDouble(), UnitTypeId.Millimeters);

        /// <summary>
        /// The IXDELIO JSON kept in the element's extensible storage is read and deserialized into
        /// its product list.
        /// </summary>
        private static CADFilterResult Data(Element element) => JsonConvert.DeserializeObject<CADFilterResult>(new ExtensibleStorageHelper().GetIXDELIOData(element));

        /// <summary>
        /// The row count is read from the named size table of the symbol's family.
        /// </summary>
        private static int LookupRows(FamilySymbol symbol) =>
            FamilySizeTableManager.GetFamilySizeTableManager(symbol.Document, symbol.Family.Id).GetSizeTable("Radiator_sizes").NumberOfRows;
    }
}
