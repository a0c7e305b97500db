/*
 * Runs the family check as a Revit command. It stores the command data in the shared globals and
 * refuses any document that is not a family document. It then passes the active document to
 * ElementHelper.CheckFamily, logs the returned lines, and shows them in an expandable task dialog.
 * An IXDELIOClientException is logged, shown in a message box and reported as Failed. Other
 * exceptions are not caught here.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Commands
{
    /// <summary>
    /// Checks the IXDELIO parameters of the active family against its ETIM structure, adds the
    /// missing ones, and shows the lines the check returns.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CheckFamiliesExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The using declaration ends the block when the method returns, so the timing includes
            // the time the task dialog stays open.
            using var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<CheckFamiliesExternalCommand>(nameof(Execute)).WithTiming();

            // The command data is stored before the try, so code that reads the globals during the
            // check sees this call's data. It stays stored after the command ends.
            ApplicationGlobals.ExternalCommandData = commandData;
            try
            {
                var document = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document;
                if (!document.IsFamilyDocument)
                {
                    MessageBox.Show(Properties.Resources.MessageBoxNoFamilyDocument_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return Result.Failed;
                }

                var lines = new ElementHelper().CheckFamily(document);
                // The lines are joined with new lines, so a check that returns no lines logs an
                // empty message.
                executionBlock.LogMessage(string.Join(Environment.NewLine, lines));

                // The main content is fixed text. The returned lines appear only in the expanded
                // part, below the header.
                var taskDialog = new TaskDialog(Properties.Resources.CheckFamiliesSucceededCaption)
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                    MainInstruction = Properties.Resources.CheckFamiliesSucceeded,
                    MainContent = Properties.Resources.LogCheckMessage,
                    ExpandedContent = Properties.Resources.LogCheckHeader + Environment.NewLine + string.Join(Environment.NewLine, lines),
                    CommonButtons = TaskDialogCommonButtons.Close,
                    DefaultButton = TaskDialogResult.Close
                };
                taskDialog.Show();
                return Result.Succeeded;
            }
            catch (IXDELIOClientException ex)
            {
                // Only client errors from the check end here. They are logged and shown with their
                // own message, and Revit gets Failed.
                executionBlock.LogException(ex);
                MessageBox.Show(ex.Message, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return Result.Failed;
            }
        }
    }
}
