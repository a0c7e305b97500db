// Stand-in for the Revit API: the FamilyManager of a family document. It keeps the family's parameters,
// its types with one value per parameter, formulas (as text, not evaluated) and the current type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyManager : IDocumentOwned
    {
        internal Document document;
        internal List<FamilyParameter> parameters = new List<FamilyParameter>();
        internal List<FamilyType> types = new List<FamilyType>();
        internal string currentTypeName;

        internal FamilyManager()
        {
            AddBuiltIn(BuiltInParameter.ALL_MODEL_MANUFACTURER, "Manufacturer");
            AddBuiltIn(BuiltInParameter.ALL_MODEL_MODEL, "Model");
            AddBuiltIn(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "Type Comments");
            AddBuiltIn(BuiltInParameter.ALL_MODEL_URL, "URL");
            AddBuiltIn(BuiltInParameter.ALL_MODEL_DESCRIPTION, "Description");
            AddBuiltIn(BuiltInParameter.ALL_MODEL_TYPE_MARK, "Type Mark");
            AddBuiltIn(BuiltInParameter.KEYNOTE_PARAM, "Keynote");
            AddBuiltIn(BuiltInParameter.UNIFORMAT_CODE, "Assembly Code");
            AddBuiltIn(BuiltInParameter.OMNICLASS_CODE, "OmniClass Number");
        }

        Document IDocumentOwned.Owner { set => document = value; }

        public FamilyParameterSet Parameters => new FamilyParameterSet(parameters);
        public IList<FamilyParameter> GetParameters() => parameters.ToList();
        public FamilyTypeSet Types => new FamilyTypeSet(types);

        public FamilyType CurrentType
        {
            get => types.FirstOrDefault(t => t.name == currentTypeName);
            set
            {
                if (value == null || !types.Contains(value)) throw new Exceptions.ArgumentException("The type does not belong to this family.", nameof(value));
                currentTypeName = value.name;
            }
        }

        public FamilyType NewType(string typeName)
        {
            Modify();
            if (string.IsNullOrWhiteSpace(typeName) || types.Any(t => t.name == typeName))
                throw new Exceptions.ArgumentException("The type name is empty or already in use.", nameof(typeName));
            var type = new FamilyType { name = typeName };
            FamilyType current = CurrentType;
            if (current != null)
            {
                foreach (KeyValuePair<long, FamilyValue> v in current.values) type.values[v.Key] = v.Value.Copy();
            }
            types.Add(type);
            currentTypeName = typeName;
            return type;
        }

        public void RenameCurrentType(string typeName)
        {
            Modify();
            FamilyType current = RequireCurrent();
            if (types.Any(t => t.name == typeName && t != current)) throw new Exceptions.ArgumentException("The type name is already in use.", nameof(typeName));
            current.name = typeName;
            currentTypeName = typeName;
        }

        public void DeleteCurrentType()
        {
            Modify();
            types.Remove(RequireCurrent());
            currentTypeName = types.FirstOrDefault()?.name;
        }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance) =>
            Add(parameterName, EnumTables.FromGroup(parameterGroup), EnumTables.FromParameterType(parameterType), isInstance, null);

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance) =>
            Add(parameterName, groupTypeId, specTypeId, isInstance, null);

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, Category familyCategory, bool isInstance) =>
            Add(parameterName, EnumTables.FromGroup(parameterGroup), FamilyTypeSpec(familyCategory), isInstance, null);

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, Category familyCategory, bool isInstance) =>
            Add(parameterName, groupTypeId, FamilyTypeSpec(familyCategory), isInstance, null);

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance) =>
            AddParameter(familyDefinition, EnumTables.FromGroup(parameterGroup), isInstance);

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, ForgeTypeId groupTypeId, bool isInstance)
        {
            if (familyDefinition == null) throw new Exceptions.ArgumentNullException(nameof(familyDefinition));
            if (parameters.Any(p => p.isShared && p.guid == familyDefinition.GUID))
                throw new Exceptions.InvalidOperationException("The shared parameter is already in the family.");
            return Add(familyDefinition.Name, groupTypeId, familyDefinition.GetDataType(), isInstance, familyDefinition.GUID);
        }

        public void RemoveParameter(FamilyParameter familyParameter)
        {
            Modify();
            if (familyParameter.IsBuiltIn) throw new Exceptions.InvalidOperationException("A built-in parameter cannot be removed.");
            parameters.Remove(familyParameter);
            foreach (FamilyType t in types) t.values.Remove(familyParameter.id.Value);
        }

        public void RenameParameter(FamilyParameter familyParameter, string name)
        {
            Modify();
            if (familyParameter.IsShared || familyParameter.IsBuiltIn) throw new Exceptions.InvalidOperationException("Only family parameters can be renamed.");
            if (parameters.Any(p => p.Definition.Name == name && p != familyParameter)) throw new Exceptions.ArgumentException("The name is already in use.", nameof(name));
            familyParameter.definition.name = name;
        }

        public void MakeInstance(FamilyParameter familyParameter) { Modify(); familyParameter.isInstance = true; }
        public void MakeType(FamilyParameter familyParameter) { Modify(); familyParameter.isInstance = false; }

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter get_Parameter(BuiltInParameter builtInParameter) =>
            builtInParameter == BuiltInParameter.INVALID ? null : parameters.FirstOrDefault(p => p.builtInParameter == builtInParameter);
        public FamilyParameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.isShared && p.guid == guid);
        public FamilyParameter get_Parameter(Definition definition) =>
            definition is ExternalDefinition e ? get_Parameter(e.GUID)
            : definition is InternalDefinition i && i.BuiltInParameter != BuiltInParameter.INVALID ? get_Parameter(i.BuiltInParameter)
            : parameters.FirstOrDefault(p => ReferenceEquals(p.definition, definition)) ?? (definition == null ? null : get_Parameter(definition.Name));
        public FamilyParameter GetParameter(ForgeTypeId parameterTypeId) =>
            ParameterUtils.IsBuiltInParameter(parameterTypeId) ? get_Parameter(ParameterUtils.GetBuiltInParameter(parameterTypeId)) : null;

        public void Set(FamilyParameter familyParameter, double value) => SetValue(familyParameter, StorageType.Double, v => v.d = value);
        public void Set(FamilyParameter familyParameter, int value) => SetValue(familyParameter, StorageType.Integer, v => v.i = value);
        public void Set(FamilyParameter familyParameter, string value) => SetValue(familyParameter, StorageType.String, v => v.s = value);
        public void Set(FamilyParameter familyParameter, ElementId value) => SetValue(familyParameter, StorageType.ElementId, v => v.e = value);

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            switch (familyParameter.StorageType)
            {
                case StorageType.String: Set(familyParameter, value); break;
                case StorageType.Integer: Set(familyParameter, int.Parse(value, CultureInfo.InvariantCulture)); break;
                case StorageType.Double:
                    if (!UnitFormatUtils.TryParse(value, familyParameter.GetUnitTypeId(), out double d)) throw new Exceptions.ArgumentException("The value cannot be read.", nameof(value));
                    Set(familyParameter, d);
                    break;
                default: throw new Exceptions.ArgumentException("The parameter cannot take a text value.", nameof(value));
            }
        }

        /// <summary>Keeps the formula as text; an empty or null formula removes it.</summary>
        public void SetFormula(FamilyParameter familyParameter, string formula)
        {
            Modify();
            if (!familyParameter.CanAssignFormula) throw new Exceptions.InvalidOperationException("The parameter cannot have a formula.");
            // The formula is only stored as text here and is never checked or evaluated, whereas
            // Revit checks the formula when it is assigned, throws for invalid formula text and
            // computes the parameter's values from it.
            familyParameter.formula = string.IsNullOrEmpty(formula) ? null : formula;
        }

        /// <summary>
        /// Always false in this stub, unlike Revit, which reports whether the parameter can be
        /// locked, as it can for some dimension parameters.
        /// </summary>
        public bool IsParameterLockable(FamilyParameter familyParameter) => false;
        public bool IsUserAssignableParameterGroup(ForgeTypeId groupTypeId) => ParameterUtils.IsBuiltInGroup(groupTypeId);

        private void SetValue(FamilyParameter familyParameter, StorageType expected, Action<FamilyValue> write)
        {
            Modify();
            if (familyParameter == null) throw new Exceptions.ArgumentNullException(nameof(familyParameter));
            if (familyParameter.StorageType != expected) throw new Exceptions.ArgumentException("The value does not match the parameter's storage type.", nameof(familyParameter));
            if (familyParameter.IsDeterminedByFormula) throw new Exceptions.InvalidOperationException("The parameter is determined by a formula.");
            FamilyType current = RequireCurrent();
            if (!current.values.TryGetValue(familyParameter.id.Value, out FamilyValue v))
            {
                v = new FamilyValue();
                current.values[familyParameter.id.Value] = v;
            }
            write(v);
            v.has = true;
        }

        private FamilyType RequireCurrent() => CurrentType ?? throw new Exceptions.InvalidOperationException("The family has no current type.");

        private void Modify()
        {
            document?.EnsureModifiable();
        }

        private FamilyParameter Add(string name, ForgeTypeId group, ForgeTypeId spec, bool isInstance, Guid? guid)
        {
            Modify();
            if (string.IsNullOrWhiteSpace(name)) throw new Exceptions.ArgumentException("The parameter name is empty.", "parameterName");
            if (spec == null || spec.Empty()) throw new Exceptions.ArgumentException("The parameter has no data type.", "specTypeId");
            if (parameters.Any(p => p.Definition.Name == name)) throw new Exceptions.ArgumentException("The parameter name '" + name + "' is already in use.", "parameterName");
            var parameter = new FamilyParameter
            {
                definition = new InternalDefinition(name, spec, group ?? new ForgeTypeId()),
                isInstance = isInstance,
                isShared = guid.HasValue,
                guid = guid ?? Guid.Empty,
                id = new ElementId(document != null ? document.state.NextId++ : parameters.Count + 1)
            };
            parameter.definition.id = parameter.id;
            parameter.unitTypeId = UnitUtils.GetDefaultUnit(spec);
            if (document != null && UnitUtils.IsMeasurableSpec(spec))
            {
                parameter.unitTypeId = document.state.Units.GetFormatOptions(spec).GetUnitTypeId();
            }
            parameters.Add(parameter);
            return parameter;
        }

        private void AddBuiltIn(BuiltInParameter bip, string name)
        {
            parameters.Add(new FamilyParameter
            {
                definition = new InternalDefinition(name, SpecTypeId.String.Text, GroupTypeId.IdentityData, bip),
                builtInParameter = bip,
                id = new ElementId(bip)
            });
        }

        private ForgeTypeId FamilyTypeSpec(Category category)
        {
            if (category == null) throw new Exceptions.ArgumentNullException("familyCategory");
            return new ForgeTypeId("autodesk.revit.category.family:" + category.BuiltInCategory.ToString().Replace("OST_", "").ToLowerInvariant());
        }
    }

    public partial class FamilyParameter
    {
        internal InternalDefinition definition;
        internal ElementId id = ElementId.InvalidElementId;
        internal bool isInstance;
        internal bool isShared;
        internal Guid guid;
        internal string formula;
        internal bool isReporting;
        internal BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
        internal ForgeTypeId unitTypeId = new ForgeTypeId();

        internal FamilyParameter() { }

        public Definition Definition => definition;
        public ElementId Id => id;
        public bool IsInstance => isInstance;
        public bool IsShared => isShared;
        public Guid GUID => isShared ? guid : throw new Exceptions.InvalidOperationException("The parameter is not shared.");
        public string Formula => formula;
        public bool IsDeterminedByFormula => !string.IsNullOrEmpty(formula);
        public bool CanAssignFormula => builtInParameter == BuiltInParameter.INVALID;
        public bool IsReporting => isReporting;
        public bool IsReadOnly => false;
        /// <summary>
        /// Always true in this stub, unlike Revit, where a shared parameter whose definition is not
        /// user-modifiable gives false.
        /// </summary>
        public bool UserModifiable => true;
        public StorageType StorageType => definition.StorageType;
        public DisplayUnitType DisplayUnitType => EnumTables.ToDisplayUnitType(unitTypeId);
        public ForgeTypeId GetUnitTypeId() => unitTypeId;
        /// <summary>
        /// Always an empty set in this stub, unlike Revit, which returns the element parameters
        /// associated with this family parameter.
        /// </summary>
        public ParameterSet AssociatedParameters => new ParameterSet();

        internal bool IsBuiltIn => builtInParameter != BuiltInParameter.INVALID;
    }

    /// <summary>One stored value of a family type.</summary>
    internal partial class FamilyValue
    {
        public bool has;
        public string s;
        public int i;
        public double d;
        public ElementId e;

        public FamilyValue Copy() => (FamilyValue)MemberwiseClone();

        public object Get(StorageType type)
        {
            if (!has) return null;
            switch (type)
            {
                case StorageType.String: return s;
                case StorageType.Integer: return i;
                case StorageType.Double: return d;
                case StorageType.ElementId: return e;
                default: return null;
            }
        }
    }

    public partial class FamilyType
    {
        internal string name;
        internal Dictionary<long, FamilyValue> values = new Dictionary<long, FamilyValue>();

        internal FamilyType() { }

        public string Name => name;

        public bool HasValue(FamilyParameter familyParameter) => Value(familyParameter)?.has == true;
        public string AsString(FamilyParameter familyParameter) => Value(familyParameter)?.s;
        public int? AsInteger(FamilyParameter familyParameter) => Value(familyParameter) is FamilyValue v && v.has ? v.i : (int?)null;
        public double? AsDouble(FamilyParameter familyParameter) => Value(familyParameter) is FamilyValue v && v.has ? v.d : (double?)null;
        public ElementId AsElementId(FamilyParameter familyParameter) => Value(familyParameter)?.e;

        public string AsValueString(FamilyParameter familyParameter)
        {
            FamilyValue v = Value(familyParameter);
            if (v == null || !v.has) return null;
            switch (familyParameter.StorageType)
            {
                case StorageType.Double: return UnitFormatUtils.Format(v.d, familyParameter.GetUnitTypeId());
                case StorageType.Integer: return familyParameter.Definition.GetDataType() == SpecTypeId.Boolean.YesNo ? (v.i != 0 ? "Yes" : "No") : v.i.ToString(CultureInfo.InvariantCulture);
                case StorageType.String: return v.s;
                default: return v.e?.ToString();
            }
        }

        internal FamilyValue Value(FamilyParameter familyParameter) =>
            familyParameter != null && values.TryGetValue(familyParameter.id.Value, out FamilyValue v) ? v : null;
    }

    public partial class FamilyParameterSet : IEnumerable
    {
        private readonly List<FamilyParameter> items;
        internal FamilyParameterSet(IEnumerable<FamilyParameter> parameters) { items = parameters.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(FamilyParameter parameter) => items.Contains(parameter);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public FamilyParameterSetIterator ForwardIterator() => new FamilyParameterSetIterator(items);
    }

    public partial class FamilyParameterSetIterator : IEnumerator
    {
        private readonly IList<FamilyParameter> items;
        private int index = -1;
        internal FamilyParameterSetIterator(IList<FamilyParameter> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }

    public partial class FamilyTypeSet : IEnumerable
    {
        private readonly List<FamilyType> items;
        internal FamilyTypeSet(IEnumerable<FamilyType> types) { items = types.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(FamilyType type) => items.Contains(type);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public FamilyTypeSetIterator ForwardIterator() => new FamilyTypeSetIterator(items);
    }

    public partial class FamilyTypeSetIterator : IEnumerator
    {
        private readonly IList<FamilyType> items;
        private int index = -1;
        internal FamilyTypeSetIterator(IList<FamilyType> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }
}
