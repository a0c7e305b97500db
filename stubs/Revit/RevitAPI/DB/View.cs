// Stand-in for the Revit API: views and levels of a document.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined = 0,
        FloorPlan = 1,
        EngineeringPlan = 2,
        AreaPlan = 3,
        CeilingPlan = 4,
        Elevation = 5,
        Section = 6,
        Detail = 7,
        ThreeD = 8,
        Schedule = 9,
        DraftingView = 10,
        DrawingSheet = 11,
        Legend = 12,
        Report = 13,
        ProjectBrowser = 14,
        SystemBrowser = 15,
        CostReport = 16,
        LoadsReport = 17,
        PresureLossReport = 18,
        ColumnSchedule = 19,
        PanelSchedule = 20,
        Walkthrough = 21,
        Rendering = 22,
        Internal = 23
    }

    public enum ViewFamily
    {
        Invalid = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        Elevation = 3,
        Section = 4,
        ThreeDimensional = 5,
        Schedule = 6,
        Drafting = 7,
        Sheet = 8,
        Legend = 9,
        StructuralPlan = 10
    }

    public partial class View : Element
    {
        internal ViewType viewType = ViewType.FloorPlan;
        internal bool isTemplate;
        internal int scale = 100;
        internal ElementId genLevelId = ElementId.InvalidElementId;
        /// <summary>
        /// This default points down, away from the viewer, whereas Revit's ViewDirection points
        /// toward the viewer (+Z in a plan). RightDirection negates it, so up +Y still gives right
        /// +X, as in Revit.
        /// </summary>
        internal XYZ viewDirection = new XYZ(0, 0, -1);
        internal XYZ upDirection = XYZ.BasisY;
        internal XYZ origin = XYZ.Zero;

        internal View() { categoryId = new ElementId(BuiltInCategory.OST_Views); }

        public ViewType ViewType => viewType;
        public bool IsTemplate => isTemplate;
        public int Scale { get => scale; set { document?.EnsureModifiable(); scale = value; } }
        public Level GenLevel => document?.GetElement(genLevelId) as Level;
        public XYZ ViewDirection => viewDirection;
        public XYZ UpDirection => upDirection;
        public XYZ RightDirection => upDirection.CrossProduct(viewDirection.Negate()).Normalize();
        public XYZ Origin => origin;
        public bool CanBePrinted => !isTemplate;

        internal override bool VisibleIn(ElementId viewId) => false;
    }

    public partial class ViewPlan : View { internal ViewPlan() { } }

    public partial class View3D : View
    {
        internal bool isPerspective;
        internal View3D() { viewType = ViewType.ThreeD; viewDirection = new XYZ(-1, 1, -1).Normalize(); upDirection = new XYZ(-1, 1, 2).Normalize(); }
        public bool IsPerspective => isPerspective;
    }

    public partial class ViewSheet : View { internal ViewSheet() { viewType = ViewType.DrawingSheet; categoryId = new ElementId(BuiltInCategory.OST_Sheets); } }

    public partial class Level : Element
    {
        internal double elevation;

        internal Level() { categoryId = new ElementId(BuiltInCategory.OST_Levels); }

        public double Elevation
        {
            get => elevation;
            set { document?.EnsureModifiable(); elevation = value; }
        }

        /// <summary>
        /// This always equals Elevation here. In Revit it is measured from the project origin,
        /// whatever the level's elevation base.
        /// </summary>
        public double ProjectElevation => elevation;

        public static Level Create(Document document, double elevation)
        {
            document.EnsureModifiable();
            int n = document.ElementsOf<Level>().Count() + 1;
            var level = new Level { elevation = elevation, name = "Level " + n };
            document.AddElement(level);
            level.AddBuiltInParameter(BuiltInParameter.LEVEL_ELEV, "Elevation", SpecTypeId.Length, elevation);
            level.AddBuiltInParameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY, "Building Story", SpecTypeId.Boolean.YesNo, 1);
            return level;
        }
    }
}
