// Stand-in for the Revit API: element locations, curves and references, computed for real.
using System;

namespace Autodesk.Revit.DB
{
    public abstract partial class APIObject : IDisposable
    {
        /// <summary>
        /// Always false in this stub, while Revit reports whether the object is actually read-only.
        /// </summary>
        public bool IsReadOnly => false;
        /// <summary>
        /// Releases nothing here, while Revit's Dispose frees the native object behind the wrapper.
        /// </summary>
        public virtual void Dispose() { }
    }

    public abstract partial class GeometryObject : APIObject
    {
        /// <summary>
        /// This value, IsElementGeometry and Id are fixed for every geometry object in this stub,
        /// while Revit reports each object's own graphics style, element-geometry flag and id.
        /// </summary>
        public ElementId GraphicsStyleId => ElementId.InvalidElementId;
        public bool IsElementGeometry => true;
        public int Id => 0;
    }

    public abstract partial class Location : APIObject
    {
        internal Element owner;

        public virtual bool Move(XYZ translation) => false;
        public virtual bool Rotate(Line axis, double angle) => false;
    }

    public partial class LocationPoint : Location
    {
        internal XYZ point;
        internal double rotation;

        internal LocationPoint(XYZ point) { this.point = point; }

        public XYZ Point
        {
            get => point;
            set { owner?.document?.EnsureModifiable(); point = value; }
        }

        public double Rotation => rotation;

        public override bool Move(XYZ translation)
        {
            owner?.document?.EnsureModifiable();
            point = point.Add(translation);
            return true;
        }

        /// <summary>Rotates the point about a vertical axis and turns the element with it.</summary>
        public override bool Rotate(Line axis, double angle)
        {
            owner?.document?.EnsureModifiable();
            Transform t = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin);
            point = t.OfPoint(point);
            rotation = (rotation + angle) % (2 * Math.PI);
            if (owner is FamilyInstance fi)
            {
                fi.handOrientation = t.OfVector(fi.handOrientation);
                fi.facingOrientation = t.OfVector(fi.facingOrientation);
            }
            return true;
        }
    }

    public partial class LocationCurve : Location
    {
        internal Curve curve;
        internal LocationCurve(Curve curve) { this.curve = curve; }

        public Curve Curve
        {
            get => curve;
            set { owner?.document?.EnsureModifiable(); curve = value; }
        }

        public override bool Move(XYZ translation)
        {
            owner?.document?.EnsureModifiable();
            curve = curve.CreateTransformed(Transform.CreateTranslation(translation));
            return true;
        }

        public override bool Rotate(Line axis, double angle)
        {
            owner?.document?.EnsureModifiable();
            curve = curve.CreateTransformed(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
            return true;
        }
    }

    public abstract partial class Curve : GeometryObject
    {
        internal XYZ p0, p1;
        internal bool bound = true;

        public bool IsBound => bound;
        public virtual double Length => p0.DistanceTo(p1);
        public double ApproximateLength => Length;
        public XYZ GetEndPoint(int index) => index == 0 ? p0 : index == 1 ? p1 : throw new Exceptions.ArgumentOutOfRangeException(nameof(index));
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        public abstract Curve CreateReversed();
        public virtual XYZ ComputeDerivativeDirection(double parameter) => p1.Subtract(p0).Normalize();
    }

    public partial class Line : Curve
    {
        internal XYZ origin, direction;

        private Line() { }

        public XYZ Origin => origin;
        public XYZ Direction => direction;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < 1.0 / 256 / 12) throw new Exceptions.ArgumentException("The curve is too short.");
            return new Line { p0 = endpoint1, p1 = endpoint2, origin = endpoint1, direction = endpoint2.Subtract(endpoint1).Normalize() };
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction) =>
            new Line { origin = origin, direction = direction.Normalize(), p0 = origin, p1 = origin.Add(direction.Normalize()), bound = false };

        public override double Length => bound ? p0.DistanceTo(p1) : double.PositiveInfinity;

        public override XYZ Evaluate(double parameter, bool normalized) =>
            normalized ? p0.Add(p1.Subtract(p0).Multiply(parameter)) : origin.Add(direction.Multiply(parameter));

        public override Curve CreateTransformed(Transform transform) =>
            bound ? CreateBound(transform.OfPoint(p0), transform.OfPoint(p1)) : CreateUnbound(transform.OfPoint(origin), transform.OfVector(direction));

        public override Curve CreateReversed() => bound ? CreateBound(p1, p0) : CreateUnbound(origin, direction.Negate());

        /// <summary>The closest point of the line (or segment) to point.</summary>
        public XYZ Project(XYZ point)
        {
            double t = point.Subtract(origin).DotProduct(direction);
            if (bound) t = Math.Max(0, Math.Min(Length, t));
            return origin.Add(direction.Multiply(t));
        }
    }

    public enum ElementReferenceType
    {
        REFERENCE_TYPE_NONE = 0,
        REFERENCE_TYPE_LINEAR = 1,
        REFERENCE_TYPE_SURFACE = 2,
        REFERENCE_TYPE_FOREIGN = 3,
        REFERENCE_TYPE_INSTANCE = 4,
        REFERENCE_TYPE_CUT_EDGE = 5,
        REFERENCE_TYPE_MESH = 6
    }

    public partial class Reference
    {
        internal ElementId elementId;
        internal XYZ globalPoint;
        internal ElementReferenceType referenceType = ElementReferenceType.REFERENCE_TYPE_NONE;

        public Reference(Element element) { elementId = element.Id; }
        internal Reference(ElementId id, XYZ point) { elementId = id; globalPoint = point; }

        public ElementId ElementId => elementId;
        /// <summary>
        /// Always invalid here, while Revit gives the id of the element inside a linked model for a
        /// reference taken through a link.
        /// </summary>
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public XYZ GlobalPoint => globalPoint;
        public ElementReferenceType ElementReferenceType => referenceType;
        /// <summary>
        /// Gives only the element's UniqueId, or the id as text when the document has no such
        /// element, while Revit's string also encodes which part of the element the reference
        /// points to.
        /// </summary>
        public string ConvertToStableRepresentation(Document document) => document.GetElement(elementId)?.UniqueId ?? elementId.ToString();
        public static Reference ParseFromStableRepresentation(Document document, string representation) =>
            document.GetElement(representation) is Element e ? new Reference(e) : null;
    }
}
