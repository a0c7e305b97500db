/*
 * Runs a Revit command that opens the settings form modally and returns Succeeded once it closes,
 * whatever the user did in it.
 */
using System;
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
    public class ShowSettingsExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<ShowSettingsExternalCommand>(nameof(Execute)).WithTiming();

            try
            {
                // Set inside the try, so a failure here is also logged before it is rethrown.
                ApplicationGlobals.ExternalCommandData = commandData;
                using (SettingsForm form = new SettingsForm())
                {
                    // Unlike the other commands, the dialog is shown without passing
                    // ApplicationGlobals.HostWindow as owner.
                    form.ShowDialog();
                }
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                executionBlock.LogException(ex);
                // After logging, the exception is rethrown unchanged, leaving Revit to handle and
                // report it.
                throw;
            }
        }
    }
}
