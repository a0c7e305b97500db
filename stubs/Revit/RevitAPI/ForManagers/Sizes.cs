// Stand-in for the Revit API: the document-wide size lists of cable trays and ducts, and the conduit standards
// (element types of the conduit standard category, each with its sizes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>A document-wide setting kept with the document's state (saved and rolled back with it).</summary>
        internal T Setting<T>(string key) where T : class, new()
        {
            if (!state.Extras.TryGetValue(key, out object value) || !(value is T setting))
            {
                state.Extras[key] = setting = new T();
            }
            return setting;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical
{
    public partial class CableTraySizes : IEnumerable<MEPSize>
    {
        [NonSerialized] internal Document document;
        internal List<MEPSize> sizes = new List<MEPSize>();

        public static CableTraySizes GetCableTraySizes(Document document)
        {
            CableTraySizes settings = document.Setting<CableTraySizes>("CableTraySizes");
            settings.document = document;
            return settings;
        }

        public int Count => sizes.Count;
        public bool Contains(double nominalDiameter) => sizes.Any(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);

        public void AddSize(MEPSize size)
        {
            document?.EnsureModifiable();
            if (Contains(size.NominalDiameter)) throw new Exceptions.ArgumentException("The size already exists.", nameof(size));
            sizes.Add(size);
            sizes.Sort((a, b) => a.NominalDiameter.CompareTo(b.NominalDiameter));
        }

        public void RemoveSize(double nominalDiameter)
        {
            document?.EnsureModifiable();
            sizes.RemoveAll(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);
        }

        public IEnumerator<MEPSize> GetEnumerator() => sizes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ConduitSize
    {
        internal double nominalDiameter, innerDiameter, outerDiameter, bendRadius;
        internal bool usedInSizeLists, usedInSizing;

        public ConduitSize(double nominalDiameter, double innerDiameter, double outerDiameter, double bendRadius, bool usedInSizeLists, bool usedInSizing)
        {
            this.nominalDiameter = nominalDiameter;
            this.innerDiameter = innerDiameter;
            this.outerDiameter = outerDiameter;
            this.bendRadius = bendRadius;
            this.usedInSizeLists = usedInSizeLists;
            this.usedInSizing = usedInSizing;
        }

        public double NominalDiameter => nominalDiameter;
        public double InnerDiameter => innerDiameter;
        public double OuterDiameter => outerDiameter;
        public double BendRadius => bendRadius;
    }

    public partial class ConduitSizes : IEnumerable<ConduitSize>
    {
        internal List<ConduitSize> sizes = new List<ConduitSize>();
        public int Count => sizes.Count;
        public bool Contains(double nominalDiameter) => sizes.Any(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);
        public IEnumerator<ConduitSize> GetEnumerator() => sizes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A conduit standard: an element type of the conduit standard category holding its sizes.</summary>
    internal class ConduitStandardType : ElementType
    {
        internal ConduitSizes sizes = new ConduitSizes();
        internal ConduitStandardType() { categoryId = new ElementId(BuiltInCategory.OST_ConduitStandard); }
    }

    /// <summary>The conduit standards of a document by name.</summary>
    public partial class ConduitSizeSettings : IEnumerable<KeyValuePair<string, ConduitSizes>>
    {
        private readonly Document document;
        private ConduitSizeSettings(Document document) { this.document = document; }

        public static ConduitSizeSettings GetConduitSizeSettings(Document document) => new ConduitSizeSettings(document);

        private IEnumerable<ConduitStandardType> Standards => document.ElementsOf<ConduitStandardType>();
        private ConduitStandardType Standard(string name) =>
            Standards.FirstOrDefault(s => s.Name == name) ?? throw new Exceptions.ArgumentException("The conduit standard does not exist.", nameof(name));

        public int Count => Standards.Count();
        public bool DoesConduitStandardTypeExist(string name) => Standards.Any(s => s.Name == name);

        public bool CreateConduitStandardTypeFromExisingStandardType(Document document, string name, string existingName)
        {
            document.EnsureModifiable();
            if (DoesConduitStandardTypeExist(name)) return false;
            ConduitStandardType existing = Standard(existingName);
            var copy = new ConduitStandardType { name = name };
            copy.sizes.sizes.AddRange(existing.sizes.sizes);
            document.AddElement(copy);
            return true;
        }

        public bool AddSize(string standardName, ConduitSize size)
        {
            document.EnsureModifiable();
            ConduitStandardType standard = Standard(standardName);
            if (standard.sizes.Contains(size.NominalDiameter)) return false;
            standard.sizes.sizes.Add(size);
            standard.sizes.sizes.Sort((a, b) => a.NominalDiameter.CompareTo(b.NominalDiameter));
            return true;
        }

        public bool RemoveSize(string standardName, double nominalDiameter)
        {
            document.EnsureModifiable();
            return Standard(standardName).sizes.sizes.RemoveAll(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9) > 0;
        }

        public IEnumerator<KeyValuePair<string, ConduitSizes>> GetEnumerator() =>
            Standards.Select(s => new KeyValuePair<string, ConduitSizes>(s.Name, s.sizes)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class DuctSizes : IEnumerable<MEPSize>
    {
        internal List<MEPSize> sizes = new List<MEPSize>();
        public int Count => sizes.Count;
        public bool Contains(double nominalDiameter) => sizes.Any(s => Math.Abs(s.NominalDiameter - nominalDiameter) < 1e-9);
        public IEnumerator<MEPSize> GetEnumerator() => sizes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The duct sizes of a document, one list per shape.</summary>
    public partial class DuctSizeSettings
    {
        [NonSerialized] internal Document document;
        internal Dictionary<DuctShape, DuctSizes> sizes = new Dictionary<DuctShape, DuctSizes>();

        public static DuctSizeSettings GetDuctSizeSettings(Document document)
        {
            DuctSizeSettings settings = document.Setting<DuctSizeSettings>("DuctSizeSettings");
            settings.document = document;
            return settings;
        }

        public DuctSizes this[DuctShape shape] => sizes.TryGetValue(shape, out DuctSizes list) ? list : (sizes[shape] = new DuctSizes());

        public void AddSize(DuctShape shape, MEPSize size)
        {
            document?.EnsureModifiable();
            DuctSizes list = this[shape];
            if (list.Contains(size.NominalDiameter)) throw new Exceptions.ArgumentException("The size already exists.", nameof(size));
            list.sizes.Add(size);
            list.sizes.Sort((a, b) => a.NominalDiameter.CompareTo(b.NominalDiameter));
        }
    }
}
