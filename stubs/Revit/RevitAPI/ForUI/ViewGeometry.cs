// Stand-in for the Revit API: the view members the UI managers (008) call: a view's crop box and work plane
// (SketchPlane), Outline, and BoundingBoxIntersectsFilter. The stand-in keeps no solids, so an element's extent
// is taken from its location: the point of a LocationPoint, the end points of a LocationCurve; an element
// without a location has no extent and meets no box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        internal bool cropBoxActive;
        internal BoundingBoxXYZ cropBox = new BoundingBoxXYZ { Min = new XYZ(-100, -100, -100), Max = new XYZ(100, 100, 100) };
        internal ElementId sketchPlaneId = ElementId.InvalidElementId;

        public bool CropBoxActive
        {
            get => cropBoxActive;
            set { document?.EnsureModifiable(); cropBoxActive = value; }
        }

        /// <summary>The crop box in the view's coordinates; its Transform takes them to model coordinates.</summary>
        public BoundingBoxXYZ CropBox
        {
            get => new BoundingBoxXYZ { Min = cropBox.Min, Max = cropBox.Max, Transform = cropBox.Transform };
            set
            {
                document?.EnsureModifiable();
                cropBox = new BoundingBoxXYZ { Min = value.Min, Max = value.Max, Transform = value.Transform };
            }
        }

        /// <summary>The view's work plane; null until one is set.</summary>
        public SketchPlane SketchPlane
        {
            get => document?.GetElement(sketchPlaneId) as SketchPlane;
            set { document?.EnsureModifiable(); sketchPlaneId = value?.Id ?? ElementId.InvalidElementId; }
        }
    }

    public partial class SketchPlane : Element
    {
        internal Plane plane;

        internal SketchPlane() { }

        public static SketchPlane Create(Document document, Plane plane)
        {
            if (plane == null) throw new Exceptions.ArgumentNullException(nameof(plane));
            document.EnsureModifiable();
            return document.AddElement(new SketchPlane { plane = plane });
        }
    }

    public partial class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }

        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;

        public bool Intersects(Outline outline, double tolerance) =>
            !IsEmpty && !outline.IsEmpty &&
            outline.MinimumPoint.X <= MaximumPoint.X + tolerance && outline.MaximumPoint.X >= MinimumPoint.X - tolerance &&
            outline.MinimumPoint.Y <= MaximumPoint.Y + tolerance && outline.MaximumPoint.Y >= MinimumPoint.Y - tolerance &&
            outline.MinimumPoint.Z <= MaximumPoint.Z + tolerance && outline.MaximumPoint.Z >= MinimumPoint.Z - tolerance;
    }

    /// <summary>Passes elements whose extent meets the outline.</summary>
    public partial class BoundingBoxIntersectsFilter : ElementQuickFilter
    {
        private readonly Outline outline;

        public BoundingBoxIntersectsFilter(Outline outline)
        {
            this.outline = outline ?? throw new Exceptions.ArgumentNullException(nameof(outline));
        }

        internal override bool Matches(Element element)
        {
            List<XYZ> points;
            switch (element.Location)
            {
                case LocationPoint locationPoint:
                    points = new List<XYZ> { locationPoint.Point };
                    break;
                case LocationCurve locationCurve:
                    points = new List<XYZ> { locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1) };
                    break;
                default:
                    return false;
            }
            var extent = new Outline(
                new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)));
            return outline.Intersects(extent, 0.0);
        }
    }
}
