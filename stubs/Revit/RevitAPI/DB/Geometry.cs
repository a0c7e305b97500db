// Stand-in for the Revit API: XYZ, UV and Transform, computed for real (internal length unit: feet).
using System;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        private readonly double x, y, z;

        public XYZ() { }
        public XYZ(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public double X => x;
        public double Y => y;
        public double Z => z;
        public double this[int index] => index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new ArgumentOutOfRangeException(nameof(index));

        public double GetLength() => Math.Sqrt(x * x + y * y + z * z);
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1.0) < 1e-9;
        public XYZ Normalize()
        {
            double length = GetLength();
            return length < 1e-12 ? new XYZ(0, 0, 0) : new XYZ(x / length, y / length, z / length);
        }

        public XYZ Add(XYZ source) => new XYZ(x + source.x, y + source.y, z + source.z);
        public XYZ Subtract(XYZ source) => new XYZ(x - source.x, y - source.y, z - source.z);
        public XYZ Negate() => new XYZ(-x, -y, -z);
        public XYZ Multiply(double value) => new XYZ(x * value, y * value, z * value);
        public XYZ Divide(double value) => new XYZ(x / value, y / value, z / value);
        public double DotProduct(XYZ source) => x * source.x + y * source.y + z * source.z;
        public XYZ CrossProduct(XYZ source) => new XYZ(y * source.z - z * source.y, z * source.x - x * source.z, x * source.y - y * source.x);
        public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));
        public double DistanceTo(XYZ source) => Subtract(source).GetLength();

        public double AngleTo(XYZ source)
        {
            double d = GetLength() * source.GetLength();
            if (d < 1e-12) return 0;
            double c = Math.Max(-1.0, Math.Min(1.0, DotProduct(source) / d));
            return Math.Acos(c);
        }

        /// <summary>Angle from this vector to source, counter-clockwise about normal, in [0, 2π).</summary>
        public double AngleOnPlaneTo(XYZ source, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = Subtract(n.Multiply(DotProduct(n)));
            XYZ b = source.Subtract(n.Multiply(source.DotProduct(n)));
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(x - source.x) <= tolerance && Math.Abs(y - source.y) <= tolerance && Math.Abs(z - source.z) <= tolerance;

        public static bool IsWithinLengthLimits(XYZ point) => Math.Abs(point.x) < 1e6 && Math.Abs(point.y) < 1e6 && Math.Abs(point.z) < 1e6;

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double v) => a.Multiply(v);
        public static XYZ operator *(double v, XYZ a) => a.Multiply(v);
        public static XYZ operator /(XYZ a, double v) => a.Divide(v);

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", x, y, z);
    }

    public partial class UV
    {
        private readonly double u, v;
        public UV() { }
        public UV(double u, double v) { this.u = u; this.v = v; }
        public double U => u;
        public double V => v;
        public static UV Zero => new UV(0, 0);
        public double DistanceTo(UV source) => Math.Sqrt((u - source.u) * (u - source.u) + (v - source.v) * (v - source.v));
        public UV Add(UV source) => new UV(u + source.u, v + source.v);
        public UV Subtract(UV source) => new UV(u - source.u, v - source.v);
        public static UV operator +(UV a, UV b) => a.Add(b);
        public static UV operator -(UV a, UV b) => a.Subtract(b);
    }

    /// <summary>An affine transform: three basis vectors and an origin.</summary>
    public partial class Transform
    {
        private XYZ origin = XYZ.Zero, basisX = XYZ.BasisX, basisY = XYZ.BasisY, basisZ = XYZ.BasisZ;

        public Transform(Transform source)
        {
            origin = source.origin; basisX = source.basisX; basisY = source.basisY; basisZ = source.basisZ;
        }

        private Transform() { }

        public static Transform Identity => new Transform();

        public XYZ Origin { get => origin; set => origin = value; }
        public XYZ BasisX { get => basisX; set => basisX = value; }
        public XYZ BasisY { get => basisY; set => basisY = value; }
        public XYZ BasisZ { get => basisZ; set => basisZ = value; }

        public bool IsIdentity => origin.IsZeroLength() && basisX.IsAlmostEqualTo(XYZ.BasisX) && basisY.IsAlmostEqualTo(XYZ.BasisY) && basisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool IsTranslation => basisX.IsAlmostEqualTo(XYZ.BasisX) && basisY.IsAlmostEqualTo(XYZ.BasisY) && basisZ.IsAlmostEqualTo(XYZ.BasisZ);
        /// <summary>
        /// Only pairwise orthogonality is tested here, so a basis whose vectors differ in length
        /// still counts as conformal, whereas in Revit a conformal transform also needs basis
        /// vectors of equal length.
        /// </summary>
        public bool IsConformal => Math.Abs(basisX.DotProduct(basisY)) < 1e-9 && Math.Abs(basisY.DotProduct(basisZ)) < 1e-9 && Math.Abs(basisX.DotProduct(basisZ)) < 1e-9;
        public bool HasReflection => basisX.TripleProduct(basisY, basisZ) < 0;
        public double Scale => basisX.GetLength();
        public double Determinant => basisX.TripleProduct(basisY, basisZ);

        public static Transform CreateTranslation(XYZ vector) => new Transform { origin = vector };

        /// <summary>Rotation by angle (radians, right-handed) about an axis through point.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            Transform r = CreateRotation(axis, angle);
            r.origin = point.Subtract(r.OfVector(point));
            return r;
        }

        public static Transform CreateRotation(XYZ axis, double angle)
        {
            XYZ a = axis.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            XYZ Col(XYZ e) => e.Multiply(c).Add(a.CrossProduct(e).Multiply(s)).Add(a.Multiply(a.DotProduct(e) * t));
            return new Transform { basisX = Col(XYZ.BasisX), basisY = Col(XYZ.BasisY), basisZ = Col(XYZ.BasisZ) };
        }

        public static Transform CreateReflection(Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            XYZ Reflect(XYZ e) => e.Subtract(n.Multiply(2 * n.DotProduct(e)));
            var t = new Transform { basisX = Reflect(XYZ.BasisX), basisY = Reflect(XYZ.BasisY), basisZ = Reflect(XYZ.BasisZ) };
            t.origin = n.Multiply(2 * n.DotProduct(plane.Origin));
            return t;
        }

        public XYZ OfPoint(XYZ point) => origin.Add(OfVector(point));
        public XYZ OfVector(XYZ vec) => basisX.Multiply(vec.X).Add(basisY.Multiply(vec.Y)).Add(basisZ.Multiply(vec.Z));

        public Transform Multiply(Transform right) => new Transform
        {
            origin = OfPoint(right.origin),
            basisX = OfVector(right.basisX),
            basisY = OfVector(right.basisY),
            basisZ = OfVector(right.basisZ)
        };

        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public Transform ScaleBasis(double scale) => new Transform { origin = origin, basisX = basisX.Multiply(scale), basisY = basisY.Multiply(scale), basisZ = basisZ.Multiply(scale) };
        public Transform ScaleBasisAndOrigin(double scale) => new Transform { origin = origin.Multiply(scale), basisX = basisX.Multiply(scale), basisY = basisY.Multiply(scale), basisZ = basisZ.Multiply(scale) };

        /// <summary>The inverse through the adjugate of the 3x3 part.</summary>
        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                if (Math.Abs(det) < 1e-15) throw new Exceptions.InvalidOperationException("The transform is not invertible.");
                XYZ r0 = basisY.CrossProduct(basisZ).Divide(det);
                XYZ r1 = basisZ.CrossProduct(basisX).Divide(det);
                XYZ r2 = basisX.CrossProduct(basisY).Divide(det);
                var inv = new Transform
                {
                    basisX = new XYZ(r0.X, r1.X, r2.X),
                    basisY = new XYZ(r0.Y, r1.Y, r2.Y),
                    basisZ = new XYZ(r0.Z, r1.Z, r2.Z)
                };
                inv.origin = inv.OfVector(origin).Negate();
                return inv;
            }
        }

        public bool AlmostEqual(Transform right) =>
            origin.IsAlmostEqualTo(right.origin) && basisX.IsAlmostEqualTo(right.basisX) && basisY.IsAlmostEqualTo(right.basisY) && basisZ.IsAlmostEqualTo(right.basisZ);
    }

    public partial class Plane
    {
        private XYZ origin, normal, xVec, yVec;
        private Plane() { }

        public XYZ Origin => origin;
        public XYZ Normal => normal;
        public XYZ XVec => xVec;
        public XYZ YVec => yVec;

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            XYZ n = normal.Normalize();
            XYZ x = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(n).Normalize() : XYZ.BasisX.CrossProduct(n).Normalize().CrossProduct(n).Negate().Normalize();
            if (x.IsZeroLength()) x = XYZ.BasisX;
            return new Plane { origin = origin, normal = n, xVec = x, yVec = n.CrossProduct(x) };
        }

        /// <summary>
        /// The two vectors are normalized and the normal is taken from their cross product without
        /// any check, whereas Revit rejects a basis whose vectors are not unit length or not
        /// orthogonal.
        /// </summary>
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) =>
            new Plane { origin = origin, xVec = basisX.Normalize(), yVec = basisY.Normalize(), normal = basisX.CrossProduct(basisY).Normalize() };

        public static Plane CreateByThreePoints(XYZ point1, XYZ point2, XYZ point3)
        {
            XYZ x = point2.Subtract(point1).Normalize();
            XYZ n = x.CrossProduct(point3.Subtract(point1)).Normalize();
            return new Plane { origin = point1, xVec = x, normal = n, yVec = n.CrossProduct(x) };
        }

        /// <summary>Signed distance from the plane to point along the normal is subtracted: result lies on the plane.</summary>
        public void Project(XYZ point, out UV uv, out double distance)
        {
            XYZ d = point.Subtract(origin);
            uv = new UV(d.DotProduct(xVec), d.DotProduct(yVec));
            distance = Math.Abs(d.DotProduct(normal));
        }
    }
}
