// Stand-in for the Revit API (internal machinery): what each unit measures, its factor to the host's internal
// units (feet, radians, kilograms, seconds, kelvin, amperes, candelas), its symbol and type-catalog name, and
// which quantity each spec measures. Factors come from the definitions of the units (1 ft = 0.3048 m exactly).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Internal
{
    internal static partial class UnitCatalog
    {
        internal sealed class Entry
        {
            public string Name;
            public string Quantity;
            /// <summary>internal = (display + Offset) * Factor</summary>
            public double Factor;
            public double Offset;
            public string Symbol;
            public string Label;

            public Func<double, double> To, From;

            public double ToInternal(double value) => To != null ? To(value) : (value + Offset) * Factor;
            public double FromInternal(double value) => From != null ? From(value) : value / Factor - Offset;
            public string Catalog => UpperSnake(Name);
        }

        private static readonly Dictionary<string, Entry> units = new Dictionary<string, Entry>();
        private static readonly Dictionary<string, string> specs = new Dictionary<string, string>();
        private static readonly Dictionary<string, HashSet<string>> also = new Dictionary<string, HashSet<string>>();
        private static readonly Dictionary<string, string[]> defaults = new Dictionary<string, string[]>();

        internal static Entry Unit(ForgeTypeId id) => id != null && units.TryGetValue(id.TypeId, out Entry e) ? e : null;

        internal static Entry Required(ForgeTypeId id) =>
            Unit(id) ?? throw new Exceptions.ArgumentException("'" + id?.TypeId + "' is not a unit.", "unitTypeId");

        internal static string QuantityOfSpec(ForgeTypeId spec) => spec != null && specs.TryGetValue(spec.TypeId, out string q) ? q : null;

        internal static IEnumerable<string> UnitsOf(string quantity) =>
            units.Values.Where(u => u.Quantity == quantity || (also.TryGetValue(quantity, out HashSet<string> extra) && extra.Contains(u.Name))).Select(u => Key(u.Name));

        internal static bool Measures(Entry unit, string quantity) =>
            unit.Quantity == quantity || (also.TryGetValue(quantity, out HashSet<string> extra) && extra.Contains(unit.Name));

        /// <summary>The type-catalog name of a spec: its name in capitals (plain numbers are OTHER).</summary>
        internal static string CatalogOfSpec(ForgeTypeId spec)
        {
            string quantity = QuantityOfSpec(spec);
            if (quantity == null || quantity == "number") return "OTHER";
            string id = spec.TypeId;
            return UpperSnake(id.Substring(id.LastIndexOf(':') + 1));
        }

        internal static string UpperSnake(string name) =>
            System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", "_").ToUpperInvariant();

        internal static string DefaultUnit(string quantity, UnitSystem system)
        {
            if (defaults.TryGetValue(quantity, out string[] pair)) return Key(system == UnitSystem.Metric ? pair[0] : pair[1]);
            return UnitsOf(quantity).First();
        }

        private static string Key(string unitName) => "autodesk.unit.unit:" + char.ToLowerInvariant(unitName[0]) + unitName.Substring(1);
        private static string SpecKey(string specName) => "autodesk.spec.aec:" + char.ToLowerInvariant(specName[0]) + specName.Substring(1);

        /// <summary>Adds a unit: display value times factor (after adding offset) gives the internal value.</summary>
        private static void U(string quantity, string name, double factor, string symbol, double offset = 0)
        {
            units[Key(name)] = new Entry { Name = name, Quantity = quantity, Factor = factor, Offset = offset, Symbol = symbol, Label = System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ") };
        }

        /// <summary>Adds specs measuring a quantity.</summary>
        private static void S(string quantity, params string[] specNames)
        {
            foreach (string s in specNames) specs[SpecKey(s)] = quantity;
        }

        private static void Q(string quantity, string metricDefault, string imperialDefault)
        {
            defaults[quantity] = new[] { metricDefault, imperialDefault };
        }

        /// <summary>Units of another quantity that are also valid for this one (e.g. percent for slopes).</summary>
        private static void Also(string quantity, params string[] unitNames)
        {
            if (!also.TryGetValue(quantity, out HashSet<string> set)) also[quantity] = set = new HashSet<string>();
            foreach (string n in unitNames) set.Add(n);
        }

        /// <summary>Adds a unit given in SI: siFactor SI units per display unit, lengthExponent the power of metres in
        /// the SI unit (internal units use feet instead of metres).</summary>
        private static void SI(string quantity, string name, double siFactor, int lengthExponent, string symbol, double offset = 0) =>
            U(quantity, name, siFactor / Math.Pow(Ft, lengthExponent), symbol, offset);

        /// <summary>Adds a unit with a non-linear conversion.</summary>
        private static void F(string quantity, string name, Func<double, double> toInternal, Func<double, double> fromInternal, string symbol)
        {
            U(quantity, name, 1, symbol);
            units[Key(name)].To = toInternal;
            units[Key(name)].From = fromInternal;
        }

        static UnitCatalog()
        {
            Fill();
        }
    }
}
