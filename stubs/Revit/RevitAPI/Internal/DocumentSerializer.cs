// Stand-in for the Revit API (internal machinery): the stand-in's own document file format. A .rvt or .rfa
// file here is a JSON text holding the document's state (element table, categories, family manager, units,
// bindings), written field by field so that every stand-in class round-trips without extra code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Autodesk.Revit.Internal
{
    internal static class DocumentSerializer
    {
        internal const string Format = "RevitStandInDocument";

        private static JsonSerializerSettings Settings => new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            Formatting = Formatting.Indented,
            FloatParseHandling = FloatParseHandling.Double,
            MetadataPropertyHandling = MetadataPropertyHandling.Default
        };

        internal static string ToText(Document document)
        {
            var file = new FileContent { Format = Format, Family = document.IsFamilyDocument, Title = document.Title, State = document.state };
            return JsonConvert.SerializeObject(file, Settings);
        }

        internal static void Write(Document document, string path)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(directory)) throw new Exceptions.FileAccessException("The folder '" + directory + "' does not exist.");
            File.WriteAllText(path, ToText(document));
        }

        internal static Document FromText(Application application, string text, string title)
        {
            FileContent file;
            try
            {
                file = JsonConvert.DeserializeObject<FileContent>(text, Settings);
            }
            catch (JsonException e)
            {
                throw new Exceptions.InvalidOperationException("The file is not a document of this host: " + e.Message);
            }
            if (file == null || file.Format != Format || file.State == null)
            {
                throw new Exceptions.InvalidOperationException("The file is not a document of this host.");
            }
            var document = new Document(application, file.Family, title ?? file.Title, file.State);
            Graph.AttachDocument(file.State, document);
            return document;
        }

        internal static Document Read(Application application, string path)
        {
            if (!File.Exists(path)) throw new Exceptions.FileNotFoundException("The file '" + path + "' does not exist.");
            Document document = FromText(application, File.ReadAllText(path), Path.GetFileName(path));
            document.pathName = Path.GetFullPath(path);
            return document;
        }

        /// <summary>A deep copy of an element (its parameters and entities), not yet in any document.</summary>
        internal static T CloneElement<T>(T element) where T : Element
        {
            string text = JsonConvert.SerializeObject(element, typeof(Element), Settings);
            var copy = (T)JsonConvert.DeserializeObject(text, typeof(Element), Settings);
            copy.document = null;
            return copy;
        }

        internal static T Clone<T>(T value)
        {
            string text = JsonConvert.SerializeObject(value, typeof(T), Settings);
            return (T)JsonConvert.DeserializeObject(text, typeof(T), Settings);
        }

        private class FileContent
        {
            public string Format;
            public bool Family;
            public string Title;
            public DocumentState State;
        }

        /// <summary>Serialises the stand-in's own classes by their fields (private ones too), skipping links to
        /// the document and application, which are set again on loading.</summary>
        private class FieldResolver : DefaultContractResolver
        {
            private static readonly Assembly Own = typeof(FieldResolver).Assembly;

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.Assembly == Own && !objectType.IsEnum && objectType != typeof(ElementId) && !objectType.IsInterface
                    && objectType != typeof(FileContent) && !typeof(Exception).IsAssignableFrom(objectType))
                {
                    JsonObjectContract contract = CreateObjectContract(objectType);
                    contract.DefaultCreator = () => FormatterServices.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                    return contract;
                }
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Assembly != Own || objectType == typeof(FileContent))
                {
                    return base.GetSerializableMembers(objectType);
                }
                return Graph.FieldsOf(objectType)
                    .Where(f => f.FieldType != typeof(Document) && f.FieldType != typeof(Application) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && !f.IsNotSerialized)
                    .Cast<MemberInfo>()
                    .ToList();
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                if (type.Assembly != Own || type == typeof(FileContent))
                {
                    return base.CreateProperties(type, memberSerialization);
                }
                var properties = new List<JsonProperty>();
                var names = new HashSet<string>();
                foreach (FieldInfo field in GetSerializableMembers(type).Cast<FieldInfo>())
                {
                    JsonProperty property = CreateProperty(field, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    property.ValueProvider = new ReflectionValueProvider(field);
                    string name = field.Name;
                    while (!names.Add(name)) name = field.DeclaringType.Name + "." + name;
                    property.PropertyName = name;
                    properties.Add(property);
                }
                return properties;
            }
        }
    }
}
