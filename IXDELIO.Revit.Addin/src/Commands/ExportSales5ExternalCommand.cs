/*
 * Runs a Revit command that exports family type data from the active, saved project document to a
 * timestamped XML file beside that document, then tells the user how it went.
 * FamilyHelper.AnalyzeFamilyTypes produces the dictionary that Sales5Exporter.ExportData writes.
 * Whether ErrorMessages is empty afterwards decides between a warning dialog and a plain
 * confirmation. ApplicationGlobals.ExternalCommandData is set first because every later document
 * check reads through it. The process-wide TLS setting is widened for the work and restored in
 * finally.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Revit.Addin.Forms;
using IXDELIO.Revit.Addin.Utilities;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ExportSales5ExternalCommand : IExternalCommand
    {
        /// <summary>
        /// The Revit API Execute method as required for the IExternalCommand interface.
        /// </summary>
        /// <param name="message">Not used in this implementation.</param>
        /// <param name="elements">Not used in this implementation.</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            using var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<ExportSales5ExternalCommand>(nameof(Execute)).WithTiming();

            ApplicationGlobals.ExternalCommandData = commandData;
            // Captured before the try so that finally can put it back even when the export throws,
            // since ServicePointManager settings apply to the whole process.
            var securityProtocol = ServicePointManager.SecurityProtocol;
            try
            {
                // The OR adds TLS 1.1 and 1.2 to whatever was already enabled instead of replacing
                // it, so protocols that were allowed stay usable.
                ServicePointManager.SecurityProtocol = securityProtocol | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                Sales5Exporter sales5Exporter = new Sales5Exporter();
                
                FamilyHelper familyHelper = new FamilyHelper();
                // Only non-family documents are exported; a family document falls through to the
                // message in the outer else branch.
                if (!ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
                {
                    // An empty PathName means the document has no file yet, so there is no folder
                    // to write the export into.
                    if (!string.IsNullOrEmpty(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName))
                    {
                        var path = System.IO.Path.GetDirectoryName(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName);
                        // The name carries the UTC time only to the second, so two exports from
                        // the same folder within one second get the same file name.
                        path = System.IO.Path.Combine(path, $@"BulkExport{DateTime.UtcNow.ToString("yyyyMMddHHmmss")}.xml");

                        var dictionary = familyHelper.AnalyzeFamilyTypes(true);
                        sales5Exporter.ExportData(path, dictionary);
                        // A non-empty ErrorMessages switches to a warning dialog that still shows
                        // the export path and puts the full error text in the expandable section;
                        // the same text is also logged as a warning.
                        if (sales5Exporter.ErrorMessages.Length > 0)
                        {
                            var td = new TaskDialog(Properties.Resources.Application_Title)
                            {
                                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                                MainInstruction = Properties.Resources.TaskDialogSales005Msg_MainInstruction,
                                MainContent = $"{string.Format(Properties.Resources.Publish_ExportPath, path)}\n\n{Properties.Resources.TaskDialogSales005Warning_MainContent}",
                                ExpandedContent = sales5Exporter.ErrorMessages.ToString(),
                                CommonButtons = TaskDialogCommonButtons.Ok
                            };
                            td.Show();
                            executionBlock.LogWarning(sales5Exporter.ErrorMessages.ToString());
                        }
                        else
                        {
                            MessageBox.Show(string.Format(Properties.Resources.Publish_ExportPath, path), Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.MessageBoxFamilyDocumentNotSavedSaveFirst_Text, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.MessageBoxNoFamilyDocument, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the analysis or the export is logged through the
                // monitored block and its message shown; it is not rethrown to Revit.
                executionBlock.LogException(ex);
                MessageBox.Show(ex.Message, Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restoring here covers both the normal path and the caught exception.
                ServicePointManager.SecurityProtocol = securityProtocol;
            }
            return Result.Failed;
        }
    }
}
