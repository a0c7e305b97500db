using Newtonsoft.Json;
using System.Linq;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// A coordinate, typically based on Meters unit, originating from Revit coordinates.
    /// Exporter converts this to the wished unit.
    /// </summary>
    public class Coordinate
    {
        /// <summary>
        /// Values start as meters and are converted by the exporter, so a reader must know which
        /// unit is in use.
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public double X { get; set; }

        [JsonProperty(PropertyName = "y")]
        public double Y { get; set; }

        [JsonProperty(PropertyName = "z")]
        public double Z { get; set; }
    }
}
