/*
 * Wraps a single search string, null until set, and ToString lists it.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class SearchCriteria
    {
        public string SearchString { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(SearchString), SearchString)
                .ToString();
        }
    }
}
