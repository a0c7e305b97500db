using Galritra.Logging;

namespace Galritra.ClientTools.Revit
{
    /// <summary>
    /// Options of the Revit client tools: the version of the hosting Revit, read by the system
    /// manager.
    /// </summary>
    public class GalritraClientToolsForRevitOptions
    {
        public string RevitVersion { get; set; }

        /// <summary>
        /// This returns a readable dump for log output.
        /// </summary>
        public override string ToString()
        {
            return
                new ObjectStringBuilder()
                    .AppendProperty(nameof(RevitVersion), RevitVersion)
                    .ToString();
        }
    }
}
