// Stand-in for the Revit API: the MEP, annotation and size-table enumerations that the managers (002) name.
namespace Autodesk.Revit.DB
{
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, MasterSurface = 4, Reference = 8, Undefined = 16 }
    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
    public enum Domain { DomainUndefined = 0, DomainHvac = 1, DomainElectrical = 2, DomainPiping = 3, DomainCableTrayConduit = 4 }

    /// <summary>Part types of fittings; cable tray fittings take the values 35-42 (trapezoidal) and 43-50 (ladder).</summary>
    public enum PartType
    {
        /// <summary>
        /// This stub defines only twelve part types; Revit's PartType has many more, such as Offset
        /// and Wye, so any value outside 0 to 11 has no name here.
        /// </summary>
        Undefined = 0, Normal = 1, Elbow = 2, Tee = 3, Transition = 4, Cross = 5, Cap = 6, TapPerpendicular = 7,
        TapAdjustable = 8, Union = 9, MultiPort = 10, FlexHose = 11
    }

    public enum RoutingPreferenceRuleGroupType
    {
        Undefined = -1, Segments = 0, Elbows = 1, Junctions = 2, Crosses = 3, Transitions = 4, Unions = 5,
        MechanicalJoints = 6, TransitionsRectangularToRound = 7, TransitionsRectangularToOval = 8, TransitionsOvalToRound = 9, Caps = 10
    }

    public enum PreferredJunctionType { Tee = 0, Tap = 1 }

    public enum TextAlignFlags
    {
        TEF_ALIGN_LEFT = 1, TEF_ALIGN_RIGHT = 2, TEF_ALIGN_CENTER = 4, TEF_ALIGN_TOP = 8, TEF_ALIGN_MIDDLE = 16, TEF_ALIGN_BOTTOM = 32
    }

    public enum HorizontalTextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum VerticalTextAlignment { Top = 0, Middle = 1, Bottom = 2 }

    public enum FamilySizeTableErrorType
    {
        Undefined = 0, InvalidSeparator = 1, InvalidHeaderValue = 2, NumberOfColumnsMismatch = 3, ErrorOpeningFile = 4, Success = 5
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctShape { Round = 0, Rectangular = 1, Oval = 2 }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum CableTrayShape { Trapezoidal = 0, Ladder = 1, Round = 2, Rectangular = 3 }
    public enum WiringType { Arc = 0, Chamfer = 1 }
}

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>The managers import this namespace but use none of its types.</summary>
    internal static class NamespaceMarker { }
}
