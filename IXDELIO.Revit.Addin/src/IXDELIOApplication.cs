/*
 * Starts the add-in inside Revit. OnStartup registers every service on one application context and
 * stores it, with a few process-wide values, in ApplicationGlobals. Services are resolved only
 * after that, because the first GetService builds the provider. The client options are then copied
 * into SDKGlobals, and the culture is chosen before the ribbon is built, because panel and button
 * texts come from Resources. The ribbon, the first-run forms and the update check each catch and
 * log their own failures, so only the setup block can make the start fail.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Galritra.ClientTools;
using Galritra.ClientTools.Revit;
using Galritra.ClientTools.Revit.UI;
using Galritra.ClientTools.Revit.UI.Managers;
using Galritra.ClientTools.Revit.UI.Models;
using Galritra.Logging;
using Galritra.Registration.SDK;
using Galritra.Revit.Ribbon.API;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using IXDELIO.Revit.Addin.Commands;
using IXDELIO.Revit.Addin.Forms;
using IXDELIO.Revit.Addin.Helpers;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.SDK;
using IXDELIO.SDK.Controls;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// The add-in's application class, named by the manifest: Revit calls OnStartup once when it
    /// starts and OnShutdown when it closes. The start builds the application context with every
    /// service the commands resolve, sets the language and host window, creates the ribbon, shows
    /// the first-run forms and checks for an update.
    /// </summary>
    public class IXDELIOApplication : IExternalApplication
    {
        /// <summary>
        /// Passed as the name of the application context, together with the assembly version and
        /// the vendor.
        /// </summary>
        private const string ApplicationName = "IXDELIO for Revit";

        /// <summary>
        /// Vendor of the add-in: the manifest's vendor id, the only vendor that may write the
        /// add-in's extensible-storage schemas.
        /// </summary>
        private const string ApplicationVendor = "SYREDEX";

        /// <summary>
        /// The add-in's client at the sign-in service.
        /// </summary>
        private const string ClientId = "IXDELIO.Revit.Addin";

        /// <summary>
        /// Written into the client options and from there into SDKGlobals during startup.
        /// </summary>
        private const string ClientSecret = "IXDELIO.Revit.Addin";

        /// <summary>
        /// The steps run in a fixed order. First the globals are set, then every service is
        /// registered, then services are resolved. The culture is set before the ribbon is built,
        /// and the host window is set before the first-run forms open.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            // The executing assembly is the add-in dll. Its folder and file name are handed to the
            // ribbon creator, and its version is the one the update check compares against.
            var assembly = Assembly.GetExecutingAssembly();
            ApplicationGlobals.UiControlledApplication = application;
            ApplicationGlobals.ApplicationFolder = Path.GetDirectoryName(assembly.Location);
            // Kept globally because the update check later sends this version to the update
            // manager.
            ApplicationGlobals.AssemblyVersion = assembly.GetName().Version;

            // The service provider is built on the first GetService and never again, so every
            // registration is made before it.
            var context = new ApplicationContext(ApplicationName, ApplicationGlobals.AssemblyVersion.ToString(), ApplicationVendor);
            // Must be set before anything creates a RegistryHelper, whose field initializer
            // resolves IRegistryManager through ApplicationGlobals.ApplicationContext. This
            // includes the options delegate registered below.
            ApplicationGlobals.ApplicationContext = context;
            context.AddGalritraSmartInspectLogging();
            context.AddGalritraClientTools();
            context.AddGalritraClientToolsForRevit(ApplicationGlobals.RevitVersion);
            context.AddGalritraClientToolsForRevitUI(ApplicationGlobals.RevitVersion);
            context.AddGalritraRevitRibbonAPI();
            // TryAdd registers RevitCADHost only when no ICADHost has been registered yet, so a
            // registration made by the tool sets added above takes precedence.
            context.TryAddTransient<ICADHost, RevitCADHost>();
            // The client id and secret are set first. ReadServiceSettings then replaces only the
            // service addresses, and only where the Customer subkey holds a non-blank value.
            // Because the delegate creates a RegistryHelper, it can only run once the context is
            // stored and resolvable.
            context.Configure<IXDELIOClientOptions>(options =>
            {
                options.ClientId = ClientId;
                options.ClientSecret = ClientSecret;
                new RegistryHelper().ReadServiceSettings(options);
            });
            context.AddIxdelioSdkControls();
            // The registration address comes from the Customer subkey, else from the default
            // service address plus "/registration".
            context.AddGalritraRegistration(options => options.RegistrationUrl = new RegistryHelper().GetRegistrationUrl());

            // This is the first GetService, so it builds the provider. The using declaration keeps
            // the block open until OnStartup returns, so the timing also covers the ribbon, the
            // forms and the update check.
            using var block = context.GetService<IMonitoredExecutionContext>().MonitorMethod<IXDELIOApplication>(nameof(OnStartup)).WithParameter("revitVersion", ApplicationGlobals.RevitVersion).WithTiming();
            try
            {
                // Reading Value runs the configure delegate above, so the registry is read at this
                // point.
                var clientOptions = context.GetService<IOptions<IXDELIOClientOptions>>().Value;
                SDKGlobals.ClientId = clientOptions.ClientId;
                SDKGlobals.ClientSecret = clientOptions.ClientSecret;
                // The Uri constructor throws when the redirect address is null or not absolute.
                // The catch below then makes the whole start fail.
                SDKGlobals.AuthenticationRedirectUrl = new Uri(clientOptions.AuthenticationRedirectUrl);

                // Also sets Resources.Culture. An unknown culture name read from the registry
                // throws here and fails the start.
                SetLanguage(application.ControlledApplication.Language);

                // The Revit main window becomes the owner of the add-in's dialogs, including the
                // first-run forms shown below.
                var windowHandle = new WindowHandle(context.GetService<IWindowManager>().GetMainWindowHandle(application));
                ApplicationGlobals.HostWindow = windowHandle;
                RevitGlobals.HostWindow = windowHandle;
            }
            catch (Exception ex)
            {
                block.LogException(ex);
                // Returning Failed skips the ribbon, the first-run forms and the update check.
                return Result.Failed;
            }

            // The ribbon images are WPF images: where WPF is missing the ribbon cannot be built,
            // and the commands stay available through the manifest.
            try
            {
                // Whatever result the ribbon creator reports is only logged; it does not change
                // the startup result.
                var result = CreateRibbon(application);
                block.LogMessage($"Ribbon: {result}");
            }
            catch (Exception ex)
            {
                block.LogException(ex);
            }

            ShowFirstRunForms(block);
            try
            {
                // With OnlyUpdateMessages a dialog appears only when a newer version exists. A
                // missing or unreadable version file stays silent, and any exception is logged.
                new UpdateHelper().CheckForUpdate(UpdateMessageLevel.OnlyUpdateMessages);
            }
            catch (Exception ex)
            {
                block.LogException(ex);
            }

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // Nothing is released at shutdown; the context and the globals live for the whole
            // Revit session.
            return Result.Succeeded;
        }

        /// <summary>
        /// The chosen language, else the language Revit runs in, becomes the add-in's language.
        /// </summary>
        private static void SetLanguage(LanguageType revitLanguage)
        {
            // RegistryHelper falls back to the language set here when none is chosen.
            ApplicationGlobals.Language = revitLanguage switch
            {
                LanguageType.Dutch => "nl-NL",
                LanguageType.German => "de-DE",
                LanguageType.French => "fr-FR",
                LanguageType.Spanish => "es-ES",
                LanguageType.Italian => "it-IT",
                _ => "en-US"
            };
            // GetLanguage returns the user's choice and falls back to ApplicationGlobals.Language,
            // so the value mapped above acts as the default. For example, German Revit with no
            // choice stored gives "de-DE", while a stored "nl-NL" wins. An unmapped Revit language
            // gives "en-US".
            ApplicationGlobals.Language = new RegistryHelper().GetLanguage();
            // Every Resources string read afterwards, including the ribbon texts, uses this
            // culture.
            Resources.Culture = new CultureInfo(ApplicationGlobals.Language);
        }

        /// <summary>
        /// Builds one main ribbon with three panels: search, content management and general.
        /// Buttons refer to commands by class name, and the ribbon creator turns this description
        /// into the Revit ribbon.
        /// </summary>
        private static Result CreateRibbon(UIControlledApplication application)
        {
            var ribbonCreator = ApplicationGlobals.ApplicationContext.GetService<IRibbonCreator>();
            // The creator receives the dll's file name and folder. Per CreateButton, the "/"
            // assembly path of each button stands for this dll.
            ribbonCreator.Initialize(application, Path.GetFileName(Assembly.GetExecutingAssembly().Location), ApplicationGlobals.ApplicationFolder);

            var searchPanel = new Panel { Name = Resources.RibbonPanel_Search, DisplayName = Resources.RibbonPanel_Search };
            // Panel names and display names are localized strings, so they follow the culture
            // chosen in SetLanguage.
            searchPanel.Buttons.Add(CreateButton("Search", typeof(AddIXDELIOInstancesExternalCommand), Resources.RibbonButton_SearchDescription, Resources.RibbonButton_SearchTooltip, Resources.RibbonButton_SearchLongDescription, Resources.Search, Resources.Search_64x64));

            var contentPanel = new Panel { Name = Resources.RibbonPanel_ContentManagement, DisplayName = Resources.RibbonPanel_ContentManagement };
            // A null bitmap gives a null icon in ToPng, so these buttons carry no image.
            contentPanel.Buttons.Add(CreateButton("Publish", typeof(PublishIXDELIOExternalCommand), Resources.RibbonButtonPublishDescription, Resources.RibbonButtonPublishTooltip, Resources.RibbonButtonPublishLongDescription, null, null));
            contentPanel.Buttons.Add(CreateButton("PublishDefinition", typeof(PublishIXDELIODefinitionExternalCommand), Resources.RibbonButtonPublishDefinitionDescription, Resources.RibbonButtonPublishDefinitionTooltip, Resources.RibbonButtonPublishDefinitionLongDescription, null, null));
            // The same bitmap serves as both the small and the large icon.
            contentPanel.Buttons.Add(CreateButton("CheckFamilies", typeof(CheckFamiliesExternalCommand), Resources.RibbonButton_CheckFamilies, Resources.RibbonButton_CheckFamiliesTooltip, Resources.RibbonButton_CheckFamiliesLongDescription, Resources.Check, Resources.Check));
            contentPanel.Buttons.Add(CreateButton("Export", typeof(ExportSales5ExternalCommand), Resources.RibbonButtonExportDescription, Resources.RibbonButtonExportTooltip, Resources.RibbonButtonExportLongDescription, null, null));

            // Without a command, ClassName becomes null; this button only holds the About and
            // Settings entries as a pull-down.
            var help = CreateButton("Help", null, Resources.RibbonButton_HelpDescription, Resources.RibbonButton_HelpTooltip, Resources.RibbonButton_HelpLongDescription, Resources.Help, Resources.Help_64x64);
            help.Type = ButtonType.PullDown;
            help.Childs.Add(CreateButton("About", typeof(ShowAboutExternalCommand), Resources.RibbonButton_HelpSubAboutDescription, Resources.RibbonButton_HelpSubAboutTooltip, null, Resources.About, Resources.About_64x64));
            help.Childs.Add(CreateButton("Settings", typeof(ShowSettingsExternalCommand), Resources.RibbonButton_HelpSubSettingsDescription, Resources.RibbonButton_HelpSubSettingsTooltip, null, Resources.Settings, Resources.Settings_64x64));
            var generalPanel = new Panel { Name = Resources.RibbonPanel_General, DisplayName = Resources.RibbonPanel_General };
            generalPanel.Buttons.Add(help);

            // Panels appear in list order: search, content management, general.
            var ribbon = new Ribbon { Name = Resources.Ribbon_Name, IsMainRibbon = true, Panels = new List<Panel> { searchPanel, contentPanel, generalPanel } };
            return ribbonCreator.CreateRibbons(new List<Ribbon> { ribbon });
        }

        /// <summary>
        /// A push button for a command of this assembly ("/" is the add-in's own dll).
        /// </summary>
        private static Button CreateButton(string name, Type command, string description, string tooltip, string longDescription, Bitmap iconSmall, Bitmap iconLarge)
        {
            // ClassName is the command's full type name, or null when no command is given. Every
            // button is created enabled, visible and with its text shown.
            return new Button
            {
                Type = ButtonType.PushButton,
                Name = name,
                AssemblyPath = "/",
                ClassName = command?.FullName,
                Description = description,
                Tooltip = tooltip,
                LongDescription = longDescription,
                IconSmall = ToPng(iconSmall),
                IconLarge = ToPng(iconLarge),
                IsEnabled = true,
                IsVisible = true,
                ShowText = true
            };
        }

        /// <summary>
        /// Encodes a resource bitmap as PNG bytes for the ribbon description; a null bitmap gives
        /// null.
        /// </summary>
        private static byte[] ToPng(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // ToArray copies the whole buffer regardless of the stream position, so no rewind
                // is needed after Save.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Until the user has registered, the welcome form and then the registration form are
        /// shown at every start.
        /// </summary>
        private static void ShowFirstRunForms(IMonitoredExecutionBlock block)
        {
            try
            {
                // A missing value defaults to "0". If GetItem returns null, the null-conditional
                // gives null, which is not "1", so the forms are shown.
                var registered = ApplicationGlobals.ApplicationContext.GetService<IRegistryManager>()
                    .GetItem(Resources.Registry_SubKey_User, Resources.Registry_Key_Registered, "0")?.ValueData;
                // Only the exact text "1" counts as registered. RegistryHelper.IsSet would also
                // accept "True", but this check does not.
                if (registered == "1")
                {
                    return;
                }

                using (var welcomeForm = new WelcomeForm())
                {
                    // Modal with the Revit window as owner, so the registration form opens only
                    // after the welcome form is closed.
                    welcomeForm.ShowDialog(ApplicationGlobals.HostWindow);
                }

                using (var registrationForm = new RegistrationForm())
                {
                    registrationForm.ShowDialog(ApplicationGlobals.HostWindow);
                }
            }
            catch (Exception ex)
            {
                // Form or registry errors are logged and startup continues; they never change the
                // startup result.
                block.LogException(ex);
            }
        }
    }
}
