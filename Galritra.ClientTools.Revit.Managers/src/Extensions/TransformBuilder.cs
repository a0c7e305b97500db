using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.Extensions
{
    /// <summary>
    /// Builds an orthonormal <see cref="Transform"/> from a location, a main direction and a width
    /// direction: BasisX follows the direction, BasisY the width direction made perpendicular to
    /// it, and BasisZ completes the right-handed frame.
    /// </summary>
    public class TransformBuilder
    {
        /// <summary>
        /// The origin of the transform; XYZ.Zero until a point location is set.
        /// </summary>
        private XYZ origin = XYZ.Zero;

        /// <summary>
        /// The main direction, the X axis of the transform.
        /// </summary>
        public XYZ Direction { get; set; } = XYZ.BasisX;

        /// <summary>
        /// The width direction, the Y axis of the transform once made perpendicular to Direction.
        /// </summary>
        public XYZ WidthDirection { get; set; } = XYZ.BasisY;

        /// <summary>
        /// Takes the origin from a point location, or from the start of a curve location.
        /// </summary>
        public void SetLocation(Location location)
        {
            if (location is LocationPoint locationPoint)
            {
                origin = locationPoint.Point;
            }
            else if (location is LocationCurve locationCurve)
            {
                origin = locationCurve.Curve.GetEndPoint(0);
            }
        }

        /// <summary>
        /// Builds the transform from the origin, Direction and WidthDirection.
        /// </summary>
        public Transform ToTransform()
        {
            return Build(origin, Direction, WidthDirection);
        }

        /// <summary>
        /// The transform of a straight run: origin at the start point, X axis towards the end
        /// point, Y axis along the width direction made perpendicular to the run.
        /// </summary>
        public static Transform GetPipeTransform(XYZ start, XYZ end, XYZ widthDirection)
        {
            return Build(start, end - start, widthDirection);
        }

        internal static Transform Build(XYZ origin, XYZ direction, XYZ widthDirection)
        {
            var basisX = direction.Normalize();
            // The width direction loses its part along X. A width parallel to X leaves nothing, so
            // a perpendicular is taken from Z (or from Y when X is vertical).
            var basisY = widthDirection - basisX.Multiply(widthDirection.DotProduct(basisX));
            if (basisY.GetLength() < 1e-9)
            {
                var helper = System.Math.Abs(basisX.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisY;
                basisY = helper.CrossProduct(basisX);
            }

            basisY = basisY.Normalize();

            var transform = Transform.Identity;
            transform.Origin = origin;
            transform.BasisX = basisX;
            transform.BasisY = basisY;
            transform.BasisZ = basisX.CrossProduct(basisY);
            return transform;
        }
    }
}
