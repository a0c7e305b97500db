using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// This class contains all placement info for use with lines, typically lighting fixtures
    /// </summary>
    public class LinePlacement
    {
        /// <summary>
        /// Start is the origin or start of the line
        /// </summary>
        [JsonProperty(PropertyName = "start")]
        public Coordinate Start { get; set; }

        /// <summary>
        /// End of the line
        /// </summary>
        [JsonProperty(PropertyName = "end")]
        public Coordinate End { get; set; }

        /// <summary>
        /// PointList (mostly tesselated curves) if not straight
        /// </summary>
        [JsonProperty(PropertyName = "pointList")]
        public IList<Coordinate> PointList { get; set; }

        /// <summary>
        /// Rotation angle in degrees (0 - 360)
        /// </summary>
        [JsonProperty(PropertyName = "rotation")]
        public double Rotation { get; set; }
    }
}
