using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Extensions;
using Galritra.ClientTools.Revit.Models;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// General geometry, unit and text tools. Lengths are Revit feet unless a member says mm;
    /// angles are radians unless a member says degrees. Euclids are six values: a position and,
    /// for transforms and positions, the rotations about X, Y and Z that are applied in the order
    /// Y, Z, X about the global axes (as the element manager rotates elements).
    /// </summary>
    internal class UtilManager : IUtilManager
    {
        /// <summary>
        /// The characters taken for a decimal separator in user input.
        /// </summary>
        public const string ILLEGAL_CHARACTERS = ".,";

        /// <summary>
        /// Exact by definition, as twelve inches of 25.4 mm, so 1 ft = 304.8 mm and EqualPointF is
        /// 1/304.8 ≈ 0.00328 ft.
        /// </summary>
        private const double MmPerFoot = 304.8;

        /// <summary>
        /// Two directions within this angle (0.1 degree) count as parallel.
        /// </summary>
        private const double AngleTolerance = Math.PI / 1800;

        /// <summary>
        /// 1e-11 is the default for IsZero and IsEqual, and the relative parallel limit in
        /// LineParameters.
        /// </summary>
        private static readonly double Epsilon = Math.Pow(10.0, -11.0);

        /// <summary>
        /// This is an absolute tolerance in feet for degenerate lengths and bounding box edges, far
        /// tighter than EqualPointF.
        /// </summary>
        public double EqualPoint => 1e-9;

        /// <summary>
        /// One millimetre in feet.
        /// </summary>
        public double EqualPointF => 1 / MmPerFoot;

        /// <summary>
        /// Each array needs at least three values.
        /// </summary>
        public bool AreConnectorsInLine(double[] position1, double[] direction1, double[] position2, double[] direction2, bool connectorsFacing = true)
        {
            return AreConnectorsInLine(Double2XYZ(position1), Double2XYZ(direction1), Double2XYZ(position2), Double2XYZ(direction2), connectorsFacing);
        }

        /// <summary>
        /// True when the directions are opposite (facing) or equal (not facing) within 0.1 degree,
        /// and the second position lies on the first axis. A zero direction never counts as in
        /// line.
        /// </summary>
        public bool AreConnectorsInLine(XYZ position1, XYZ direction1, XYZ position2, XYZ direction2, bool connectorsFacing = true)
        {
            // facing connectors point at each other, the others point the same way
            if (!IsCodirectionalTo(direction1, connectorsFacing ? direction2.Negate() : direction2))
            {
                return false;
            }

            var between = position2 - position1;
            // IsParallelTo rejects a near-zero vector, so positions within 1 mm of each other need
            // their own test.
            return between.GetLength() < EqualPointF || IsParallelTo(direction1, between);
        }

        public XYZ CalculatePointOnArc(XYZ arcStart, XYZ arcEnd, double bulge)
        {
            // The bulge is the tangent of a quarter of the arc angle, positive counterclockwise in
            // the XY plane; the arc's midpoint lies off the chord's midpoint by the sagitta.
            var chord = arcEnd - arcStart;
            var middle = MidPoint(arcStart, arcEnd);
            // A zero bulge is a straight segment, and a zero chord has no normal to offset along.
            if (IsZero(bulge) || chord.GetLength() < EqualPoint)
            {
                return middle;
            }

            // Example: chord 2 and bulge 1 (a half circle) give sagitta 1, the radius.
            var sagitta = bulge * chord.GetLength() / 2;
            // Only the chord's XY part sets the offset, and the offset stays horizontal.
            var leftNormal = new XYZ(-chord.Y, chord.X, 0).Normalize();
            return middle - leftNormal.Multiply(sagitta);
        }

        public XYZ ClosestPointTo(Autodesk.Revit.DB.Plane plane, XYZ point)
        {
            return ClosestPointTo(point, plane.Origin, plane.Normal);
        }

        /// <summary>
        /// planeNormal need not be a unit vector because it is normalized first.
        /// </summary>
        public XYZ ClosestPointTo(XYZ point, XYZ planeOrigin, XYZ planeNormal)
        {
            var normal = planeNormal.Normalize();
            return point - normal.Multiply((point - planeOrigin).DotProduct(normal));
        }

        /// <summary>
        /// planeOrigin and end are the line's two points. The foot lies on the unbounded line and
        /// can fall outside the segment.
        /// </summary>
        public XYZ ClosestPointToLine(XYZ point, XYZ planeOrigin, XYZ end)
        {
            var direction = (end - planeOrigin).Normalize();
            return planeOrigin + direction.Multiply((point - planeOrigin).DotProduct(direction));
        }

        public Transform ConnectorTransform2RealWorld(Transform transform)
        {
            // The origin is given in the connector's own axes; the result keeps the axes and has
            // the origin in world coordinates.
            var result = Transform.Identity;
            result.BasisX = transform.BasisX;
            result.BasisY = transform.BasisY;
            result.BasisZ = transform.BasisZ;
            // The origin is only turned by the basis and no translation is added, so an identity
            // basis leaves it unchanged.
            result.Origin = transform.BasisX.Multiply(transform.Origin.X) + transform.BasisY.Multiply(transform.Origin.Y) + transform.BasisZ.Multiply(transform.Origin.Z);
            return result;
        }

        /// <summary>
        /// This gives position then direction, unlike TransformToEuclids, which gives rotations.
        /// </summary>
        public double[] ConnectorTransformToEuclids(Transform transform)
        {
            // A connector points along its Z axis.
            return new[] { transform.Origin.X, transform.Origin.Y, transform.Origin.Z, transform.BasisZ.X, transform.BasisZ.Y, transform.BasisZ.Z };
        }

        public string DecimalToString(double value, string format)
        {
            // Dividing by 25.4 turns millimetres into inches: 50.8 with "0.##" gives "2". The
            // culture is invariant, so the mark is always a period.
            return (value / 25.4).ToString(format, CultureInfo.InvariantCulture);
        }

        public string DegreeToString(double value)
        {
            // Invariant culture with at most two decimals: 12.5 gives "12.5°" and 90 gives "90°".
            return value.ToString("0.##", CultureInfo.InvariantCulture) + "°";
        }

        /// <summary>
        /// This is the distance to the unbounded line through the two points. When the points
        /// coincide, it is the distance to startPoint.
        /// </summary>
        public double DistanceToLine(XYZ point, XYZ startPoint, XYZ endPoint)
        {
            var line = endPoint - startPoint;
            if (line.GetLength() < EqualPoint)
            {
                return point.DistanceTo(startPoint);
            }

            // |r x d| / |d| is the parallelogram's area over its base.
            return (point - startPoint).CrossProduct(line).GetLength() / line.GetLength();
        }

        public XYZ Double2XYZ(double[] position3d)
        {
            // Needs at least three values; any further ones are ignored.
            return new XYZ(position3d[0], position3d[1], position3d[2]);
        }

        public XYZ DoubleM2XYZ(double[] position3d)
        {
            return new XYZ(Mm2F(position3d[0]), Mm2F(position3d[1]), Mm2F(position3d[2]));
        }

        /// <summary>
        /// U runs along XVec and V along YVec from the plane's origin.
        /// </summary>
        public XYZ Evaluate2DPointOnPlane(Autodesk.Revit.DB.Plane plane, UV _2dPoint)
        {
            return plane.Origin + plane.XVec.Multiply(_2dPoint.U) + plane.YVec.Multiply(_2dPoint.V);
        }

        public double F2mm(double feetValue)
        {
            return feetValue * MmPerFoot;
        }

        /// <summary>
        /// 180 gives π.
        /// </summary>
        public double G2R(double degree)
        {
            return degree * Math.PI / 180;
        }

        public XYZ GetClosestPointToPoint(XYZ basePoint, XYZ checkPoint1, XYZ checkPoint2)
        {
            // On a tie checkPoint1 is returned, and the same holds in GetFurthestPointToPoint.
            return basePoint.DistanceTo(checkPoint2) < basePoint.DistanceTo(checkPoint1) ? checkPoint2 : checkPoint1;
        }

        public XYZ GetConnectorIntersection(Connector connector1, Connector connector2, double endPointParameter = 0.5)
        {
            // Where the two connector axes meet; axes that do not meet give the point at
            // endPointParameter between the two origins.
            var origin1 = connector1.Origin;
            var origin2 = connector2.Origin;
            // Each axis is given by its origin and a point one foot along BasisZ. The axes must
            // meet within 1 mm to count.
            return GetIntersection(origin1, origin1 + connector1.CoordinateSystem.BasisZ, origin2, origin2 + connector2.CoordinateSystem.BasisZ)
                   ?? origin1 + (origin2 - origin1).Multiply(endPointParameter);
        }

        public XYZ GetCorrectedVector(XYZ vector)
        {
            return GetCorrectedVector(vector, EqualPoint);
        }

        public XYZ GetCorrectedVector(XYZ vector, double tolerance)
        {
            // Each component is cleared on its own, and the vector is not renormalized.
            return new XYZ(Math.Abs(vector.X) < tolerance ? 0 : vector.X,
                           Math.Abs(vector.Y) < tolerance ? 0 : vector.Y,
                           Math.Abs(vector.Z) < tolerance ? 0 : vector.Z);
        }

        public XYZ GetFurthestPointToPoint(XYZ basePoint, XYZ checkPoint1, XYZ checkPoint2)
        {
            return basePoint.DistanceTo(checkPoint2) > basePoint.DistanceTo(checkPoint1) ? checkPoint2 : checkPoint1;
        }

        public XYZ GetInterSection(Line line1, Line line2)
        {
            // Origin and Direction span unbounded lines, so the curves' end points are ignored.
            return GetIntersection(line1.Origin, line1.Origin + line1.Direction, line2.Origin, line2.Origin + line2.Direction);
        }

        public XYZ GetInterSection(Autodesk.Revit.DB.Plane plane, Line line)
        {
            // The line is unbounded, and the result is null when it runs parallel to the plane.
            return GetPlaneLineIntersection(plane.Origin, plane.Normal, line.Origin, line.Direction);
        }

        public XYZ GetIntersection(XYZ start1, XYZ end1, XYZ start2, XYZ end2)
        {
            // The intersection of the two unbounded lines; null when they are parallel or skew.
            return LineParameters(start1, end1, start2, end2, out _, out _);
        }

        public XYZ GetIntersection2(XYZ start1, XYZ end1, XYZ start2, XYZ end2)
        {
            // The intersection of the two segments; null when it lies outside either of them.
            var point = LineParameters(start1, end1, start2, end2, out var t1, out var t2);
            // This is the 1 mm tolerance in parameter units: a 10 ft segment allows t from about
            // -0.00033 to 1.00033. A zero-length segment gets null from LineParameters, so its
            // infinite tolerance never matters.
            var tolerance1 = EqualPointF / start1.DistanceTo(end1);
            var tolerance2 = EqualPointF / start2.DistanceTo(end2);
            if (point is null || t1 < -tolerance1 || t1 > 1 + tolerance1 || t2 < -tolerance2 || t2 > 1 + tolerance2)
            {
                return null;
            }

            return point;
        }

        public List<XYZ> GetInterSectionsXYZ(Curve curve1, Curve curve2)
        {
            var result = new List<XYZ>();
            // Curves are compared as tessellated polylines, so points on arcs lie on chords, not
            // exactly on the curve.
            var points1 = curve1.Tessellate();
            var points2 = curve2.Tessellate();
            // Fewer than two points give no segments and an empty result.
            for (var i = 0; i + 1 < points1.Count; i++)
            {
                for (var j = 0; j + 1 < points2.Count; j++)
                {
                    var point = GetIntersection2(points1[i], points1[i + 1], points2[j], points2[j + 1]);
                    // Two segments meeting at a shared vertex report the same point twice, so
                    // points within 1 mm of one already found are dropped.
                    if (point != null && !result.Any(found => found.DistanceTo(point) < EqualPointF))
                    {
                        result.Add(point);
                    }
                }
            }

            return result;
        }

        public XYZ GetPlaneLineIntersection(XYZ planePoint, XYZ planeNormal, XYZ linePoint, XYZ lineDirection)
        {
            // The denominator is zero when the line is parallel to the plane. Neither vector needs
            // to be a unit vector.
            var denominator = planeNormal.DotProduct(lineDirection);
            if (IsZero(denominator))
            {
                return null;
            }

            // t may be negative because the line is unbounded.
            return linePoint + lineDirection.Multiply(planeNormal.DotProduct(planePoint - linePoint) / denominator);
        }

        public bool IllegalCharsPresent(string text)
        {
            return IllegalCharsPresent(text, ILLEGAL_CHARACTERS);
        }

        public bool IllegalCharsPresent(string text, string illegalChars)
        {
            // Null or empty text never has any.
            return !string.IsNullOrEmpty(text) && text.IndexOfAny(illegalChars.ToCharArray()) >= 0;
        }

        public bool IsCodirectionalTo(XYZ baseVector, XYZ compareVector)
        {
            // True when parallel within 0.1 degree and not opposite. Zero vectors are never
            // codirectional.
            return IsParallelTo(baseVector, compareVector) && baseVector.DotProduct(compareVector) > 0;
        }

        public bool IsEmpty(ICollection collection)
        {
            // Null counts as empty.
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Only null, an empty string and an empty collection are empty. Whitespace text and any
        /// other object are not.
        /// </summary>
        public bool IsEmpty(object objectValue)
        {
            switch (objectValue)
            {
                case null:
                    return true;
                case string text:
                    return text.Length == 0;
                case ICollection collection:
                    return collection.Count == 0;
                default:
                    return false;
            }
        }

        public bool IsEqual(double value1, double value2)
        {
            // The tolerance is an absolute 1e-11, not relative to the size of the values.
            return IsZero(value1 - value2);
        }

        public bool IsGUID(string expression)
        {
            // Null or unparseable text gives false rather than throwing.
            return Guid.TryParse(expression, out _);
        }

        public bool IsParallelTo(XYZ baseVector, XYZ compareVector)
        {
            // Zero vectors are never parallel or perpendicular to anything.
            if (baseVector.GetLength() < EqualPoint || compareVector.GetLength() < EqualPoint)
            {
                return false;
            }

            // For unit vectors the cross product's length is the sine of their angle. Anything
            // below sin(0.1°) ≈ 0.001745 counts, whether they point the same way or opposite.
            return baseVector.Normalize().CrossProduct(compareVector.Normalize()).GetLength() < Math.Sin(AngleTolerance);
        }

        public bool IsPerpendicularTo(XYZ baseVector, XYZ compareVector)
        {
            if (baseVector.GetLength() < EqualPoint || compareVector.GetLength() < EqualPoint)
            {
                return false;
            }

            // |cos| below sin(0.1°) equals cos(89.9°), so the angle is within 0.1 degree of 90.
            return Math.Abs(baseVector.Normalize().DotProduct(compareVector.Normalize())) < Math.Sin(AngleTolerance);
        }

        public bool IsPointOnLine(XYZ point, XYZ lineStart, XYZ lineEnd)
        {
            // The point must be within 1 mm of the unbounded line and inside the segment's box
            // widened by 1 mm.
            return DistanceToLine(point, lineStart, lineEnd) < EqualPointF && IsPointWithinLine(point, lineStart, lineEnd);
        }

        public bool IsPointWithinLine(XYZ point, XYZ lineStart, XYZ lineEnd)
        {
            // inside the box spanned by the two end points, widened by the point tolerance
            return Within(point.X, lineStart.X, lineEnd.X) && Within(point.Y, lineStart.Y, lineEnd.Y) && Within(point.Z, lineStart.Z, lineEnd.Z);
        }

        public bool IsVectorNegative(XYZ vector)
        {
            // True when any component is below zero, however small. GetCorrectedVector can clear
            // tiny components first.
            return vector.X < 0 || vector.Y < 0 || vector.Z < 0;
        }

        /// <summary>
        /// tolerance is in radians, and pointing up or down both count.
        /// </summary>
        public bool IsVertical(XYZ v, double tolerance)
        {
            var cosine = Math.Abs(v.Normalize().DotProduct(XYZ.BasisZ));
            // Rounding can push the cosine a little over 1, where Acos returns NaN.
            return Math.Acos(Math.Min(1, cosine)) <= tolerance;
        }

        public bool IsZero(double value)
        {
            return IsZero(value, Epsilon);
        }

        public bool IsZero(double a, double tolerance)
        {
            // The test is strict: a value equal to the tolerance is not zero.
            return Math.Abs(a) < tolerance;
        }

        public bool IsZero(int value)
        {
            return value == 0;
        }

        public XYZ MidPoint(double[] startPoint, double[] endPoint)
        {
            return MidPoint(Double2XYZ(startPoint), Double2XYZ(endPoint));
        }

        public XYZ MidPoint(XYZ startPoint, XYZ endPoint)
        {
            return (startPoint + endPoint).Multiply(0.5);
        }

        public double Mm2F(double mmvalue)
        {
            // 304.8 mm gives 1 ft.
            return mmvalue / MmPerFoot;
        }

        public bool PointInBoundingBox(BoundingBoxXYZ boundingBox, XYZ point)
        {
            // Min and Max are in the box's own coordinates.
            var local = boundingBox.Transform is null ? point : boundingBox.Transform.Inverse.OfPoint(point);
            // Edges are inclusive and widened by EqualPoint on each side.
            return local.X >= boundingBox.Min.X - EqualPoint && local.X <= boundingBox.Max.X + EqualPoint
                && local.Y >= boundingBox.Min.Y - EqualPoint && local.Y <= boundingBox.Max.Y + EqualPoint
                && local.Z >= boundingBox.Min.Z - EqualPoint && local.Z <= boundingBox.Max.Z + EqualPoint;
        }

        public XYZ ProjectLineToPlane(Autodesk.Revit.DB.Plane plane, XYZ start, XYZ direction)
        {
            return ProjectLineToPlane(plane.Origin, plane.Normal, start, direction);
        }

        public XYZ ProjectLineToPlane(XYZ planeOrigin, XYZ planeNormal, XYZ start, XYZ direction)
        {
            // The direction of the line's projection onto the plane.
            var projectedStart = ClosestPointTo(start, planeOrigin, planeNormal);
            var projectedEnd = ClosestPointTo(start + direction, planeOrigin, planeNormal);
            var projected = projectedEnd - projectedStart;
            // A line along the normal projects to one point, so XYZ.Zero is returned instead of
            // normalizing a zero vector.
            return projected.GetLength() < EqualPoint ? XYZ.Zero : projected.Normalize();
        }

        public double R2G(double radians)
        {
            // π gives 180.
            return radians * 180 / Math.PI;
        }

        public string ReplaceIllegalChars(string text)
        {
            return ReplaceIllegalChars(text, ILLEGAL_CHARACTERS);
        }

        public string ReplaceIllegalChars(string text, string illegalChars)
        {
            // With the defaults, "1.5" and "1,5" both become the culture's form. Every '.' and ','
            // is replaced, grouping marks included.
            return ReplaceIllegalChars(text, illegalChars, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        public string ReplaceIllegalChars(string text, string illegalChars, string replaceBy)
        {
            // Null and empty text are returned unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            foreach (var illegalChar in illegalChars)
            {
                text = text.Replace(illegalChar.ToString(), replaceBy);
            }

            return text;
        }

        public double SignedDistanceTo(XYZ point, XYZ planeOrigin, XYZ planeNormal)
        {
            // Positive on the side the normal points to; the normal need not be a unit vector.
            return planeNormal.Normalize().DotProduct(point - planeOrigin);
        }

        public double[] TransformToEuclids(Transform transform)
        {
            // The rotation about Z comes back between -90 and 90 degrees (every frame has such a
            // triple). The columns of R = Rx(a) * Rz(c) * Ry(b) give: BasisY.X = -sin c,
            // BasisY = (., cos a cos c, sin a cos c), BasisX.X = cos b cos c, BasisZ.X = sin b cos c.
            var x = transform.BasisX;
            var y = transform.BasisY;
            var z = transform.BasisZ;
            // The clamp keeps Asin defined when rounding pushes -y.X just past ±1. c lies between
            // -90 and 90 degrees, so cos c is never negative.
            var c = Math.Asin(Math.Max(-1, Math.Min(1, -y.X)));
            double a, b;
            // Away from 90 degrees cos c is positive, so it cancels in both quotients without
            // flipping a sign.
            if (Math.Abs(Math.Cos(c)) > 1e-9)
            {
                a = Math.Atan2(y.Z, y.Y);
                b = Math.Atan2(z.X, x.X);
            }
            else
            {
                // Z turned by 90 degrees: only a + b or a - b is defined, so a is taken as zero.
                a = 0;
                // With a = 0, x.Y = sin c cos b and x.Z = -sin b, while sin c squared is 1.
                // Example: a pure 90 degree turn about Z gives c = 90 degrees here, with a = 0 and
                // b = 0.
                b = Math.Atan2(-x.Z, x.Y * Math.Sin(c));
            }

            // Rotations are in radians in X, Y, Z order; the origin keeps its units.
            return new[] { transform.Origin.X, transform.Origin.Y, transform.Origin.Z, a, b, c };
        }

        public double[] ToEuclids(PositionMatrix position)
        {
            // A missing origin is replaced by a new Coordinate. RX, RY and RZ are degrees and are
            // converted to radians, but the origin is not converted.
            var origin = position.Origin ?? new Coordinate();
            return new[] { origin.X, origin.Y, origin.Z, G2R(position.RX), G2R(position.RY), G2R(position.RZ) };
        }

        public Transform ToTransform(Quaternion quaternion)
        {
            // Normalizing first keeps a non-unit quaternion from scaling the basis. The
            // System.Numerics components are single precision.
            var q = Quaternion.Normalize(quaternion);
            double x = q.X, y = q.Y, z = q.Z, w = q.W;
            var transform = Transform.Identity;
            // These are the columns of the standard rotation matrix, and the origin stays at zero.
            transform.BasisX = new XYZ(1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y));
            transform.BasisY = new XYZ(2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x));
            transform.BasisZ = new XYZ(2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y));
            return transform;
        }

        public bool TryParse(string s, out double result)
        {
            // Either decimal mark is accepted: both become the current culture's separator.
            return double.TryParse(ReplaceIllegalChars(s), NumberStyles.Float, CultureInfo.CurrentCulture, out result);
        }

        public string WildCardToRegular(string value)
        {
            // '?' becomes one character and '*' any run; everything else is literal, and the
            // pattern must match the whole text. Example: "A*.rfa" gives "^A.*\.rfa$".
            return "^" + Regex.Escape(value).Replace("\\?", ".").Replace("\\*", ".*") + "$";
        }

        public double[] XYZ2Double(XYZ point)
        {
            return new[] { point.X, point.Y, point.Z };
        }

        public XYZ XYZ2F(double[] point)
        {
            // The array holds millimetres, and the result is in feet.
            return DoubleM2XYZ(point);
        }

        public XYZ XYZ2F(XYZ point)
        {
            // Components are read as millimetres and returned in feet.
            return new XYZ(Mm2F(point.X), Mm2F(point.Y), Mm2F(point.Z));
        }

        public double[] XYZ2MDouble(XYZ point)
        {
            return new[] { F2mm(point.X), F2mm(point.Y), F2mm(point.Z) };
        }

        public Transform GetTransForm(XYZ displacement, XYZ direction, XYZ widthDirection)
        {
            return TransformBuilder.Build(displacement, direction, widthDirection);
        }

        public Transform GetPipeTransform(XYZ startPoint, XYZ endPoint, XYZ widthDirection)
        {
            return TransformBuilder.GetPipeTransform(startPoint, endPoint, widthDirection);
        }

        public bool IsNumeric(string strNumber)
        {
            // This follows TryParse, so either decimal mark is accepted.
            return TryParse(strNumber, out _);
        }

        public string GetNextHigherValue(string currentValue)
        {
            // A trailing number counts up and keeps its width ("A09" gives "A10"); a value without
            // one gets "1" appended.
            var match = Regex.Match(currentValue ?? string.Empty, "(\\d+)$");
            if (!match.Success)
            {
                return (currentValue ?? string.Empty) + "1";
            }

            // decimal takes digit runs longer than long allows, but one past its range (29 nines)
            // throws OverflowException. PadLeft never shortens: "99" gives "100".
            var next = (decimal.Parse(match.Value, CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture).PadLeft(match.Length, '0');
            // The match can only succeed on non-null text, so currentValue is not null here.
            return currentValue.Substring(0, match.Index) + next;
        }

        public BoundingBoxXYZ UpdateBoundingBox(BoundingBoxXYZ totalBoundingBox, BoundingBoxXYZ elementBoundingBox)
        {
            // A null element box leaves the total unchanged. The Transforms of both boxes are
            // ignored.
            if (elementBoundingBox is null)
            {
                return totalBoundingBox;
            }

            return UpdateBoundingBox(UpdateBoundingBox(totalBoundingBox, elementBoundingBox.Min), elementBoundingBox.Max);
        }

        public BoundingBoxXYZ UpdateBoundingBox(BoundingBoxXYZ totalBoundingBox, XYZ point)
        {
            // With no total yet, a zero-size box at the point starts it. Otherwise the given box
            // is changed in place and returned.
            if (totalBoundingBox is null)
            {
                return new BoundingBoxXYZ { Min = point, Max = point };
            }

            totalBoundingBox.Min = new XYZ(Math.Min(totalBoundingBox.Min.X, point.X), Math.Min(totalBoundingBox.Min.Y, point.Y), Math.Min(totalBoundingBox.Min.Z, point.Z));
            totalBoundingBox.Max = new XYZ(Math.Max(totalBoundingBox.Max.X, point.X), Math.Max(totalBoundingBox.Max.Y, point.Y), Math.Max(totalBoundingBox.Max.Z, point.Z));
            return totalBoundingBox;
        }

        /// <summary>
        /// Solves start1 + t1 * (end1 - start1) = start2 + t2 * (end2 - start2) for the closest
        /// points of the two lines; returns the meeting point, or null when the lines are parallel
        /// or pass each other further apart than the point tolerance.
        /// </summary>
        private XYZ LineParameters(XYZ start1, XYZ end1, XYZ start2, XYZ end2, out double t1, out double t2)
        {
            // Both parameters are NaN when null is returned, so callers must test the point before
            // reading them.
            t1 = t2 = double.NaN;
            var d1 = end1 - start1;
            var d2 = end2 - start2;
            var r = start1 - start2;
            // a and c are the squared direction lengths, b their dot product, and d and e the
            // offset projected on each.
            double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2), d = d1.DotProduct(r), e = d2.DotProduct(r);
            var denominator = a * c - b * b;
            // The denominator is a·c·sin² of the angle, so lines within about 3.2e-6 rad count as
            // parallel. a or c below 1e-9 means a segment shorter than about 3.2e-5 ft.
            if (a < EqualPoint || c < EqualPoint || denominator <= Epsilon * a * c)
            {
                return null;
            }

            t1 = (b * e - c * d) / denominator;
            t2 = (a * e - b * d) / denominator;
            var point1 = start1 + d1.Multiply(t1);
            var point2 = start2 + d2.Multiply(t2);
            // Skew lines count as meeting when their closest points are within 1 mm, and the
            // midpoint of those points is returned.
            return point1.DistanceTo(point2) < EqualPointF ? MidPoint(point1, point2) : null;
        }

        private bool Within(double value, double bound1, double bound2)
        {
            // The bounds may come in either order.
            return value >= Math.Min(bound1, bound2) - EqualPointF && value <= Math.Max(bound1, bound2) + EqualPointF;
        }
    }
}
