// Stand-in for the Revit API: extensible storage. Schemas are built once per session and looked up by GUID;
// each element keeps one entity (field name -> value) per schema. Double fields carry a spec; values are
// given and read in a display unit and kept in internal units.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }
    public enum ContainerType { Simple = 0, Array = 1, Map = 2 }

    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();

        internal Guid guid;
        internal string name;
        internal string documentation;
        internal string vendorId;
        internal AccessLevel readAccess = AccessLevel.Public, writeAccess = AccessLevel.Public;
        internal List<Field> fields = new List<Field>();

        internal Schema() { }

        public Guid GUID => guid;
        public string SchemaName => name;
        public string Documentation => documentation;
        public string VendorId => vendorId;
        public AccessLevel ReadAccessLevel => readAccess;
        public AccessLevel WriteAccessLevel => writeAccess;
        public bool IsValidObject => true;

        public IList<Field> ListFields() => fields.ToList();
        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);
        /// <summary>
        /// Always true in this stub, whatever the access levels; Revit refuses read or write at
        /// Vendor or Application level to add-ins that do not match.
        /// </summary>
        public bool ReadAccessGranted() => true;
        public bool WriteAccessGranted() => true;

        public static Schema Lookup(Guid guid)
        {
            lock (registry) return registry.TryGetValue(guid, out Schema s) ? s : null;
        }

        public static IList<Schema> ListSchemas()
        {
            lock (registry) return registry.Values.ToList();
        }

        internal static Schema Register(Schema schema)
        {
            lock (registry)
            {
                if (registry.ContainsKey(schema.guid)) throw new Exceptions.InvalidOperationException("A schema with this GUID already exists.");
                registry[schema.guid] = schema;
                return schema;
            }
        }

        /// <summary>A schema read with a document that this session has not built yet.</summary>
        internal static Schema Resolve(Schema schema)
        {
            lock (registry)
            {
                if (registry.TryGetValue(schema.guid, out Schema known)) return known;
                registry[schema.guid] = schema;
                return schema;
            }
        }
    }

    public partial class SchemaBuilder
    {
        private readonly Schema schema;
        private readonly List<FieldBuilder> builders = new List<FieldBuilder>();
        private bool finished;

        public SchemaBuilder(Guid guid)
        {
            if (Schema.Lookup(guid) != null) throw new Exceptions.ArgumentException("A schema with this GUID already exists.", nameof(guid));
            schema = new Schema { guid = guid };
        }

        public SchemaBuilder SetSchemaName(string schemaName)
        {
            if (!AcceptableName(schemaName)) throw new Exceptions.ArgumentException("The schema name is not valid.", nameof(schemaName));
            schema.name = schemaName;
            return this;
        }

        public SchemaBuilder SetDocumentation(string documentation) { schema.documentation = documentation; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { schema.vendorId = vendorId; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel accessLevel) { schema.readAccess = accessLevel; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel accessLevel) { schema.writeAccess = accessLevel; return this; }
        /// <summary>
        /// This stub drops the GUID; Revit keeps it as the schema's application GUID.
        /// </summary>
        public SchemaBuilder SetApplicationGUID(Guid applicationGUID) => this;

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => AddField(fieldName, ContainerType.Simple, fieldType, null);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => AddField(fieldName, ContainerType.Array, fieldType, null);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => AddField(fieldName, ContainerType.Map, valueType, keyType);

        public bool Ready() => !finished && !string.IsNullOrEmpty(schema.name);

        public Schema Finish()
        {
            if (finished) throw new Exceptions.InvalidOperationException("The schema has already been finished.");
            if (string.IsNullOrEmpty(schema.name)) throw new Exceptions.InvalidOperationException("The schema has no name.");
            foreach (FieldBuilder b in builders)
            {
                if (b.field.valueType == typeof(double) || b.field.valueType == typeof(float) || b.field.valueType == typeof(XYZ) || b.field.valueType == typeof(UV))
                {
                    if (b.field.spec == null || b.field.spec.Empty()) throw new Exceptions.InvalidOperationException("The field '" + b.field.name + "' needs a spec.");
                }
            }
            finished = true;
            return Schema.Register(schema);
        }

        public static bool AcceptableName(string name) =>
            !string.IsNullOrEmpty(name) && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');

        private FieldBuilder AddField(string fieldName, ContainerType container, Type valueType, Type keyType)
        {
            if (!AcceptableName(fieldName)) throw new Exceptions.ArgumentException("The field name is not valid.", nameof(fieldName));
            if (schema.fields.Any(f => f.name == fieldName)) throw new Exceptions.ArgumentException("The field already exists.", nameof(fieldName));
            var field = new Field { name = fieldName, containerType = container, valueType = valueType, keyType = keyType, schemaGuid = schema.guid };
            schema.fields.Add(field);
            var builder = new FieldBuilder(field);
            builders.Add(builder);
            return builder;
        }
    }

    public partial class FieldBuilder
    {
        internal readonly Field field;
        internal FieldBuilder(Field field) { this.field = field; }

        public FieldBuilder SetDocumentation(string documentation) { field.documentation = documentation; return this; }
        public FieldBuilder SetSpec(ForgeTypeId specTypeId) { field.spec = specTypeId; return this; }
        public FieldBuilder SetUnitType(UnitType unitType) => SetSpec(EnumTables.FromUnitType(unitType));
        public FieldBuilder SetSubSchemaGUID(Guid guid) { field.subSchemaGuid = guid; return this; }
        public bool NeedsUnits() => field.valueType == typeof(double) || field.valueType == typeof(float) || field.valueType == typeof(XYZ) || field.valueType == typeof(UV);
    }

    public partial class Field
    {
        internal string name;
        internal string documentation;
        internal ContainerType containerType;
        internal Type valueType;
        internal Type keyType;
        internal ForgeTypeId spec = new ForgeTypeId();
        internal Guid schemaGuid;
        internal Guid subSchemaGuid;

        public string FieldName => name;
        public string Documentation => documentation;
        public ContainerType ContainerType => containerType;
        public Type ValueType => valueType;
        public Type KeyType => keyType;
        public Schema Schema => Schema.Lookup(schemaGuid);
        public Guid SubSchemaGUID => subSchemaGuid;
        public ForgeTypeId GetSpecTypeId() => spec;
        public UnitType UnitType => EnumTables.ToUnitType(spec);
        public bool IsValidObject => true;
    }

    public partial class Entity
    {
        internal Guid schemaGuid;
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { schemaGuid = schema?.GUID ?? throw new Exceptions.ArgumentNullException(nameof(schema)); }
        public Entity(Guid schemaGUID) { schemaGuid = schemaGUID; }
        public Entity(Entity other)
        {
            schemaGuid = other.schemaGuid;
            values = new Dictionary<string, object>(other.values);
        }

        public Schema Schema => schemaGuid == Guid.Empty ? null : Schema.Lookup(schemaGuid);
        public Guid SchemaGUID => schemaGuid;
        public bool IsValid() => Schema != null;
        public bool IsValidObject => true;
        /// <summary>
        /// Always true in this stub; Revit checks the schema's access levels here as well.
        /// </summary>
        public bool ReadAccessGranted() => true;
        public bool WriteAccessGranted() => true;

        public T Get<T>(string fieldName) => Get<T>(RequireField(fieldName), (ForgeTypeId)null);
        public T Get<T>(Field field) => Get<T>(field, (ForgeTypeId)null);
        public T Get<T>(string fieldName, ForgeTypeId unitTypeId) => Get<T>(RequireField(fieldName), unitTypeId);
        public T Get<T>(string fieldName, DisplayUnitType displayUnit) => Get<T>(RequireField(fieldName), EnumTables.FromDisplayUnitType(displayUnit));
        public T Get<T>(Field field, DisplayUnitType displayUnit) => Get<T>(field, EnumTables.FromDisplayUnitType(displayUnit));

        /// <summary>The stored value (internal units) read in the given unit; an unset field gives the type's default.</summary>
        public T Get<T>(Field field, ForgeTypeId unitTypeId)
        {
            if (field == null) throw new Exceptions.ArgumentNullException(nameof(field));
            CheckUnit(field, unitTypeId);
            if (!values.TryGetValue(field.FieldName, out object raw) || raw == null)
            {
                if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
                return typeof(T).IsValueType ? default(T) : Create<T>();
            }
            object value = FromStored(raw, typeof(T));
            if (unitTypeId != null && !unitTypeId.Empty())
            {
                if (value is double d) value = UnitUtils.ConvertFromInternalUnits(d, unitTypeId);
                else if (value is XYZ p) value = new XYZ(UnitUtils.ConvertFromInternalUnits(p.X, unitTypeId), UnitUtils.ConvertFromInternalUnits(p.Y, unitTypeId), UnitUtils.ConvertFromInternalUnits(p.Z, unitTypeId));
            }
            return (T)value;
        }

        public void Set<T>(string fieldName, T value) => Set(RequireField(fieldName), value, (ForgeTypeId)null);
        public void Set<T>(Field field, T value) => Set(field, value, (ForgeTypeId)null);
        public void Set<T>(string fieldName, T value, ForgeTypeId unitTypeId) => Set(RequireField(fieldName), value, unitTypeId);
        public void Set<T>(string fieldName, T value, DisplayUnitType displayUnit) => Set(RequireField(fieldName), value, EnumTables.FromDisplayUnitType(displayUnit));
        public void Set<T>(Field field, T value, DisplayUnitType displayUnit) => Set(field, value, EnumTables.FromDisplayUnitType(displayUnit));

        /// <summary>Stores the value converted from the given unit into internal units.</summary>
        public void Set<T>(Field field, T value, ForgeTypeId unitTypeId)
        {
            if (field == null) throw new Exceptions.ArgumentNullException(nameof(field));
            if (field.schemaGuid != schemaGuid) throw new Exceptions.ArgumentException("The field belongs to another schema.", nameof(field));
            CheckUnit(field, unitTypeId);
            object stored = value;
            if (unitTypeId != null && !unitTypeId.Empty())
            {
                if (value is double d) stored = UnitUtils.ConvertToInternalUnits(d, unitTypeId);
                else if (value is XYZ p) stored = new XYZ(UnitUtils.ConvertToInternalUnits(p.X, unitTypeId), UnitUtils.ConvertToInternalUnits(p.Y, unitTypeId), UnitUtils.ConvertToInternalUnits(p.Z, unitTypeId));
            }
            values[field.FieldName] = stored;
        }

        public void Clear(string fieldName) => values.Remove(fieldName);
        public void Clear(Field field) => values.Remove(field.FieldName);

        private Field RequireField(string fieldName) =>
            Schema?.GetField(fieldName) ?? throw new Exceptions.ArgumentException("The schema has no field '" + fieldName + "'.", nameof(fieldName));

        /// <summary>Fields that carry a spec need a unit of that spec; other fields take none.</summary>
        private static void CheckUnit(Field field, ForgeTypeId unitTypeId)
        {
            bool needsUnit = field.spec != null && !field.spec.Empty() && UnitUtils.IsMeasurableSpec(field.spec);
            bool hasUnit = unitTypeId != null && !unitTypeId.Empty();
            if (needsUnit && !hasUnit) throw new Exceptions.ArgumentException("The field '" + field.FieldName + "' needs a unit.", "unitTypeId");
            if (needsUnit && !UnitUtils.IsValidUnit(field.spec, unitTypeId)) throw new Exceptions.ArgumentException("The unit does not fit the field's spec.", "unitTypeId");
        }

        /// <summary>Values read back from a file come as JSON numbers/arrays: turn them into the asked type.</summary>
        private static object FromStored(object raw, Type type)
        {
            if (type.IsInstanceOfType(raw)) return raw;
            if (raw is Newtonsoft.Json.Linq.JToken token) return token.ToObject(type);
            if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum) return Convert.ChangeType(raw, type, System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(Guid) && raw is string s) return Guid.Parse(s);
            return raw;
        }

        private static T Create<T>() => (T)Activator.CreateInstance(typeof(T));
    }
}
