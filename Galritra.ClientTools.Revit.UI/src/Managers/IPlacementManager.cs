using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Galritra.ClientTools.Revit.UI.Managers
{
    /// <summary>
    /// Implementations block while the user places instances. A user cancel is expected to end the
    /// session without being treated as an error.
    /// </summary>
    public interface IPlacementManager
    {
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
        void PlaceFamilyInstance(UIDocument uiDocument, FamilySymbol familySymbol);

    }
}
