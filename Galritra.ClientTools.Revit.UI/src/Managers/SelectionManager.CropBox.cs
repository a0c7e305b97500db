using System.Linq;
using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.UI.Managers
{
    internal partial class SelectionManager
    {
        /// <summary>
        /// Narrows the collector to elements whose bounding box meets the view's crop box, when the view has
        /// an active crop box; otherwise the collector is left as it is.
        /// </summary>
        private void SetViewCropBoxFilter(View view, FilteredElementCollector collector)
        {
            if (view == null || !view.CropBoxActive)
            {
                return;
            }

            // The crop box is given in the view's coordinates; its eight corners are taken to model
            // coordinates, and the outline spans them, as a turned box reaches beyond its two corners.
            var cropBox = view.CropBox;
            var corners = (from x in new[] { cropBox.Min.X, cropBox.Max.X }
                           from y in new[] { cropBox.Min.Y, cropBox.Max.Y }
                           from z in new[] { cropBox.Min.Z, cropBox.Max.Z }
                           select cropBox.Transform.OfPoint(new XYZ(x, y, z))).ToList();
            var outline = new Outline(
                new XYZ(corners.Min(p => p.X), corners.Min(p => p.Y), corners.Min(p => p.Z)),
                new XYZ(corners.Max(p => p.X), corners.Max(p => p.Y), corners.Max(p => p.Z)));
            collector.WherePasses(new BoundingBoxIntersectsFilter(outline));
        }
    }
}
