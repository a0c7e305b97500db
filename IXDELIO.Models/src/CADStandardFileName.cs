/*
 * Links a standard, given by Guid and name, to a file name. Guid is a value type, so an unset
 * StandardId is Guid.Empty, and ToString still lists it.
 */
using System;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADStandardFileName
    {
        public Guid StandardId { get; set; }
        
        public string StandardName { get; set; }

        public string Filename { get; set; }
        
        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(StandardId), StandardId)
                .AppendProperty(nameof(StandardName), StandardName)
                .AppendProperty(nameof(Filename), Filename)
                .ToString();
        }
    }
}
