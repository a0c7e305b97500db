// Stand-in for the Revit API: FilteredElementCollector and the element filters; they filter the document's
// element table by class, category, type/instance and any filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly ElementId viewId;
        private IEnumerable<Element> source;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document)
        {
            this.document = document ?? throw new Exceptions.ArgumentNullException(nameof(document));
            source = document.AllElements();
        }

        /// <summary>Elements visible in a view: model and annotation instances, not types, views or internal elements.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            if (!(document.GetElement(viewId) is View)) throw new Exceptions.ArgumentException("The id is not a view.", nameof(viewId));
            this.viewId = viewId;
            source = document.AllElements().Where(e => !(e is ElementType) && !(e is View) && !(e is Family) && e.VisibleIn(viewId));
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            if (elementIds == null) throw new Exceptions.ArgumentNullException(nameof(elementIds));
            source = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => WherePasses(new ElementCategoryFilter(categoryId));
        public FilteredElementCollector WhereElementIsElementType() => WherePasses(new ElementIsElementTypeFilter(false));
        public FilteredElementCollector WhereElementIsNotElementType() => WherePasses(new ElementIsElementTypeFilter(true));
        public FilteredElementCollector WhereElementIsViewIndependent() => WherePasses(new ElementOwnerViewFilter(ElementId.InvalidElementId));
        public FilteredElementCollector OwnedByView(ElementId viewId) => WherePasses(new ElementOwnerViewFilter(viewId));
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude) => WherePasses(new ExclusionFilter(idsToExclude));

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            filters.Add(filter ?? throw new Exceptions.ArgumentNullException(nameof(filter)));
            return this;
        }

        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            List<Element> mine = Run().ToList();
            List<Element> union = mine.Concat(other.Run().Where(e => !mine.Contains(e))).OrderBy(e => e.Id.Value).ToList();
            source = union;
            filters.Clear();
            filters.Add(new ElementIsElementTypeFilter(false, true));
            return this;
        }

        public FilteredElementCollector IntersectWith(FilteredElementCollector other)
        {
            var theirs = new HashSet<Element>(other.Run());
            return WherePasses(new PredicateFilter(theirs.Contains));
        }

        public IList<Element> ToElements() => Run().ToList();
        public ICollection<ElementId> ToElementIds() => Run().Select(e => e.Id).ToList();
        public Element FirstElement() => Run().FirstOrDefault();
        public ElementId FirstElementId() => Run().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Run().Count();
        public bool IsValidObject => document.IsValidObject;

        public IEnumerator<Element> GetEnumerator() => Run().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Run().ToList());
        public FilteredElementIdIterator GetElementIdIterator() => new FilteredElementIdIterator(Run().Select(e => e.Id).ToList());

        /// <summary>Like the host, a collector needs at least one filter before it can be read.</summary>
        private IEnumerable<Element> Run()
        {
            if (filters.Count == 0 && viewId == null)
            {
                throw new Exceptions.InvalidOperationException("The collector does not have a filter applied. Extraction or iteration of elements is not permitted without a filter.");
            }
            return source.Where(e => filters.All(f => f.PassesFilter(e))).ToList();
        }
    }

    public partial class FilteredElementIterator : IEnumerator<Element>
    {
        private readonly IList<Element> items;
        private int index = -1;
        internal FilteredElementIterator(IList<Element> items) { this.items = items; }
        public Element Current => items[index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class FilteredElementIdIterator : IEnumerator<ElementId>
    {
        private readonly IList<ElementId> items;
        private int index = -1;
        internal FilteredElementIdIterator(IList<ElementId> items) { this.items = items; }
        public ElementId Current => items[index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public abstract partial class ElementFilter : IDisposable
    {
        protected bool inverted;

        public bool Inverted => inverted;
        /// <summary>
        /// Always true here, even after Dispose, which does nothing; in Revit a disposed filter
        /// reports false from IsValidObject.
        /// </summary>
        public bool IsValidObject => true;

        public bool PassesFilter(Element element) => element != null && Matches(element) != inverted;
        public bool PassesFilter(Document document, ElementId id) => PassesFilter(document.GetElement(id));

        internal abstract bool Matches(Element element);

        public void Dispose() { }
    }

    public abstract partial class ElementQuickFilter : ElementFilter { }
    public abstract partial class ElementSlowFilter : ElementFilter { }
    public abstract partial class ElementLogicalFilter : ElementFilter
    {
        internal List<ElementFilter> filters = new List<ElementFilter>();
        public IList<ElementFilter> GetFilters() => filters.ToList();
        public void SetFilters(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
    }

    public partial class ElementClassFilter : ElementQuickFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted)
        {
            // Any non-null type is accepted here and matches subclasses through IsInstanceOfType.
            // In Revit some API classes with no native counterpart, such as Room, make this
            // constructor throw an ArgumentException.
            this.type = type ?? throw new Exceptions.ArgumentNullException(nameof(type));
            this.inverted = inverted;
        }
        public Type ElementClass => type;
        internal override bool Matches(Element element) => type.IsInstanceOfType(element);
    }

    public partial class ElementCategoryFilter : ElementQuickFilter
    {
        private readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category), false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId categoryId) : this(categoryId, false) { }
        public ElementCategoryFilter(ElementId categoryId, bool inverted)
        {
            this.categoryId = categoryId;
            this.inverted = inverted;
        }
        public ElementId CategoryId => categoryId;
        internal override bool Matches(Element element) => element.categoryId == categoryId;
    }

    public partial class ElementMulticategoryFilter : ElementQuickFilter
    {
        private readonly List<ElementId> categoryIds;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : this(categories, false) { }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted)
        {
            categoryIds = categories.Select(c => new ElementId(c)).ToList();
            this.inverted = inverted;
        }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) : this(categoryIds, false) { }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted)
        {
            this.categoryIds = categoryIds.ToList();
            this.inverted = inverted;
        }
        internal override bool Matches(Element element) => categoryIds.Contains(element.categoryId);
    }

    public partial class ElementMulticlassFilter : ElementQuickFilter
    {
        private readonly List<Type> types;
        public ElementMulticlassFilter(IList<Type> types) : this(types, false) { }
        public ElementMulticlassFilter(IList<Type> types, bool inverted) { this.types = types.ToList(); this.inverted = inverted; }
        internal override bool Matches(Element element) => types.Any(t => t.IsInstanceOfType(element));
    }

    public partial class ElementIsElementTypeFilter : ElementQuickFilter
    {
        private readonly bool passAll;
        public ElementIsElementTypeFilter() : this(false) { }
        public ElementIsElementTypeFilter(bool inverted) { this.inverted = inverted; }
        internal ElementIsElementTypeFilter(bool inverted, bool passAll) { this.inverted = inverted; this.passAll = passAll; }
        internal override bool Matches(Element element) => passAll ? !inverted : element is ElementType;
    }

    public partial class ElementOwnerViewFilter : ElementQuickFilter
    {
        private readonly ElementId viewId;
        public ElementOwnerViewFilter(ElementId viewId) : this(viewId, false) { }
        public ElementOwnerViewFilter(ElementId viewId, bool inverted) { this.viewId = viewId; this.inverted = inverted; }
        internal override bool Matches(Element element) => element.OwnerViewId == viewId;
    }

    public partial class ExclusionFilter : ElementQuickFilter
    {
        private readonly HashSet<ElementId> ids;
        public ExclusionFilter(ICollection<ElementId> idsToExclude) { ids = new HashSet<ElementId>(idsToExclude); }
        internal override bool Matches(Element element) => !ids.Contains(element.Id);
    }

    public partial class FamilySymbolFilter : ElementQuickFilter
    {
        private readonly ElementId familyId;
        public FamilySymbolFilter(ElementId familyId) { this.familyId = familyId; }
        internal override bool Matches(Element element) => element is FamilySymbol s && s.familyId == familyId;
    }

    public partial class FamilyInstanceFilter : ElementSlowFilter
    {
        private readonly ElementId symbolId;
        /// <summary>
        /// The document argument is not used and the symbol id is not checked here. In Revit the
        /// constructor throws an ArgumentException when the id is not a family symbol in that
        /// document.
        /// </summary>
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) { symbolId = familySymbolId; }
        internal override bool Matches(Element element) => element is FamilyInstance f && f.typeId == symbolId;
    }

    public partial class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) { filters.Add(filter1); filters.Add(filter2); }
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        internal override bool Matches(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public partial class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { filters.Add(filter1); filters.Add(filter2); }
        public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        internal override bool Matches(Element element) => filters.All(f => f.PassesFilter(element));
    }

    internal class PredicateFilter : ElementFilter
    {
        private readonly Func<Element, bool> predicate;
        internal PredicateFilter(Func<Element, bool> predicate) { this.predicate = predicate; }
        internal override bool Matches(Element element) => predicate(element);
    }

    public partial class Element
    {
        internal ElementId ownerViewId = ElementId.InvalidElementId;
        public ElementId OwnerViewId => ownerViewId;

        /// <summary>View-independent elements show in every view; view-specific ones only in their own.</summary>
        internal virtual bool VisibleIn(ElementId viewId)
        {
            if (ownerViewId != ElementId.InvalidElementId) return ownerViewId == viewId;
            Category category = Category;
            return category != null && category.CategoryType != CategoryType.Internal;
        }
    }
}
