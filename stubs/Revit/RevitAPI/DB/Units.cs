// Stand-in for the Revit API: units of both API generations. Internal values use the host's internal units
// (feet, radians, kilograms, seconds, kelvin, amperes, candelas and their products); UnitUtils converts with
// the factors of Internal/UnitCatalog.cs. DisplayUnitType/UnitType/ParameterType/BuiltInParameterGroup map
// one to one onto the ForgeTypeId catalogues (Generated/TypeIds.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.Internal;

namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric = 0, Imperial = 1 }

    public static partial class UnitUtils
    {
        // ---- ForgeTypeId generation
        public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId != null && UnitCatalog.Unit(unitTypeId) != null;
        public static bool IsSpec(ForgeTypeId specTypeId) => specTypeId != null && SpecTypeId.All.Contains(specTypeId.TypeId);
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) => specTypeId != null && UnitCatalog.QuantityOfSpec(specTypeId) != null;
        public static bool IsValidUnit(ForgeTypeId specTypeId, ForgeTypeId unitTypeId) =>
            IsMeasurableSpec(specTypeId) && IsUnit(unitTypeId) && UnitCatalog.Measures(UnitCatalog.Unit(unitTypeId), UnitCatalog.QuantityOfSpec(specTypeId));

        public static IList<ForgeTypeId> GetValidUnits(ForgeTypeId specTypeId)
        {
            string quantity = UnitCatalog.QuantityOfSpec(specTypeId);
            return quantity == null ? new List<ForgeTypeId>() : UnitCatalog.UnitsOf(quantity).Select(u => new ForgeTypeId(u)).ToList();
        }

        public static IList<ForgeTypeId> GetAllUnits() => UnitTypeId.All.Select(n => (ForgeTypeId)typeof(UnitTypeId).GetProperty(n).GetValue(null)).ToList();
        public static IList<ForgeTypeId> GetAllMeasurableSpecs() => SpecTypeId.All.Select(s => new ForgeTypeId(s)).Where(IsMeasurableSpec).ToList();

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => UnitCatalog.Required(unitTypeId).ToInternal(value);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => UnitCatalog.Required(unitTypeId).FromInternal(value);

        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId)
        {
            UnitCatalog.Entry from = UnitCatalog.Required(currentUnitTypeId), to = UnitCatalog.Required(desiredUnitTypeId);
            if (from.Quantity != to.Quantity && !UnitCatalog.Measures(to, from.Quantity) && !UnitCatalog.Measures(from, to.Quantity)) throw new Exceptions.ArgumentException("The units measure different quantities.");
            return to.FromInternal(from.ToInternal(value));
        }

        public static string GetTypeCatalogStringForUnit(ForgeTypeId unitTypeId) => UnitCatalog.Required(unitTypeId).Catalog;
        public static string GetTypeCatalogStringForSpec(ForgeTypeId specTypeId) => UnitCatalog.CatalogOfSpec(specTypeId);

        public static string GetTypeCatalogString(ForgeTypeId unitOrSpec) =>
            IsUnit(unitOrSpec) ? GetTypeCatalogStringForUnit(unitOrSpec) : GetTypeCatalogStringForSpec(unitOrSpec);

        /// <summary>The unit a spec's values default to in a metric document.</summary>
        internal static ForgeTypeId GetDefaultUnit(ForgeTypeId specTypeId)
        {
            string quantity = UnitCatalog.QuantityOfSpec(specTypeId);
            return quantity == null ? new ForgeTypeId() : new ForgeTypeId(UnitCatalog.DefaultUnit(quantity, UnitSystem.Metric));
        }

        // ---- DisplayUnitType generation
        public static bool IsValidDisplayUnit(DisplayUnitType displayUnitType) => UnitCatalog.Unit(EnumTables.FromDisplayUnitType(displayUnitType)) != null;
        public static bool IsValidDisplayUnit(UnitType unitType, DisplayUnitType displayUnitType) =>
            IsValidUnit(EnumTables.FromUnitType(unitType), EnumTables.FromDisplayUnitType(displayUnitType));

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnitType) => ConvertToInternalUnits(value, EnumTables.FromDisplayUnitType(displayUnitType));
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnitType) => ConvertFromInternalUnits(value, EnumTables.FromDisplayUnitType(displayUnitType));
        public static double Convert(double value, DisplayUnitType from, DisplayUnitType to) => Convert(value, EnumTables.FromDisplayUnitType(from), EnumTables.FromDisplayUnitType(to));

        public static string GetTypeCatalogString(DisplayUnitType displayUnitType) => GetTypeCatalogStringForUnit(EnumTables.FromDisplayUnitType(displayUnitType));
        public static string GetTypeCatalogString(UnitType unitType) => GetTypeCatalogStringForSpec(EnumTables.FromUnitType(unitType));

        public static IList<DisplayUnitType> GetValidDisplayUnits(UnitType unitType) =>
            GetValidUnits(EnumTables.FromUnitType(unitType)).Select(EnumTables.ToDisplayUnitType).Where(d => d != DisplayUnitType.DUT_UNDEFINED).ToList();

        public static IList<UnitType> GetValidUnitTypes() => EnumTables.UnitTypes.Keys.Where(u => IsMeasurableSpec(EnumTables.FromUnitType(u))).ToList();
    }

    public static partial class LabelUtils
    {
        // A built-in parameter's label is the name its elements give it, as in Revit.
        internal static readonly System.Collections.Concurrent.ConcurrentDictionary<BuiltInParameter, string> BuiltInParameterLabels = new System.Collections.Concurrent.ConcurrentDictionary<BuiltInParameter, string>();

        public static string GetLabelFor(BuiltInParameter parameter) => BuiltInParameterLabels.TryGetValue(parameter, out string label) ? label : Words(parameter.ToString());
        public static string GetLabelFor(BuiltInParameterGroup group) => Words(group.ToString().Replace("PG_", ""));
        public static string GetLabelFor(BuiltInCategory category) => Category.NameOf(category);
        public static string GetLabelFor(DisplayUnitType displayUnitType) => Words(displayUnitType.ToString().Replace("DUT_", ""));
        public static string GetLabelFor(UnitType unitType) => Words(unitType.ToString().Replace("UT_", ""));
        /// <summary>
        /// This returns the enum's own name, such as YesNo. Revit returns the user-visible label
        /// for the type instead, such as Yes/No.
        /// </summary>
        public static string GetLabelFor(ParameterType parameterType) => parameterType.ToString();
        public static string GetLabelForUnit(ForgeTypeId unitTypeId) => UnitCatalog.Required(unitTypeId).Label;
        public static string GetLabelForSpec(ForgeTypeId specTypeId) => Pretty(specTypeId.TypeId);
        public static string GetLabelForGroup(ForgeTypeId groupTypeId) => Pretty(groupTypeId.TypeId);
        public static string GetLabelForBuiltInParameter(ForgeTypeId parameterTypeId) => GetLabelFor(ParameterUtils.GetBuiltInParameter(parameterTypeId));

        private static string Words(string name)
        {
            string[] parts = name.ToLowerInvariant().Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(" ", parts.Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
        }

        private static string Pretty(string typeId)
        {
            string last = typeId.Substring(typeId.LastIndexOfAny(new[] { ':', '.' }) + 1);
            if (last.Length == 0) return string.Empty;
            return char.ToUpperInvariant(last[0]) + System.Text.RegularExpressions.Regex.Replace(last.Substring(1), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }

    public static partial class ParameterUtils
    {
        public static bool IsBuiltInParameter(ForgeTypeId parameterTypeId) => parameterTypeId != null && EnumTables.Parameters.ContainsValue(parameterTypeId.TypeId);
        public static bool IsBuiltInParameter(ElementId id) => id != null && Enum.IsDefined(typeof(BuiltInParameter), id.IntegerValue) && id.IntegerValue != (int)BuiltInParameter.INVALID;
        public static bool IsBuiltInGroup(ForgeTypeId groupTypeId) => groupTypeId != null && EnumTables.Groups.ContainsValue(groupTypeId.TypeId);

        public static ForgeTypeId GetParameterTypeId(BuiltInParameter builtInParameter) =>
            EnumTables.Parameters.TryGetValue(builtInParameter, out string id) ? new ForgeTypeId(id)
            : throw new Exceptions.ArgumentException("The built-in parameter has no identifier.", nameof(builtInParameter));

        public static BuiltInParameter GetBuiltInParameter(ForgeTypeId parameterTypeId)
        {
            foreach (KeyValuePair<BuiltInParameter, string> entry in EnumTables.Parameters)
            {
                if (entry.Value == parameterTypeId?.TypeId) return entry.Key;
            }
            // A null id falls through the loop to this plain ArgumentException. Revit throws
            // ArgumentNullException for a null argument.
            throw new Exceptions.ArgumentException("The identifier is not a built-in parameter.", nameof(parameterTypeId));
        }

        public static ForgeTypeId GetParameterGroupTypeId(BuiltInParameterGroup group) =>
            EnumTables.Groups.TryGetValue(group, out string id) ? new ForgeTypeId(id)
            : throw new Exceptions.ArgumentException("The group has no identifier.", nameof(group));

        public static BuiltInParameterGroup GetBuiltInParameterGroup(ForgeTypeId groupTypeId)
        {
            foreach (KeyValuePair<BuiltInParameterGroup, string> entry in EnumTables.Groups)
            {
                if (entry.Value == groupTypeId?.TypeId) return entry.Key;
            }
            // A null group id likewise ends here as a plain ArgumentException rather than Revit's
            // ArgumentNullException.
            throw new Exceptions.ArgumentException("The identifier is not a built-in group.", nameof(groupTypeId));
        }

        public static IList<ForgeTypeId> GetAllBuiltInParameters() => EnumTables.Parameters.Values.Select(v => new ForgeTypeId(v)).ToList();
        public static IList<ForgeTypeId> GetAllBuiltInGroups() => EnumTables.Groups.Values.Select(v => new ForgeTypeId(v)).ToList();
    }

    public partial class Units
    {
        internal UnitSystem system;
        internal Dictionary<string, FormatOptions> options = new Dictionary<string, FormatOptions>();
        internal double decimalSymbolDot = 1;

        public Units(UnitSystem unitSystem) { system = unitSystem; }

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
        {
            string quantity = UnitCatalog.QuantityOfSpec(specTypeId);
            if (quantity == null) throw new Exceptions.ArgumentException("The spec has no units.", nameof(specTypeId));
            return options.TryGetValue(specTypeId.TypeId, out FormatOptions f) ? f.Copy()
                : new FormatOptions(new ForgeTypeId(UnitCatalog.DefaultUnit(quantity, system)));
        }

        public FormatOptions GetFormatOptions(UnitType unitType) => GetFormatOptions(EnumTables.FromUnitType(unitType));

        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options)
        {
            if (!UnitUtils.IsValidUnit(specTypeId, options.GetUnitTypeId()) && !options.UseDefault)
                throw new Exceptions.ArgumentException("The unit is not valid for the spec.", nameof(options));
            this.options[specTypeId.TypeId] = options.Copy();
        }

        public void SetFormatOptions(UnitType unitType, FormatOptions options) => SetFormatOptions(EnumTables.FromUnitType(unitType), options);

        internal Units Copy() => new Units(system) { options = options.ToDictionary(k => k.Key, k => k.Value.Copy()) };
    }

    public partial class FormatOptions
    {
        internal ForgeTypeId unitTypeId = new ForgeTypeId();
        internal ForgeTypeId symbolTypeId = new ForgeTypeId();
        internal double accuracy = 0.01;
        internal bool useDefault;

        public FormatOptions() { useDefault = true; }
        public FormatOptions(ForgeTypeId unitTypeId) { this.unitTypeId = unitTypeId; }
        public FormatOptions(ForgeTypeId unitTypeId, ForgeTypeId symbolTypeId) { this.unitTypeId = unitTypeId; this.symbolTypeId = symbolTypeId; }
        public FormatOptions(DisplayUnitType displayUnits) : this(EnumTables.FromDisplayUnitType(displayUnits)) { }
        public FormatOptions(FormatOptions other) : this(other.unitTypeId, other.symbolTypeId) { accuracy = other.accuracy; useDefault = other.useDefault; }

        public bool UseDefault { get => useDefault; set => useDefault = value; }
        /// <summary>
        /// Only positivity is checked here. Revit also rejects an accuracy that
        /// FormatOptions.IsValidAccuracy reports as invalid for the current unit, so some values
        /// Revit refuses are accepted here.
        /// </summary>
        public double Accuracy { get => accuracy; set => accuracy = value > 0 ? value : throw new Exceptions.ArgumentException("The accuracy must be positive."); }

        public ForgeTypeId GetUnitTypeId() => unitTypeId;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) { this.unitTypeId = unitTypeId; useDefault = false; }
        public ForgeTypeId GetSymbolTypeId() => symbolTypeId;
        public void SetSymbolTypeId(ForgeTypeId symbolTypeId) { this.symbolTypeId = symbolTypeId; }

        public DisplayUnitType DisplayUnits
        {
            get => EnumTables.ToDisplayUnitType(unitTypeId);
            set => SetUnitTypeId(EnumTables.FromDisplayUnitType(value));
        }

        internal FormatOptions Copy() => new FormatOptions(this);
    }

    /// <summary>Formats and parses doubles given in internal units for one display unit.</summary>
    internal static class UnitFormatUtils
    {
        /// <summary>
        /// The number is always rounded to at most three decimals in invariant culture, and no
        /// FormatOptions are consulted. Revit's UnitFormatUtils.Format uses the document's format
        /// options for the spec, including accuracy and symbol, so text here can differ from what
        /// Revit shows.
        /// </summary>
        internal static string Format(double internalValue, ForgeTypeId unitTypeId)
        {
            UnitCatalog.Entry unit = UnitCatalog.Unit(unitTypeId);
            if (unit == null) return internalValue.ToString("0.###", CultureInfo.InvariantCulture);
            string number = unit.FromInternal(internalValue).ToString("0.###", CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(unit.Symbol) ? number : number + " " + unit.Symbol;
        }

        internal static bool TryParse(string text, ForgeTypeId unitTypeId, out double internalValue)
        {
            internalValue = 0;
            if (string.IsNullOrWhiteSpace(text)) return false;
            UnitCatalog.Entry unit = UnitCatalog.Unit(unitTypeId);
            string number = text.Trim();
            // Only this unit's own symbol is stripped. Text written in another unit of the same
            // quantity, such as 10' for a millimetre unit, therefore fails to parse here, while
            // Revit's UnitFormatUtils.TryParse accepts it.
            if (unit != null && !string.IsNullOrEmpty(unit.Symbol) && number.EndsWith(unit.Symbol, StringComparison.Ordinal))
            {
                number = number.Substring(0, number.Length - unit.Symbol.Length).Trim();
            }
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) return false;
            internalValue = unit == null ? value : unit.ToInternal(value);
            return true;
        }
    }

    internal static partial class EnumTables
    {
        internal static ForgeTypeId FromDisplayUnitType(DisplayUnitType d) => DisplayUnits.TryGetValue(d, out string id) ? new ForgeTypeId(id) : new ForgeTypeId();
        internal static DisplayUnitType ToDisplayUnitType(ForgeTypeId unit) => Reverse(DisplayUnits, unit, DisplayUnitType.DUT_UNDEFINED);
        internal static ForgeTypeId FromUnitType(UnitType u) => UnitTypes.TryGetValue(u, out string id) ? new ForgeTypeId(id) : new ForgeTypeId();
        internal static UnitType ToUnitType(ForgeTypeId spec) => Reverse(UnitTypes, spec, UnitType.UT_Undefined);
        internal static ForgeTypeId FromParameterType(ParameterType p) => ParameterTypes.TryGetValue(p, out string id) ? new ForgeTypeId(id) : new ForgeTypeId();
        internal static ParameterType ToParameterType(ForgeTypeId spec)
        {
            if (spec != null && spec.TypeId.StartsWith("autodesk.revit.category.family:", StringComparison.Ordinal)) return ParameterType.Family;
            return Reverse(ParameterTypes, spec, ParameterType.Invalid);
        }
        internal static ForgeTypeId FromGroup(BuiltInParameterGroup g) => Groups.TryGetValue(g, out string id) ? new ForgeTypeId(id) : new ForgeTypeId();
        internal static BuiltInParameterGroup ToGroup(ForgeTypeId group) => Reverse(Groups, group, BuiltInParameterGroup.INVALID);

        internal static bool IsYesNo(ForgeTypeId spec) => spec == SpecTypeId.Boolean.YesNo;

        /// <summary>How a value of a data type is stored: text, whole number, double or element id.</summary>
        internal static StorageType StorageOf(ForgeTypeId dataType)
        {
            if (dataType == null || dataType.Empty()) return StorageType.None;
            string id = dataType.TypeId;
            if (id.StartsWith("autodesk.spec:spec.string", StringComparison.Ordinal)) return StorageType.String;
            if (id.StartsWith("autodesk.spec:spec.int", StringComparison.Ordinal) || id.StartsWith("autodesk.spec:spec.boolean", StringComparison.Ordinal)) return StorageType.Integer;
            if (id.StartsWith("autodesk.spec:spec.reference", StringComparison.Ordinal) || id.StartsWith("autodesk.revit.category.family:", StringComparison.Ordinal)
                || id == ParameterTypeId.ElemTypeParam.TypeId) return StorageType.ElementId;
            return StorageType.Double;
        }

        private static T Reverse<T>(Dictionary<T, string> table, ForgeTypeId id, T fallback)
        {
            if (id == null) return fallback;
            foreach (KeyValuePair<T, string> entry in table)
            {
                if (entry.Value == id.TypeId) return entry.Key;
            }
            return fallback;
        }
    }
}
