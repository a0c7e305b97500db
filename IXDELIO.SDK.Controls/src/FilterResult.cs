using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    /// <summary>
    /// Shape of the JSON the edit page returns in the hook URL; the property names must match its
    /// keys.
    /// </summary>
    internal class FilterResult
    {
        /// <summary>
        /// The Id of the generated Filter.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The type of the generated Filter.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The fields that should be disabled.
        /// </summary>
        public ICollection<string> DisableFields { get; set; }
        
        /// <inheritdoc />
        public override string ToString()
        {
            return (new ObjectStringBuilder()
                .AppendProperty(nameof(Id), Id)
                .AppendProperty(nameof(Type), Type)
                .AppendProperty(nameof(DisableFields), DisableFields)
                .ToString());
        }
    }
}
