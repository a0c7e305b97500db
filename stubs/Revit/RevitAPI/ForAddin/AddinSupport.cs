// Stand-in for the Revit API: the members that the add-in calls and the rest of the stand-in lacked —
// family parameter descriptions (tooltips), the project's DataStorage elements with their extensible-storage
// filter, Entity's disposal and element bounding boxes (the stand-in keeps no solid geometry, so an element's
// box is the point of its location).
using System;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class FamilyManager
    {
        /// <summary>Sets the tooltip text of a family parameter.</summary>
        public void SetDescription(FamilyParameter familyParameter, string description)
        {
            if (familyParameter == null) throw new Exceptions.ArgumentNullException(nameof(familyParameter));
            familyParameter.description = description ?? string.Empty;
        }
    }

    public partial class FamilyParameter
    {
        internal string description = string.Empty;
    }

    public partial class Element
    {
        /// <summary>The element's extents: the stand-in has no geometry, so it is its location point (or curve ends); null without a location.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            var points = location is LocationPoint point ? new[] { point.Point }
                : location is LocationCurve curve ? new[] { curve.Curve.GetEndPoint(0), curve.Curve.GetEndPoint(1) } : null;
            if (points == null) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
            };
        }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Entity : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>An element with no geometry that only carries extensible-storage entities.</summary>
    public partial class DataStorage : Element
    {
        public static DataStorage Create(Document document)
        {
            document.EnsureModifiable();
            return document.AddElement(new DataStorage { name = string.Empty });
        }
    }

    /// <summary>Passes elements that hold an entity of the schema.</summary>
    public partial class ExtensibleStorageFilter : ElementQuickFilter
    {
        private readonly Guid schemaGuid;

        public ExtensibleStorageFilter(Guid schemaGuid) : this(schemaGuid, false) { }

        public ExtensibleStorageFilter(Guid schemaGuid, bool inverted)
        {
            this.schemaGuid = schemaGuid;
            this.inverted = inverted;
        }

        internal override bool Matches(Element element) => element.entities.ContainsKey(schemaGuid);
    }
}
