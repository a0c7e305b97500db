// Stand-in for the host's UI API (Autodesk.Revit.UI): the application objects that the host example hands to an
// add-in. UIControlledApplication is what OnStartup receives, UIApplication and ExternalCommandData what a
// command's Execute receives; both carry the host's main window handle. The ribbon members live in Ribbon.cs.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
        Cancelled
    }

    /// <summary>A command that the host runs for the active document.</summary>
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    /// <summary>An application class that the host starts (OnStartup) and shuts down (OnShutdown).</summary>
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    /// <summary>The host application as a command sees it: the open document and the main window.</summary>
    public class UIApplication
    {
        public UIApplication(Application application) : this(application, IntPtr.Zero)
        {
        }

        public UIApplication(Application application, IntPtr mainWindowHandle)
        {
            Application = application;
            MainWindowHandle = mainWindowHandle;
        }

        public Application Application { get; }

        public IntPtr MainWindowHandle { get; }

        /// <summary>The document the user works in; null until the host opens or activates one.</summary>
        public UIDocument ActiveUIDocument { get; private set; }

        /// <summary>Opens the document file and makes it the active document.</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            return ActivateDocument(Application.OpenDocumentFile(fileName));
        }

        /// <summary>Makes an open document the active one and returns its UI document.</summary>
        public UIDocument ActivateDocument(Document document)
        {
            ActiveUIDocument = document == null ? null : new UIDocument(document);
            return ActiveUIDocument;
        }
    }

    /// <summary>The host application as OnStartup sees it: version, main window and the ribbon.</summary>
    public partial class UIControlledApplication
    {
        public UIControlledApplication(ControlledApplication controlledApplication, IntPtr mainWindowHandle)
        {
            ControlledApplication = controlledApplication;
            MainWindowHandle = mainWindowHandle;
        }

        public ControlledApplication ControlledApplication { get; }

        public IntPtr MainWindowHandle { get; }
    }
}
