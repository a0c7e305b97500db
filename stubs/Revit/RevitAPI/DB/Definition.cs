// Stand-in for the Revit API: parameter definitions (name, data type as spec/parameter-type id, group).
using System;

namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4
    }

    public abstract partial class Definition
    {
        internal string name;
        internal ForgeTypeId dataType = new ForgeTypeId();
        internal ForgeTypeId groupTypeId = new ForgeTypeId();

        public string Name => name;

        public ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetSpecTypeId() => dataType;
        public ForgeTypeId GetGroupTypeId() => groupTypeId;

        public ParameterType ParameterType => EnumTables.ToParameterType(dataType);
        public UnitType UnitType => EnumTables.ToUnitType(dataType);
        public BuiltInParameterGroup ParameterGroup
        {
            get => EnumTables.ToGroup(groupTypeId);
            set => groupTypeId = EnumTables.FromGroup(value);
        }

        /// <summary>How values of this definition are stored, derived from its data type.</summary>
        internal StorageType StorageType => EnumTables.StorageOf(dataType);

        internal bool IsMeasurable => UnitUtils.IsMeasurableSpec(dataType);
    }

    public partial class InternalDefinition : Definition
    {
        internal BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
        internal ElementId id = ElementId.InvalidElementId;
        internal bool visible = true;

        internal InternalDefinition() { }

        internal InternalDefinition(string name, ForgeTypeId dataType, ForgeTypeId group, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
        {
            this.name = name;
            this.dataType = dataType ?? new ForgeTypeId();
            this.groupTypeId = group ?? new ForgeTypeId();
            this.builtInParameter = builtInParameter;
        }

        public BuiltInParameter BuiltInParameter => builtInParameter;
        public ElementId Id => id;
        public bool Visible => visible;
        /// <summary>
        /// Fixed at false here. In Revit this reports whether the parameter is set to vary between
        /// group instances.
        /// </summary>
        public bool VariesAcrossGroups => false;

        public ForgeTypeId GetParameterTypeId() =>
            builtInParameter == BuiltInParameter.INVALID ? new ForgeTypeId() : ParameterUtils.GetParameterTypeId(builtInParameter);
    }

    public partial class ExternalDefinition : Definition
    {
        internal Guid guid;
        internal string description = string.Empty;
        internal bool visible = true;
        internal bool userModifiable = true;
        internal DefinitionGroup ownerGroup;

        internal ExternalDefinition() { }

        public Guid GUID => guid;
        public string Description => description;
        public bool Visible => visible;
        public bool UserModifiable => userModifiable;
        public DefinitionGroup OwnerGroup => ownerGroup;
    }
}
