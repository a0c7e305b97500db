/*
 * Runs a Revit command that publishes the open family through FamilyHelper.PublishFamily after
 * three checks. The document must be a family document, must have been saved to a path and must
 * have no unsaved changes. Each failed check shows its own message and returns Failed. PublishForm
 * then supplies family info, CAD standard file names and a type suffix, used only when the form
 * closes with OK. TLS 1.1 and 1.2 are added to the process-wide protocol set for the call, and the
 * previous set is restored in finally.
 */
using System.Net;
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
    public class PublishIXDELIOExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using var unused = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<PublishIXDELIOExternalCommand>(nameof(Execute)).WithTiming();
            
            ApplicationGlobals.ExternalCommandData = commandData;
            // Saved before the try so that finally can restore it on every exit, including the
            // early returns below.
            var securityProtocol = ServicePointManager.SecurityProtocol;
            try
            {
                // OR keeps the protocols already enabled and adds TLS 1.1 and 1.2.
                ServicePointManager.SecurityProtocol = securityProtocol | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                if (!ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    MessageBox.Show(Properties.Resources.MessageBoxNoFamilyDocument_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return Result.Failed;
                }
                // Reads through commandData directly, which is the same object just stored in
                // ApplicationGlobals.
                if (string.IsNullOrEmpty(commandData.Application.ActiveUIDocument.Document.PathName))
                {
                    MessageBox.Show(Properties.Resources.MessageBoxFamilyDocumentNotSavedSaveFirst_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return Result.Failed;
                }
                // IsModified stops publishing while the open document differs from its saved file,
                // so a saved but edited family must be saved again first.
                if (ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.IsModified)
                {
                    MessageBox.Show(Properties.Resources.MessageBoxFamilyDocumentIsModifiedSaveFirst_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return Result.Failed;
                }
                // Shown modally and owned by ApplicationGlobals.HostWindow; a result other than OK
                // skips publishing and ends in Failed.
                using (PublishForm form = new PublishForm())
                {
                    if (form.ShowDialog(ApplicationGlobals.HostWindow) == DialogResult.OK)
                    {
                        FamilyHelper familyHelper = new FamilyHelper();
                        // Form values are read after the dialog has closed but before the using
                        // block disposes the form.
                        familyHelper.PublishFamily(form.FamilyInfo, form.CADStandardFileNames, form.TypeSuffix, false);
                        MessageBox.Show(Properties.Resources.Publish_Succeeded, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return Result.Succeeded;
                    }
                }
            }
            catch (IXDELIOClientDataException)
            {
                // Only these two client exception types are handled; other exceptions still pass
                // through finally and reach Revit.
                MessageBox.Show(Properties.Resources.MessageBoxCadContentIncomplete_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (IXDELIOClientException)
            {
                MessageBox.Show(Properties.Resources.MessageBoxCadContentDownloadError_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                ServicePointManager.SecurityProtocol = securityProtocol;
            }
            // A cancelled dialog and handled errors return Failed.
            return Result.Failed;
        }
    }
}
