using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Galritra.ClientTools;
using Galritra.ClientTools.Revit.UI;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using IXDELIO.Models;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// Process-wide state of the add-in. The members that the Revit UI library shares are kept in
    /// its RevitGlobals, so both assemblies see the same context, command data and windows.
    /// </summary>
    internal static class ApplicationGlobals
    {
        private const string SharedParameterFileName = "IXDELIOSharedParameters.txt";

        public static IApplicationContext ApplicationContext
        {
            get => RevitGlobals.ApplicationContext;
            set => RevitGlobals.ApplicationContext = value;
        }

        public static ExternalCommandData ExternalCommandData
        {
            get => RevitGlobals.ExternalCommandData;
            set => RevitGlobals.ExternalCommandData = value;
        }

        public static IWin32Window HostWindow
        {
            get => RevitGlobals.HostWindow;
            set => RevitGlobals.HostWindow = value;
        }

        public static UIControlledApplication UiControlledApplication
        {
            get => RevitGlobals.UiControlledApplication;
            set => RevitGlobals.UiControlledApplication = value;
        }

        public static string RevitVersion => RevitGlobals.RevitVersion;

        /// <summary>
        /// Culture name of the content and user interface language, e.g. "nl-NL".
        /// </summary>
        public static string Language { get; set; }

        /// <summary>
        /// Folder of the add-in assembly; temp, logs and the error symbol family live below it.
        /// </summary>
        public static string ApplicationFolder { get; set; }

        public static Version AssemblyVersion { get; set; }

        /// <summary>
        /// Folder for downloaded content of one class/model pair, language and version, below the
        /// local storage folder of the application (BasePath\Vendor\Name\Content). It is created when
        /// missing.
        /// </summary>
        public static string GetCadContentFolder(ETIM etim, string languageCode, string version)
        {
            var options = ApplicationContext.GetService<IOptions<LocalFileStorageOptions>>().Value;
            var folder = Path.Combine(
                options.BasePath,
                options.ApplicationVendor,
                options.ApplicationName,
                "Content",
                $"{etim?.ClassCode}_{etim?.ModelCode}".ReplaceIllegalFileNameChars(),
                (languageCode ?? string.Empty).ReplaceIllegalFileNameChars(),
                (version ?? string.Empty).ReplaceIllegalFileNameChars());

            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The shared parameter file that is installed with the add-in.
        /// </summary>
        public static string GetSharedParameterPath()
        {
            return Path.Combine(ApplicationFolder, SharedParameterFileName);
        }
    }
}
