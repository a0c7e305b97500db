/*
 * Describes one property of a CAD product: codes, description, unit data, flags, a port code, and
 * both a UserDefinedValue and a Value. The constructor gives every new instance an empty Info
 * dictionary and two empty CADPropertyValue objects. Those three members can therefore be used
 * without null checks right after construction.
 */
using System.Collections.Generic;
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADProperty
    {
        public CADProperty()
        {
            Info = new Dictionary<string, string>();
            UserDefinedValue = new CADPropertyValue();
            Value = new CADPropertyValue();
        }

        public string Code { get; set; }

        public string Description { get; set; }

        public string DrawingCode { get; set; }

        /// <summary>
        /// Get-only, so the dictionary reference is fixed after construction, though entries can
        /// still be added or removed.
        /// </summary>
        public Dictionary<string, string> Info { get; }

        public bool IsEtimFeature { get; set; }

        public bool IsModellingFeature { get; set; }

        public int PortCode { get; set; }

        public bool Selected { get; set; }

        public string Type { get; set; }

        public string UnitAbbreviation { get; set; }

        public string UnitCode { get; set; }

        public string UnitDescription { get; set; }

        public CADPropertyValue UserDefinedValue { get; set; }

        public CADPropertyValue Value { get; set; }

        /// <summary>
        /// UnitAbbreviation and UnitDescription are left out of this listing, so they never show up
        /// in ToString output.
        /// </summary>
        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Code), Code)
                .AppendProperty(nameof(Description), Description)
                .AppendProperty(nameof(DrawingCode), DrawingCode)
                .AppendProperty(nameof(Info), Info)
                .AppendProperty(nameof(IsEtimFeature), IsEtimFeature)
                .AppendProperty(nameof(IsModellingFeature), IsModellingFeature)
                .AppendProperty(nameof(PortCode), PortCode)
                .AppendProperty(nameof(Selected), Selected)
                .AppendProperty(nameof(Type), Type)
                .AppendProperty(nameof(UnitCode), UnitCode)
                .AppendProperty(nameof(UserDefinedValue), UserDefinedValue)
                .AppendProperty(nameof(Value), Value)
                .ToString();
        }
    }
}
