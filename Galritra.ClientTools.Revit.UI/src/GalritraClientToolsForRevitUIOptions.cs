/*
 * Holds a Revit version string and renders it as text through ObjectStringBuilder, with
 * RevitVersion as its one named property.
 */
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.UI
{
    public class GalritraClientToolsForRevitUIOptions
    {
        public string RevitVersion { get; set; }

        public override string ToString()
        {
            return
                new ObjectStringBuilder()
                    .AppendProperty(nameof(RevitVersion), RevitVersion)
                    .ToString();
        }
    }
}
