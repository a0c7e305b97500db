// Stand-in for the Revit API: the creation objects reached through Application.Create, Document.Create and
// Document.FamilyCreate. They make elements in the document's element table.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        private readonly ApplicationServices.Application application;
        internal Application(ApplicationServices.Application application) { this.application = application; }

        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding() => new InstanceBinding();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public TypeBinding NewTypeBinding() => new TypeBinding();
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
        public XYZ NewXYZ(double x, double y, double z) => new XYZ(x, y, z);
        public ElementSet NewElementSet() => new ElementSet();
    }

    public partial class ItemFactoryBase
    {
        internal readonly DB.Document document;
        internal ItemFactoryBase(DB.Document document) { this.document = document; }
    }

    public partial class Document : ItemFactoryBase
    {
        internal Document(DB.Document document) : base(document) { }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), null, null, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), level, null, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), host as Level, host is Level ? null : host, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), level, host, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), host as Level, host is Level ? null : host, referenceDirection, structuralType);

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationCurve(curve), level, null, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView) =>
            Place(symbol, new LocationPoint(origin), specView?.GenLevel, null, null, StructuralType.NonStructural, specView);

        public FamilyInstance NewFamilyInstance(Line line, FamilySymbol symbol, View specView) =>
            Place(symbol, new LocationCurve(line), specView?.GenLevel, null, null, StructuralType.NonStructural, specView);

        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol) =>
            Place(symbol, new LocationPoint(location), null, document.GetElement(reference), referenceDirection, StructuralType.NonStructural);

        /// <summary>Makes the instance: type, category, level, host, orientation and the family's instance parameters.</summary>
        internal FamilyInstance Place(FamilySymbol symbol, Location location, Level level, Element host, XYZ referenceDirection, StructuralType structuralType, View ownerView = null)
        {
            if (symbol == null) throw new Exceptions.ArgumentNullException("symbol");
            document.EnsureModifiable();
            if (!symbol.IsActive) throw new Exceptions.ArgumentException("The symbol is not active.", "symbol");
            var instance = new FamilyInstance
            {
                name = symbol.Name,
                typeId = symbol.Id,
                categoryId = symbol.categoryId,
                levelId = level?.Id ?? ElementId.InvalidElementId,
                hostId = host?.Id ?? ElementId.InvalidElementId,
                structuralType = structuralType,
                location = location,
                ownerViewId = ownerView?.Id ?? ElementId.InvalidElementId
            };
            location.owner = instance;
            if (referenceDirection != null && !referenceDirection.IsZeroLength())
            {
                instance.handOrientation = referenceDirection.Normalize();
                instance.facingOrientation = XYZ.BasisZ.CrossProduct(instance.handOrientation).Normalize();
            }
            document.AddElement(instance);
            foreach (Parameter template in symbol.instanceParameters)
            {
                instance.AddParameter(template.Definition, template.GetRawValue());
            }
            if (level != null)
            {
                instance.AddBuiltInParameter(BuiltInParameter.FAMILY_LEVEL_PARAM, "Level", SpecTypeId.Reference.Material, level.Id, true).storageType = StorageType.ElementId;
            }
            // Only the family's own instance parameters plus Level, Comments and Mark are put on
            // the new instance in this stub, whereas a Revit family instance carries many more
            // built-in parameters.
            instance.AddBuiltInParameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "Comments", SpecTypeId.String.Text, null);
            instance.AddBuiltInParameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", SpecTypeId.String.Text, null);
            return instance;
        }

        /// <summary>A level and a plan view on it, so that a new project has something to place into.</summary>
        internal static void AddDefaultViews(DB.Document document)
        {
            var level = new Level { name = "Level 1", elevation = 0 };
            document.AddElement(level);
            level.AddBuiltInParameter(BuiltInParameter.LEVEL_ELEV, "Elevation", SpecTypeId.Length, 0.0);
            level.AddBuiltInParameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY, "Building Story", SpecTypeId.Boolean.YesNo, 1);
            var plan = new ViewPlan { name = "Level 1", genLevelId = level.Id };
            document.AddElement(plan);
            document.ActiveView = plan;
            var view3D = new View3D { name = "{3D}" };
            document.AddElement(view3D);
        }
    }

    public partial class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(DB.Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class FamilySymbol
    {
        /// <summary>Instance parameters of the family with the values of this type, copied onto each new instance.</summary>
        internal List<Parameter> instanceParameters = new List<Parameter>();
    }

    public partial class ElementSet : System.Collections.IEnumerable
    {
        internal readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Element element) { if (element == null || items.Contains(element)) return false; items.Add(element); return true; }
        public bool Erase(Element element) => items.Remove(element);
        public bool Contains(Element element) => items.Contains(element);
        public void Clear() => items.Clear();
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
        public ElementSetIterator ForwardIterator() => new ElementSetIterator(items);
    }

    public partial class ElementSetIterator : System.Collections.IEnumerator
    {
        private readonly IList<Element> items;
        private int index = -1;
        internal ElementSetIterator(IList<Element> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
    }
}
