// Stand-in for the Revit API: ForgeTypeId, a string identifier of a unit, spec, parameter or group.
using System;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        private string typeId;

        public ForgeTypeId() { typeId = string.Empty; }
        public ForgeTypeId(string typeId) { this.typeId = typeId ?? string.Empty; }

        public string TypeId => typeId;

        public bool Empty() => string.IsNullOrEmpty(typeId);
        public void Clear() { typeId = string.Empty; }
        public bool Equals(ForgeTypeId other) => !(other is null) && string.Equals(other.typeId, typeId, StringComparison.Ordinal);
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => typeId.GetHashCode();
        public override string ToString() => typeId;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }
}
