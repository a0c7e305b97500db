using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Models;

namespace Galritra.ClientTools.Revit
{
    /// <summary>
    /// Revit geometry read from an <see cref="InstancePlacement"/>. Coordinates are taken as they
    /// are stored; rotations are in degrees and applied about the global axes in the order Y, Z, X,
    /// as the element manager rotates elements.
    /// </summary>
    public static class InstancePlacementExtensions
    {
        /// <summary>
        /// The placement origin, or null when the placement has no position.
        /// </summary>
        public static XYZ GetOrigin(this InstancePlacement instancePlacement)
        {
            return ToXYZ(instancePlacement.Position?.Origin);
        }

        /// <summary>
        /// The X axis turned by the position's rotations, or null when the placement has no
        /// position.
        /// </summary>
        public static XYZ GetHandOrientation(this InstancePlacement instancePlacement)
        {
            return instancePlacement.Position is null ? null : GetRotation(instancePlacement.Position).OfVector(XYZ.BasisX);
        }

        /// <summary>
        /// The start point of the placement line.
        /// </summary>
        public static XYZ GetLineStart(this InstancePlacement instancePlacement)
        {
            return ToXYZ(instancePlacement.Line?.Start);
        }

        /// <summary>
        /// The end point of the placement line.
        /// </summary>
        public static XYZ GetLineEnd(this InstancePlacement instancePlacement)
        {
            return ToXYZ(instancePlacement.Line?.End);
        }

        /// <summary>
        /// The rotation of a position: about Y by RY first, then about Z by RZ, then about X by RX.
        /// </summary>
        internal static Transform GetRotation(PositionMatrix position)
        {
            const double degree = System.Math.PI / 180;
            return Transform.CreateRotation(XYZ.BasisX, position.RX * degree)
                .Multiply(Transform.CreateRotation(XYZ.BasisZ, position.RZ * degree))
                .Multiply(Transform.CreateRotation(XYZ.BasisY, position.RY * degree));
        }

        private static XYZ ToXYZ(Coordinate coordinate)
        {
            return coordinate is null ? null : new XYZ(coordinate.X, coordinate.Y, coordinate.Z);
        }
    }
}
