using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// CADExchange container.
    /// </summary>
    public class CADExchange
    {

        /// <summary>
        /// This list holds the groups
        /// </summary>
        [JsonProperty(PropertyName = "groups")]
        public IList<GroupDefinition> Groups { get; set; }

        /// <summary>
        /// List of PartDefinitions with all instances
        /// </summary>
        [JsonProperty(PropertyName = "partDefinitions")]
        public IList<PartDefinition> PartDefinitions { get; set; } = new List<PartDefinition>();

        /// <summary>
        /// List of Project parameters
        /// </summary>
        [JsonProperty(PropertyName = "projectParameters")]
        public IList<ProjectParameter> ProjectParameters { get; set;}

        /// <summary>
        /// Decimal Separator
        /// </summary>
        [JsonProperty(PropertyName = "decimalSeparator")]
        public string DecimalSeparator { get; set; } = ".";


        /// <summary>
        /// File location
        /// </summary>
        [JsonProperty(PropertyName = "fileLocation")]
        public string FileLocation { get; set; }

        /// <summary>
        /// Original model units such as revit project unit
        /// </summary>
        [JsonProperty(PropertyName = "units")]
        public IList<UnitDefinition> Units { get; set; }

        /// <summary>
        /// Output Options
        /// </summary>
        [JsonProperty(PropertyName = "outputOptions")]
        public OutputOptions OutputOptions { get; set; }

        /// <summary>
        /// The attribute keeps this flag out of the JSON, so a deserialized container always starts
        /// with it false even if its units were converted before export.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// Tells whether Units are converted to output style (f.e. mm).
        /// </summary>
        public bool UnitsAreConverted { get; set; }
    }
}
