/*
 * Selects products by a list of int ids and a language code, with two exclusion flags for features
 * and synonyms that both start false.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class ProductIdFilter
    {
        public bool ExcludeFeatures { get; set; }

        public bool ExcludeSynonyms { get; set; }

        public string LanguageCode { get; set; }

        /// <summary>
        /// Null until set, and int-typed, which is narrower than CADProduct's long ProductId.
        /// </summary>
        public List<int> ProductIds { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(ExcludeFeatures), ExcludeFeatures)
                .AppendProperty(nameof(ExcludeSynonyms), ExcludeSynonyms)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(ProductIds), ProductIds)
                .ToString();
        }
    }
}
