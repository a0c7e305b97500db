/*
 * Runs a Revit command that publishes a product definition for the open family document. Any other
 * document type is rejected with an error message and Failed. PublishDefinitionForm collects the
 * definition and family info, and only when it closes with OK are both passed to
 * FamilyHelper.PublishDefinition and success reported. The two IXDELIO client exceptions are
 * turned into user messages, with the data exception caught first.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Revit.Addin.Forms;
using Galritra.Logging;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PublishIXDELIODefinitionExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        [STAThread]
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The using declaration keeps the timed monitoring block open until Execute returns,
            // whichever path it takes.
            using var unused = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<PublishIXDELIODefinitionExternalCommand>(nameof(Execute)).WithTiming();

            ApplicationGlobals.ExternalCommandData = commandData;
            try
            {
                if (!ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show(Properties.Resources.MessageBoxNoFamilyDocument_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return Result.Failed;
                }
                using (PublishDefinitionForm form = new PublishDefinitionForm())
                {
                    // Shown modally and owned by ApplicationGlobals.HostWindow; any result other
                    // than OK leaves the using block and falls through to Failed.
                    if (form.ShowDialog(ApplicationGlobals.HostWindow) == DialogResult.OK)
                    {
                        FamilyHelper familyHelper = new FamilyHelper();
                        // The form's properties are read after the dialog has closed but before
                        // the using block disposes the form.
                        familyHelper.PublishDefinition(form.CadProductDefinition, form.FamilyInfo);
                        MessageBox.Show(Properties.Resources.PublishDefinition_Succeeded, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return Result.Succeeded;
                    }
                }
            }
            catch (IXDELIOClientDataException)
            {
                // Exception types other than these two are not caught and reach Revit unchanged.
                MessageBox.Show(Properties.Resources.MessageBoxCadContentIncomplete_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (IXDELIOClientException)
            {
                MessageBox.Show(Properties.Resources.MessageBoxCadContentDownloadError_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Cancel, a release from the form and handled errors return Failed to Revit.
            return Result.Failed;
        }
    }
}
