// Stand-in for the Revit API: Element and ElementType. An element lives in one document's element table and
// keeps its parameters, extensible-storage entities and location in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        internal Document document;
        internal ElementId id = ElementId.InvalidElementId;
        internal string uniqueId;
        internal string name = string.Empty;
        internal ElementId categoryId = ElementId.InvalidElementId;
        internal ElementId typeId = ElementId.InvalidElementId;
        internal ElementId levelId = ElementId.InvalidElementId;
        internal List<Parameter> parameters = new List<Parameter>();
        internal Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        internal Location location;
        internal bool pinned;

        protected Element() { }

        public Document Document => document;
        public ElementId Id => id;
        public string UniqueId => uniqueId;
        public bool IsValidObject => document != null && !document.closed && document.Contains(this);
        public bool Pinned { get => pinned; set { document?.EnsureModifiable(); pinned = value; } }

        public virtual string Name
        {
            get => name;
            set
            {
                document?.EnsureModifiable();
                name = value;
            }
        }

        public Category Category => document?.Settings.Categories.Find(categoryId);
        public ElementId LevelId => levelId;
        public Location Location => location;

        public ParameterSet Parameters => new ParameterSet(AllParameters());
        public IList<Parameter> GetOrderedParameters() => AllParameters().Where(p => !(p.Definition is InternalDefinition d) || d.Visible).ToList();
        public IList<Parameter> GetParameters(string name) => AllParameters().Where(p => p.Definition.Name == name).ToList();
        public Parameter LookupParameter(string name) => AllParameters().FirstOrDefault(p => p.Definition.Name == name);

        public Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId == BuiltInParameter.INVALID ? null
            : AllParameters().FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId);

        public Parameter get_Parameter(Guid guid) => AllParameters().FirstOrDefault(p => p.IsShared && p.guid == guid);
        public Parameter get_Parameter(Definition definition) =>
            definition == null ? null
            : definition is ExternalDefinition e ? get_Parameter(e.GUID)
            : definition is InternalDefinition i && i.BuiltInParameter != BuiltInParameter.INVALID ? get_Parameter(i.BuiltInParameter)
            : AllParameters().FirstOrDefault(p => ReferenceEquals(p.Definition, definition) || (p.Definition.Name == definition.Name && !(p.Definition is ExternalDefinition)));

        public Parameter GetParameter(ForgeTypeId parameterTypeId)
        {
            if (parameterTypeId == null || parameterTypeId.Empty() || !ParameterUtils.IsBuiltInParameter(parameterTypeId))
            {
                return null;
            }
            return get_Parameter(ParameterUtils.GetBuiltInParameter(parameterTypeId));
        }

        public virtual ElementId GetTypeId() => typeId;

        public virtual void ChangeTypeId(ElementId typeId)
        {
            document?.EnsureModifiable();
            this.typeId = typeId;
        }

        public bool CanHaveTypeAssigned() => typeId != ElementId.InvalidElementId;

        public Entity GetEntity(Schema schema) => schema != null && entities.TryGetValue(schema.GUID, out Entity e) ? new Entity(e) : new Entity();
        public void SetEntity(Entity entity)
        {
            // This throws the .NET ArgumentException, not
            // Autodesk.Revit.Exceptions.ArgumentException, which Revit throws for an invalid
            // entity.
            if (entity == null || !entity.IsValid()) throw new ArgumentException("The entity is not valid.", nameof(entity));
            document?.EnsureModifiable();
            entities[entity.Schema.GUID] = new Entity(entity);
        }
        public bool DeleteEntity(Schema schema)
        {
            document?.EnsureModifiable();
            return schema != null && entities.Remove(schema.GUID);
        }
        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();

        public void Dispose() { }

        /// <summary>Stored parameters followed by those the host derives from the element's state.</summary>
        internal IEnumerable<Parameter> AllParameters()
        {
            foreach (Parameter p in parameters) yield return p;
            foreach (Parameter p in DerivedParameters()) yield return p;
        }

        /// <summary>Read-only parameters computed from the element (type, family and level names).</summary>
        internal virtual IEnumerable<Parameter> DerivedParameters()
        {
            if (typeId != ElementId.InvalidElementId && !HasStored(BuiltInParameter.ELEM_TYPE_PARAM))
            {
                yield return Derived(BuiltInParameter.ELEM_TYPE_PARAM, "Type", typeId);
                Element type = document?.GetElement(typeId);
                if (type != null)
                {
                    yield return Derived(BuiltInParameter.ALL_MODEL_TYPE_NAME, "Type Name", type.Name);
                }
            }
        }

        internal bool HasStored(BuiltInParameter bip) => parameters.Any(p => p.Definition is InternalDefinition d && d.BuiltInParameter == bip);

        internal Parameter Derived(BuiltInParameter bip, string label, object value)
        {
            ForgeTypeId spec = value is ElementId ? SpecTypeId.Reference.Material : value is string ? SpecTypeId.String.Text : value is double ? SpecTypeId.Length : SpecTypeId.Int.Integer;
            var p = new Parameter(this, new InternalDefinition(label, spec, new ForgeTypeId(), bip));
            if (value is ElementId) p.storageType = StorageType.ElementId;
            p.SetInternal(value);
            p.isReadOnly = true;
            return p;
        }

        /// <summary>Adds (or returns) a stored parameter for a definition; used by the host when elements are made.</summary>
        internal Parameter AddParameter(Definition definition, object value = null, bool readOnly = false)
        {
            Parameter parameter = definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
                ? parameters.FirstOrDefault(p => p.Definition is InternalDefinition pd && pd.BuiltInParameter == d.BuiltInParameter)
                : definition is ExternalDefinition e ? parameters.FirstOrDefault(p => p.IsShared && p.guid == e.GUID)
                : parameters.FirstOrDefault(p => p.Definition.Name == definition.Name && !p.IsShared);
            if (parameter == null)
            {
                parameter = new Parameter(this, definition);
                parameters.Add(parameter);
            }
            if (value != null) parameter.SetInternal(value);
            parameter.isReadOnly = readOnly;
            return parameter;
        }

        internal Parameter AddBuiltInParameter(BuiltInParameter bip, string label, ForgeTypeId spec, object value, bool readOnly = false)
        {
            LabelUtils.BuiltInParameterLabels[bip] = label;
            return AddParameter(new InternalDefinition(label, spec, new ForgeTypeId(), bip), value, readOnly);
        }

        internal void RemoveParameter(Parameter parameter) => parameters.Remove(parameter);
    }

    public partial class ElementType : Element
    {
        protected ElementType() { }

        public virtual string FamilyName => Category?.Name ?? string.Empty;
        /// <summary>
        /// Fixed at true here, as is CanBeDeleted. In Revit some element types report false for
        /// these.
        /// </summary>
        public bool CanBeRenamed => true;
        public bool CanBeDeleted => true;

        /// <summary>Copies the type (with its parameters and entities) under a new name.</summary>
        public virtual ElementType Duplicate(string name)
        {
            if (document == null) throw new InvalidOperationException("The type is not in a document.");
            document.EnsureModifiable();
            if (document.ElementsOf<ElementType>().Any(t => t.GetType() == GetType() && t.categoryId == categoryId && t.Name == name && t.FamilyName == FamilyName))
            {
                throw new Exceptions.ArgumentException("The name '" + name + "' is already in use.");
            }
            ElementType copy = Internal.DocumentSerializer.CloneElement(this);
            copy.name = name;
            document.AddElement(copy);
            return copy;
        }
    }
}
