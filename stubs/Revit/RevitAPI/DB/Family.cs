// Stand-in for the Revit API: families in a project (Family, its FamilySymbols) and placed FamilyInstances.
// A loaded family keeps the text of its family document, which EditFamily opens again.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum FamilyPlacementType
    {
        OneLevelBased = 0,
        OneLevelBasedHosted = 1,
        TwoLevelsBased = 2,
        ViewBased = 3,
        WorkPlaneBased = 4,
        CurveBased = 5,
        CurveBasedDetail = 6,
        CurveDrivenStructural = 7,
        Adaptive = 8,
        Invalid = 9
    }

    public partial class Family : Element
    {
        internal ElementId familyCategoryId = ElementId.InvalidElementId;
        internal string familyDocumentText;
        internal FamilyPlacementType placementType = FamilyPlacementType.OneLevelBased;
        internal bool isInPlace;
        internal bool isEditable = true;

        internal Family() { }

        public Category FamilyCategory
        {
            get => document?.Settings.Categories.Find(IsOwnerFamily ? categoryId : familyCategoryId);
            set
            {
                document?.EnsureModifiable();
                if (IsOwnerFamily) categoryId = value?.Id ?? ElementId.InvalidElementId;
                familyCategoryId = value?.Id ?? ElementId.InvalidElementId;
            }
        }

        public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
        public FamilyPlacementType FamilyPlacementType => placementType;
        public bool IsInPlace => isInPlace;
        public bool IsEditable => isEditable && familyDocumentText != null;
        public bool IsUserCreated => true;
        public bool IsParametric => true;

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(document?.ElementsOf<FamilySymbol>().Where(s => s.familyId == id).Select(s => s.Id) ?? Enumerable.Empty<ElementId>());

        private bool IsOwnerFamily => document != null && document.IsFamilyDocument && document.state.OwnerFamilyId == id;
    }

    public partial class FamilySymbol : ElementType
    {
        internal ElementId familyId = ElementId.InvalidElementId;
        internal bool isActive;

        internal FamilySymbol() { }

        public Family Family => document?.GetElement(familyId) as Family;
        public override string FamilyName => Family?.Name ?? string.Empty;
        public bool IsActive => isActive;

        public void Activate()
        {
            document?.EnsureModifiable();
            isActive = true;
        }

        public override ElementType Duplicate(string name)
        {
            var copy = (FamilySymbol)base.Duplicate(name);
            return copy;
        }

        internal override bool DependsOn(ElementId elementId) => familyId == elementId || base.DependsOn(elementId);

        internal override IEnumerable<Parameter> DerivedParameters()
        {
            foreach (Parameter p in base.DerivedParameters()) yield return p;
            yield return Derived(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, "Family Name", FamilyName);
            yield return Derived(BuiltInParameter.ALL_MODEL_FAMILY_NAME, "Family Name", FamilyName);
            yield return Derived(BuiltInParameter.SYMBOL_NAME_PARAM, "Type Name", Name);
            if (!HasStored(BuiltInParameter.ALL_MODEL_TYPE_NAME)) yield return Derived(BuiltInParameter.ALL_MODEL_TYPE_NAME, "Type Name", Name);
        }
    }

    public partial class FamilyInstance : Element
    {
        internal ElementId hostId = ElementId.InvalidElementId;
        internal StructuralType structuralType = StructuralType.NonStructural;
        internal XYZ facingOrientation = XYZ.BasisY;
        internal XYZ handOrientation = XYZ.BasisX;
        internal bool facingFlipped, handFlipped, mirrored;
        internal ElementId superComponentId = ElementId.InvalidElementId;

        internal FamilyInstance() { }

        public FamilySymbol Symbol
        {
            get => document?.GetElement(typeId) as FamilySymbol;
            set => ChangeTypeId(value?.Id ?? throw new Exceptions.ArgumentNullException(nameof(value)));
        }

        public Element Host => document?.GetElement(hostId);
        public Element SuperComponent => document?.GetElement(superComponentId);
        public StructuralType StructuralType => structuralType;
        public XYZ FacingOrientation => facingOrientation;
        public XYZ HandOrientation => handOrientation;
        public bool FacingFlipped => facingFlipped;
        public bool HandFlipped => handFlipped;
        public bool Mirrored => mirrored;
        public bool CanFlipFacing => true;
        public bool CanFlipHand => true;
        public bool CanRotate => true;

        public bool flipFacing()
        {
            document?.EnsureModifiable();
            facingFlipped = !facingFlipped;
            facingOrientation = facingOrientation.Negate();
            return true;
        }

        public bool flipHand()
        {
            document?.EnsureModifiable();
            handFlipped = !handFlipped;
            handOrientation = handOrientation.Negate();
            return true;
        }

        public ICollection<ElementId> GetSubComponentIds() =>
            document?.ElementsOf<FamilyInstance>().Where(f => f.superComponentId == id).Select(f => f.Id).ToList() ?? new List<ElementId>();

        /// <summary>Placement of the instance: origin at its location, basis from hand and facing orientation.</summary>
        public Transform GetTransform()
        {
            Transform t = Transform.Identity;
            t.Origin = (location as LocationPoint)?.Point ?? (location as LocationCurve)?.Curve.GetEndPoint(0) ?? XYZ.Zero;
            t.BasisX = handOrientation;
            t.BasisY = facingOrientation;
            t.BasisZ = handOrientation.CrossProduct(facingOrientation);
            return t;
        }

        public Transform GetTotalTransform() => GetTransform();

        internal override bool DependsOn(ElementId elementId) => base.DependsOn(elementId) || hostId == elementId || superComponentId == elementId;

        internal override IEnumerable<Parameter> DerivedParameters()
        {
            foreach (Parameter p in base.DerivedParameters()) yield return p;
            FamilySymbol symbol = Symbol;
            if (symbol != null)
            {
                yield return Derived(BuiltInParameter.ELEM_FAMILY_PARAM, "Family", symbol.familyId);
                yield return Derived(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, "Family and Type", symbol.Id);
            }
        }
    }
}
