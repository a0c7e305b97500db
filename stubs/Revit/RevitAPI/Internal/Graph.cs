// Stand-in for the Revit API (internal machinery): walks the object graph of a document's state. Used to take
// and restore transaction snapshots in place and to hand loaded or cloned objects their document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Internal
{
    internal sealed class IdentityComparer : IEqualityComparer<object>
    {
        public static readonly IdentityComparer Instance = new IdentityComparer();
        public new bool Equals(object x, object y) => ReferenceEquals(x, y);
        public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
    }

    internal static class Graph
    {
        private static readonly Assembly Own = typeof(Graph).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] FieldsOf(Type type)
        {
            lock (FieldCache)
            {
                if (!FieldCache.TryGetValue(type, out FieldInfo[] fields))
                {
                    var list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                    }
                    fields = list.ToArray();
                    FieldCache[type] = fields;
                }
                return fields;
            }
        }

        /// <summary>Values that are copied as they are and never walked into.</summary>
        internal static bool IsLeaf(object value)
        {
            if (value == null) return true;
            Type t = value.GetType();
            return t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is DateTime || value is Guid
                || value is Type || value is Delegate || value is MemberInfo || value is Document || value is Application
                || value is System.Threading.Thread;
        }

        /// <summary>Objects whose fields belong to the document state (own types and collections).</summary>
        internal static bool IsWalkable(Type t) =>
            t.IsArray || t.Assembly == Own || (t.Namespace != null && t.Namespace.StartsWith("System.Collections", StringComparison.Ordinal))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
            || (t.IsGenericType && t.Namespace == "System" && t.Name.StartsWith("Tuple", StringComparison.Ordinal));

        /// <summary>Visits every walkable reference object reachable from root once.</summary>
        internal static void Walk(object root, Action<object> visit)
        {
            var seen = new HashSet<object>(IdentityComparer.Instance);
            var stack = new Stack<object>();
            Push(root, stack);
            while (stack.Count > 0)
            {
                object o = stack.Pop();
                if (!o.GetType().IsValueType && !seen.Add(o)) continue;
                if (!o.GetType().IsValueType) visit(o);
                if (o is Array array)
                {
                    Type et = array.GetType().GetElementType();
                    if (et.IsPrimitive || et.IsEnum || et == typeof(string)) continue;
                    foreach (object item in array) Push(item, stack);
                    continue;
                }
                foreach (FieldInfo f in FieldsOf(o.GetType()))
                {
                    if (f.FieldType.IsPointer) continue;
                    Push(f.GetValue(o), stack);
                }
            }
        }

        private static void Push(object value, Stack<object> stack)
        {
            if (IsLeaf(value) || !IsWalkable(value.GetType())) return;
            stack.Push(value);
        }

        /// <summary>Sets every Document-typed field in the graph to the given document.</summary>
        internal static void AttachDocument(object root, Document document)
        {
            if (root == null) return;
            Walk(root, o =>
            {
                if (o is Array) return;
                foreach (FieldInfo f in FieldsOf(o.GetType()))
                {
                    if (f.FieldType == typeof(Document) && !f.IsInitOnly) f.SetValue(o, document);
                }
            });
        }
    }

    /// <summary>The field values of every object of a document's state, to put back on roll-back.</summary>
    internal sealed class Snapshot
    {
        private readonly Document document;
        private readonly DocumentState state;
        private readonly Dictionary<object, object[]> values = new Dictionary<object, object[]>(IdentityComparer.Instance);
        private readonly Dictionary<object, Array> arrays = new Dictionary<object, Array>(IdentityComparer.Instance);
        private readonly bool isModified;

        private Snapshot(Document document)
        {
            this.document = document;
            state = document.state;
            isModified = document.isModified;
        }

        internal static Snapshot Take(Document document)
        {
            var snapshot = new Snapshot(document);
            Graph.Walk(document.state, o =>
            {
                if (o is Array a)
                {
                    snapshot.arrays[o] = (Array)a.Clone();
                    return;
                }
                FieldInfo[] fields = Graph.FieldsOf(o.GetType());
                var copy = new object[fields.Length];
                for (int i = 0; i < fields.Length; i++) copy[i] = fields[i].GetValue(o);
                snapshot.values[o] = copy;
            });
            return snapshot;
        }

        internal void Restore()
        {
            foreach (KeyValuePair<object, object[]> entry in values)
            {
                FieldInfo[] fields = Graph.FieldsOf(entry.Key.GetType());
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields[i].FieldType == typeof(Document)) continue;
                    fields[i].SetValue(entry.Key, entry.Value[i]);
                }
            }
            foreach (KeyValuePair<object, Array> entry in arrays)
            {
                Array.Copy(entry.Value, (Array)entry.Key, entry.Value.Length);
            }
            document.state = state;
            document.isModified = isModified;
        }
    }
}
