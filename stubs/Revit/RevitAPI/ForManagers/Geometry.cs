// Stand-in for the Revit API: the geometry members the managers (002) call: bounding boxes, spline curves,
// tessellation, element geometry (the stand-in keeps no solids, so an element's geometry is empty) and
// ElementTransformUtils, which moves and rotates elements through their locations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class BoundingBoxXYZ : APIObject
    {
        internal XYZ min = XYZ.Zero, max = XYZ.Zero;
        internal Transform transform = Transform.Identity;

        public BoundingBoxXYZ() { }

        public XYZ Min { get => min; set => min = value; }
        public XYZ Max { get => max; set => max = value; }
        public Transform Transform { get => transform; set => transform = value; }
        public bool Enabled { get; set; } = true;
    }

    public abstract partial class Curve
    {
        /// <summary>Points along the curve; a line gives its two end points.</summary>
        public virtual IList<XYZ> Tessellate()
        {
            const int segments = 16;
            return Enumerable.Range(0, segments + 1).Select(i => Evaluate((double)i / segments, true)).ToList();
        }

        /// <summary>Bounds an unbound curve at the given parameters (lengths along its direction).</summary>
        public void MakeBound(double startParameter, double endParameter)
        {
            // Only an unbound Line is bounded here, and an unbound arc or other curve is left as
            // it is, whereas Revit bounds those too. The parameters are distances from the line's
            // origin along its direction.
            if (this is Line line && !bound)
            {
                p0 = line.origin.Add(line.direction.Multiply(startParameter));
                p1 = line.origin.Add(line.direction.Multiply(endParameter));
                bound = true;
            }
        }
    }

    public partial class Line
    {
        public override IList<XYZ> Tessellate() => new List<XYZ> { p0, p1 };
    }

    /// <summary>A spline through control points, evaluated piecewise linearly.</summary>
    public partial class HermiteSpline : Curve
    {
        internal List<XYZ> controlPoints = new List<XYZ>();

        internal HermiteSpline() { }

        public IList<XYZ> ControlPoints => controlPoints.ToList();

        /// <summary>
        /// The periodic argument is ignored, so the spline is always open here, whereas in Revit a
        /// periodic spline closes on itself.
        /// </summary>
        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            if (controlPoints == null || controlPoints.Count < 2) throw new Exceptions.ArgumentException("A spline needs two points.", nameof(controlPoints));
            return new HermiteSpline { controlPoints = controlPoints.ToList(), p0 = controlPoints[0], p1 = controlPoints[controlPoints.Count - 1] };
        }

        /// <summary>
        /// Length here is the length of the polyline through the control points. Revit measures the
        /// smooth spline, which is never shorter than that polyline.
        /// </summary>
        public override double Length => Tessellate().Zip(Tessellate().Skip(1), (a, b) => a.DistanceTo(b)).Sum();

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double t = Math.Max(0, Math.Min(1, parameter)) * (controlPoints.Count - 1);
            int i = Math.Min((int)Math.Floor(t), controlPoints.Count - 2);
            return controlPoints[i].Add(controlPoints[i + 1].Subtract(controlPoints[i]).Multiply(t - i));
        }

        public override IList<XYZ> Tessellate() => controlPoints.ToList();
        public override Curve CreateTransformed(Transform transform) => Create(controlPoints.Select(transform.OfPoint).ToList(), false);
        public override Curve CreateReversed() => Create(Enumerable.Reverse(controlPoints).ToList(), false);
    }

    public partial class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal List<GeometryObject> objects = new List<GeometryObject>();
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        internal GeometryElement symbolGeometry = new GeometryElement();
        internal Transform transform = Transform.Identity;
        public GeometryElement GetSymbolGeometry() => symbolGeometry;
        /// <summary>
        /// This gives the symbol geometry without placing it by the instance's transform, unlike
        /// Revit, which gives instance geometry in model coordinates.
        /// </summary>
        public GeometryElement GetInstanceGeometry() => symbolGeometry;
    }

    public partial class Solid : GeometryObject
    {
        internal List<Face> faces = new List<Face>();
        public IEnumerable<Face> Faces => faces;
        public double SurfaceArea => faces.Sum(f => f.Area);
    }

    public abstract partial class Face : GeometryObject
    {
        internal double area;
        internal Reference reference;
        public double Area => area;
        public Reference Reference => reference;
    }

    public partial class PlanarFace : Face
    {
        internal XYZ origin = XYZ.Zero, xVector = XYZ.BasisX, yVector = XYZ.BasisY;
        public XYZ Origin => origin;
        public XYZ XVector => xVector;
        public XYZ YVector => yVector;
        public XYZ FaceNormal => xVector.CrossProduct(yVector).Normalize();
    }

    public partial class Element
    {
        /// <summary>The stand-in keeps no solid geometry: an element's geometry is empty.</summary>
        public GeometryElement get_Geometry(Options options) => new GeometryElement();
    }

    public partial class FamilyInstance
    {
        /// <summary>
        /// This is always false here. Revit returns true when an instance's geometry differs from
        /// its symbol's default, for example after cuts or joins.
        /// </summary>
        public bool HasModifiedGeometry() => false;
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>Moves the element's location; true when it has one.</summary>
        public static bool MoveElement(Document document, ElementId elementToMove, XYZ translation)
        {
            document.EnsureModifiable();
            Element element = document.GetElement(elementToMove) ?? throw new Exceptions.ArgumentException("The element is not in the document.", nameof(elementToMove));
            return element.Location?.Move(translation) ?? false;
        }

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            foreach (ElementId id in elementsToMove) MoveElement(document, id, translation);
        }

        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle)
        {
            document.EnsureModifiable();
            Element element = document.GetElement(elementToRotate) ?? throw new Exceptions.ArgumentException("The element is not in the document.", nameof(elementToRotate));
            element.Location?.Rotate(axis, angle);
        }

        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            foreach (ElementId id in elementsToRotate) RotateElement(document, id, axis, angle);
        }
    }

    /// <summary>Elements the managers recognise by class only.</summary>
    public partial class ModelCurve : Element { internal ModelCurve() { } }
    public partial class Group : Element { internal Group() { } }
    public partial class AssemblyInstance : Element { internal AssemblyInstance() { } }

    public partial class ReferencePlane : Element
    {
        internal ReferencePlane() { categoryId = new ElementId(BuiltInCategory.OST_ReferencePlanes); }
    }

    public partial class ViewFamilyType : ElementType { internal ViewFamilyType() { } }

    public partial class ViewSet : IEnumerable
    {
        internal readonly List<View> items = new List<View>();
        public int Size => items.Count;
        public bool Insert(View view) { if (items.Contains(view)) return false; items.Add(view); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class Material
    {
        internal bool useRenderAppearanceForShading;
        public bool UseRenderAppearanceForShading
        {
            get => useRenderAppearanceForShading;
            set { document?.EnsureModifiable(); useRenderAppearanceForShading = value; }
        }
    }

    public partial class FilteredElementCollector : IDisposable
    {
        public void Dispose() { }
    }
}
