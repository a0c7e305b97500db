/*
 * Exercises the Revit client-tool managers as the application context resolves them, each test
 * building its own family or project documents from one shared Application. Model changes go
 * through InTransaction, so each manager call runs inside one started transaction that is
 * committed afterwards. Family files come from FamilyFile, which gives the loading, lookup-table
 * and placement tests a known type and two known parameters. Files are written into a temporary
 * folder made for the test instance and removed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Galritra.ClientTools.Revit;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Models;
using Galritra.ServiceProvider;
using Xunit;
using GalritraParameterKind = Galritra.ClientTools.Revit.ParameterType;
using RevitParameterType = Autodesk.Revit.DB.ParameterType;

namespace Galritra.Revit.Managers.Tests
{
    /// <summary>
    /// The managers as AddGalritraClientToolsForRevit joins them, on stand-in documents: loading family types,
    /// parameter values with units, lookup tables, MEP curve types, and the geometry and displacement rules.
    /// </summary>
    public class ManagersTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test writes into its own folder and
        /// Dispose deletes it with all it holds.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "managers-" + Guid.NewGuid().ToString("N"));
        private readonly IApplicationContext context;
        private readonly Application application = new Application("2023");

        public ManagersTests()
        {
            Directory.CreateDirectory(folder);
            // The GUID gives every test instance a different application name.
            context = new ApplicationContext("ManagersTests" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            // Registers the managers that Get resolves.
            context.AddGalritraClientToolsForRevit("2023");
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Resolves a manager by its interface from the context filled in the constructor.
        /// </summary>
        private T Get<T>() => (T)context.GetService(typeof(T));

        /// <summary>A family file with one type "T1": Width 1 ft and an empty text parameter Code.</summary>
        private string FamilyFile(string name, out Document family)
        {
            // No template is passed, so the family starts with no types or parameters of its own.
            family = application.NewFamilyDocument(null);
            FamilyManager manager = family.FamilyManager;
            using (var transaction = new Transaction(family, "family"))
            {
                // Types and parameters can be added only inside a started transaction, and it is
                // committed before SaveAs so the saved file holds them.
                transaction.Start();
                manager.NewType("T1");
                FamilyParameter width = manager.AddParameter("Width", BuiltInParameterGroup.PG_GEOMETRY, RevitParameterType.Length, false);
                manager.AddParameter("Code", BuiltInParameterGroup.PG_DATA, RevitParameterType.Text, false);
                // Sets Width on the current type, the T1 just created, to 1.0 in internal units
                // (feet).
                manager.Set(width, 1.0);
                transaction.Commit();
            }
            // The file name becomes the family name, which the loading test checks as "Cable Box".
            string path = Path.Combine(folder, name + ".rfa");
            family.SaveAs(path);
            return path;
        }

        /// <summary>
        /// Runs an action inside one transaction and returns its result; if the action throws,
        /// Commit is skipped and the using block disposes the uncommitted transaction.
        /// </summary>
        private static T InTransaction<T>(Document document, Func<T> action)
        {
            using (var transaction = new Transaction(document, "test"))
            {
                transaction.Start();
                T result = action();
                transaction.Commit();
                return result;
            }
        }

        [Fact]
        public void LoadTypesLoadsTheFamilyFileAndWritesTheNewTypesParametersWithUnits()
        {
            // Only the path is needed, so the family document is discarded.
            string path = FamilyFile("Cable Box", out _);
            Document project = application.NewProjectDocument(UnitSystem.Metric);
            var families = Get<IFamilyManager>();
            var parameters = Get<IParameterManager>();
            // The file holds only T1, so asking for T2 makes LoadTypes create a new type in the
            // loaded family.
            var typeData = new TypeData
            {
                Path = path,
                TypeName = "T2",
                Parameters = new Dictionary<string, ParameterInfo>
                {
                    ["Code"] = new ParameterInfo { Type = GalritraParameterKind.Text, Value = "X-42" },
                    ["Width"] = new ParameterInfo { Type = GalritraParameterKind.Text, Value = "2.5" },
                    // only Text entries are written
                    ["Ignored"] = new ParameterInfo { Type = GalritraParameterKind.Number, Value = "1" },
                }
            };

            // One TypeData in gives one ElementType back.
            ElementType type = InTransaction(project, () => families.LoadTypes(project, new[] { typeData }));

            Assert.Equal("T2", type.Name);
            Assert.Equal("Cable Box", ((FamilySymbol)type).FamilyName);
            // The lookup takes the file name with its extension and finds both the file's T1 and
            // the new T2.
            Assert.Equal(new[] { "T1", "T2" }, families.GetFamilySymbolsWithFamilyName(project, "Cable Box.rfa").Select(s => s.Name).OrderBy(n => n));
            Assert.Equal("X-42", parameters.GetParameterValue(type, "Code"));
            // Width was given as the text "2.5" and reads back as the number 2.5, compared to nine
            // decimals.
            Assert.Equal(2.5, (double)parameters.GetParameterValue(type, "Width"), 9);

            // values in millimetres go in and come out through the unit conversion; text takes either decimal mark
            InTransaction(project, () => parameters.SetParameterValue(type, "Width", parameters.ConvertToAPI(600, GalritraDisplayUnitType.DUT_MILLIMETERS)));
            // 600 mm goes in as 600 / 304.8 ≈ 1.9685 ft and converts back to 600.
            Assert.Equal(600, parameters.ConvertFromAPI(GalritraDisplayUnitType.DUT_MILLIMETERS, (double)parameters.GetParameterValue(type, "Width")), 9);
            Assert.True(InTransaction(project, () => parameters.SetParameterValue(type, "Width", "1,5")));
            Assert.Equal(1.5, (double)parameters.GetParameterValue(type, "Width"), 9);
            // text that is no number sets nothing
            Assert.False(InTransaction(project, () => parameters.SetParameterValue(type, "Width", "wide")));
            // The failed set leaves the earlier 1.5 in place.
            Assert.Equal(1.5, (double)parameters.GetParameterValue(type, "Width"), 9);
            // An unknown parameter name and a read-only built-in parameter both return false
            // rather than throwing.
            Assert.False(InTransaction(project, () => parameters.SetParameterValue(type, "NoSuchParameter", 1.0)));
            Assert.False(InTransaction(project, () => parameters.SetParameterValue(type, GalritraBuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, "read only")));

            // a second load reuses the loaded family and the existing type
            ElementType again = InTransaction(project, () => families.LoadTypes(project, new[] { typeData }));
            // The same Id shows no second T2 was made.
            Assert.Equal(type.Id, again.Id);
            Assert.Single(families.GetFamilies(project).Where(f => f.Name == "Cable Box"));
        }

        [Fact]
        public void LookupTableIsWrittenIntoTheFamilyAndReadBack()
        {
            // Lookup tables live in the family document, so its path is not needed.
            FamilyFile("Tray Support", out Document family);
            var tables = Get<ILookupTableManager>();
            // The manager is tied to the family document and its own family before any table is
            // written or read.
            tables.Initialize(family, family.OwnerFamily.Id);
            string csv = Path.Combine(folder, "Sizes.csv");
            // The first header cell is empty for the row-name column; the other cells give name,
            // kind and unit split by "##", with Code's unit left empty.
            File.WriteAllLines(csv, new[] { ",Width##length##millimeters,Code##other##", "A,100,x1", "B,200,x2" });

            Assert.True(tables.WriteLookupTable(csv));
            // Each read is given a path of its own.
            DataTable table = tables.GetLookupTable("Sizes", Path.Combine(folder, "export.csv"));
            DataTable header = tables.GetLookupTable("Sizes", Path.Combine(folder, "export2.csv"), headerOnly: true);

            // Three columns: the row names plus Width and Code.
            Assert.Equal(3, table.Columns.Count);
            // Rows[1] is the second data row, B; every value comes back as text.
            Assert.Equal(new[] { "B", "200", "x2" }, table.Rows[1].ItemArray.Select(v => v.ToString()));
            Assert.Equal(3, header.Columns.Count);
            // With headerOnly the columns are kept and no rows are read.
            Assert.Equal(0, header.Rows.Count);
            Assert.Equal("200", tables.GetLookupTableCustomReader("Sizes", Path.Combine(folder, "export3.csv")).Rows[1][1]);
            // An unknown table name gives an empty DataTable instead of an exception.
            Assert.Equal(0, tables.GetLookupTable("Missing", Path.Combine(folder, "missing.csv")).Columns.Count);
        }

        [Fact]
        public void LookupTableErrorsAreReportedAndKeepTheOldTable()
        {
            FamilyFile("Tray Support", out Document family);
            var tables = Get<ILookupTableManager>();
            tables.Initialize(family, family.OwnerFamily.Id);
            string csv = Path.Combine(folder, "Sizes.csv");
            File.WriteAllLines(csv, new[] { ",Width##length##millimeters", "A,100" });
            Assert.True(tables.WriteLookupTable(csv));

            // A data row with more cells than the header fails the write, which returns false, and
            // the one row written before is still there.
            File.WriteAllLines(csv, new[] { ",Width##length##millimeters", "A,100,extra" });
            Assert.False(tables.WriteLookupTable(csv));
            Assert.Equal(1, tables.GetLookupTable("Sizes", Path.Combine(folder, "old.csv")).Rows.Count);

            // A header with no separator fails; with throwErrors the exception, exactly of type
            // Exception, carries that message.
            File.WriteAllLines(csv, new[] { "Width" });
            var separator = Assert.Throws<Exception>(() => tables.WriteLookupTable(csv, throwErrors: true));
            Assert.StartsWith("The CSV file header separator is invalid.", separator.Message);
            // Width has no "##" parts; the per-column message is on the InnerException, and the
            // column counts from 0 at the empty row-name cell, so Width is column 1.
            File.WriteAllLines(csv, new[] { ",Width", "A,100" });
            var headerError = Assert.Throws<Exception>(() => tables.WriteLookupTable(csv, throwErrors: true));
            Assert.Equal("The header Width in column 1 is invalid.", headerError.InnerException.Message);
        }

        [Fact]
        public void MepCurveTypesAreCreatedWithTheirSizesAndReused()
        {
            Document project = application.NewProjectDocument(UnitSystem.Metric);
            // Adds the MEP types a project template would bring, so pipe types exist to build on.
            ProjectContent.AddTo(project);
            var systems = Get<ISystemManager>();
            // Binds the manager to the project before any GetOrCreate call.
            systems.Initialize(project);
            // One foot is 304.8 mm, so mm is the foot length of 1 mm and 100 * mm ≈ 0.328 ft.
            double mm = 1 / 304.8;
            // Each size gives a nominal value with inner and outer values 5 mm and 10 mm around
            // it.
            var sizes = new List<MEPSize> { new MEPSize(100 * mm, 95 * mm, 105 * mm, true, true), new MEPSize(300 * mm, 290 * mm, 310 * mm, true, true) };
            var noRules = new List<RoutingRuleItem>();

            var duct = (DuctType)systems.GetOrCreateDuctType("Office Duct", false, DuctShape.Rectangular, sizes, noRules);
            Assert.Equal("Office Duct", duct.Name);
            Assert.Equal(ConnectorProfileType.Rectangular, duct.Shape);
            // Creating the duct type adds its sizes to the rectangular duct size settings.
            Assert.True(DuctSizeSettings.GetDuctSizeSettings(project)[DuctShape.Rectangular].Contains(300 * mm));
            // The name lookup ignores case, so "office duct" returns the type already made.
            Assert.Equal(duct.Id, systems.GetOrCreateDuctType("office duct", false, DuctShape.Rectangular, sizes, noRules).Id);

            var pipe = (PipeType)systems.GetOrCreatePipeType("PVC Pipe", false, "PVC", sizes, noRules);
            RoutingPreferenceRule segmentRule = pipe.RoutingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Segments, 0);
            var segment = (PipeSegment)project.GetElement(segmentRule.MEPPartId);
            // The new segment's name joins the material and the type name.
            Assert.Equal("PVC - PVC Pipe", segment.Name);
            Assert.Equal(new[] { 100 * mm, 300 * mm }, segment.GetSizes().Select(s => s.NominalDiameter));
            // The segment rule spans the smallest to the largest size, 100 mm to 300 mm.
            Assert.Equal(100 * mm, segmentRule.GetCriterion(0).MinimumSize, 9);
            Assert.Equal(300 * mm, segmentRule.GetCriterion(0).MaximumSize, 9);

            var conduitSizes = new List<ConduitSize> { new ConduitSize(20 * mm, 18 * mm, 20 * mm, 80 * mm, true, true), new ConduitSize(50 * mm, 47 * mm, 50 * mm, 200 * mm, true, true) };
            var conduit = (ConduitType)systems.GetOrCreateConduitType("EMT", true, "EMT Standard", conduitSizes, noRules);
            // The standard named in the call holds both conduit sizes, and the type's
            // size-standard parameter points at it.
            ConduitSizes standard = ConduitSizeSettings.GetConduitSizeSettings(project).Single(s => s.Key == "EMT Standard").Value;
            Assert.Equal(new[] { 20 * mm, 50 * mm }, standard.Select(s => s.NominalDiameter));
            Assert.Equal("EMT Standard", project.GetElement(conduit.get_Parameter(BuiltInParameter.CONDUIT_SIZE_STANDARD).AsElementId()).Name);

            var tray = (CableTrayType)systems.GetOrCreateCableTrayType("Ladder 100", true, CableTrayShape.Ladder, sizes, noRules);
            Assert.Equal(CableTrayShape.Ladder, tray.ShapeType);
            Assert.True(CableTraySizes.GetCableTraySizes(project).Contains(100 * mm));
            // A round tray shape gives null instead of a type.
            Assert.Null(systems.GetOrCreateCableTrayType("Round Tray", true, CableTrayShape.Round, sizes, noRules));
            // No transaction is left open after the calls.
            Assert.False(project.IsModifiable);
        }

        [Fact]
        public void GeometryRulesHoldForVectorsLinesAndPlacements()
        {
            var util = Get<IUtilManager>();

            // Codirectional ignores length but not sense, while parallel accepts opposite vectors;
            // a tilt of 0.01 in Y fails both.
            Assert.True(util.IsCodirectionalTo(XYZ.BasisX, new XYZ(2, 0, 0)));
            Assert.False(util.IsCodirectionalTo(XYZ.BasisX, -XYZ.BasisX));
            Assert.True(util.IsParallelTo(XYZ.BasisX, -XYZ.BasisX));
            Assert.False(util.IsParallelTo(XYZ.BasisX, new XYZ(1, 0.01, 0)));
            // The segments (0,0)–(2,2) and (0,2)–(2,0) cross at (1,1).
            Assert.True(util.GetIntersection(XYZ.Zero, new XYZ(2, 2, 0), new XYZ(0, 2, 0), new XYZ(2, 0, 0)).IsAlmostEqualTo(new XYZ(1, 1, 0)));
            // The lines would meet at (2,0), beyond the first segment's end at x = 1, so the
            // result is null.
            Assert.Null(util.GetIntersection2(XYZ.Zero, new XYZ(1, 0, 0), new XYZ(2, -1, 0), new XYZ(2, 1, 0)));
            // Both segments run along X, at y = 0 and y = 1, so they never meet and the result is
            // null.
            Assert.Null(util.GetIntersection(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, new XYZ(1, 1, 0)));
            // (3,4,5) keeps its X and Y and drops to z = 1, onto the plane through (0,0,1) with
            // normal Z.
            Assert.True(util.ClosestPointTo(new XYZ(3, 4, 5), new XYZ(0, 0, 1), XYZ.BasisZ).IsAlmostEqualTo(new XYZ(3, 4, 1)));
            Assert.Equal(1000, util.F2mm(util.Mm2F(1000)), 9);
            // The ends (1,0,0) and (-1,0,0) with 1 give (0,1,0), one unit from the chord's
            // midpoint at the origin.
            Assert.True(util.CalculatePointOnArc(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), 1).IsAlmostEqualTo(XYZ.BasisY));

            // a transform turned by the rotations of a position gives those rotations back
            var position = new PositionMatrix { Origin = new Coordinate { X = 1, Y = 2, Z = 3 }, RX = 30, RY = -20, RZ = 70 };
            var placement = new InstancePlacement { Position = position };
            // The X axis is turned first about Y by -20°, then about Z by 70°, then about X by
            // 30°; G2R turns degrees into radians.
            Assert.True(placement.GetHandOrientation().IsAlmostEqualTo(
                Transform.CreateRotation(XYZ.BasisX, util.G2R(30)).OfVector(Transform.CreateRotation(XYZ.BasisZ, util.G2R(70)).OfVector(Transform.CreateRotation(XYZ.BasisY, util.G2R(-20)).OfVector(XYZ.BasisX)))));
            // The frame multiplies the rotations in that same order, so it maps X just as the
            // placement does.
            var frame = Transform.CreateRotation(XYZ.BasisX, util.G2R(30)).Multiply(Transform.CreateRotation(XYZ.BasisZ, util.G2R(70))).Multiply(Transform.CreateRotation(XYZ.BasisY, util.G2R(-20)));
            frame.Origin = new XYZ(1, 2, 3);
            // The six values are compared one by one within 1e-9.
            Assert.Equal(util.ToEuclids(position), util.TransformToEuclids(frame), new ToleranceComparer());
            // A placement with no Position has no origin.
            Assert.Null(new InstancePlacement().GetOrigin());
        }

        [Fact]
        public void DrawSymbolDisplacesTheInstanceToThePlacement()
        {
            string path = FamilyFile("Luminaire", out _);
            Document project = application.NewProjectDocument(UnitSystem.Metric);
            var families = Get<IFamilyManager>();
            FamilySymbol symbol = (FamilySymbol)InTransaction(project, () => families.LoadTypes(project, new[] { new TypeData { Path = path, TypeName = "T1", Parameters = new Dictionary<string, ParameterInfo>() } }));
            // The placement stands at (10,5,0), turned 90° about Y and about Z.
            var placement = new InstancePlacement { Id = "7", Position = new PositionMatrix { Origin = new Coordinate { X = 10, Y = 5, Z = 0 }, RY = 90, RZ = 90 } };

            FamilyInstance instance = InTransaction(project, () => families.DrawSymbol(symbol, null, placement, null));

            Assert.True(((LocationPoint)instance.Location).Point.IsAlmostEqualTo(new XYZ(10, 5, 0)));
            Assert.True(instance.HandOrientation.IsAlmostEqualTo(placement.GetHandOrientation()));
            // DrawSymbol writes the new instance's Id into the placement.
            Assert.Equal(instance.Id.IntegerValue, placement.E_Id);
            // A placement with no position has no origin, and Displace returns false.
            Assert.False(InTransaction(project, () => Get<IDisplacementManager>().Displace(instance, new InstancePlacement())));
        }

        [Fact]
        public void SharedParameterIsBoundToProjectInformation()
        {
            Document project = application.NewProjectDocument(UnitSystem.Metric);
            var parameters = Get<IParameterManager>();
            // The shared parameter file is made in the test folder so nothing outside it is
            // touched.
            DefinitionFile file = parameters.GetSharedParameterFile(project, Path.Combine(folder, "shared.txt"));
            Definition definition = file.Groups.Create("IXDELIO").Definitions.Create(new ExternalDefinitionCreationOptions("uob_Project", SpecTypeId.String.Text));

            InTransaction(project, () => parameters.LinkDefinitionToObjects(project, definition, BindCategory.ProjectInformation, "PG_GENERAL", true));

            var binding = (ElementBinding)project.ParameterBindings.get_Item(definition);
            // The binding holds exactly one category, project information.
            Assert.Equal(new[] { (int)BuiltInCategory.OST_ProjectInformation }, binding.Categories.Cast<Category>().Select(c => c.Id.IntegerValue));
        }

        [Fact]
        public void ElementRulesForLineLocationsAndRefusedConnections()
        {
            Document project = application.NewProjectDocument(UnitSystem.Metric);
            ProjectContent.AddTo(project);
            var elements = Get<IElementManager>();

            // a wall along Y gets its width to the left in plan and its Z axis up, as a model line does
            Wall wall = InTransaction(project, () => Wall.Create(project, Line.CreateBound(XYZ.Zero, new XYZ(0, 10, 0)), ElementId.InvalidElementId, false));
            Transform transform = elements.GetTransform(wall);
            // For a wall running along +Y, the left side in plan is -X.
            Assert.True(transform.BasisY.IsAlmostEqualTo(-XYZ.BasisX));
            Assert.True(transform.BasisZ.IsAlmostEqualTo(XYZ.BasisZ));

            // the host's refusal reaches the caller as the host's own exception
            ElementId pipeType = new FilteredElementCollector(project).OfClass(typeof(PipeType)).FirstElementId();
            // Uses the first pipe type that ProjectContent added.
            Pipe pipe = InTransaction(project, () => Pipe.Create(project, ElementId.InvalidElementId, pipeType, ElementId.InvalidElementId, XYZ.Zero, new XYZ(10, 0, 0)));
            Connector connector = pipe.ConnectorManager.Lookup(0);
            // Joining a connector to itself is refused; Assert.Throws returns the exception, which
            // InTransaction hands back after committing.
            InTransaction(project, () => Assert.Throws<Autodesk.Revit.Exceptions.InvalidOperationException>(() => elements.ConnectConnector(connector, connector, true, false)));
        }

        /// <summary>
        /// GetHashCode returns 0 for every value so that hash lookups fall through to Equals, since
        /// tolerant equality cannot give matching hashes for near values.
        /// </summary>
        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-9;
            public int GetHashCode(double obj) => 0;
        }
    }
}
