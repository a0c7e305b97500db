/*
 * Compares the running add-in version with the version file the update manager reads, at an
 * address held in the Customer registry settings. The result state and the message level decide
 * what is shown. An available update opens a dialog that can open the download page or the release
 * notes.
 */
using System;
using System.Diagnostics;
using Autodesk.Revit.UI;
using Galritra.ClientTools;
using Galritra.Logging;
using Microsoft.Extensions.DependencyInjection;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// Compares the add-in's version with the version file on the update server and tells the
    /// user, as far as the message level allows.
    /// </summary>
    internal class UpdateHelper
    {
        /// <summary>
        /// NoMessages returns before any request. OnlyUpdateMessages shows a dialog only for Major,
        /// Minor, Fix or Build. AllMessages also reports "no update" and unreadable results.
        /// </summary>
        public void CheckForUpdate(UpdateMessageLevel messageLevel)
        {
            using var executionBlock = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>().MonitorMethod<UpdateHelper>(nameof(CheckForUpdate)).WithParameter(nameof(messageLevel), messageLevel).WithTiming();

            if (messageLevel == UpdateMessageLevel.NoMessages)
            {
                return;
            }

            // Uses the Customer registry value, else the default service address followed by
            // "/update/version.txt".
            var versionFileUrl = new RegistryHelper().GetUpdateFileUrl();
            var result = ApplicationGlobals.ApplicationContext.GetService<IUpdateManager>().CheckForUpdate(ApplicationGlobals.AssemblyVersion.ToString(), versionFileUrl);
            executionBlock.LogMessage($"Update check: {result.State} {result.AvailableVersion}");

            string body;
            // Each kind of update has its own text, except Fix and Build, which share one.
            switch (result.State)
            {
                case CheckResultState.Major:
                    body = Resources.BodyMajorUpdate;
                    break;
                case CheckResultState.Minor:
                    body = Resources.BodyMinorUpdate;
                    break;
                case CheckResultState.Fix:
                case CheckResultState.Build:
                    body = Resources.BodyBuildFixUpdate;
                    break;
                case CheckResultState.None:
                    if (messageLevel == UpdateMessageLevel.AllMessages)
                    {
                        TaskDialog.Show(Resources.CheckForUpdate_Title, Resources.BodyNoUpdate);
                    }
                    return;
                default:
                    // The version file could not be read or one of the versions is not a version.
                    if (messageLevel == UpdateMessageLevel.AllMessages)
                    {
                        TaskDialog.Show(Resources.CheckForUpdate_Title, $"{Resources.CheckForUpdate_Title}: {result.State}");
                    }
                    return;
            }

            // The available version is trimmed, since text read from a version file may carry a
            // trailing line break.
            var taskDialog = new TaskDialog(Resources.CheckForUpdate_Title)
            {
                MainInstruction = body,
                MainContent = $"{ApplicationGlobals.AssemblyVersion} → {result.AvailableVersion?.Trim()}",
                CommonButtons = TaskDialogCommonButtons.Close,
                DefaultButton = TaskDialogResult.Close
            };
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.Buttons_Update);
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.Buttons_ReleaseNotes);

            // The download page and the release notes are published next to the version file.
            switch (taskDialog.Show())
            {
                case TaskDialogResult.CommandLink1:
                    // Relative resolution replaces the last path segment of the version file
                    // address. For example, ".../update/version.txt" resolves to
                    // ".../update/download".
                    Process.Start(new Uri(new Uri(versionFileUrl), "download").ToString());
                    break;
                case TaskDialogResult.CommandLink2:
                    Process.Start(new Uri(new Uri(versionFileUrl), "releasenotes").ToString());
                    break;
            }
        }
    }
}
