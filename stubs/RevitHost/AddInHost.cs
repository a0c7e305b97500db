// Stand-in host (stubs/RevitHost): the host's side of the add-in contract, without any window. It loads the
// assemblies a manifest names, starts each application class (OnStartup with the UIControlledApplication), opens
// the document to work on, lists the commands (the manifest's Command entries and the push buttons the add-ins
// put on the ribbon), runs a command's Execute with ExternalCommandData for the active document, and shuts the
// applications down (OnShutdown). The main window and the command line are in MainForm.cs and Program.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AW = Autodesk.Windows;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;
using ControlledApplication = Autodesk.Revit.ApplicationServices.ControlledApplication;

namespace RevitHost
{
    /// <summary>A command the host offers: from the manifest, or a push button on the ribbon.</summary>
    public class HostCommand
    {
        public string Text { get; set; }

        public string Description { get; set; }

        public string AssemblyPath { get; set; }

        public string FullClassName { get; set; }

        /// <summary>The ribbon item of a ribbon command, raised in PreviewExecute before it runs; null otherwise.</summary>
        public AW.RibbonItem RibbonItem { get; set; }

        /// <summary>Where the host shows it: "External Tools", or "tab/panel[/pulldown]" for a ribbon item.</summary>
        public string Location { get; set; }
    }

    /// <summary>What running a command gave: its result and message, or the exception it threw.</summary>
    public class CommandOutcome
    {
        public Result Result { get; set; }

        public string Message { get; set; }

        public Exception Exception { get; set; }
    }

    public class AddInHost
    {
        private readonly List<(AddInManifestEntry Entry, IExternalApplication Application)> applications = new List<(AddInManifestEntry, IExternalApplication)>();
        private readonly List<AddInManifestEntry> manifestCommands = new List<AddInManifestEntry>();
        private readonly HashSet<string> assemblyFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public AddInHost(string versionNumber, IntPtr mainWindowHandle)
        {
            Application = new RevitApplication(versionNumber);
            UIControlledApplication = new UIControlledApplication(new ControlledApplication(Application), mainWindowHandle);
            UIApplication = new UIApplication(Application, mainWindowHandle);
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromAddInFolders;
        }

        public RevitApplication Application { get; }

        public UIControlledApplication UIControlledApplication { get; }

        public UIApplication UIApplication { get; }

        /// <summary>Messages of add-ins that could not be loaded or started.</summary>
        public IList<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Reads the manifest, keeps its commands and starts its applications, in the order the manifest lists
        /// them. An application that throws or does not return Succeeded is reported in Errors and not shut down.
        /// </summary>
        public void LoadManifest(string manifestPath)
        {
            foreach (var entry in AddInManifest.Read(manifestPath))
            {
                assemblyFolders.Add(Path.GetDirectoryName(entry.AssemblyPath));
                if (entry.IsCommand)
                {
                    manifestCommands.Add(entry);
                    continue;
                }

                try
                {
                    var application = (IExternalApplication)CreateInstance(entry.AssemblyPath, entry.FullClassName, typeof(IExternalApplication));
                    var result = application.OnStartup(UIControlledApplication);
                    if (result == Result.Succeeded)
                    {
                        applications.Add((entry, application));
                    }
                    else
                    {
                        Errors.Add($"{entry.FullClassName}: OnStartup returned {result}.");
                    }
                }
                catch (Exception exception)
                {
                    Errors.Add($"{entry.FullClassName}: {Unwrap(exception)}");
                }
            }
        }

        /// <summary>Opens the document file and makes it active; without a file name, a new empty project.</summary>
        public UIDocument OpenDocument(string fileName)
        {
            return string.IsNullOrEmpty(fileName)
                ? UIApplication.ActivateDocument(Application.NewProjectDocument(UnitSystem.Metric))
                : UIApplication.OpenAndActivateDocument(fileName);
        }

        /// <summary>The manifest's commands, then the push buttons on the ribbon tab by tab.</summary>
        public IList<HostCommand> GetCommands()
        {
            var commands = manifestCommands.Select(e => new HostCommand
            {
                Text = e.Text ?? e.FullClassName,
                Description = e.Description,
                AssemblyPath = e.AssemblyPath,
                FullClassName = e.FullClassName,
                Location = "External Tools"
            }).ToList();

            foreach (var tab in AW.ComponentManager.Ribbon.Tabs.ToList())
            {
                foreach (var panel in UIControlledApplication.GetRibbonPanels(tab.Id))
                {
                    foreach (var item in panel.GetItems())
                    {
                        var location = tab.Title + "/" + (panel.Title ?? panel.Name);
                        switch (item)
                        {
                            case PushButton push:
                                AddRibbonCommand(commands, push, location);
                                break;
                            case PulldownButton pulldown:
                                foreach (var child in pulldown.GetItems())
                                {
                                    AddRibbonCommand(commands, child, location + "/" + pulldown.ItemText);
                                }
                                break;
                        }
                    }
                }
            }

            return commands;
        }

