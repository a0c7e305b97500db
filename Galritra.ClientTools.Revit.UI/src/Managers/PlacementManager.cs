using System;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.UI.Managers
{
    /// <summary>
    /// This is resolved through IPlacementManager as a transient.
    /// </summary>
    internal class PlacementManager : IPlacementManager
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public PlacementManager(IMonitoredExecutionContext monitoredExecutionContext)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
        }

        /// <summary>
        /// Start interactive session for placing new instance(s) of element with the prompts on the Status Bar. Available for FamilyInstance elements only including face-based and work plane-based placement.
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="familySymbol">An element type symbol from family.</param>
        /// <exception cref="ArgumentException">Thrown if one of the parameters is null</exception>
        /// <exception cref="ArgumentNullException">An element type symbol is not loaded into project document</exception>
        /// <exception cref="InvalidOperationException">Can't modify Document inside/before OnStartup application event</exception>
        /// <exception cref="InvalidOperationException">Command can't be finished in the current Application state</exception>
        /// <exception cref="InvalidOperationException">Document is not available for modification</exception>
        /// <exception cref="InvalidOperationException">Family is not loaded into document</exception>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        public void PlaceFamilyInstance(UIDocument uiDocument, FamilySymbol familySymbol)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<PlacementManager>(nameof(PlaceFamilyInstance)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("familySymbol", familySymbol).
                WithTiming()) {
                try {
                    // This blocks while the user places instances, and the user may place several.
                    uiDocument.PromptForFamilyInstancePlacement(familySymbol);
                } catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // _ignore
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    // Every other exception is logged, then rethrown with its original stack.
                    throw;
                }
            }
        }
    }
}
