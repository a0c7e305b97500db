using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Util class for general Revit tools
    /// </summary>
    public interface IUtilManager
    {
        /// <summary>
        /// A simple equality value
        /// </summary>
        double EqualPoint { get; }
        /// <summary>
        /// A simple "rounding" equality value
        /// </summary>
        double EqualPointF { get; }

        /// <summary>
        /// Are two connectors in line, based in a tolerance angle
        /// </summary>
        /// <param name="position1"></param>
        /// <param name="direction1"></param>
        /// <param name="position2"></param>
        /// <param name="direction2"></param>
        /// <param name="connectorsFacing"></param>
        /// <returns></returns>
        bool AreConnectorsInLine(double[] position1, double[] direction1, double[] position2, double[] direction2, bool connectorsFacing = true);

        /// <summary>
        /// Are two connectors in line, based in a tolerance angle
        /// </summary>
        /// <param name="position1"></param>
        /// <param name="direction1"></param>
        /// <param name="position2"></param>
        /// <param name="direction2"></param>
        /// <param name="connectorsFacing"></param>
        /// <returns></returns>
        bool AreConnectorsInLine(XYZ position1, XYZ direction1, XYZ position2, XYZ direction2, bool connectorsFacing = true);

        /// <summary>
        /// Calculate a Point on an arc
        /// </summary>
        /// <param name="arcStart"></param>
        /// <param name="arcEnd"></param>
        /// <param name="bulge"></param>
        /// <returns></returns>
        XYZ CalculatePointOnArc(XYZ arcStart, XYZ arcEnd, double bulge);

        /// <summary>
        /// Finds the closest point on a plane through the given point
        /// </summary>
        /// <param name="plane">The plane to find point on</param>
        /// <param name="point">The point</param>
        /// <returns>Closest point on plane</returns>
        XYZ ClosestPointTo(Autodesk.Revit.DB.Plane plane, XYZ point);

        /// <summary>
        /// Calculates the closest point on a plane based on the plane & point as XYZ
        /// </summary>
        /// <param name="point"></param>
        /// <param name="planeOrigin"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        XYZ ClosestPointTo(XYZ point, XYZ planeOrigin, XYZ planeNormal);

        /// <summary>
        /// Get the closest point on a line from a 3d point.
        /// </summary>
        /// <param name="planeOrigin">Start point of the line (Planeorigin)</param>
        /// <param name="end">End Point of the line</param>
        /// <param name="point">Point in 3d space which must be calculated</param>
        /// <returns></returns>
        XYZ ClosestPointToLine(XYZ point, XYZ planeOrigin, XYZ end);

        /// <summary>
        /// Get the Transform with World Coordinates for the Connector
        /// </summary>
        /// <param name="transform">The Connector Tansform, in which the Origin is wrong</param>
        /// <returns></returns>
        Transform ConnectorTransform2RealWorld(Transform transform);

        /// <summary>
        /// Convert a Revit Transform to a 6 double value array with first 3 position values, and 3 direction valkues
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        double[] ConnectorTransformToEuclids(Transform transform);

        /// <summary>
        /// Convert a Double value to a imperial string format
        /// </summary>
        /// <param name="value">Metric value [mm]</param>
        /// <param name="format">Format string, e.g. ##.###"</param>
        /// <returns></returns>
        string DecimalToString(double value, string format);

        /// <summary>
        /// Convert a value in degrees to a string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        string DegreeToString(double value);

        /// <summary>
        /// Standard distance to line calculation
        /// </summary>
        /// <param name="point"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        double DistanceToLine(XYZ point, XYZ startPoint, XYZ endPoint);

        /// <summary>
        /// Converts a 3d coordinate position into an XYZ structure
        /// </summary>
        /// <param name="position3d">3D Coordinate position</param>
        /// <returns>XYZ coordinate structure</returns>
        XYZ Double2XYZ(double[] position3d);

        /// <summary>
        /// Converts a 3d coordinate position into an XYZ structure
        /// </summary>
        /// <param name="position3d">3D Coordinate position</param>
        /// <returns>XYZ coordinate structure</returns>
        XYZ DoubleM2XYZ(double[] position3d);

        /// <summary>
        /// Calculate any 3d position on a plane
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="_2dPoint"></param>
        /// <returns></returns>
        XYZ Evaluate2DPointOnPlane(Autodesk.Revit.DB.Plane plane, UV _2dPoint);

        /// <summary>
        /// Converts a double Revit feet value to mm
        /// </summary>
        /// <param name="feetValue">The Revit Feet Value</param>
        /// <returns>The correct mm value</returns>
        double F2mm(double feetValue);

        /// <summary>
        /// Convert Degree to Radians
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        double G2R(double degree);

        /// <summary>
        /// Get the closest point to a given point within a relative range
        /// </summary>
        /// <param name="basePoint"></param>
        /// <param name="checkPoint1"></param>
        /// <param name="checkPoint2"></param>
        /// <returns></returns>
        XYZ GetClosestPointToPoint(XYZ basePoint, XYZ checkPoint1, XYZ checkPoint2);

        /// <summary>
        /// Get the intersection bewteen connectors
        /// </summary>
        /// <param name="connector1"></param>
        /// <param name="connector2"></param>
        /// <param name="endPointParameter">Default half way 0.5</param>
        /// <returns></returns>
        XYZ GetConnectorIntersection(Connector connector1, Connector connector2, double endPointParameter = 0.5);

        /// <summary>
        /// Set all very small xyz values to zero
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        XYZ GetCorrectedVector(XYZ vector);

        /// <summary>
        /// Set all very small xyz values to zero
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        XYZ GetCorrectedVector(XYZ vector, double tolerance);

        /// <summary>
        /// Get the furthest point to a given point within a relative range
        /// </summary>
        /// <param name="basePoint"></param>
        /// <param name="checkPoint1"></param>
        /// <param name="checkPoint2"></param>
        /// <returns></returns>
        XYZ GetFurthestPointToPoint(XYZ basePoint, XYZ checkPoint1, XYZ checkPoint2);

        /// <summary>
        /// Get the interseciton between two lines
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns></returns>
        XYZ GetInterSection(Line line1, Line line2);

        /// <summary>
        /// Returns the intersection point between plane and line
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        XYZ GetInterSection(Autodesk.Revit.DB.Plane plane, Line line);

        /// <summary>
        /// Get the interseciton between two lines
        /// </summary>
        /// <param name="start1"></param>
        /// <param name="end1"></param>
        /// <param name="start2"></param>
        /// <param name="end2"></param>
        /// <returns></returns>
        XYZ GetIntersection(XYZ start1, XYZ end1, XYZ start2, XYZ end2);

        /// <summary>
        /// Get the interseciton between two lines
        /// </summary>
        /// <param name="start1"></param>
        /// <param name="end1"></param>
        /// <param name="start2"></param>
        /// <param name="end2"></param>
        /// <returns></returns>
        XYZ GetIntersection2(XYZ start1, XYZ end1, XYZ start2, XYZ end2);

        /// <summary>
        /// Returns the first found intersection XYZ
        /// <para>Search the <see cref="GetInterSectionsXYZ(Curve, Curve)"/> returns list for other results</para>
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <returns></returns>
        List<XYZ> GetInterSectionsXYZ(Curve curve1, Curve curve2);

        /// <summary>
        /// Find the intersection line between plane and line
        /// </summary>
        /// <param name="planePoint"></param>
        /// <param name="planeNormal"></param>
        /// <param name="linePoint"></param>
        /// <param name="lineDirection"></param>
        /// <returns></returns>
        XYZ GetPlaneLineIntersection(XYZ planePoint, XYZ planeNormal, XYZ linePoint, XYZ lineDirection);

        /// <summary>
        /// Returns true if any <see cref="ILLEGAL_CHARACTERS"/> are in the given string
        /// </summary>
        /// <param name="text"></param>
        /// <returns>True if any illegal character in given string</returns>
        bool IllegalCharsPresent(string text);

        /// <summary>
        /// Returns true if any <paramref name="illegalChars"/> are in the given string
        /// </summary>
        /// <param name="text"></param>
        /// <returns>True if any illegal character in given string</returns>
        bool IllegalCharsPresent(string text, string illegalChars);

        /// <summary>
        /// Check whether compareVector has same direction as baseVector and opposite direction from minusCompareVector.
        /// For example, if minusCompareVector = X, compareVector = 0.587 * Y + 0.809 * Z, and baseVector = Y, 
        /// IsCodirectionalTo() should return true, as compareVector is codirectional to baseVector, and orthogonal to minusCompareVector (X).
        /// </summary>
        /// <param name="baseVector"></param>
        /// <param name="compareVector"></param>
        /// <returns></returns>
        bool IsCodirectionalTo(XYZ baseVector, XYZ compareVector);

        /// <summary>
        /// Checks if any collection (IList/IDictionary)is empty (null or zero count)
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        bool IsEmpty(ICollection collection);

        /// <summary>
        /// Checks if any ojject (IList/IDictionary/string)is empty (null or zero count or string.Empty)
        /// </summary>
        /// <param name="objectValue"></param>
        /// <returns></returns>
        bool IsEmpty(object objectValue);

        /// <summary>
        /// Returns whether value1 = value2
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        bool IsEqual(double value1, double value2);

        /// <summary>
        /// Checks if a string is GUID Type
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        bool IsGUID(string expression);

        /// <summary>
        /// Check whether compareVector is parallel to baseVector.
        /// </summary>
        /// <param name="baseVector"></param>
        /// <param name="compareVector"></param>
        /// <returns></returns>
        bool IsParallelTo(XYZ baseVector, XYZ compareVector);

        /// <summary>
        /// Check whether compareVector is =90' to baseVector.
        /// </summary>
        /// <param name="baseVector"></param>
        /// <param name="compareVector"></param>
        /// <returns></returns>
        bool IsPerpendicularTo(XYZ baseVector, XYZ compareVector);

        /// <summary>
        /// Is this point within a line? Check based on the given point is within a bounding box containing the line.
        /// <para>Black Magic here!</para>
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineStart"></param>
        /// <param name="lineEnd"></param>
        /// <returns></returns>
        bool IsPointOnLine(XYZ point, XYZ lineStart, XYZ lineEnd);

        /// <summary>
        /// Is this point within a line? Check based on the given point is within a bounding box containing the line.
        /// <para>Black Magic here!</para>
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineStart"></param>
        /// <param name="lineEnd"></param>
        /// <returns></returns>
        bool IsPointWithinLine(XYZ point, XYZ lineStart, XYZ lineEnd);

        /// <summary>
        /// Checks if any coordinate is less than zero in the given XYZ structure
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        bool IsVectorNegative(XYZ vector);

        /// <summary>
        /// Returns true if vector V is vertical within tolerance.
        /// <para>Default tolerance is 10° (approx 0.174532833333333 rad at 16 decimal places precision)</para>
        /// </summary>
        /// <param name="v"></param>
        bool IsVertical(XYZ v, double tolerance);

        /// <summary>
        /// Returns whether a double value is within a very small value.
        /// <para>Default: Math.Pow(10.0, -11.0);</para> 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool IsZero(double value);

        /// <summary>
        /// Returns whether a double value is within a given small epsilon value.
        /// <para>epsilon default: Math.Pow(10.0, -11.0);</para>
        /// </summary>
        /// <param name="a"></param>
        /// <param name="tolerance"></param>
        /// <returns>Returns whether a double value is within a given small epsilon value.</returns>
        bool IsZero(double a, double tolerance);

        /// <summary>
        /// Returns whether a double value is within a very small value.
        /// <para>Default: Math.Pow(10.0, -11.0);</para> 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool IsZero(int value);

        /// <summary>
        /// Compute the mid point passed through two XYZ points. 
        /// </summary>
        /// <param name="startPoint">The start Point.</param>
        /// <param name="endPoint">The end Point.</param>
        /// <returns>The midpoint between start and end points.</returns>
        XYZ MidPoint(double[] startPoint, double[] endPoint);

        /// <summary>
        /// Compute the mid point passed through two XYZ points.
        /// </summary>
        /// <param name="startPoint">The start Point.</param>
        /// <param name="endPoint">The end Point.</param>
        /// <returns>The midpoint between start and end points.</returns>
        XYZ MidPoint(XYZ startPoint, XYZ endPoint);

        /// <summary>
        /// Converts a double value of mm to the corrcet Revit feet value.
        /// </summary>
        /// <param name="mmvalue">The mm value</param>
        /// <returns>double value of feet</returns>
        double Mm2F(double mmvalue);

        /// <summary>
        /// Whether a given point is within a given BoundingBox.
        /// </summary>
        /// <param name="boundingBox"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        bool PointInBoundingBox(BoundingBoxXYZ boundingBox, XYZ point);

        /// <summary>
        /// Project vector onto XY, and then calculate the angle between them.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="start"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        XYZ ProjectLineToPlane(Autodesk.Revit.DB.Plane plane, XYZ start, XYZ direction);

        /// <summary>
        /// Project vector onto XY, and then calculate the angle between them.
        /// </summary>
        /// <param name="planeOrigin"></param>
        /// <param name="planeNormal"></param>
        /// <param name="start"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        XYZ ProjectLineToPlane(XYZ planeOrigin, XYZ planeNormal, XYZ start, XYZ direction);

        /// <summary>
        /// Calculates Radians to degree.
        /// </summary>
        /// <param name="radians">Radians</param>
        /// <returns>Degree value</returns>
        double R2G(double radians);

        /// <summary>
        /// Replace all occurances of <see cref="ILLEGAL_CHARACTERS"/> with the current culture's decimal separator
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        string ReplaceIllegalChars(string text);

        /// <summary>
        /// Replace all occurances of <paramref name="illegalChars"/> with the current culture's decimal separator
        /// </summary>
        /// <param name="text"></param>
        /// <param name="illegalChars"></param>
        /// <returns></returns>
        string ReplaceIllegalChars(string text, string illegalChars);

        /// <summary>
        /// Replace all occurances of <paramref name="illegalChars"/> with <paramref name="replaceBy"/>
        /// </summary>
        /// <param name="text"></param>
        /// <param name="illegalChars"></param>
        /// <param name="replaceBy"></param>
        /// <returns></returns>
        string ReplaceIllegalChars(string text, string illegalChars, string replaceBy);

        /// <summary>
        /// Projects any point onto the given plane
        /// </summary>
        /// <param name="point"></param>
        /// <param name="planeOrigin"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        double SignedDistanceTo(XYZ point, XYZ planeOrigin, XYZ planeNormal);

        /// <summary>
        /// Converts a Revit Transform to a 6 double value array with first 3 position values, and 3 direction valkues
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        double[] TransformToEuclids(Transform transform);

        /// <summary>
        /// Converts a <see cref="PositionMatrix"/> to a 6 double value array with first 3 position values, and 3 direction valkues
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        double[] ToEuclids(PositionMatrix position);

        /// <summary>
        /// Converts a <see cref="Quaternion"/> to a <see cref="Transform"/> object
        /// </summary>
        /// <param name="quaternion"></param>
        /// <returns></returns>
        Transform ToTransform(Quaternion quaternion);

        /// <summary>
        /// Checks if an input string can be converted to double, using <see cref="Double.TryParse(string, Globalization.NumberStyles, CultureInfo, out double)"/>
        /// </summary>
        /// <param name="s"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        bool TryParse(string s, out double result);

        /// <summary>
        /// Update wild cards inc ase senskitive string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        string WildCardToRegular(string value);

        /// <summary>
        /// Converts an XYZ structure into a double array of coordinates, the reverse direction of
        /// Double2XYZ; XYZ2MDouble is a separate member, so callers must keep each array form
        /// paired with its own conversion back.
        /// </summary>
        double[] XYZ2Double(XYZ point);

        /// <summary>
        /// Ges mm values as fly values
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        XYZ XYZ2F(double[] point);

        /// <summary>
        /// Ges mm values as fly values
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        XYZ XYZ2F(XYZ point);

        /// <summary>
        /// Converts Revit Fk XYZ values to a double array in KL
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        double[] XYZ2MDouble(XYZ point);

        /// <summary>
        /// Create a transform with displacement, orientation and direction
        /// Workd like  <see cref="Transform.CreateTranslation(XYZ)"/>
        /// </summary>
        /// <param name="displacement"></param>
        /// <param name="direction"></param>
        /// <param name="widthDirection"></param>
        /// <returns></returns>
        Transform GetTransForm(XYZ displacement, XYZ direction, XYZ widthDirection);

        /// <summary>
        /// Create a transform with startpoint of the cable as origin, orientation and direction
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="widthDirection"></param>
        /// <returns></returns>
        Transform GetPipeTransform(XYZ startPoint, XYZ endPoint, XYZ widthDirection);

        /// <summary>
        /// Checks if a string is numeric = int or double value
        /// </summary>
        /// <param name="strNumber"></param>
        /// <returns></returns>
        bool IsNumeric(string strNumber);

        /// <summary>
        /// Calculate the next higher value from a given value
        /// </summary>
        /// <param name="currentValue"></param>
        /// <returns></returns>
        string GetNextHigherValue(string currentValue);

        /// <summary>
        /// Update a bounding box based on a checked bounding box, resulting in the minimum and maximun boundingbox
        /// </summary>
        /// <param name="totalBoundingBox"></param>
        /// <param name="elementBoundingBox"></param>
        /// <returns></returns>
        BoundingBoxXYZ UpdateBoundingBox(BoundingBoxXYZ totalBoundingBox, BoundingBoxXYZ elementBoundingBox);

        /// <summary>
        /// Update a bounding box based on a checked point
        /// </summary>
        /// <param name="totalBoundingBox"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        BoundingBoxXYZ UpdateBoundingBox(BoundingBoxXYZ totalBoundingBox, XYZ point);
    }
}