        /// <summary>
        /// Runs the command for the active document as the host does: a new instance of the class, Execute with
        /// ExternalCommandData and an empty element set. An exception is caught and given back as a failure.
        /// </summary>
        public CommandOutcome RunCommand(HostCommand command)
        {
            var message = string.Empty;
            try
            {
                var externalCommand = (IExternalCommand)CreateInstance(ResolveCommandAssembly(command), command.FullClassName, typeof(IExternalCommand));
                if (command.RibbonItem != null)
                {
                    AW.ComponentManager.RaisePreviewExecute(command.RibbonItem);
                }

                var result = externalCommand.Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet());
                return new CommandOutcome { Result = result, Message = message };
            }
            catch (Exception exception)
            {
                return new CommandOutcome { Result = Result.Failed, Message = message, Exception = Unwrap(exception) };
            }
        }

        /// <summary>Calls OnShutdown of every started application, in reverse order.</summary>
        public void Shutdown()
        {
            foreach (var (entry, application) in Enumerable.Reverse(applications).ToList())
            {
                try
                {
                    var result = application.OnShutdown(UIControlledApplication);
                    if (result != Result.Succeeded)
                    {
                        Errors.Add($"{entry.FullClassName}: OnShutdown returned {result}.");
                    }
                }
                catch (Exception exception)
                {
                    Errors.Add($"{entry.FullClassName}: {Unwrap(exception)}");
                }
            }

            applications.Clear();
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveFromAddInFolders;
        }

        /// <summary>
        /// A new instance of a public class of the assembly that implements the interface, as the host creates
        /// an add-in's classes by the names the manifest gives.
        /// </summary>
        private static object CreateInstance(string assemblyPath, string fullClassName, Type contract)
        {
            var type = Assembly.LoadFrom(assemblyPath).GetType(fullClassName);
            if (type == null || !type.IsPublic || type.IsAbstract || !contract.IsAssignableFrom(type))
            {
                throw new TypeLoadException($"'{fullClassName}' is not a public class implementing {contract.Name} in '{assemblyPath}'.");
            }

            return Activator.CreateInstance(type);
        }

        private static void AddRibbonCommand(List<HostCommand> commands, PushButton button, string location)
        {
            if (string.IsNullOrEmpty(button.ClassName) || !button.Visible)
            {
                return;
            }

            commands.Add(new HostCommand
            {
                Text = button.ItemText,
                Description = button.ToolTip,
                AssemblyPath = button.AssemblyName,
                FullClassName = button.ClassName,
                RibbonItem = GetRibbonItem(button),
                Location = location
            });
        }

        /// <summary>The ribbon library's item behind a UI item, which the UI API keeps non-public.</summary>
        private static AW.RibbonItem GetRibbonItem(RibbonItem item)
        {
            return typeof(RibbonItem).GetMethod("getRibbonItem", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(item, null) as AW.RibbonItem;
        }

        /// <summary>A ribbon button may name its assembly without a folder: it is then looked for next to the add-ins.</summary>
        private string ResolveCommandAssembly(HostCommand command)
        {
            if (File.Exists(command.AssemblyPath))
            {
                return command.AssemblyPath;
            }

            return assemblyFolders.Select(f => Path.Combine(f, Path.GetFileName(command.AssemblyPath ?? string.Empty)))
                                  .FirstOrDefault(File.Exists) ?? command.AssemblyPath;
        }

        /// <summary>Assemblies an add-in references are looked for in the folders of the add-in assemblies.</summary>
        private Assembly ResolveFromAddInFolders(object sender, ResolveEventArgs args)
        {
            var fileName = new AssemblyName(args.Name).Name + ".dll";
            var path = assemblyFolders.Select(f => Path.Combine(f, fileName)).FirstOrDefault(File.Exists);
            return path == null ? null : Assembly.LoadFrom(path);
        }

        private static Exception Unwrap(Exception exception)
        {
            return exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
        }
    }
}
