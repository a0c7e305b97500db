// Stand-in for the Revit API: a view's temporary isolation and the image export of the current view
// (ImageExportOptions, Document.ExportImage). The stand-in keeps no solids, so the image is a plain picture of the
// view's visible elements: a mark at the point of a LocationPoint, a line along a LocationCurve, projected on the
// view plane and fitted to the page, written as a PNG file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ExportRange { CurrentView }

    public enum ImageFileType { PNG }

    public enum ImageResolution { DPI_72 }

    public enum ZoomFitType { FitToPage }

    public partial class View
    {
        /// <summary>Ids of the elements the view shows alone; null when nothing is isolated.</summary>
        internal List<ElementId> temporaryIsolatedIds;

        /// <summary>Shows only these elements in the view; a rolled back transaction ends the isolation.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new Exceptions.ArgumentNullException(nameof(elementIds));
            temporaryIsolatedIds = elementIds.ToList();
        }
    }

    public partial class ImageExportOptions : APIObject
    {
        public string FilePath { get; set; } = string.Empty;
        public ExportRange ExportRange { get; set; } = ExportRange.CurrentView;
        public ImageFileType HLRandWFViewsFileType { get; set; } = ImageFileType.PNG;
        public ImageFileType ShadowViewsFileType { get; set; } = ImageFileType.PNG;
        public ImageResolution ImageResolution { get; set; } = ImageResolution.DPI_72;
        public ZoomFitType ZoomType { get; set; } = ZoomFitType.FitToPage;
    }

    public partial class Document
    {
        private const int ImagePixelSize = 512;

        /// <summary>Writes the current view as an image at FilePath (".png" is added when the path lacks it).</summary>
        public void ExportImage(ImageExportOptions options)
        {
            if (options == null) throw new Exceptions.ArgumentNullException(nameof(options));
            if (string.IsNullOrEmpty(options.FilePath)) throw new Exceptions.ArgumentException("The image needs a file path.", nameof(options));
            View view = ActiveView ?? throw new Exceptions.InvalidOperationException("The document has no view to export.");
            string path = options.FilePath.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? options.FilePath : options.FilePath + ".png";

            var shapes = new List<XYZ[]>();
            foreach (Element element in AllElements().Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && e.VisibleIn(view.Id)))
            {
                if (view.temporaryIsolatedIds != null && !view.temporaryIsolatedIds.Contains(element.Id)) continue;
                switch (element.Location)
                {
                    case LocationPoint locationPoint:
                        shapes.Add(new[] { locationPoint.Point });
                        break;
                    case LocationCurve locationCurve:
                        shapes.Add(new[] { locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1) });
                        break;
                }
            }

            // Projected on the view plane (right, up); fit to page scales the extent of all points into the image.
            XYZ right = view.RightDirection, up = view.UpDirection;
            List<PointF[]> projected = shapes.Select(s => s.Select(p => new PointF((float)p.DotProduct(right), (float)p.DotProduct(up))).ToArray()).ToList();
            PointF[] all = projected.SelectMany(s => s).ToArray();
            float margin = ImagePixelSize / 8f;
            float minX = all.Length > 0 ? all.Min(p => p.X) : 0, maxX = all.Length > 0 ? all.Max(p => p.X) : 0;
            float minY = all.Length > 0 ? all.Min(p => p.Y) : 0, maxY = all.Length > 0 ? all.Max(p => p.Y) : 0;
            float extent = Math.Max(maxX - minX, maxY - minY);
            float scale = extent > 0 ? (ImagePixelSize - 2 * margin) / extent : 0;
            PointF ToPixel(PointF p) => new PointF(
                ImagePixelSize / 2f + (p.X - (minX + maxX) / 2) * scale,
                ImagePixelSize / 2f - (p.Y - (minY + maxY) / 2) * scale);

            using (var bitmap = new Bitmap(ImagePixelSize, ImagePixelSize))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var pen = new Pen(System.Drawing.Color.Black, 2))
            {
                graphics.Clear(System.Drawing.Color.White);
                foreach (PointF[] shape in projected)
                {
                    PointF[] pixels = shape.Select(ToPixel).ToArray();
                    if (pixels.Length == 1)
                        graphics.FillRectangle(Brushes.Black, pixels[0].X - 6, pixels[0].Y - 6, 12, 12);
                    else
                        graphics.DrawLine(pen, pixels[0], pixels[1]);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }
}
