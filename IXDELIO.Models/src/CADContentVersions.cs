/*
 * Carries a current content version and a sequence of versions, mapped to the JSON names "current"
 * and "versions". Nothing here checks that Current appears in Versions or that Versions is
 * non-null.
 */
using System.Collections.Generic;
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADContentVersions
    {
        [JsonProperty(PropertyName = "current")]
        public CADContentVersion Current { get; set; }

        [JsonProperty(PropertyName = "versions")]
        public IEnumerable<CADContentVersion> Versions { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Current), Current)
                .AppendProperty(nameof(Versions), Versions)
                .ToString();
        }
    }
}
