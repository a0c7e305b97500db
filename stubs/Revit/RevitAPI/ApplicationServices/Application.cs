// Stand-in for the Revit API: the host application object (open documents, shared parameter file, version)
// and the ControlledApplication handed to add-ins at start-up.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// This stub lists only a few languages; Revit's LanguageType has more members, such as
    /// Japanese and Chinese_Simplified.
    /// </summary>
    public enum LanguageType
    {
        Unknown = -1,
        English_USA = 0,
        German = 1,
        Spanish = 2,
        French = 3,
        Italian = 4,
        Dutch = 5
    }

    public partial class Application
    {
        internal readonly List<Document> documents = new List<Document>();
        private string sharedParametersFilename = string.Empty;

        public Application() : this("2023") { }
        public Application(string versionNumber) { VersionNumber = versionNumber; }

        public string VersionNumber { get; }
        public string VersionName => "Autodesk Revit " + VersionNumber;
        public string VersionBuild => VersionNumber + "0000_0000(x64)";
        public string SubVersionNumber => VersionNumber + ".0";
        public LanguageType Language { get; set; } = LanguageType.English_USA;
        public string Username { get; set; } = Environment.UserName;
        /// <summary>
        /// This is always true in this stub, unlike Revit, where IsValidObject becomes false once
        /// the object is no longer valid for use.
        /// </summary>
        public bool IsValidObject => true;

        public DocumentSet Documents => new DocumentSet(documents);

        public Creation.Application Create => new Creation.Application(this);

        public string SharedParametersFilename
        {
            get => sharedParametersFilename;
            set => sharedParametersFilename = value ?? string.Empty;
        }

        /// <summary>Reads the shared parameter file named by SharedParametersFilename; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(sharedParametersFilename) || !File.Exists(sharedParametersFilename)) return null;
            return DefinitionFile.Load(sharedParametersFilename);
        }

        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            var document = new Document(this, false, "Project" + (documents.Count + 1));
            document.state.Units = new Units(unitSystem);
            Creation.Document.AddDefaultViews(document);
            return document;
        }

        public Document NewProjectDocument(string templateFileName) =>
            string.IsNullOrEmpty(templateFileName) || !File.Exists(templateFileName) ? NewProjectDocument(UnitSystem.Metric) : Internal.DocumentSerializer.Read(this, templateFileName).AsNew("Project" + (documents.Count + 1));

        public Document NewFamilyDocument(string templateFileName)
        {
            if (!string.IsNullOrEmpty(templateFileName) && File.Exists(templateFileName))
            {
                return Internal.DocumentSerializer.Read(this, templateFileName).AsNew("Family" + (documents.Count + 1));
            }
            return new Document(this, true, "Family" + (documents.Count + 1));
        }

        public Document OpenDocumentFile(string fileName) => Internal.DocumentSerializer.Read(this, fileName);
        /// <summary>
        /// The open options are ignored in this stub, so Audit and the other settings have no
        /// effect; Revit applies them when it opens the file.
        /// </summary>
        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions) => OpenDocumentFile(ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath));
    }

    public partial class ControlledApplication
    {
        private readonly Application application;

        public ControlledApplication(Application application) { this.application = application; }

        public string VersionNumber => application.VersionNumber;
        public string VersionName => application.VersionName;
        public string VersionBuild => application.VersionBuild;
        public string SubVersionNumber => application.SubVersionNumber;
        public LanguageType Language => application.Language;
        public string SharedParametersFilename { get => application.SharedParametersFilename; set => application.SharedParametersFilename = value; }
        public Creation.Application Create => application.Create;
        public bool IsValidObject => true;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class DocumentSet : System.Collections.IEnumerable
    {
        private readonly List<Document> items;
        internal DocumentSet(IEnumerable<Document> documents) { items = new List<Document>(documents); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class ModelPath
    {
        internal string path;
        internal ModelPath(string path) { this.path = path; }
        public bool Empty => string.IsNullOrEmpty(path);
    }

    public partial class FilePath : ModelPath
    {
        public FilePath(string path) : base(path) { }
    }

    public static partial class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string strPath) => new FilePath(strPath);
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.path;
    }

    public partial class OpenOptions
    {
        public bool Audit { get; set; }
        public bool AllowOpeningLocalByWrongUser { get; set; }
    }

    public partial class Document
    {
        /// <summary>A template read from a file becomes a new, unsaved document.</summary>
        internal Document AsNew(string title)
        {
            pathName = string.Empty;
            state.Title = title;
            isModified = false;
            return this;
        }
    }
}
