using System;
using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Moves an element to the origin of a placement and turns it by the placement's rotations.
    /// </summary>
    internal class DisplacementManager : IDisplacementManager
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly IUtilManager utilManager;
        private readonly IElementManager elementManager;

        public DisplacementManager(IMonitoredExecutionContext monitoredExecutionContext, IUtilManager utilManager, IElementManager elementManager)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.utilManager = utilManager;
            this.elementManager = elementManager;
        }

        public bool Displace(Element element, InstancePlacement instancePlacement)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(element), element)
                                         .WithParameter(nameof(instancePlacement), instancePlacement)
                                         .WithTiming())
            {
                if (element is null || instancePlacement?.Position is null)
                {
                    return false;
                }

                try
                {
                    // position x, y, z followed by the rotations about x, y, z in radians
                    var euclids = this.utilManager.ToEuclids(instancePlacement.Position);
                    var target = new XYZ(euclids[0], euclids[1], euclids[2]);

                    // The element turns about its own location and is then moved by the distance
                    // from that location to the target.
                    XYZ current = XYZ.Zero;
                    if (element.Location is LocationPoint locationPoint)
                    {
                        current = locationPoint.Point;
                    }
                    else if (element.Location is LocationCurve locationCurve)
                    {
                        current = this.utilManager.MidPoint(locationCurve.Curve.GetEndPoint(0), locationCurve.Curve.GetEndPoint(1));
                    }

                    this.elementManager.TransformElement(element, target - current, new[] { euclids[3], euclids[4], euclids[5] });
                    return true;
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                    return false;
                }
            }
        }
    }
}
