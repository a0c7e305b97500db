/*
 * Pairs a manufacturer GLN with a product code, both plain strings with no format check, and
 * ToString lists both.
 */
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class ManufacturerGLNandProductCode
    {
        public string ManufacturerGLN { get; set; }

        public string ProductCode { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(ManufacturerGLN), ManufacturerGLN)
                .AppendProperty(nameof(ProductCode), ProductCode)
                .ToString();
        }
    }
}
