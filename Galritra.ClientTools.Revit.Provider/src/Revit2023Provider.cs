/*
 * Extends the 2022 provider and keeps its behaviour, except that an element's analytical model is
 * found through the document's analytical-to-physical association manager.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.Provider
{
    public class Revit2023Provider : Revit2022Provider
    {
        public Revit2023Provider(IMonitoredExecutionContext monitoredExecutionContext)
            : base(monitoredExecutionContext)
        {
            using (monitoredExecutionContext.MonitorConstructor<Revit2023Provider>())
            {
            }
        }

        /// <summary>
        /// A null element yields null; otherwise the element's associated ID is resolved within
        /// that element's own document.
        /// </summary>
        public override Element GetAnalyticalModelElement(Element element)
        {
            if (element == null)
            {
                return null;
            }

            AnalyticalToPhysicalAssociationManager apam = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(element.Document);
            ElementId analyticalModelId = apam.GetAssociatedElementId(element.Id);

            return element.Document.GetElement(analyticalModelId);
        }
    }
}
