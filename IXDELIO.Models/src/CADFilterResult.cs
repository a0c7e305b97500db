/*
 * Groups a sequence of CADProduct with a language code and the SearchCriteria. All three are plain
 * settable properties that start null, and ToString lists them in that order.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADFilterResult
    {
        public IEnumerable<CADProduct> CADProducts { get; set; }

        public string LanguageCode { get; set; }

        public SearchCriteria SearchCriteria { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CADProducts), CADProducts)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(SearchCriteria), SearchCriteria)
                .ToString();
        }
    }
}
