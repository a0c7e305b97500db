// Stand-in for the Revit API: electrical systems of an MEP model and temperature rating types with their
// correction factors (older API: integer temperature property; newer: GetTemperature and double temperatures).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Electrical
{
    public partial class ElectricalSystem : Element
    {
        internal List<ElementId> elementIds = new List<ElementId>();
        internal ElectricalSystem() { categoryId = new ElementId(BuiltInCategory.OST_ElectricalCircuit); }
        public ElementSet Elements
        {
            get
            {
                var set = new ElementSet();
                foreach (ElementId id in elementIds) set.Insert(document.GetElement(id));
                return set;
            }
        }
    }

    public partial class CorrectionFactor
    {
        internal double temperature;
        internal double factor;
        internal CorrectionFactor(double temperature, double factor) { this.temperature = temperature; this.factor = factor; }

        public int Temperature => (int)System.Math.Round(temperature);
        public double GetTemperature() => temperature;
        public double Factor => factor;
    }

    public partial class TemperatureRatingType : Element
    {
        internal List<CorrectionFactor> correctionFactors = new List<CorrectionFactor>();

        internal TemperatureRatingType() { }

        /// <summary>A copy of the factors, so callers may add and remove while iterating it.</summary>
        public IList<CorrectionFactor> CorrectionFactors => correctionFactors.ToList();

        public CorrectionFactor AddCorrectionFactor(int temperature, double factor) => AddCorrectionFactor((double)temperature, factor);
        public CorrectionFactor AddCorrectionFactor(long temperature, double factor) => AddCorrectionFactor((double)temperature, factor);

        public CorrectionFactor AddCorrectionFactor(double temperature, double factor)
        {
            document?.EnsureModifiable();
            if (correctionFactors.Any(c => c.temperature == temperature)) throw new Exceptions.ArgumentException("A correction factor for this temperature already exists.", nameof(temperature));
            var correctionFactor = new CorrectionFactor(temperature, factor);
            correctionFactors.Add(correctionFactor);
            return correctionFactor;
        }

        public void RemoveCorrectionFactor(CorrectionFactor correctionFactor)
        {
            document?.EnsureModifiable();
            correctionFactors.RemoveAll(c => ReferenceEquals(c, correctionFactor) || c.temperature == correctionFactor.temperature);
        }
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>The MEP part of a family instance: its connectors' systems.</summary>
    public partial class MEPModel
    {
        internal FamilyInstance owner;
        internal MEPModel(FamilyInstance owner) { this.owner = owner; }

        /// <summary>Older API: a set, null when the element is in no electrical system.</summary>
        public ElementSet ElectricalSystems
        {
            get
            {
                var systems = GetElectricalSystems();
                if (systems.Count == 0) return null;
                var set = new ElementSet();
                foreach (Electrical.ElectricalSystem s in systems) set.Insert(s);
                return set;
            }
        }

        public ISet<Electrical.ElectricalSystem> GetElectricalSystems() =>
            new HashSet<Electrical.ElectricalSystem>(owner.document?.ElementsOf<Electrical.ElectricalSystem>().Where(s => s.elementIds.Contains(owner.Id)) ?? Enumerable.Empty<Electrical.ElectricalSystem>());
    }

    public partial class FamilyInstance
    {
        public MEPModel MEPModel => new MEPModel(this);
    }
}
