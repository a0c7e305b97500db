// Stand-in for the Revit API: the MEP and annotation content that a project template brings (duct, pipe,
// conduit and cable tray types, a conduit standard, system types, a pipe schedule, a text and a wire type).
// A project made from scratch has none of it; ProjectContent.AddTo puts it into a project, once.
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

[assembly: InternalsVisibleTo("Galritra.Revit.Managers.Tests")]
[assembly: InternalsVisibleTo("IXDELIO.Revit.Addin.Jobs.Tests")]

namespace Autodesk.Revit.DB
{
    internal static class ProjectContent
    {
        internal static void AddTo(Document document)
        {
            if (document.IsFamilyDocument || document.ElementsOf<MEPCurveType>().Any()) return;
            using (var transaction = new Transaction(document, "Template content"))
            {
                bool own = !document.IsModifiable;
                if (own) transaction.Start();

                foreach (var shape in new[] { ConnectorProfileType.Round, ConnectorProfileType.Rectangular, ConnectorProfileType.Oval })
                {
                    DuctType duct = MEPCurveType.Make<DuctType>(document, "Default " + shape, BuiltInCategory.OST_DuctCurves);
                    duct.shape = shape;
                    duct.AddBuiltInParameter(BuiltInParameter.RBS_DUCT_CLASSIFICATION_PARAM, "Classification", SpecTypeId.String.Text, shape + " Duct", true);
                }
                foreach (var shape in new[] { ConnectorProfileType.Round, ConnectorProfileType.Rectangular })
                {
                    FlexDuctType flex = MEPCurveType.Make<FlexDuctType>(document, "Flex " + shape, BuiltInCategory.OST_FlexDuctCurves);
                    flex.shape = shape;
                    FlexInserts(flex);
                }
                MEPCurveType.Make<PipeType>(document, "Default", BuiltInCategory.OST_PipeCurves);
                FlexInserts(MEPCurveType.Make<FlexPipeType>(document, "Default Flex", BuiltInCategory.OST_FlexPipeCurves));

                var standard = new ConduitStandardType { name = "Default Standard" };
                foreach (double mm in new[] { 16.0, 20.0, 25.0, 32.0 })
                {
                    standard.sizes.sizes.Add(new ConduitSize(mm / 304.8, (mm - 2) / 304.8, mm / 304.8, 4 * mm / 304.8, true, true));
                }
                document.AddElement(standard);
                foreach (bool withFitting in new[] { true, false })
                {
                    ConduitType conduit = MEPCurveType.Make<ConduitType>(document, withFitting ? "Conduit with Fittings" : "Conduit without Fittings", BuiltInCategory.OST_Conduit);
                    conduit.isWithFitting = withFitting;
                    SizeInserts(conduit);
                    conduit.AddBuiltInParameter(BuiltInParameter.CONDUIT_SIZE_STANDARD, "Standard", SpecTypeId.Reference.Material, standard.Id);
                }
                foreach (var tray in new[] { (CableTrayShape.Trapezoidal, true), (CableTrayShape.Ladder, true), (CableTrayShape.Trapezoidal, false) })
                {
                    CableTrayType type = MEPCurveType.Make<CableTrayType>(document, tray.Item1 + (tray.Item2 ? " with Fittings" : " without Fittings"), BuiltInCategory.OST_CableTray);
                    type.shapeType = tray.Item1;
                    type.isWithFitting = tray.Item2;
                    SizeInserts(type);
                }

                document.AddElement(new MechanicalSystemType { name = "Supply Air" });
                document.AddElement(new PipingSystemType { name = "Domestic Cold Water" });
                document.AddElement(new PipeScheduleType { name = "Standard" });
                document.AddElement(new WireType { name = "Default Wire" });
                document.AddElement(new WallType { name = "Generic - 200mm" });
                TextNoteType text = document.AddElement(new TextNoteType { name = "2.5mm Arial" });
                text.AddBuiltInParameter(BuiltInParameter.TEXT_SIZE, "Text Size", SpecTypeId.Length, 2.5 / 304.8);
                text.AddBuiltInParameter(BuiltInParameter.TEXT_FONT, "Text Font", SpecTypeId.String.Text, "Arial");

                if (own) transaction.Commit();
            }
        }

        private static void FlexInserts(MEPCurveType type)
        {
            type.AddBuiltInParameter(BuiltInParameter.RBS_FLEX_DIAM_INSERT, "Diameter Insert", SpecTypeId.Reference.Material, ElementId.InvalidElementId);
            type.AddBuiltInParameter(BuiltInParameter.RBS_FLEX_UNION_INSERT, "Union Insert", SpecTypeId.Reference.Material, ElementId.InvalidElementId);
        }

        private static void SizeInserts(MEPCurveType type)
        {
            type.AddBuiltInParameter(BuiltInParameter.CONDUIT_SIZE_END_SIZE, "End Size", SpecTypeId.Reference.Material, ElementId.InvalidElementId);
            type.AddBuiltInParameter(BuiltInParameter.CONDUIT_SIZE_INSERT_SIZE, "Insert Size", SpecTypeId.Reference.Material, ElementId.InvalidElementId);
        }
    }
}
