using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Revit.Addin.Forms;

namespace IXDELIO.Revit.Addin.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ShowAboutExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using var unused = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<ShowAboutExternalCommand>(nameof(Execute)).WithTiming();

            // The dialog is modal and owned by the host window so it stays in front of Revit.
            using (About form = new About())
            {
                form.ShowDialog(ApplicationGlobals.HostWindow);
            }
            // The about dialog is informational, so the command always reports success once it
            // closes.
            return Result.Succeeded;
        }
    }
}
