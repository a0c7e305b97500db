// Stand-in for the Revit API: MEP connectors, MEP curves (ducts, pipes, cable trays, conduits, wires) and their
// types with fittings and routing preferences. A curve has an end connector at each end of its location line;
// connections are kept on both elements and follow transactions like the rest of the document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    /// <summary>One connection of one connector of an element to a connector of another element.</summary>
    internal class ConnectorLink
    {
        public int Index;
        public ElementId OtherId;
        public int OtherIndex;
    }

    public partial class Element
    {
        internal List<ConnectorLink> connectorLinks;
        internal List<ConnectorLink> Links => connectorLinks ?? (connectorLinks = new List<ConnectorLink>());

        /// <summary>The connectors the element has; none unless it is an MEP curve.</summary>
        internal virtual int ConnectorCount => 0;
    }

    public partial class Connector : IConnector
    {
        internal readonly Element owner;
        internal readonly int index;

        internal Connector(Element owner, int index) { this.owner = owner; this.index = index; }

        public Element Owner => owner;
        public int Id => index;
        /// <summary>
        /// Every connector reports End here. Revit also has other connector types, for example
        /// Curve connectors along a duct or pipe where taps join.
        /// </summary>
        public ConnectorType ConnectorType => ConnectorType.End;
        public Domain Domain => (owner as MEPCurve)?.Domain ?? Domain.DomainUndefined;
        public ConnectorProfileType Shape => (owner as MEPCurve)?.ProfileShape ?? ConnectorProfileType.Invalid;

        /// <summary>The end of the curve; setting it moves that end.</summary>
        public XYZ Origin
        {
            get => (owner.Location as LocationCurve)?.Curve.GetEndPoint(index) ?? XYZ.Zero;
            set
            {
                owner.document?.EnsureModifiable();
                if (owner.Location is LocationCurve location)
                {
                    location.curve = index == 0 ? Line.CreateBound(value, location.curve.GetEndPoint(1)) : Line.CreateBound(location.curve.GetEndPoint(0), value);
                }
            }
        }

        /// <summary>Origin at the connector, Z pointing out of the element, X across it (horizontal where it can be).</summary>
        public Transform CoordinateSystem
        {
            get
            {
                Curve curve = (owner.Location as LocationCurve)?.Curve;
                // Z follows the straight chord from one end to the other. For a spline curve (flex
                // duct, flex pipe or a wire with more than two vertices) this is not the end
                // tangent that Revit gives.
                XYZ along = curve == null ? XYZ.BasisZ : curve.GetEndPoint(1).Subtract(curve.GetEndPoint(0)).Normalize();
                XYZ z = index == 0 ? along.Negate() : along;
                XYZ x = XYZ.BasisZ.CrossProduct(z);
                x = x.IsZeroLength() ? XYZ.BasisX : x.Normalize();
                var t = Transform.Identity;
                t.Origin = Origin;
                t.BasisX = x;
                t.BasisY = z.CrossProduct(x);
                t.BasisZ = z;
                return t;
            }
        }

        public double Radius => Shape == ConnectorProfileType.Round ? ((MEPCurve)owner).Diameter / 2 : throw new Exceptions.InvalidOperationException("The connector is not round.");
        public double Width => Shape != ConnectorProfileType.Round ? ((MEPCurve)owner).Width : throw new Exceptions.InvalidOperationException("The connector is round.");
        public double Height => Shape != ConnectorProfileType.Round ? ((MEPCurve)owner).Height : throw new Exceptions.InvalidOperationException("The connector is round.");

        /// <summary>
        /// These three system-type properties only check the domain and then always give
        /// UndefinedSystemType. Revit reports the system classification the connector actually has.
        /// </summary>
        public DuctSystemType DuctSystemType => Domain == Domain.DomainHvac ? DuctSystemType.UndefinedSystemType : throw new Exceptions.InvalidOperationException("The connector is not a duct connector.");
        public PipeSystemType PipeSystemType => Domain == Domain.DomainPiping ? PipeSystemType.UndefinedSystemType : throw new Exceptions.InvalidOperationException("The connector is not a pipe connector.");
        public ElectricalSystemType ElectricalSystemType => Domain == Domain.DomainElectrical ? ElectricalSystemType.UndefinedSystemType : throw new Exceptions.InvalidOperationException("The connector is not an electrical connector.");

        public bool IsConnected => owner.Links.Any(l => l.Index == index);

        public ConnectorSet AllRefs
        {
            get
            {
                var set = new ConnectorSet();
                foreach (ConnectorLink link in owner.Links.Where(l => l.Index == index))
                {
                    Element other = owner.document?.GetElement(link.OtherId);
                    if (other != null) set.Insert(new Connector(other, link.OtherIndex));
                }
                return set;
            }
        }

        public bool IsConnectedTo(Connector other) => other != null && owner.Links.Any(l => l.Index == index && l.OtherId == other.owner.Id && l.OtherIndex == other.index);

        public void ConnectTo(Connector other)
        {
            owner.document?.EnsureModifiable();
            if (other == null) throw new Exceptions.ArgumentNullException(nameof(other));
            if (Equals(other)) throw new Exceptions.InvalidOperationException("A connector cannot connect to itself.");
            if (IsConnectedTo(other)) return;
            owner.Links.Add(new ConnectorLink { Index = index, OtherId = other.owner.Id, OtherIndex = other.index });
            other.owner.Links.Add(new ConnectorLink { Index = other.index, OtherId = owner.Id, OtherIndex = index });
        }

        public void DisconnectFrom(Connector other)
        {
            owner.document?.EnsureModifiable();
            if (other == null || !IsConnectedTo(other)) throw new Exceptions.InvalidOperationException("The connectors are not connected.");
            owner.Links.RemoveAll(l => l.Index == index && l.OtherId == other.owner.Id && l.OtherIndex == other.index);
            other.owner.Links.RemoveAll(l => l.Index == other.index && l.OtherId == owner.Id && l.OtherIndex == index);
        }

        public override bool Equals(object obj) => obj is Connector c && c.owner.Id == owner.Id && c.index == index;
        public override int GetHashCode() => owner.Id.GetHashCode() * 31 + index;
    }

    public partial interface IConnector { }

    public partial class ConnectorSet : IEnumerable
    {
        internal readonly List<Connector> items = new List<Connector>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Insert(Connector connector) { if (connector != null && !items.Contains(connector)) items.Add(connector); }
        public void Erase(Connector connector) => items.Remove(connector);
        public bool Contains(Connector connector) => items.Contains(connector);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
    }

    public partial class ConnectorSetIterator : IEnumerator
    {
        private readonly List<Connector> items;
        private int position = -1;
        internal ConnectorSetIterator(List<Connector> items) { this.items = items; }
        public object Current => items[position];
        public bool MoveNext() => ++position < items.Count;
        public void Reset() { position = -1; }
    }

    public partial class ConnectorManager
    {
        internal readonly Element owner;
        internal ConnectorManager(Element owner) { this.owner = owner; }

        public Element Owner => owner;

        public ConnectorSet Connectors
        {
            get
            {
                var set = new ConnectorSet();
                for (int i = 0; i < owner.ConnectorCount; i++) set.Insert(new Connector(owner, i));
                return set;
            }
        }

        public ConnectorSet UnusedConnectors
        {
            get
            {
                var set = new ConnectorSet();
                foreach (Connector c in Connectors) if (!c.IsConnected) set.Insert(c);
                return set;
            }
        }

        public Connector Lookup(int index) => index >= 0 && index < owner.ConnectorCount ? new Connector(owner, index) : null;
    }

    /// <summary>A connector placed in a family document.</summary>
    public partial class ConnectorElement : Element
    {
        internal ConnectorElement() { categoryId = new ElementId(BuiltInCategory.OST_Connectors); }
    }

    public partial class MEPModel
    {
        /// <summary>Family instances carry no connectors in the stand-in.</summary>
        public ConnectorManager ConnectorManager => new ConnectorManager(owner);
    }

    public partial class FabricationPart : Element
    {
        internal FabricationPart() { }
        /// <summary>
        /// A fabrication part has no connectors in this stub because it keeps the Element default
        /// of zero connectors. In Revit, fabrication parts carry connectors.
        /// </summary>
        public ConnectorManager ConnectorManager => new ConnectorManager(this);
    }

    public partial class MEPSize
    {
        internal double nominalDiameter, innerDiameter, outerDiameter;
        internal bool usedInSizeLists, usedInSizing;

        public MEPSize(double nominalDiameter, double innerDiameter, double outerDiameter, bool usedInSizeLists, bool usedInSizing)
        {
            this.nominalDiameter = nominalDiameter;
            this.innerDiameter = innerDiameter;
            this.outerDiameter = outerDiameter;
            this.usedInSizeLists = usedInSizeLists;
            this.usedInSizing = usedInSizing;
        }

        public double NominalDiameter => nominalDiameter;
        public double InnerDiameter => innerDiameter;
        public double OuterDiameter => outerDiameter;
        public bool UsedInSizeLists => usedInSizeLists;
        public bool UsedInSizing => usedInSizing;
    }

    /// <summary>A run of duct, pipe, tray, conduit or wire along its location line, sized by its parameters.</summary>
    public abstract partial class MEPCurve : Element
    {
        internal ElementId systemTypeId = ElementId.InvalidElementId;

        internal abstract Domain Domain { get; }
        internal override int ConnectorCount => 2;

        internal ConnectorProfileType ProfileShape =>
            document?.GetElement(typeId) is MEPCurveType type ? type.ProfileShape : ConnectorProfileType.Round;

        public ConnectorManager ConnectorManager => new ConnectorManager(this);
        public MEPCurveType MEPCurveType => document?.GetElement(typeId) as MEPCurveType;
        public Level ReferenceLevel => document?.GetElement(levelId) as Level;

        public double Diameter
        {
            get
            {
                if (ProfileShape != ConnectorProfileType.Round) throw new Exceptions.InvalidOperationException("The curve is not round.");
                return get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM)?.AsDouble() ?? 0;
            }
        }

        public double Width => get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.AsDouble() ?? 0;
        public double Height => get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsDouble() ?? 0;

        /// <summary>Puts a new curve into the document with its size parameters (the type's first size, or 100 mm).</summary>
        internal static T Make<T>(Document document, ElementId typeId, ElementId levelId, ElementId systemTypeId, Curve curve, BuiltInCategory category) where T : MEPCurve, new()
        {
            document.EnsureModifiable();
            if (!(document.GetElement(typeId) is MEPCurveType type)) throw new Exceptions.ArgumentException("The type is not an MEP curve type of the document.", nameof(typeId));
            if (curve.Length < 1e-6) throw new Exceptions.ArgumentException("The curve is too short.");
            var element = new T { typeId = typeId, levelId = levelId ?? ElementId.InvalidElementId, systemTypeId = systemTypeId ?? ElementId.InvalidElementId, categoryId = new ElementId(category) };
            element.location = new LocationCurve(curve);
            document.AddElement(element);
            // Every new curve gets 100 mm, that is 100 / 304.8 ≈ 0.328 feet, as its diameter,
            // width and height alike, whatever its type. Revit sizes a new duct or pipe from its
            // type and routing preferences instead.
            double size = 100 / 304.8;
            element.AddBuiltInParameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "Diameter", SpecTypeId.Length, size);
            element.AddBuiltInParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM, "Width", SpecTypeId.Length, size);
            element.AddBuiltInParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, "Height", SpecTypeId.Length, size);
            return element;
        }
    }

    /// <summary>The type of an MEP curve: its fittings and routing preferences.</summary>
    public abstract partial class MEPCurveType : ElementType
    {
        internal ElementId elbow = ElementId.InvalidElementId, tee = ElementId.InvalidElementId, tap = ElementId.InvalidElementId,
            cross = ElementId.InvalidElementId, transition = ElementId.InvalidElementId, union = ElementId.InvalidElementId,
            multiShapeTransition = ElementId.InvalidElementId;
        internal RoutingPreferenceManager routingPreferences;

        internal virtual ConnectorProfileType ProfileShape => ConnectorProfileType.Round;

        public FamilySymbol Elbow { get => Fitting(elbow); set => elbow = SetFitting(value); }
        public FamilySymbol Tee { get => Fitting(tee); set => tee = SetFitting(value); }
        public FamilySymbol Tap { get => Fitting(tap); set => tap = SetFitting(value); }
        public FamilySymbol Cross { get => Fitting(cross); set => cross = SetFitting(value); }
        public FamilySymbol Transition { get => Fitting(transition); set => transition = SetFitting(value); }
        public FamilySymbol Union { get => Fitting(union); set => union = SetFitting(value); }
        public FamilySymbol MultiShapeTransition { get => Fitting(multiShapeTransition); set => multiShapeTransition = SetFitting(value); }

        public RoutingPreferenceManager RoutingPreferenceManager
        {
            get
            {
                routingPreferences = routingPreferences ?? new RoutingPreferenceManager();
                routingPreferences.owner = this;
                return routingPreferences;
            }
        }

        private FamilySymbol Fitting(ElementId id) => document?.GetElement(id) as FamilySymbol;

        private ElementId SetFitting(FamilySymbol symbol)
        {
            document?.EnsureModifiable();
            return symbol?.Id ?? ElementId.InvalidElementId;
        }

        /// <summary>Makes a type of a document's default content.</summary>
        internal static T Make<T>(Document document, string name, BuiltInCategory category) where T : MEPCurveType, new()
        {
            var type = new T { name = name, categoryId = new ElementId(category) };
            document.AddElement(type);
            return type;
        }
    }

    public partial class MEPSystemType : ElementType
    {
        internal MEPSystemType() { }
    }

    public partial class RoutingPreferenceManager
    {
        [NonSerialized] internal MEPCurveType owner;
        internal Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>> groups = new Dictionary<RoutingPreferenceRuleGroupType, List<RoutingPreferenceRule>>();
        internal PreferredJunctionType preferredJunctionType = PreferredJunctionType.Tee;

        internal RoutingPreferenceManager() { }

        public ElementId OwnerId => owner?.Id ?? ElementId.InvalidElementId;

        public PreferredJunctionType PreferredJunctionType
        {
            get => preferredJunctionType;
            set { owner?.document?.EnsureModifiable(); preferredJunctionType = value; }
        }

        public int GetNumberOfRules(RoutingPreferenceRuleGroupType groupType) => groups.TryGetValue(groupType, out var rules) ? rules.Count : 0;

        public RoutingPreferenceRule GetRule(RoutingPreferenceRuleGroupType groupType, int index)
        {
            if (index < 0 || index >= GetNumberOfRules(groupType)) throw new Exceptions.ArgumentOutOfRangeException(nameof(index));
            return groups[groupType][index];
        }

        public void AddRule(RoutingPreferenceRuleGroupType groupType, RoutingPreferenceRule rule)
        {
            owner?.document?.EnsureModifiable();
            if (groupType == RoutingPreferenceRuleGroupType.Undefined) throw new Exceptions.ArgumentException("The group is undefined.", nameof(groupType));
            if (!groups.TryGetValue(groupType, out var rules)) groups[groupType] = rules = new List<RoutingPreferenceRule>();
            rules.Add(rule ?? throw new Exceptions.ArgumentNullException(nameof(rule)));
        }

        public void RemoveRule(RoutingPreferenceRuleGroupType groupType, int index)
        {
            owner?.document?.EnsureModifiable();
            if (index < 0 || index >= GetNumberOfRules(groupType)) throw new Exceptions.ArgumentOutOfRangeException(nameof(index));
            groups[groupType].RemoveAt(index);
        }
    }

    public partial class RoutingPreferenceRule
    {
        internal ElementId partId;
        internal string description;
        internal List<PrimarySizeCriterion> criteria = new List<PrimarySizeCriterion>();

        public RoutingPreferenceRule(ElementId MEPPartId, string description)
        {
            partId = MEPPartId;
            this.description = description;
        }

        public ElementId MEPPartId => partId;
        public string Description => description;
        public int NumberOfCriteria => criteria.Count;
        public void AddCriterion(PrimarySizeCriterion criterion) => criteria.Add(criterion ?? throw new Exceptions.ArgumentNullException(nameof(criterion)));
        public PrimarySizeCriterion GetCriterion(int index) => criteria[index];
    }

    public partial class PrimarySizeCriterion
    {
        internal double minimumSize, maximumSize;

        public PrimarySizeCriterion(double minimumSize, double maximumSize)
        {
            if (minimumSize > maximumSize) throw new Exceptions.ArgumentException("The minimum size is larger than the maximum size.");
            this.minimumSize = minimumSize;
            this.maximumSize = maximumSize;
        }

        public static PrimarySizeCriterion All() => new PrimarySizeCriterion(0, double.MaxValue);
        public static PrimarySizeCriterion None() => new PrimarySizeCriterion(0, 0);
        public double MinimumSize => minimumSize;
        public double MaximumSize => maximumSize;
        public bool IsEqual(PrimarySizeCriterion other) => other != null && other.minimumSize == minimumSize && other.maximumSize == maximumSize;
    }

    public partial class WallType : ElementType { internal WallType() { categoryId = new ElementId(BuiltInCategory.OST_Walls); } }

    public partial class Wall : Element
    {
        internal Wall() { categoryId = new ElementId(BuiltInCategory.OST_Walls); }

        /// <summary>A straight wall along the curve on the level, of the document's first wall type when it has one.</summary>
        public static Wall Create(Document document, Curve curve, ElementId levelId, bool structural)
        {
            document.EnsureModifiable();
            if (curve == null) throw new Exceptions.ArgumentNullException(nameof(curve));
            // Revit places such a wall with the document's default wall type. This stub takes the
            // first wall type it finds, or an invalid id when there is none, and sets no height or
            // offset.
            var wall = new Wall { levelId = levelId, typeId = document.ElementsOf<WallType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId };
            wall.location = new LocationCurve(curve);
            return document.AddElement(wall);
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3 }

    public partial class Duct : MEPCurve
    {
        internal override Domain Domain => Domain.DomainHvac;

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            if (!(document.GetElement(ductTypeId) is DuctType)) throw new Exceptions.ArgumentException("The type is not a duct type.", nameof(ductTypeId));
            return Make<Duct>(document, ductTypeId, levelId, systemTypeId, Line.CreateBound(startPoint, endPoint), BuiltInCategory.OST_DuctCurves);
        }

        /// <summary>
        /// Revit makes a placeholder duct here. This stub makes an ordinary duct, the same as
        /// Create does.
        /// </summary>
        public static Duct CreatePlaceholder(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Create(document, systemTypeId, ductTypeId, levelId, startPoint, endPoint);
    }

    public partial class FlexDuct : MEPCurve
    {
        internal override Domain Domain => Domain.DomainHvac;

        public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
        {
            if (!(document.GetElement(ductTypeId) is FlexDuctType)) throw new Exceptions.ArgumentException("The type is not a flex duct type.", nameof(ductTypeId));
            return Make<FlexDuct>(document, ductTypeId, levelId, systemTypeId, HermiteSpline.Create(points, false), BuiltInCategory.OST_FlexDuctCurves);
        }
    }

    public partial class DuctType : MEPCurveType
    {
        internal ConnectorProfileType shape = ConnectorProfileType.Round;
        internal override ConnectorProfileType ProfileShape => shape;
        public ConnectorProfileType Shape => shape;
    }

    public partial class FlexDuctType : MEPCurveType
    {
        internal ConnectorProfileType shape = ConnectorProfileType.Round;
        internal override ConnectorProfileType ProfileShape => shape;
        public ConnectorProfileType Shape => shape;
    }

    public partial class MechanicalSystemType : MEPSystemType
    {
        internal MechanicalSystemType() { categoryId = new ElementId(BuiltInCategory.OST_DuctSystem); }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType { UndefinedSystemType = 0, SupplyHydronic = 1, ReturnHydronic = 2, DomesticColdWater = 3 }

    public partial class Pipe : MEPCurve
    {
        internal override Domain Domain => Domain.DomainPiping;

        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            if (!(document.GetElement(pipeTypeId) is PipeType)) throw new Exceptions.ArgumentException("The type is not a pipe type.", nameof(pipeTypeId));
            return Make<Pipe>(document, pipeTypeId, levelId, systemTypeId, Line.CreateBound(startPoint, endPoint), BuiltInCategory.OST_PipeCurves);
        }

        /// <summary>
        /// Revit makes a placeholder pipe here. This stub makes an ordinary pipe, the same as
        /// Create does.
        /// </summary>
        public static Pipe CreatePlaceholder(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Create(document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
    }

    public partial class FlexPipe : MEPCurve
    {
        internal override Domain Domain => Domain.DomainPiping;

        public static FlexPipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, IList<XYZ> points)
        {
            if (!(document.GetElement(pipeTypeId) is FlexPipeType)) throw new Exceptions.ArgumentException("The type is not a flex pipe type.", nameof(pipeTypeId));
            return Make<FlexPipe>(document, pipeTypeId, levelId, systemTypeId, HermiteSpline.Create(points, false), BuiltInCategory.OST_FlexPipeCurves);
        }
    }

    public partial class PipeType : MEPCurveType { }
    public partial class FlexPipeType : MEPCurveType { }

    public partial class PipingSystemType : MEPSystemType
    {
        internal PipingSystemType() { categoryId = new ElementId(BuiltInCategory.OST_PipingSystem); }
    }

    public partial class PipeScheduleType : ElementType
    {
        internal PipeScheduleType() { }

        public static PipeScheduleType Create(Document document, string name)
        {
            document.EnsureModifiable();
            if (document.ElementsOf<PipeScheduleType>().Any(p => p.Name == name)) throw new Exceptions.ArgumentException("The name is already in use.", nameof(name));
            return document.AddElement(new PipeScheduleType { name = name });
        }
    }

    /// <summary>A pipe segment: a material and schedule with its sizes.</summary>
    public partial class PipeSegment : ElementType
    {
        internal ElementId materialId = ElementId.InvalidElementId, scheduleTypeId = ElementId.InvalidElementId;
        internal List<MEPSize> sizes = new List<MEPSize>();
        internal string description = string.Empty;

        internal PipeSegment() { categoryId = new ElementId(BuiltInCategory.OST_PipeCurves); }

        public ElementId MaterialId => materialId;
        public ElementId ScheduleTypeId => scheduleTypeId;
        public ICollection<MEPSize> GetSizes() => sizes.ToList();

        public string Description
        {
            get => description;
            set { document?.EnsureModifiable(); description = value ?? string.Empty; }
        }

        /// <summary>The segment is named "material - schedule".</summary>
        public static PipeSegment Create(Document document, ElementId materialId, ElementId scheduleId, ICollection<MEPSize> sizeSet)
        {
            document.EnsureModifiable();
            if (!(document.GetElement(materialId) is Material material)) throw new Exceptions.ArgumentException("The material is not in the document.", nameof(materialId));
            if (!(document.GetElement(scheduleId) is PipeScheduleType schedule)) throw new Exceptions.ArgumentException("The schedule is not in the document.", nameof(scheduleId));
            if (sizeSet == null || sizeSet.Count == 0) throw new Exceptions.ArgumentException("A segment needs sizes.", nameof(sizeSet));
            var segment = new PipeSegment { name = material.Name + " - " + schedule.Name, materialId = materialId, scheduleTypeId = scheduleId, sizes = sizeSet.ToList() };
            return document.AddElement(segment);
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType { UndefinedSystemType = 0, PowerCircuit = 1, Data = 2, Communication = 3 }

    public partial class CableTray : MEPCurve
    {
        internal override Domain Domain => Domain.DomainCableTrayConduit;

        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId)
        {
            if (!(document.GetElement(cableTrayType) is CableTrayType)) throw new Exceptions.ArgumentException("The type is not a cable tray type.", nameof(cableTrayType));
            return Make<CableTray>(document, cableTrayType, levelId, ElementId.InvalidElementId, Line.CreateBound(startPoint, endPoint), BuiltInCategory.OST_CableTray);
        }
    }

    public partial class Conduit : MEPCurve
    {
        internal override Domain Domain => Domain.DomainCableTrayConduit;
    }

    public partial class CableTrayType : MEPCurveType
    {
        internal bool isWithFitting = true;
        internal CableTrayShape shapeType = CableTrayShape.Trapezoidal;
        internal override ConnectorProfileType ProfileShape => ConnectorProfileType.Rectangular;
        public bool IsWithFitting => isWithFitting;
        public CableTrayShape ShapeType => shapeType;
    }

    public partial class ConduitType : MEPCurveType
    {
        internal bool isWithFitting = true;
        public bool IsWithFitting => isWithFitting;
    }

    public partial class WireType : ElementType { internal WireType() { categoryId = new ElementId(BuiltInCategory.OST_Wire); } }

    public partial class Wire : MEPCurve
    {
        internal ElementId viewId = ElementId.InvalidElementId;
        internal WiringType wiringType;

        internal override Domain Domain => Domain.DomainElectrical;

        public WiringType WiringType => wiringType;

        /// <summary>A wire through the vertices in a view, connected to the given connectors at its ends.</summary>
        public static Wire Create(Document document, ElementId wireTypeId, ElementId viewId, WiringType wiringType, IList<XYZ> vertexPoints, Connector startConnectorTo, Connector endConnectorTo)
        {
            document.EnsureModifiable();
            if (!(document.GetElement(wireTypeId) is WireType)) throw new Exceptions.ArgumentException("The type is not a wire type.", nameof(wireTypeId));
            if (vertexPoints == null || vertexPoints.Count < 2) throw new Exceptions.ArgumentException("A wire needs two points.", nameof(vertexPoints));
            var wire = new Wire { typeId = wireTypeId, viewId = viewId, wiringType = wiringType, categoryId = new ElementId(BuiltInCategory.OST_Wire) };
            // The shape ignores wiringType: two vertices give a line and more give a spline
            // through them. In Revit, the arc or chamfer wiring type decides the shape.
            wire.location = new LocationCurve(vertexPoints.Count == 2 ? (Curve)Line.CreateBound(vertexPoints[0], vertexPoints[1]) : HermiteSpline.Create(vertexPoints, false));
            document.AddElement(wire);
            if (startConnectorTo != null) new Connector(wire, 0).ConnectTo(startConnectorTo);
            if (endConnectorTo != null) new Connector(wire, 1).ConnectTo(endConnectorTo);
            return wire;
        }
    }
}
