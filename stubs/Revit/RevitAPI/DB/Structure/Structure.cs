// Stand-in for the Revit API: structural types and the analytical model of an element.
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0,
        Beam = 1,
        Brace = 2,
        Column = 3,
        Footing = 4,
        UnknownFraming = 5
    }

    /// <summary>The analytical counterpart of a structural element (older API: reached from the element).</summary>
    public partial class AnalyticalModel : Element
    {
        internal ElementId physicalId = ElementId.InvalidElementId;
        internal AnalyticalModel() { }
        public ElementId GetElementId() => physicalId;
        internal override bool DependsOn(ElementId id) => physicalId == id || base.DependsOn(id);
    }

    /// <summary>Newer API: analytical elements associated with physical ones through a manager.</summary>
    public partial class AnalyticalToPhysicalAssociationManager
    {
        private readonly Document document;
        private AnalyticalToPhysicalAssociationManager(Document document) { this.document = document; }

        public static AnalyticalToPhysicalAssociationManager GetAnalyticalToPhysicalAssociationManager(Document document) =>
            new AnalyticalToPhysicalAssociationManager(document);

        public ElementId GetAssociatedElementId(ElementId elementId)
        {
            AnalyticalModel analytical = document.ElementsOf<AnalyticalModel>().FirstOrDefault(a => a.physicalId == elementId);
            if (analytical != null) return analytical.Id;
            return document.GetElement(elementId) is AnalyticalModel a2 ? a2.physicalId : ElementId.InvalidElementId;
        }

        public bool HasAssociation(ElementId elementId) => GetAssociatedElementId(elementId) != ElementId.InvalidElementId;

        public void AddAssociation(ElementId analyticalElementId, ElementId physicalElementId)
        {
            document.EnsureModifiable();
            if (document.GetElement(analyticalElementId) is AnalyticalModel a) a.physicalId = physicalElementId;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The analytical model made for this element, or null when it has none.</summary>
        public Structure.AnalyticalModel GetAnalyticalModel() =>
            document?.ElementsOf<Structure.AnalyticalModel>().FirstOrDefault(a => a.physicalId == id);
    }
}
