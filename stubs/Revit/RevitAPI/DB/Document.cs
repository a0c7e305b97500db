// Stand-in for the Revit API: Document. A project or family document keeps its elements in memory (an element
// table keyed by id); transactions snapshot and restore that state; Save/SaveAs/OpenDocumentFile write and read
// the stand-in's own file format (JSON), which is what .rvt and .rfa files are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>Everything a document saves and a transaction rolls back.</summary>
    internal partial class DocumentState
    {
        public SortedDictionary<long, Element> Elements = new SortedDictionary<long, Element>();
        public Dictionary<long, Category> Categories = new Dictionary<long, Category>();
        public long NextId = 100000;
        public bool IsFamilyDocument;
        public FamilyManager FamilyManager;
        public ElementId OwnerFamilyId = ElementId.InvalidElementId;
        public ElementId ActiveViewId = ElementId.InvalidElementId;
        public Units Units;
        public BindingMap Bindings = new BindingMap();
        public string Title;
        public Dictionary<string, object> Extras = new Dictionary<string, object>();
    }

    public partial class Document : IDisposable
    {
        internal DocumentState state = new DocumentState();
        internal Application application;
        internal string pathName = string.Empty;
        internal bool isModified;
        internal bool closed;
        internal Transaction activeTransaction;
        internal readonly Stack<TransactionGroup> openGroups = new Stack<TransactionGroup>();
        internal readonly Stack<SubTransaction> openSubTransactions = new Stack<SubTransaction>();

        internal Document(Application application, bool isFamily, string title)
        {
            this.application = application;
            state.IsFamilyDocument = isFamily;
            state.Title = title;
            state.Units = new Units(UnitSystem.Metric);
            state.Categories = Categories.CreateBuiltIn(this);
            if (isFamily)
            {
                state.FamilyManager = new FamilyManager();
                var owner = new Family { name = Path.GetFileNameWithoutExtension(title), categoryId = new ElementId(BuiltInCategory.OST_GenericModel) };
                AddElement(owner);
                state.OwnerFamilyId = owner.Id;
            }
            else
            {
                AddElement(new ProjectInfo { name = "Project Information", categoryId = new ElementId(BuiltInCategory.OST_ProjectInformation) });
            }
            application?.documents.Add(this);
        }

        /// <summary>A document read from a file: its state comes from there.</summary>
        internal Document(Application application, bool isFamily, string title, DocumentState loaded)
        {
            this.application = application;
            state = loaded;
            state.IsFamilyDocument = isFamily;
            state.Title = title;
            application?.documents.Add(this);
        }

        public Application Application => application;
        public Creation.Document Create => new Creation.Document(this);
        public Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Creation.FamilyItemFactory(this) : null;
        public bool IsFamilyDocument => state.IsFamilyDocument;
        public FamilyManager FamilyManager => IsFamilyDocument ? Attach(state.FamilyManager) : null;
        public Family OwnerFamily => IsFamilyDocument ? GetElement(state.OwnerFamilyId) as Family : null;
        public string PathName => pathName;
        public string Title => string.IsNullOrEmpty(pathName) ? state.Title : Path.GetFileNameWithoutExtension(pathName);
        public bool IsModified => isModified;
        public bool IsModifiable => activeTransaction != null || openSubTransactions.Count > 0;
        /// <summary>
        /// Fixed at false here, as are IsLinked and IsWorkshared below. In Revit these report
        /// whether the document is read-only, is a link, or is workshared.
        /// </summary>
        public bool IsReadOnly => false;
        public bool IsLinked => false;
        public bool IsWorkshared => false;
        public bool IsValidObject => !closed;
        public Settings Settings => new Settings(this);
        public BindingMap ParameterBindings => Attach(state.Bindings);
        public ProjectInfo ProjectInformation => ElementsOf<ProjectInfo>().FirstOrDefault();
        public DisplayUnit DisplayUnitSystem => state.Units.system == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;

        public View ActiveView
        {
            get => GetElement(state.ActiveViewId) as View;
            internal set => state.ActiveViewId = value?.Id ?? ElementId.InvalidElementId;
        }

        public Element GetElement(ElementId id) => id != null && state.Elements.TryGetValue(id.Value, out Element e) ? e : null;
        public Element GetElement(string uniqueId) => state.Elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        public Units GetUnits() => state.Units.Copy();
        public void SetUnits(Units units)
        {
            EnsureModifiable();
            state.Units = units.Copy();
        }

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            EnsureModifiable();
            var deleted = new List<ElementId>();
            DeleteRecursive(elementId, deleted);
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            EnsureModifiable();
            var deleted = new List<ElementId>();
            foreach (ElementId id in elementIds.ToList()) DeleteRecursive(id, deleted);
            return deleted;
        }

        /// <summary>Deletes an element and everything that depends on it (types of a family, instances of a type).</summary>
        private void DeleteRecursive(ElementId id, List<ElementId> deleted)
        {
            Element element = GetElement(id);
            if (element == null || deleted.Contains(id)) return;
            state.Elements.Remove(id.Value);
            deleted.Add(id);
            foreach (Element dependent in state.Elements.Values.Where(e => e.DependsOn(id)).ToList())
            {
                DeleteRecursive(dependent.Id, deleted);
            }
        }

        /// <summary>
        /// This only checks that the document can be changed. In Revit, Regenerate also updates the
        /// model's derived data after changes.
        /// </summary>
        public void Regenerate() { EnsureModifiable(); }

        public bool Close() => Close(true);
        public bool Close(bool saveModified)
        {
            if (activeTransaction != null) throw new Exceptions.InvalidOperationException("The document has an open transaction.");
            if (saveModified && isModified && !string.IsNullOrEmpty(pathName)) Save();
            closed = true;
            application?.documents.Remove(this);
            return true;
        }

        public void Save() => Save(new SaveOptions());
        /// <summary>
        /// The options are not read here, so Compact has no effect. In Revit, Compact asks for a
        /// compacted file on save.
        /// </summary>
        public void Save(SaveOptions options)
        {
            if (string.IsNullOrEmpty(pathName)) throw new Exceptions.InvalidOperationException("The document has never been saved; use SaveAs.");
            EnsureNotInTransaction();
            Internal.DocumentSerializer.Write(this, pathName);
            isModified = false;
        }

        public void SaveAs(string filepath) => SaveAs(filepath, new SaveAsOptions());
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            EnsureNotInTransaction();
            if (File.Exists(filepath) && options?.OverwriteExistingFile != true)
            {
                throw new Exceptions.InvalidOperationException("The file '" + filepath + "' already exists.");
            }
            Internal.DocumentSerializer.Write(this, filepath);
            pathName = filepath;
            isModified = false;
        }

        public void Dispose() { }

        private void EnsureNotInTransaction()
        {
            if (activeTransaction != null || openGroups.Count > 0) throw new Exceptions.InvalidOperationException("The document cannot be saved while a transaction is open.");
        }

        /// <summary>Throws as the host does when the model is changed while no transaction is open.</summary>
        internal void EnsureModifiable()
        {
            if (closed) throw new Exceptions.InvalidObjectException("The document is closed.");
            if (!IsModifiable) throw new Exceptions.ModificationOutsideTransactionException();
        }

        internal bool Contains(Element element) => state.Elements.TryGetValue(element.Id.Value, out Element e) && ReferenceEquals(e, element);

        /// <summary>Gives an element an id and a unique id and puts it into the element table.</summary>
        internal T AddElement<T>(T element) where T : Element
        {
            element.id = new ElementId(state.NextId++);
            element.uniqueId = Guid.NewGuid().ToString() + "-" + element.id.Value.ToString("x8");
            element.document = this;
            state.Elements[element.id.Value] = element;
            if (element.location != null) element.location.owner = element;
            if (state.Bindings.entries.Count > 0) ParameterBindings.Apply();
            return element;
        }

        internal IEnumerable<T> ElementsOf<T>() where T : Element => state.Elements.Values.OfType<T>();
        internal IEnumerable<Element> AllElements() => state.Elements.Values;

        internal T Attach<T>(T owned) where T : class, IDocumentOwned
        {
            if (owned != null) owned.Owner = this;
            return owned;
        }
    }

    /// <summary>Objects of a document's state that know their document (set again after loading).</summary>
    internal interface IDocumentOwned
    {
        Document Owner { set; }
    }

    public enum DisplayUnit { METRIC = 0, IMPERIAL = 1 }

    public partial class SaveOptions
    {
        public bool Compact { get; set; }
    }

    public partial class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
        public bool Compact { get; set; }
        public int MaximumBackups { get; set; } = 1;
        /// <summary>
        /// The argument is ignored here. In Revit, these options carry worksharing settings for the
        /// saved file.
        /// </summary>
        public void SetWorksharingOptions(object options) { }
    }

    public partial class Element
    {
        /// <summary>True when deleting the element with the given id takes this element with it.</summary>
        internal virtual bool DependsOn(ElementId id) => typeId == id;
    }

    public partial class ProjectInfo : Element
    {
        internal ProjectInfo() { }
    }
}
