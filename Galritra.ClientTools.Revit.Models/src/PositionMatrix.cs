using System.Linq;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// This class contains all placement info for use with for example Revit, this class uses coordinates
    /// to position objects, based on X-Axis and Y-Axis and from there Z-Axis.
    /// </summary>
    public class PositionMatrix
    {
        /// <summary>
        /// This is the Center of the Location circle
        /// </summary>
        [JsonProperty(PropertyName = "origin")]
        public Coordinate Origin { get; set; }

        /// <summary>
        /// This is the Rotated Location vector (X-Axis) 
        /// </summary>
        [JsonProperty(PropertyName = "rx")]
        public double RX { get; set; }

        /// <summary>
        /// This is the The Rotated Perpendicular vector (normally Y-Axis) unless Mirrored
        /// </summary>
        [JsonProperty(PropertyName = "ry")]
        public double RY { get; set; }

        /// <summary>
        /// This is the normally Z-Axis
        /// </summary>
        [JsonProperty(PropertyName = "rz")]
        public double RZ { get; set; }
    }
}
