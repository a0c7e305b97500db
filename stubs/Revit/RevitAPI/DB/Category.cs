// Stand-in for the Revit API: categories of a document (one per BuiltInCategory, plus user subcategories).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    public enum CategoryType
    {
        Invalid = 0,
        Model = 1,
        Annotation = 2,
        Internal = 3,
        AnalyticalModel = 4
    }

    public partial class Category
    {
        internal ElementId id;
        internal string name;
        internal CategoryType categoryType;
        internal ElementId parentId = ElementId.InvalidElementId;
        internal ElementId materialId = ElementId.InvalidElementId;
        internal Color lineColor = new Color(0, 0, 0);
        internal bool allowsBoundParameters = true;
        internal Document document;

        internal Category() { }

        public ElementId Id => id;
        public string Name => name;
        public CategoryType CategoryType => categoryType;
        public Category Parent => document?.Settings.Categories.Find(parentId);
        public bool AllowsBoundParameters => allowsBoundParameters;
        /// <summary>
        /// Always false in this stub, unlike Revit, which gives true for tag categories such as
        /// door tags.
        /// </summary>
        public bool IsTagCategory => false;
        public bool CanAddSubcategory => parentId == ElementId.InvalidElementId && categoryType != CategoryType.Internal;
        public BuiltInCategory BuiltInCategory => Enum.IsDefined(typeof(BuiltInCategory), (int)id.IntegerValue) ? (BuiltInCategory)id.IntegerValue : BuiltInCategory.INVALID;
        public Document Document => document;

        public Material Material
        {
            get => document?.GetElement(materialId) as Material;
            set { document?.EnsureModifiable(); materialId = value?.Id ?? ElementId.InvalidElementId; }
        }

        public Color LineColor { get => lineColor; set { document?.EnsureModifiable(); lineColor = value; } }

        public CategoryNameMap SubCategories =>
            new CategoryNameMap(document == null ? Enumerable.Empty<Category>() : document.Settings.Categories.AllCategories().Where(c => c.parentId == id));

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
        public static Category GetCategory(Document document, ElementId categoryId) => document.Settings.Categories.Find(categoryId);

        internal static string NameOf(BuiltInCategory bic)
        {
            string raw = bic.ToString();
            raw = raw.StartsWith("OST_") ? raw.Substring(4) : raw;
            // Names come from the enum name split at case changes, so some differ from Revit's own
            // names: OST_GenericAnnotation gives "Generic Annotation" here, while Revit shows
            // "Generic Annotations".
            return Regex.Replace(raw, "(?<=[a-z])(?=[A-Z])", " ");
        }

        internal static CategoryType TypeOf(BuiltInCategory bic)
        {
            switch (bic)
            {
                case BuiltInCategory.OST_TextNotes:
                case BuiltInCategory.OST_GenericAnnotation:
                case BuiltInCategory.OST_Views:
                case BuiltInCategory.OST_Sheets:
                case BuiltInCategory.OST_Grids:
                case BuiltInCategory.OST_Levels:
                case BuiltInCategory.OST_ReferencePlanes:
                    return CategoryType.Annotation;
                case BuiltInCategory.OST_ProjectInformation:
                case BuiltInCategory.OST_Materials:
                case BuiltInCategory.OST_ConduitStandard:
                case BuiltInCategory.OST_FilterElements:
                case BuiltInCategory.OST_ElectricalCircuit:
                case BuiltInCategory.OST_DuctSystem:
                case BuiltInCategory.OST_PipingSystem:
                    return CategoryType.Internal;
                default:
                    return CategoryType.Model;
            }
        }
    }

    public partial class Categories : IEnumerable
    {
        private readonly Document document;
        internal Categories(Document document) { this.document = document; }

        internal IEnumerable<Category> AllCategories() => document.state.Categories.Values;

        internal Category Find(ElementId id) => id != null && document.state.Categories.TryGetValue(id.Value, out Category c) ? c : null;

        public int Size => AllCategories().Count(c => c.parentId == ElementId.InvalidElementId);
        public bool IsEmpty => Size == 0;

        public Category get_Item(BuiltInCategory categoryId) => Find(new ElementId(categoryId));
        public Category get_Item(string name) => AllCategories().FirstOrDefault(c => c.parentId == ElementId.InvalidElementId && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public bool Contains(string name) => get_Item(name) != null;

        /// <summary>
        /// This stub does not check CanAddSubcategory on the parent, so it also makes subcategories
        /// under subcategories and internal categories, where Revit rejects the parent with an
        /// exception.
        /// </summary>
        public Category NewSubcategory(Category parentCategory, string name)
        {
            if (parentCategory == null) throw new Exceptions.ArgumentNullException(nameof(parentCategory));
            document.EnsureModifiable();
            if (parentCategory.SubCategories.Contains(name)) throw new Exceptions.ArgumentException("The subcategory name is already in use.", nameof(name));
            var category = new Category
            {
                id = new ElementId(document.state.NextId++),
                name = name,
                categoryType = parentCategory.CategoryType,
                parentId = parentCategory.Id,
                document = document
            };
            document.state.Categories[category.id.Value] = category;
            return category;
        }

        public IEnumerator GetEnumerator() => AllCategories().Where(c => c.parentId == ElementId.InvalidElementId).ToList().GetEnumerator();
        public CategoryNameMapIterator ForwardIterator() => new CategoryNameMapIterator(AllCategories().Where(c => c.parentId == ElementId.InvalidElementId).ToList());

        internal static Dictionary<long, Category> CreateBuiltIn(Document document)
        {
            var result = new Dictionary<long, Category>();
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (bic == BuiltInCategory.INVALID) continue;
                // Every category made here keeps the default allowsBoundParameters of true, unlike
                // Revit, where some categories report AllowsBoundParameters as false.
                result[(long)bic] = new Category { id = new ElementId(bic), name = Category.NameOf(bic), categoryType = Category.TypeOf(bic), document = document };
            }
            return result;
        }
    }

    public partial class CategoryNameMap : IEnumerable
    {
        private readonly List<Category> items;
        internal CategoryNameMap(IEnumerable<Category> categories) { items = categories.ToList(); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Contains(string key) => items.Any(c => c.Name == key);
        public Category get_Item(string key) => items.FirstOrDefault(c => c.Name == key);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public CategoryNameMapIterator ForwardIterator() => new CategoryNameMapIterator(items);
    }

    public partial class CategoryNameMapIterator : IEnumerator
    {
        private readonly IList<Category> items;
        private int index = -1;
        internal CategoryNameMapIterator(IList<Category> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }

    public partial class CategorySet : IEnumerable
    {
        internal readonly List<Category> items = new List<Category>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Category category) { if (category == null || Contains(category)) return false; items.Add(category); return true; }
        public bool Erase(Category category) => items.RemoveAll(c => c.Id == category?.Id) > 0;
        public bool Contains(Category category) => category != null && items.Any(c => c.Id == category.Id);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class Settings
    {
        private readonly Document document;
        internal Settings(Document document) { this.document = document; }
        public Categories Categories => new Categories(document);
    }

    public partial class Color
    {
        internal byte red, green, blue;
        internal bool valid = true;

        private Color() { }
        public Color(byte red, byte green, byte blue) { this.red = red; this.green = green; this.blue = blue; }

        public static Color InvalidColorValue => new Color { valid = false };

        public byte Red => valid ? red : throw new Exceptions.InvalidOperationException("The color is invalid.");
        public byte Green => valid ? green : throw new Exceptions.InvalidOperationException("The color is invalid.");
        public byte Blue => valid ? blue : throw new Exceptions.InvalidOperationException("The color is invalid.");
        public bool IsValid => valid;

        public override bool Equals(object obj) => obj is Color c && c.valid == valid && (!valid || (c.red == red && c.green == green && c.blue == blue));
        public override int GetHashCode() => valid ? (red << 16) | (green << 8) | blue : -1;
    }
}
