// Stand-in for the Revit API: Parameter, a value of one definition on one element, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public partial class Parameter
    {
        internal Element element;
        internal Definition definition;
        internal StorageType storageType;
        internal string stringValue;
        internal int intValue;
        internal double doubleValue;
        internal ElementId idValue = ElementId.InvalidElementId;
        internal bool hasValue;
        internal bool isReadOnly;
        internal bool isShared;
        internal Guid guid;
        internal ElementId id = ElementId.InvalidElementId;
        internal ForgeTypeId unitTypeId = new ForgeTypeId();

        internal Parameter() { }

        internal Parameter(Element element, Definition definition)
        {
            this.element = element;
            this.definition = definition;
            storageType = definition.StorageType;
            if (definition is ExternalDefinition external)
            {
                isShared = true;
                guid = external.GUID;
                id = new ElementId(StableId("shared:" + guid));
            }
            else if (definition is InternalDefinition internalDefinition)
            {
                id = internalDefinition.BuiltInParameter != BuiltInParameter.INVALID ? new ElementId(internalDefinition.BuiltInParameter)
                    : internalDefinition.Id != ElementId.InvalidElementId ? internalDefinition.Id
                    : new ElementId(StableId("name:" + definition.Name));
            }
            if (UnitUtils.IsMeasurableSpec(definition.GetDataType()))
            {
                Document document = element?.document;
                unitTypeId = document != null ? document.state.Units.GetFormatOptions(definition.GetDataType()).GetUnitTypeId() : UnitUtils.GetDefaultUnit(definition.GetDataType());
            }
        }

        /// <summary>One id per definition in every element (a hash of the shared GUID or the name).</summary>
        internal static long StableId(string key)
        {
            uint hash = 2166136261;
            foreach (char c in key) hash = (hash ^ c) * 16777619;
            return 500000000L + hash % 1000000000L;
        }

        public Definition Definition => definition;
        public Element Element => element;
        public StorageType StorageType => storageType;
        public bool HasValue => hasValue;
        public bool IsReadOnly => isReadOnly;
        public bool IsShared => isShared;
        public bool UserModifiable => !isReadOnly;
        public Guid GUID => isShared ? guid : throw new InvalidOperationException("The parameter is not a shared parameter.");
        public ElementId Id => id;

        public DisplayUnitType DisplayUnitType => EnumTables.ToDisplayUnitType(unitTypeId);
        public ForgeTypeId GetUnitTypeId() => unitTypeId;

        public string AsString() => storageType == StorageType.String ? stringValue : null;
        public int AsInteger() => storageType == StorageType.Integer ? intValue : 0;
        public double AsDouble() => storageType == StorageType.Double ? doubleValue : 0.0;
        public ElementId AsElementId() => storageType == StorageType.ElementId ? idValue : ElementId.InvalidElementId;

        /// <summary>The value as the user sees it: doubles in the parameter's display unit with its symbol.</summary>
        public string AsValueString()
        {
            switch (storageType)
            {
                case StorageType.String: return stringValue;
                case StorageType.Integer:
                    if (EnumTables.IsYesNo(definition.GetDataType())) return intValue != 0 ? "Yes" : "No";
                    return intValue.ToString(CultureInfo.InvariantCulture);
                case StorageType.Double: return UnitFormatUtils.Format(doubleValue, unitTypeId);
                case StorageType.ElementId:
                    Element target = element?.Document?.GetElement(idValue);
                    return target != null ? target.Name : idValue.ToString();
                default: return null;
            }
        }

        public bool Set(string value) => Assign(StorageType.String, () => stringValue = value);
        public bool Set(int value) => Assign(StorageType.Integer, () => intValue = value);
        public bool Set(double value) => Assign(StorageType.Double, () => doubleValue = value);
        public bool Set(ElementId value) => Assign(StorageType.ElementId, () => idValue = value ?? ElementId.InvalidElementId);

        /// <summary>Parses a value given in display units (doubles) or plain text.</summary>
        public bool SetValueString(string text)
        {
            switch (storageType)
            {
                case StorageType.String: return Set(text);
                case StorageType.Integer: return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && Set(i);
                case StorageType.Double:
                    return UnitFormatUtils.TryParse(text, unitTypeId, out double d) && Set(d);
                default: return false;
            }
        }

        private bool Assign(StorageType expected, Action write)
        {
            if (isReadOnly)
            {
                throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            }
            if (storageType != expected)
            {
                return false;
            }
            element?.Document?.EnsureModifiable();
            write();
            hasValue = true;
            return true;
        }

        /// <summary>Writes a value regardless of read-only state (used when the host itself fills parameters).</summary>
        internal void SetInternal(object value)
        {
            switch (value)
            {
                case null: hasValue = false; return;
                case string s: storageType = storageType == StorageType.None ? StorageType.String : storageType; stringValue = s; break;
                case int i: intValue = i; break;
                case bool b: intValue = b ? 1 : 0; break;
                case double d: doubleValue = d; break;
                case ElementId e: idValue = e; break;
            }
            hasValue = true;
        }

        internal object GetRawValue()
        {
            if (!hasValue) return null;
            switch (storageType)
            {
                case StorageType.String: return stringValue;
                case StorageType.Integer: return intValue;
                case StorageType.Double: return doubleValue;
                case StorageType.ElementId: return idValue;
                default: return null;
            }
        }
    }

    public partial class ParameterSet : IEnumerable
    {
        internal readonly List<Parameter> items = new List<Parameter>();

        public ParameterSet() { }
        internal ParameterSet(IEnumerable<Parameter> parameters) { items.AddRange(parameters); }

        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(Parameter parameter) => items.Contains(parameter);
        public bool Insert(Parameter parameter) { if (items.Contains(parameter)) return false; items.Add(parameter); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(items);
    }

    public partial class ParameterSetIterator : IEnumerator
    {
        private readonly IList<Parameter> items;
        private int index = -1;
        internal ParameterSetIterator(IList<Parameter> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }
}
