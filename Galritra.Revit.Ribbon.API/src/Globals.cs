namespace Galritra.Revit.Ribbon.API
{
    using Autodesk.Windows;

    /// <summary>
    /// Global variables
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Gets or sets the last ribbon item
        /// </summary>
        public static RibbonItem LastRibbonItem { get; set; }

        /// <summary>
        /// Set or set the last button
        /// </summary>
        internal static string LastButton { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the last parameter
        /// </summary>
        public static string LastParameter { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the control preffix.
        /// </summary>
        internal static string ControlPrefix { get; set; } = "GalritraCtrl_";
    }
}
