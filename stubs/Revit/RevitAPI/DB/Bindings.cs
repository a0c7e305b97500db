// Stand-in for the Revit API: parameter bindings of a project (definitions bound to categories) and the
// shared parameter file (text file of groups and parameters, read and written by the stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public abstract partial class Binding : APIObject { }

    public abstract partial class ElementBinding : Binding
    {
        internal CategorySet categories = new CategorySet();
        protected ElementBinding() { }
        protected ElementBinding(CategorySet categories) { this.categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get => categories; set => categories = value ?? new CategorySet(); }
    }

    public partial class InstanceBinding : ElementBinding
    {
        public InstanceBinding() { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public partial class TypeBinding : ElementBinding
    {
        public TypeBinding() { }
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    public partial class BindingMap : IDocumentOwned, IEnumerable
    {
        internal Document document;
        internal List<BoundDefinition> entries = new List<BoundDefinition>();

        Document IDocumentOwned.Owner { set => document = value; }

        public int Size => entries.Count;
        public bool IsEmpty => entries.Count == 0;

        public bool Contains(Definition key) => Find(key) != null;
        public Binding get_Item(Definition key) => Find(key)?.binding;

        public bool Insert(Definition key, Binding item) => Insert(key, item, key?.GetGroupTypeId() ?? new ForgeTypeId());
        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup) => Insert(key, item, EnumTables.FromGroup(parameterGroup));

        /// <summary>Binds a definition to the binding's categories and gives their elements the parameter.
        /// False when the definition is already bound (use ReInsert).</summary>
        public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            if (key == null || !(item is ElementBinding)) throw new Exceptions.ArgumentNullException(key == null ? "key" : "item");
            document?.EnsureModifiable();
            if (Find(key) != null) return false;
            entries.Add(new BoundDefinition { definition = Copy(key, groupTypeId), binding = (ElementBinding)item });
            Apply();
            return true;
        }

        public bool ReInsert(Definition key, Binding item) => ReInsert(key, item, key?.GetGroupTypeId() ?? new ForgeTypeId());
        public bool ReInsert(Definition key, Binding item, BuiltInParameterGroup parameterGroup) => ReInsert(key, item, EnumTables.FromGroup(parameterGroup));
        public bool ReInsert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            document?.EnsureModifiable();
            BoundDefinition entry = Find(key);
            if (entry == null) return Insert(key, item, groupTypeId);
            entry.binding = (ElementBinding)item;
            entry.definition.groupTypeId = groupTypeId ?? entry.definition.groupTypeId;
            Apply();
            return true;
        }

        public bool Remove(Definition key)
        {
            document?.EnsureModifiable();
            BoundDefinition entry = Find(key);
            if (entry == null) return false;
            entries.Remove(entry);
            foreach (Element e in document?.AllElements() ?? Enumerable.Empty<Element>())
            {
                Parameter p = e.get_Parameter(entry.definition);
                if (p != null && e.parameters.Contains(p)) e.RemoveParameter(p);
            }
            return true;
        }

        public void Clear() { foreach (BoundDefinition e in entries.ToList()) Remove(e.definition); }

        public IEnumerator GetEnumerator() => entries.Select(e => e.binding).GetEnumerator();
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(entries);

        /// <summary>Puts every bound parameter onto the elements (instances or types) of its categories.</summary>
        internal void Apply()
        {
            if (document == null) return;
            foreach (BoundDefinition entry in entries)
            {
                bool types = entry.binding is TypeBinding;
                foreach (Element element in document.AllElements().ToList())
                {
                    if ((element is ElementType) != types) continue;
                    if (!entry.binding.Categories.items.Any(c => c.Id == element.categoryId)) continue;
                    if (element.get_Parameter(entry.definition) == null) element.AddParameter(entry.definition);
                }
            }
        }

        private BoundDefinition Find(Definition key) =>
            key == null ? null
            : key is ExternalDefinition ext ? entries.FirstOrDefault(e => e.definition is ExternalDefinition d && d.GUID == ext.GUID)
            : entries.FirstOrDefault(e => ReferenceEquals(e.definition, key) || e.definition.Name == key.Name);

        private static Definition Copy(Definition key, ForgeTypeId group)
        {
            if (key is ExternalDefinition ext)
            {
                return new ExternalDefinition { name = ext.Name, dataType = ext.GetDataType(), groupTypeId = group ?? new ForgeTypeId(), guid = ext.GUID, description = ext.Description, visible = ext.Visible, userModifiable = ext.UserModifiable };
            }
            return new InternalDefinition(key.Name, key.GetDataType(), group);
        }
    }

    internal partial class BoundDefinition
    {
        public Definition definition;
        public ElementBinding binding;
    }

    public partial class DefinitionBindingMapIterator : IEnumerator
    {
        private readonly IList<BoundDefinition> items;
        private int index = -1;
        internal DefinitionBindingMapIterator(IList<BoundDefinition> items) { this.items = items; }
        public object Current => items[index].binding;
        public Definition Key => items[index].definition;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }

    public partial class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType parameterType) : this(name, EnumTables.FromParameterType(parameterType)) { }
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
        {
            Name = name;
            Type = dataType;
        }

        public string Name { get; set; }
        public ForgeTypeId Type { get; set; }
        public Guid? GUID { get; set; }
        public string Description { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public bool HideWhenNoValue { get; set; }
    }

    /// <summary>The shared parameter file: groups of external definitions, kept in a tab-separated text file.</summary>
    public partial class DefinitionFile
    {
        internal string filename;
        internal List<DefinitionGroup> groups = new List<DefinitionGroup>();

        public string Filename => filename;
        public DefinitionGroups Groups => new DefinitionGroups(this);

        internal static DefinitionFile Load(string path)
        {
            var file = new DefinitionFile { filename = path };
            var groupNames = new Dictionary<string, DefinitionGroup>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] cells = line.Split('\t');
                if (cells[0] == "GROUP" && cells.Length >= 3)
                {
                    var group = new DefinitionGroup { name = cells[2], file = file };
                    groupNames[cells[1]] = group;
                    file.groups.Add(group);
                }
                else if (cells[0] == "PARAM" && cells.Length >= 6 && groupNames.TryGetValue(cells[5], out DefinitionGroup owner))
                {
                    owner.definitions.Add(new ExternalDefinition
                    {
                        guid = Guid.Parse(cells[1]),
                        name = cells[2],
                        dataType = DataTypeFromText(cells[3]),
                        ownerGroup = owner,
                        visible = cells.Length <= 6 || cells[6] != "0",
                        description = cells.Length > 7 ? cells[7] : string.Empty,
                        userModifiable = cells.Length <= 8 || cells[8] != "0"
                    });
                }
            }
            return file;
        }

        internal void Save()
        {
            var text = new StringBuilder();
            text.AppendLine("# This is a shared parameter file.");
            text.AppendLine("*META\tVERSION\tMINVERSION");
            text.AppendLine("META\t2\t1");
            text.AppendLine("*GROUP\tID\tNAME");
            for (int i = 0; i < groups.Count; i++) text.AppendLine("GROUP\t" + (i + 1) + "\t" + groups[i].name);
            text.AppendLine("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            for (int i = 0; i < groups.Count; i++)
            {
                foreach (ExternalDefinition d in groups[i].definitions)
                {
                    text.AppendLine(string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, DataTypeToText(d.GetDataType()), "", (i + 1).ToString(),
                        d.Visible ? "1" : "0", d.Description, d.UserModifiable ? "1" : "0"));
                }
            }
            File.WriteAllText(filename, text.ToString());
        }

        /// <summary>Data types are written by their ParameterType name, e.g. TEXT, LENGTH, YESNO.</summary>
        private static string DataTypeToText(ForgeTypeId dataType) => EnumTables.ToParameterType(dataType).ToString().ToUpperInvariant();

        private static ForgeTypeId DataTypeFromText(string text)
        {
            foreach (ParameterType t in Enum.GetValues(typeof(ParameterType)))
            {
                if (string.Equals(t.ToString(), text, StringComparison.OrdinalIgnoreCase)) return EnumTables.FromParameterType(t);
            }
            return SpecTypeId.String.Text;
        }
    }

    public partial class DefinitionGroups : IEnumerable
    {
        private readonly DefinitionFile file;
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }
        public int Size => file.groups.Count;
        public bool IsEmpty => file.groups.Count == 0;
        public DefinitionGroup get_Item(string name) => file.groups.FirstOrDefault(g => g.Name == name);
        public bool Contains(string name) => get_Item(name) != null;
        public DefinitionGroup Create(string name)
        {
            if (Contains(name)) throw new Exceptions.ArgumentException("The group already exists.", nameof(name));
            var group = new DefinitionGroup { name = name, file = file };
            file.groups.Add(group);
            file.Save();
            return group;
        }
        public IEnumerator GetEnumerator() => file.groups.ToList().GetEnumerator();
    }

    public partial class DefinitionGroup
    {
        internal string name;
        internal DefinitionFile file;
        internal List<ExternalDefinition> definitions = new List<ExternalDefinition>();

        public string Name => name;
        public Definitions Definitions => new Definitions(this);
    }

    public partial class Definitions : IEnumerable
    {
        private readonly DefinitionGroup group;
        internal Definitions(DefinitionGroup group) { this.group = group; }
        public int Size => group.definitions.Count;
        public bool IsEmpty => group.definitions.Count == 0;
        public Definition get_Item(string name) => group.definitions.FirstOrDefault(d => d.Name == name);
        public bool Contains(Definition definition) => group.definitions.Contains(definition);

        /// <summary>
        /// HideWhenNoValue from the options is not kept on the new definition or written to the
        /// file in this stub, whereas Revit stores it on the external definition and in the shared
        /// parameter file.
        /// </summary>
        public Definition Create(ExternalDefinitionCreationOptions option)
        {
            if (option == null) throw new Exceptions.ArgumentNullException(nameof(option));
            if (option.Type == null || option.Type.Empty()) throw new Exceptions.ArgumentException("The definition has no data type.", nameof(option));
            if (get_Item(option.Name) != null) throw new Exceptions.ArgumentException("A definition with this name already exists in the group.", nameof(option));
            var definition = new ExternalDefinition
            {
                name = option.Name,
                dataType = option.Type,
                guid = option.GUID ?? Guid.NewGuid(),
                description = option.Description ?? string.Empty,
                visible = option.Visible,
                userModifiable = option.UserModifiable,
                ownerGroup = group
            };
            group.definitions.Add(definition);
            group.file.Save();
            return definition;
        }

        public IEnumerator GetEnumerator() => group.definitions.ToList().GetEnumerator();
    }
}
