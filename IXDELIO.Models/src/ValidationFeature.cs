/*
 * Holds one feature's comparison between the CAD and online sides: the feature code and port, a
 * unit code and a CADPropertyValue from each side, and a status. ToString hands the two values to
 * CADPropertyValue, which lists only their set forms.
 */
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class ValidationFeature
    {
        public string FeatureCode { get; set; }

        public int PortCode { get; set; }

        public ValidationFeatureStatus Status { get; set; }

        public string UnitCodeCAD { get; set; }

        public string UnitCodeOnline { get; set; }

        public CADPropertyValue ValueCAD { get; set; }

        public CADPropertyValue ValueOnline { get; set; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(FeatureCode), FeatureCode)
                .AppendProperty(nameof(PortCode), PortCode)
                .AppendProperty(nameof(Status), Status)
                .AppendProperty(nameof(UnitCodeCAD), UnitCodeCAD)
                .AppendProperty(nameof(UnitCodeOnline), UnitCodeOnline)
                .AppendProperty(nameof(ValueCAD), ValueCAD)
                .AppendProperty(nameof(ValueOnline), ValueOnline)
                .ToString();
        }
    }

    /// <summary>
    /// Values jump from 4 to 11, so code that tests ranges or casts integers must allow for the
    /// gap. An unset Status is OK.
    /// </summary>
    public enum ValidationFeatureStatus
    {
        OK = 0,
        OnlyCAD = 1,
        OnlyOnline = 2,
        DifferentValue = 3,
        DifferentValueType = 4,
        OnlyCADEC = 11,
        OnlyCADMC = 12
    }
}
