/*
 * Parameter groups whose integer values match the host's own groups, so a value can be cast
 * between this enum and the host's BuiltInParameterGroup.
 */
namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// Parameter groups, valued as the host BuiltInParameterGroup.
    /// </summary>
    public enum GalritraBuiltInParameterGroup
    {
        /// <summary>
        /// INVALID stays apart from the group range, which starts far below it.
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// The groups count down by one from -5000000, so PG_GENERAL is -5000000 and
        /// PG_GREEN_BUILDING, thirty groups on, is -5000029. A group added at the end would take
        /// -5000030 only if the host numbers it that way.
        /// </summary>
        PG_GENERAL = -5000000,
        PG_DATA = -5000001,
        PG_TEXT = -5000002,
        PG_IDENTITY_DATA = -5000003,
        PG_CONSTRAINTS = -5000004,
        PG_GEOMETRY = -5000005,
        PG_GRAPHICS = -5000006,
        PG_MATERIALS = -5000007,
        PG_MECHANICAL = -5000008,
        PG_MECHANICAL_AIRFLOW = -5000009,
        PG_MECHANICAL_LOADS = -5000010,
        PG_ELECTRICAL = -5000011,
        PG_ELECTRICAL_LOADS = -5000012,
        PG_ELECTRICAL_CIRCUITING = -5000013,
        PG_ELECTRICAL_LIGHTING = -5000014,
        PG_PLUMBING = -5000015,
        PG_STRUCTURAL = -5000016,
        PG_STRUCTURAL_ANALYSIS = -5000017,
        PG_ANALYSIS_RESULTS = -5000018,
        PG_ENERGY_ANALYSIS = -5000019,
        PG_FIRE_PROTECTION = -5000020,
        PG_PHASING = -5000021,
        PG_VISIBILITY = -5000022,
        PG_CONSTRUCTION = -5000023,
        PG_LENGTH = -5000024,
        PG_FLEXIBLE = -5000025,
        PG_IFC = -5000026,
        PG_SEGMENTS_FITTINGS = -5000027,
        PG_TITLE = -5000028,
        PG_GREEN_BUILDING = -5000029,
    }
}
