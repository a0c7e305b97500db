using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.ServiceProvider;
using System.Windows.Forms;
// ReSharper disable InconsistentNaming

namespace Galritra.ClientTools.Revit.UI
{
    /// <summary>
    /// This is process-wide mutable state shared by every add-in that uses this assembly. Each
    /// value is null until the host code assigns it.
    /// </summary>
    public static class RevitGlobals
    {
        /// <summary>
        /// The Application Context.
        /// </summary>
        public static IApplicationContext ApplicationContext { get; set; }
        
        /// <summary>
        /// The external command data
        /// </summary>
        public static ExternalCommandData ExternalCommandData { get; set; }
        
        /// <summary>
        /// The window handle of the revit application
        /// </summary>
        public static IWin32Window HostWindow { get; set; }

        /// <summary>
        /// The ui controlled appication
        /// </summary>
        public static UIControlledApplication UiControlledApplication { get; set; }

        /// <summary>
        /// The version of Revit.
        /// </summary>
        public static string RevitVersion
        {
            get
            {
                // This gives an empty string, not null, until UiControlledApplication is set.
                // Version comparisons against it then fall below every year.
                return UiControlledApplication?.ControlledApplication.VersionNumber ?? string.Empty;
            }
        }
    }
}
