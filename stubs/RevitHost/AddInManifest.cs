// Stand-in host (stubs/RevitHost): reads an add-in manifest (.addin), the XML file that names the add-in's
// application class and its commands. Each AddIn element has a Type attribute (Application or Command) and the
// child elements Name/Text, Description, Assembly (absolute, or relative to the manifest's folder),
// FullClassName, AddInId and VendorId.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RevitHost
{
    public class AddInManifestEntry
    {
        public string Type { get; set; }

        /// <summary>The text of a command, the name of an application.</summary>
        public string Text { get; set; }

        public string Description { get; set; }

        /// <summary>Full path of the add-in assembly.</summary>
        public string AssemblyPath { get; set; }

        public string FullClassName { get; set; }

        public string AddInId { get; set; }

        public string VendorId { get; set; }

        public bool IsApplication => string.Equals(Type, "Application", StringComparison.OrdinalIgnoreCase);

        public bool IsCommand => string.Equals(Type, "Command", StringComparison.OrdinalIgnoreCase);
    }

    public static class AddInManifest
    {
        /// <summary>The entries of the manifest; an entry without assembly or class name is an error.</summary>
        public static IList<AddInManifestEntry> Read(string manifestPath)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(manifestPath));
            var root = XDocument.Load(manifestPath).Root;
            if (root == null || root.Name.LocalName != "RevitAddIns")
            {
                throw new InvalidDataException($"'{manifestPath}' is not an add-in manifest (root element RevitAddIns).");
            }

            var entries = new List<AddInManifestEntry>();
            foreach (var addIn in root.Elements().Where(e => e.Name.LocalName == "AddIn"))
            {
                string Value(string name) => addIn.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value.Trim();

                var entry = new AddInManifestEntry
                {
                    Type = (string)addIn.Attribute("Type"),
                    Text = Value("Text") ?? Value("Name"),
                    Description = Value("Description"),
                    FullClassName = Value("FullClassName"),
                    AddInId = Value("AddInId") ?? Value("ClientId"),
                    VendorId = Value("VendorId")
                };
                var assembly = Value("Assembly");
                if (string.IsNullOrEmpty(assembly) || string.IsNullOrEmpty(entry.FullClassName) || !(entry.IsApplication || entry.IsCommand))
                {
                    throw new InvalidDataException($"'{manifestPath}': every AddIn needs Type=\"Application\" or \"Command\", an Assembly and a FullClassName.");
                }

                entry.AssemblyPath = Path.GetFullPath(Path.Combine(folder, assembly.Replace('\\', Path.DirectorySeparatorChar)));
                entries.Add(entry);
            }

            return entries;
        }
    }
}
