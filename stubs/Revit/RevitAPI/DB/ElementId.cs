// Stand-in for the Revit API: ElementId, the number that names an element inside one document.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    [TypeConverter(typeof(ElementIdConverter))]
    public partial class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        private long value;

        public ElementId(int id) { value = id; }
        public ElementId(long id) { value = id; }
        public ElementId(BuiltInCategory category) { value = (long)category; }
        public ElementId(BuiltInParameter parameter) { value = (long)parameter; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public int IntegerValue => (int)value;
        public long Value => value;

        public int Compare(ElementId other) => CompareTo(other);
        public int CompareTo(ElementId other) => other is null ? 1 : value.CompareTo(other.value);
        public bool Equals(ElementId other) => !(other is null) && other.value == value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
        public static bool operator <(ElementId a, ElementId b) => a.CompareTo(b) < 0;
        public static bool operator >(ElementId a, ElementId b) => a.CompareTo(b) > 0;
    }

    /// <summary>Lets ElementIds serve as dictionary keys in the document file.</summary>
    internal class ElementIdConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object v) =>
            v is string s ? new ElementId(long.Parse(s, CultureInfo.InvariantCulture)) : base.ConvertFrom(context, culture, v);
    }
}
