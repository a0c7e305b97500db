/*
 * Builds Revit ribbon tabs, panels and controls from Ribbon, panel and Button description objects,
 * and keeps the underlying Autodesk.Windows items in step with them. Initialize must run first: it
 * stores the UIControlledApplication and resolves the directory used for command assemblies.
 * CreateRibbons and UpdateRibbons walk each tab and panel, and AddPanelItems hands each button to
 * an Add method chosen by its ButtonType. Each Add method gets its item data from a Create method,
 * and GetProperties records the button's settings as a string dictionary on that data. Once Revit
 * has added the item, the SetExtra methods read that dictionary back and apply it to the
 * Autodesk.Windows item, which GetRibbonItem reaches through reflection. Most methods run inside a
 * monitored block that logs exceptions and returns null, Failed or nothing instead of throwing.
 */
namespace Galritra.Revit.Ribbon.API {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Galritra.Logging;
    using Revit.Ribbon.API.Extensions;
    using Autodesk.Revit.UI;
    using Autodesk.Windows;
    using System.IO;
    using RibbonItem = Autodesk.Revit.UI.RibbonItem;
    using RibbonPanel = Autodesk.Revit.UI.RibbonPanel;

    /// <summary>
    /// State is kept between calls: Initialize sets the application and assembly directory, and the
    /// build methods read them. If create, update or delete runs before Initialize, the null
    /// application throws inside their try blocks, so they log the error and return Failed.
    /// </summary>
    internal class RibbonCreator : IRibbonCreator
    {
        /// <summary>
        /// Supplies the monitored block used by nearly every method; each block records the
        /// method's parameters and timing and takes the exceptions the method swallows through
        /// LogException.
        /// </summary>
        private readonly IMonitoredExecutionContext _executionContext;
        /// <summary>
        /// Read by IsHidden and SetExtraRibbonItemProperties, where a "galritra" value hides an
        /// item only while this flag is false.
        /// </summary>
        private readonly bool _onOwnDomain;
        /// <summary>
        /// Assigned only by Initialize; used to find, create and delete tabs and panels, and as the
        /// receiver of the split and pulldown lookup extensions in UpdateFavoritesMenu.
        /// </summary>
        private UIControlledApplication application;
        /// <summary>
        /// Base directory that "/" and "|" assembly paths, and command assemblies not found as
        /// given, are combined with. Initialize chooses it.
        /// </summary>
        private string baseDllPath = string.Empty;
        /// <summary>
        /// Main command assembly file name. A button whose AssemblyPath is exactly "/" points at
        /// baseDllPath combined with this name.
        /// </summary>
        private string _menuDllFile = string.Empty;

        public RibbonCreator(IMonitoredExecutionContext executionContext)
        {
            _executionContext = executionContext;
        }

        /// <summary>
        ///  Textbox events dictionary, member name must be the same as the ribbon item name (This must be set before calling CreateRibbons)
        /// </summary>
        public Dictionary<string, EventHandler<Autodesk.Revit.UI.Events.TextBoxEnterPressedEventArgs>> TextBoxEvents { get; set; }

        /// <summary>
        /// The favorite item 
        /// </summary>
        public RibbonItem FavoriteItem { get; set; }

        /// <summary>
        /// Builds the ribbons without removing existing tabs or panels first, by calling the
        /// private overload with doUpdate false. That overload catches its own errors, so this
        /// catch only sees failures outside it.
        /// </summary>
        public Result CreateRibbons(List<Ribbon> ribbons)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreateRibbons)).WithParameter(nameof(ribbons), ribbons).WithTiming())
            {
                try
                {
                    return CreateRibbons(ribbons, false);
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return Result.Failed;
                }
            }
        }

        /// <summary>
        /// Removes each listed tab by Ribbon.Name, but only when GetRibbonTab finds it, so names
        /// that are not present are skipped instead of raising an error. The first exception stops
        /// the loop, leaving later tabs in place.
        /// </summary>
        public Result DeleteRibbons(List<Ribbon> ribbons)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(DeleteRibbons)).WithParameter(nameof(ribbons), ribbons).WithTiming())
            {
                try
                {
                    var ribbonTab = string.Empty;
                    foreach (var ribbon in ribbons)
                    {
                        ribbonTab = ribbon.Name;
                        if (application.GetRibbonTab(ribbonTab) != null)
                        {
                            application.DeleteRibbonTab(ribbonTab);
                        }
                    }
                    // Attaches the handler that records the last executed ribbon item into
                    // Globals, the same subscription CreateRibbons makes after building.
                    ComponentManager.PreviewExecute += ComponentManager_PreviewExecute;
                    return Result.Succeeded;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
        }

        /// <summary>
        /// Provide access to the underlying AW ribbon item of the Revit UI ribbon item
        /// </summary>
        /// <param name="item">The Revit UI item</param>
        /// <returns>If available the AW RibbonItem</returns>
        public Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(GetRibbonItem)).WithParameter(nameof(item), item).WithTiming())
            {
                if (item == null)
                {
                    block.LogError("Item is null");
                    return null;
                }

                try
                {
                    // The underlying Autodesk.Windows item is reached by invoking the non-public
                    // instance method getRibbonItem through reflection. If that method is not
                    // found, GetMethod returns null and Invoke throws; the catch turns this into a
                    // null result. The as cast also yields null when the returned object is not an
                    // Autodesk.Windows.RibbonItem.
                    return item.GetType().GetMethod("getRibbonItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null) as Autodesk.Windows.RibbonItem;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same as the four-argument overload with a fixed control prefix, so Globals.ControlPrefix
        /// always receives that prefix through this path.
        /// </summary>
        public void Initialize(UIControlledApplication application, string mainDllFileName, string appPath)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(Initialize)).WithParameter(nameof(application), application).WithParameter(nameof(mainDllFileName), mainDllFileName).WithParameter(nameof(appPath), appPath).WithTiming())
            {
                try
                {
                    Initialize(application, mainDllFileName, appPath, "GalritraCtrl_");
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Must be called before any build, update, delete or favorites call. It stores the
        /// application, the main assembly name and the control prefix, then works out baseDllPath
        /// by checking where the main assembly file actually exists.
        /// </summary>
        public void Initialize(UIControlledApplication application, string mainDllFileName, string appPath, string controlPrefix)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(Initialize)).WithParameter(nameof(application), application).WithParameter(nameof(mainDllFileName), mainDllFileName).WithParameter(nameof(appPath), appPath).WithParameter(nameof(controlPrefix), controlPrefix).WithTiming())
            {
                try
                {
                    this.application = application;
                    // An empty name keeps the earlier _menuDllFile value, which starts empty. In
                    // that case Path.Combine with an empty second part returns the directory
                    // itself, so the existence checks below look for a file at a directory path.
                    if (!string.IsNullOrEmpty(mainDllFileName))
                    {
                        _menuDllFile = mainDllFileName;
                    }

                    // An empty prefix leaves whatever Globals.ControlPrefix already holds.
                    if (!string.IsNullOrEmpty(controlPrefix))
                    {
                        Globals.ControlPrefix = controlPrefix;
                    }

                    // Candidate directories are tried in order: appPath, then the folder that
                    // holds the executing assembly, then a fixed temporary directory. The first
                    // one that contains _menuDllFile is kept.
                    baseDllPath = appPath;
                    if (!System.IO.File.Exists(Path.Combine(baseDllPath, _menuDllFile)))
                    {
                        // DirectoryInfo is built over the assembly's file path, so its Parent is
                        // the folder that contains that assembly file.
                        var executed = new DirectoryInfo(Assembly.GetExecutingAssembly().Location);
                        baseDllPath = executed.Parent.FullName;
                        if (!System.IO.File.Exists(Path.Combine(baseDllPath, _menuDllFile)))
                        {
                            // Last resort. No existence check follows, so this directory is used
                            // even when the file is missing there as well.
                            baseDllPath = @"c:\Temp";
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Rebuilds the favorite entries inside an existing favorites split or pulldown button,
        /// such as the FavoriteItem captured by AddStackedItem. Null arguments return Cancelled
        /// without touching the ribbon. This method is not wrapped in a monitored block, so
        /// exceptions from the application lookups reach the caller.
        /// </summary>
        public Result UpdateFavoritesMenu(RibbonItem favoriteItem, IList<Button> favoriteButtons)
        {
            var result = Result.Cancelled;
            if (favoriteItem == null || favoriteButtons == null)
            {
                return result;
            }
            
            // If the underlying item is not a RibbonSplitButton, the whole update is skipped and
            // the ribbon is left unchanged.
            Autodesk.Windows.RibbonSplitButton awSplitButton = GetRibbonItem(favoriteItem) as Autodesk.Windows.RibbonSplitButton;
            if (awSplitButton != null)
            {
                // Get first item
                Autodesk.Windows.RibbonItem firstItem = null;
                // Captured before the old entries are removed. Below, it only serves as a sign
                // that the button had entries before the rebuild.
                if (awSplitButton.Items.Count > 0)
                {
                    firstItem = awSplitButton.Items.FirstOrDefault();
                }

                // Remove old items
                foreach (var item in awSplitButton.Items.ToList())
                {
                    if (item.Id.IndexOf("%ST_PD_Favorites%FAV_") > 0)
                    {
                        awSplitButton.Items.Remove(item);
                    }
                }

                if (favoriteItem is SplitButton)
                {
                    // The Revit-level split button that matches the underlying item; new favorites
                    // are added through it so Revit creates the command bindings.
                    var splitParent = application.GetSplitUiItem(awSplitButton, awSplitButton.Id);
                    PushButton firstPushButton = null;

                    foreach (var button in favoriteButtons)
                    {
                        // AddSplitItem returns null for separators and for names already present.
                        // firstPushButton is therefore the first enabled favorite that was
                        // actually created in this pass.
                        var newPushButton = AddSplitItem(splitParent, button);
                        if (button.IsEnabled && firstPushButton == null)
                        {
                            firstPushButton = newPushButton;
                        }
                    }

                    // If the first item existed set it as the current button
                    if (firstItem != null && firstPushButton != null)
                    {
                        // The current button is switched to the first new favorite unless the
                        // manage entry "PB_ManageFavorites" is current. A null current button is
                        // replaced as well.
                        if (splitParent.CurrentButton == null || !splitParent.CurrentButton.Name.Equals("PB_ManageFavorites"))
                        {
                            splitParent.CurrentButton = firstPushButton;
                        }
                    }
                }
                else if (favoriteItem is PulldownButton)
                {
                    //https://help.autodesk.com/view/RVT/2020/ENU/?guid=Revit_SDK_Revit_API_Revit_API_Developers_Guide_Introduction_Ribbon_Pulldown_Pushbuttons_Ribbon_Pulldown_html
                    var pulldownParent = application.GetPulldownUiItem(awSplitButton, awSplitButton.Id);
                    foreach (var button in favoriteButtons)
                    {
                        // addAlways is true here, so pulldown favorites are added without the name
                        // check that applies everywhere else.
                        AddPulldownItem(pulldownParent, button, true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the ribbons with doUpdate true, which deletes each tab and each panel before
        /// creating them again.
        /// </summary>
        public Result UpdateRibbons(List<Ribbon> ribbons)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(UpdateRibbons)).WithParameter(nameof(ribbons), ribbons).WithTiming())
            {
                try
                {
                    return CreateRibbons(ribbons, true);
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return Result.Failed;
                }
            }
        }

        /// <summary>
        /// Dispatches each visible button to the Add method for its ButtonType. Types with no case
        /// here, such as SlideOut, are ignored, because CreateRibbons handles the slide-out
        /// separately. The catch sits outside the loop, so one failure stops the remaining buttons
        /// of this list.
        /// </summary>
        private void AddPanelItems(RibbonPanel ribbonPanel, List<Button> buttons)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddPanelItems)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(buttons), buttons).WithTiming())
            {
                try
                {
                    foreach (var button in buttons)
                    {
                        if (IsHidden(button.Hide))
                        {
                            continue;
                        }

                        switch (button.Type)
                        {
                            case ButtonType.PullDown:
                                AddPulldownButton(ribbonPanel, button);
                                break;

                            case ButtonType.PushButton:
                                AddRibbonItem(ribbonPanel, button);
                                break;

                            case ButtonType.Separator:
                                AddSeparator(ribbonPanel);
                                break;

                            case ButtonType.SplitButton:
                                AddSplitButton(ribbonPanel, button);
                                break;

                            case ButtonType.Stacked:
                                AddStackedItem(ribbonPanel, button);
                                break;

                            case ButtonType.TextBox:
                                AddTextBoxItem(ribbonPanel, button);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Adds a pulldown button and its child entries. It is skipped when the button's Visible
        /// setting is false or when the panel already holds an item of the same name, and then it
        /// returns null.
        /// </summary>
        private RibbonItem AddPulldownButton(RibbonPanel ribbonPanel, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddPulldownButton)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(button), button).WithTiming())
            {
                RibbonItem ribbonItem = null;

                try
                {
                    if (button.Type.Equals(ButtonType.PullDown))
                    {
                        var ribbonItemData = CreatePullDownButtonData(button);
                        if (ribbonItemData != null)
                        {
                            // Visible was stored by GetProperties as bool.ToString(), either
                            // "True" or "False", and Convert.ToBoolean parses it without regard to
                            // case. If GetProperties failed before writing that key, this lookup
                            // throws and the method logs the error and returns null.
                            var visible = Convert.ToBoolean(ribbonItemData.GetProperties()["Visible"]);
                            if (visible)
                            {
                                // Name check against the panel's existing items; items with an
                                // empty name never count as a match.
                                if (!ribbonPanel.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(ribbonItemData.Name)))
                                {
                                    ribbonItem = ribbonPanel.AddItem(ribbonItemData);
                                    var newPulldownButton = ribbonItem as PulldownButton;
                                    if (newPulldownButton != null)
                                    {
                                        SetExtraRibbonItemProperties(GetRibbonItem(ribbonItem), ribbonItemData);
                                        // Items
                                        this.AppendPulldownItems(newPulldownButton, button);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return ribbonItem;
            }
        }

        /// <summary>
        /// Adds one child entry to a pulldown. Only PushButton and Separator children are handled,
        /// and other types are ignored. It returns the new PushButton, or null for separators,
        /// skipped names and errors.
        /// </summary>
        private PushButton AddPulldownItem(PulldownButton pulldownButton, Button button, bool addAlways = false)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddPulldownItem)).WithParameter(nameof(pulldownButton), pulldownButton).WithParameter(nameof(button), button).WithParameter(nameof(addAlways), addAlways).WithTiming())
            {
                PushButton pushButton = null;

                try
                {
                    switch (button.Type)
                    {
                        case ButtonType.PushButton:
                            var pushButtonData = CreatePushButtonData(button);
                            if (pushButtonData != null)
                            {
                                // With addAlways false, an existing entry of the same name causes
                                // the entry to be skipped; separators are never checked.
                                if (addAlways || !pulldownButton.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(pushButtonData.Name)))
                                {
                                    pushButton = pulldownButton.AddPushButton(pushButtonData);
                                    // Only Params and Feature reach the underlying entry; the
                                    // other stored settings are not applied to pulldown entries.
                                    SetExtraPulldownPushButtonData(GetRibbonItem(pushButton), pushButtonData);
                                }
                            }

                            break;

                        case ButtonType.Separator:
                            pulldownButton.AddSeparator();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return pushButton;
            }
        }

        /// <summary>
        /// Adds a single item of whatever data type CreateRibbonItemData builds for the button.
        /// When a same-named item already exists, nothing is added, ribbonItem stays null and the
        /// checks below do nothing.
        /// </summary>
        private RibbonItem AddRibbonItem(RibbonPanel ribbonPanel, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddRibbonItem)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(button), button).WithTiming())
            {
                RibbonItem ribbonItem = null;

                try
                {
                    var ribbonItemData = CreateRibbonItemData(button);
                    if (ribbonItemData != null)
                    {
                        if (!ribbonPanel.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(ribbonItemData.Name)))
                        {
                            ribbonItem = ribbonPanel.AddItem(ribbonItemData);
                        }

                        if (ribbonItem is PulldownButton)
                        {
                            // If the added item is a pulldown add the items (if now already present)
                            var pulldownButton = ribbonItem as PulldownButton;
                            // Only reached when this method itself created a pulldown; an existing
                            // pulldown is not refilled.
                            AppendPulldownItems(pulldownButton, button);
                        }

                        if (ribbonItem != null)
                        {
                            SetExtraRibbonItemProperties(GetRibbonItem(ribbonItem), ribbonItemData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return ribbonItem;
            }
        }

        private void AddSeparator(RibbonPanel ribbonPanel)
        {
            // Separators have no name, so they are added on every call without a duplicate check.
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddSeparator)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithTiming())
            {
                try
                {
                    ribbonPanel.AddSeparator();
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Adds a split button together with its child push buttons. It returns null for other
        /// types, for a duplicate name or when Revit returns something other than a SplitButton.
        /// </summary>
        private RibbonItem AddSplitButton(RibbonPanel ribbonPanel, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddSplitButton)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(button), button).WithTiming())
            {
                RibbonItem ribbonItem = null;

                try
                {
                    if (button.Type.Equals(ButtonType.SplitButton))
                    {
                        var ribbonItemData = CreateSplitButtonData(button);
                        if (ribbonItemData != null)
                        {
                            if (!ribbonPanel.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(ribbonItemData.Name)))
                            {
                                ribbonItem = ribbonPanel.AddItem(ribbonItemData);

                                var splitButton = ribbonItem as SplitButton;
                                if (splitButton != null)
                                {
                                    // Set the ribbonitem properties
                                    SetExtraRibbonItemProperties(GetRibbonItem(ribbonItem), ribbonItemData);
                                    AppendSplitItems(splitButton, button);
                                    // Set after the child entries exist; the flag comes straight
                                    // from the button definition.
                                    splitButton.IsSynchronizedWithCurrentItem = button.IsSynchronized;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return ribbonItem;
            }
        }

        /// <summary>
        /// Mirrors AddPulldownItem for split buttons, but always applies the name check. It returns
        /// the created PushButton, or null for separators, duplicates and other types.
        /// </summary>
        private PushButton AddSplitItem(SplitButton splitButton, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddSplitItem)).WithParameter(nameof(splitButton), splitButton).WithParameter(nameof(button), button).WithTiming())
            {
                PushButton pushButton = null;

                try
                {
                    switch (button.Type)
                    {
                        case ButtonType.PushButton:
                            var pushButtonData = CreatePushButtonData(button);
                            if (pushButtonData != null)
                            {
                                if (!splitButton.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(pushButtonData.Name)))
                                {
                                    pushButton = splitButton.AddPushButton(pushButtonData);
                                    SetExtraPulldownPushButtonData(GetRibbonItem(pushButton), pushButtonData);
                                }
                            }

                            break;

                        case ButtonType.Separator:
                            splitButton.AddSeparator();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return pushButton;
            }
        }

        /// <summary>
        /// Places up to three visible children of a Stacked definition. One child is added as a
        /// normal panel item, and two or three become a vertical stack through AddStackedItems.
        /// </summary>
        private void AddStackedItem(RibbonPanel ribbonPanel, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddStackedItem)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(button), button).WithTiming())
            {
                try
                {
                    var childs = button.Childs.ToList();
                    // With no children, nothing is added.
                    if (childs == null || childs.Count == 0)
                    {
                        return;
                    }

                    var ribbonItemData = new List<RibbonItemData>();
                    var ribbonItemDataProperties = new List<Dictionary<string, string>>();
                    // The three lists stay index-aligned: a child enters all of them or none. This
                    // is what lets items[i] be matched with ribbonItemChilds[i] below.
                    var ribbonItemChilds = new List<Button>();
                    foreach (var child in childs)
                    {
                        if (IsHidden(child.Hide))
                        {
                            continue;
                        }

                        var itemData = CreateRibbonItemData(child);
                        if (itemData != null)
                        {
                            ribbonItemData.Add(itemData);
                            // Each child's property dictionary is captured here, while the data is
                            // freshly built, so it can be written back by index after Revit has
                            // added the items.
                            ribbonItemDataProperties.Add(itemData.GetProperties());
                            ribbonItemChilds.Add(child);
                        }
                    }

                    IList<RibbonItem> items = new List<RibbonItem>();
                    // Choice by the number of usable children: with 1, a single item is added;
                    // with 2, a two-item stack; with 3 or more, the first three are stacked and
                    // any further children are left out.
                    switch (ribbonItemData.Count)
                    {
                        case 1:
                            // Check if the item already exist (there could have been a ContextItem added with this id)
                            if (!ribbonPanel.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(ribbonItemData[0].Name)))
                            {
                                var item = ribbonPanel.AddItem(ribbonItemData[0]);
                                items.Add(item);
                            }

                            break;

                        case 2:
                            items = ribbonPanel.AddStackedItems(ribbonItemData[0], ribbonItemData[1]);
                            break;

                        default:
                            items = ribbonPanel.AddStackedItems(ribbonItemData[0], ribbonItemData[1], ribbonItemData[2]);
                            break;
                    }

                    if (items != null)
                    {
                        // Revit returns stacked items in the order of the data passed in, so index
                        // i refers to the same child in every list.
                        for (var i = 0; i < items.Count; i++)
                        {
                            var pulldownButton = items[i] as PulldownButton;
                            if (pulldownButton != null)
                            {
                                if (items[i].Name != null && items[i].Name.Equals("ST_PD_Favorites"))
                                {
                                    // Kept so that callers can later pass it to
                                    // UpdateFavoritesMenu to rebuild the favorites.
                                    FavoriteItem = items[i];
                                }

                                Button child = ribbonItemChilds[i];
                                if (child != null)
                                {
                                    AppendPulldownItems(pulldownButton, child);
                                }
                            }

                            // Push the old ribbonItem properties to the RibbonItemData
                            ribbonItemData[i].SetProperties(ribbonItemDataProperties[i]);

                            // Textbox
                            if (items[i] is TextBox)
                            {
                                // Text boxes go through SetTextBoxProperties, which also wires
                                // EnterPressed; all other items get only the generic
                                // Autodesk.Windows settings.
                                SetTextBoxProperties(items[i], ribbonItemData[i]);
                            }
                            else
                            {
                                SetExtraRibbonItemProperties(GetRibbonItem(items[i]), ribbonItemData[i]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Adds a text box item unless one of the same name already exists, and then applies its
        /// text-box and Autodesk.Windows settings.
        /// </summary>
        private RibbonItem AddTextBoxItem(RibbonPanel ribbonPanel, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AddTextBoxItem)).WithParameter(nameof(ribbonPanel), ribbonPanel).WithParameter(nameof(button), button).WithTiming())
            {
                RibbonItem ribbonItem = null;

                try
                {
                    var ribbonItemData = CreateTextBoxData(button);
                    if (ribbonItemData != null)
                    {
                        if (!ribbonPanel.GetItems().Any(e => !string.IsNullOrEmpty(e.Name) && e.Name.Equals(ribbonItemData.Name)))
                        {
                            ribbonItem = ribbonPanel.AddItem(ribbonItemData);
                        }

                        if (ribbonItem != null)
                        {
                            SetTextBoxProperties(ribbonItem, ribbonItemData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return ribbonItem;
            }
        }

        /// <summary>
        /// Adds the visible children of a PullDown or SplitButton definition to a Revit pulldown,
        /// one by one through AddPulldownItem. Child types other than push buttons and separators
        /// are dropped there.
        /// </summary>
        private PushButton AppendPulldownItems(PulldownButton pulldownButton, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AppendPulldownItems)).WithParameter(nameof(pulldownButton), pulldownButton).WithParameter(nameof(button), button).WithTiming())
            {
                PushButton pushButton = null;

                try
                {
                    if (button.Type.Equals(ButtonType.PullDown) || button.Type.Equals(ButtonType.SplitButton))
                    {
                        var childs = button.Childs.ToList();
                        foreach (var child in childs)
                        {
                            if (IsHidden(child.Hide))
                            {
                                continue;
                            }

                            AddPulldownItem(pulldownButton, child);
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return pushButton;
            }
        }

        /// <summary>
        /// Same as AppendPulldownItems for split buttons, but it only runs for SplitButton
        /// definitions.
        /// </summary>
        private PushButton AppendSplitItems(SplitButton splitButton, Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(AppendSplitItems)).WithParameter(nameof(splitButton), splitButton).WithParameter(nameof(button), button).WithTiming())
            {
                PushButton pushButton = null;

                try
                {
                    if (button.Type.Equals(ButtonType.SplitButton))
                    {
                        var childs = button.Childs.ToList();
                        foreach (var child in childs)
                        {
                            if (IsHidden(child.Hide))
                            {
                                continue;
                            }

                            AddSplitItem(splitButton, child);
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return pushButton;
            }
        }

        /// <summary>
        /// Called before any ribbon command runs. It stores the last segment of the item's
        /// '%'-separated Id in Globals.LastButton. For example, an Id "A%B%PB_Run" gives "PB_Run",
        /// and an Id without '%' is stored whole. It also stores the item itself and its params as
        /// a string.
        /// </summary>
        private void ComponentManager_PreviewExecute(object sender, EventArgs e)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(ComponentManager_PreviewExecute)).WithParameter(nameof(sender), sender).WithParameter(nameof(e), e).WithTiming())
            {
                try
                {
                    Autodesk.Windows.RibbonItem ribbonItem = sender as Autodesk.Windows.RibbonItem;
                    if (ribbonItem != null && !string.IsNullOrEmpty(ribbonItem.Id))
                    {
                        var splitted = ribbonItem.Id.Split("%".ToCharArray());
                        Globals.LastButton = splitted[splitted.Length - 1];
                        Globals.LastRibbonItem = ribbonItem;

                        // LastParameter becomes an empty string when the item has no params, and
                        // null when the params are not a string, because the as cast fails.
                        var strParam = string.Empty;
                        var param = ribbonItem.GetParams();
                        if (param != null)
                        {
                            strParam = param as string;
                        }

                        Globals.LastParameter = strParam;
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Builds pulldown data for PullDown or Stacked definitions, using the button's Name and
        /// Description, and returns null for any other type or on error.
        /// </summary>
        private PulldownButtonData CreatePullDownButtonData(Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreatePullDownButtonData)).WithParameter(nameof(button), button).WithTiming())
            {
                try
                {
                    if (!button.Type.Equals(ButtonType.PullDown) && !button.Type.Equals(ButtonType.Stacked))
                    {
                        return null;
                    }

                    var buttonData = new PulldownButtonData(button.Name, button.Description);
                    buttonData.SetProperties(GetProperties(button, buttonData));

                    return buttonData;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds push button data that points Revit at the command assembly and class. It returns
        /// null for non-PushButton types or on error.
        /// </summary>
        private PushButtonData CreatePushButtonData(Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreatePushButtonData)).WithParameter(nameof(button), button).WithTiming())
            {
                try
                {
                    if (!button.Type.Equals(ButtonType.PushButton))
                    {
                        return null;
                    }

                    // Path choice: "/" gives baseDllPath plus _menuDllFile. A value starting with
                    // "|" has every "|" removed and is then combined with baseDllPath, so
                    // "|Tools\Cmd.dll" becomes baseDllPath\Tools\Cmd.dll. Any other value is used
                    // as given.
                    var assemblyPath = button.AssemblyPath == "/" ? System.IO.Path.Combine(this.baseDllPath, _menuDllFile) : button.AssemblyPath.StartsWith("|") ? Path.Combine(this.baseDllPath, button.AssemblyPath.Replace("|", string.Empty)) : button.AssemblyPath;
                    var dllFile = new System.IO.FileInfo(assemblyPath);
                    if (dllFile.Exists)
                    {
                        // An existing file given by a relative path is resolved by FileInfo
                        // against the current directory, so its DirectoryName is not a prefix and
                        // is prepended here to make the path full.
                        if (!assemblyPath.StartsWith(dllFile.DirectoryName))
                        {
                            assemblyPath = Path.Combine(dllFile.DirectoryName, assemblyPath);
                        }
                    }
                    else
                    {
                        // A path that is not found is taken relative to baseDllPath. Path.Combine
                        // returns the second argument unchanged when it is rooted, so an absolute
                        // missing path stays as it is.
                        assemblyPath = Path.Combine(this.baseDllPath, assemblyPath);
                    }

                    var buttonData = new PushButtonData(button.Name, button.Description, assemblyPath, button.ClassName);
                    buttonData.SetProperties(GetProperties(button, buttonData));

                    return buttonData;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds text box data and adds extra keys to its dictionary: PromptText, Width only when
        /// above zero, and ImageAsButton as "1" or "0". SetTextBoxProperties and
        /// SetExtraTextBoxItemProperties read these keys later.
        /// </summary>
        private TextBoxData CreateTextBoxData(Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreateTextBoxData)).WithParameter(nameof(button), button).WithTiming())
            {
                try
                {
                    if (!button.Type.Equals(ButtonType.TextBox))
                    {
                        return null;
                    }

                    var assemblyPath = button.AssemblyPath == "/" ? System.IO.Path.Combine(this.baseDllPath, _menuDllFile) : button.AssemblyPath.StartsWith("|") ? Path.Combine(this.baseDllPath, button.AssemblyPath.Replace("|", string.Empty)) : button.AssemblyPath;
                    var dllFile = new System.IO.FileInfo(assemblyPath);
                    if (dllFile.Exists)
                    {
                        if (!assemblyPath.StartsWith(dllFile.DirectoryName))
                        {
                            assemblyPath = Path.Combine(dllFile.DirectoryName, assemblyPath);
                        }
                    }
                    else
                    {
                        assemblyPath = Path.Combine(this.baseDllPath, assemblyPath);
                    }

                    var buttonData = new TextBoxData(button.Name);
                    var properties = GetProperties(button, buttonData);
                    // Add throws on a duplicate key; GetProperties writes none of these three
                    // keys, so they are always new here.
                    properties.Add("PromptText", button.PromptText);
                    if (button.Width > 0)
                    {
                        properties.Add("Width", button.Width.ToString());
                    }

                    properties.Add("ImageAsButton", button.ImageAsButton ? "1" : "0");

                    buttonData.SetProperties(properties);
                    return buttonData;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Chooses the data builder by ButtonType. Stacked, Separator, SlideOut and any other types
        /// yield null, so callers such as AddStackedItem skip those children.
        /// </summary>
        private RibbonItemData CreateRibbonItemData(Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreateRibbonItemData)).WithParameter(nameof(button), button).WithTiming())
            {
                RibbonItemData returnValue = null;

                try
                {
                    switch (button.Type)
                    {
                        case ButtonType.PullDown:
                            returnValue = CreatePullDownButtonData(button);
                            break;

                        case ButtonType.PushButton:
                            returnValue = CreatePushButtonData(button);
                            break;

                        case ButtonType.SplitButton:
                            returnValue = CreateSplitButtonData(button);
                            break;

                        case ButtonType.TextBox:
                            returnValue = CreateTextBoxData(button);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Shared body of CreateRibbons and UpdateRibbons. For each ribbon it creates the tab,
        /// places the main tab, then builds each visible panel with its buttons and an optional
        /// slide-out. The click handler is hooked only when every ribbon has been processed without
        /// an exception.
        /// </summary>
        private Result CreateRibbons(List<Ribbon> ribbons, bool doUpdate)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreateRibbons)).WithParameter(nameof(ribbons), ribbons).WithParameter(nameof(doUpdate), doUpdate).WithTiming())
            {
                try
                {
                    var ribbonTab = string.Empty;
                    foreach (var ribbon in ribbons)
                    {
                        ribbonTab = ribbon.Name;

                        if (doUpdate)
                        {
                            // On update, the tab is removed first so that the following create
                            // builds it from scratch.
                            application.DeleteRibbonTab(ribbonTab);
                        }

                        // The extension returns an Autodesk.Windows tab, as the use of
                        // RibbonControl below shows. When it returns null, this ribbon's panels
                        // are skipped.
                        var tab = application.CreateRibbonTabExt(ribbonTab);
                        if (tab != null)
                        {
                            // If this is the main ribbon move it to position 17 (or the end when there are fewer tabs)
                            if (ribbon.IsMainRibbon)
                            {
                                // Target index is min(count - 1, 17). With 10 tabs the main tab
                                // goes to index 9, the last one; with 30 tabs it goes to index 17.
                                tab.RibbonControl.Tabs.Move(tab.RibbonControl.Tabs.IndexOf(tab), Math.Min(tab.RibbonControl.Tabs.Count - 1, 17));
                            }

                            // Create the panels and the items for the panels
                            foreach (var panel in ribbon.Panels)
                            {
                                if (doUpdate)
                                {
                                    // On update, the old panel is deleted by name before it is
                                    // created again. This happens even for panels that are now
                                    // hidden, so those disappear.
                                    application.DeleteRibbonPanel(tab, panel.Name);
                                }

                                if (!IsHidden(panel.Hide))
                                {
                                    var ribbonPanel = application.CreateRibbonPanel(tab, panel.Name);
                                    // Name identifies the panel; DisplayName is only the visible
                                    // title.
                                    ribbonPanel.Title = panel.DisplayName;
                                    if (panel.Buttons.Count() != 0)
                                    {
                                        AddPanelItems(ribbonPanel, panel.Buttons.ToList());

                                        //Find child items (has to be done after all items are added to the panel, that's why they can not be included in the panel item (if appropriate))
                                        var button = panel.Buttons.FirstOrDefault(b => b.Type.Equals(ButtonType.SlideOut));
                                        // Only the first SlideOut definition is used, and only its
                                        // children are added; any further SlideOut entries are
                                        // ignored.
                                        if (button != null && !IsHidden(button.Hide))
                                        {
                                            // Items added to a panel after AddSlideOut go into its
                                            // slide-out area, so the children must follow this
                                            // call.
                                            ribbonPanel.AddSlideOut();
                                            var childs = button.Childs.ToList();
                                            AddPanelItems(ribbonPanel, childs);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Done once after all ribbons are built; the handler fills Globals.LastButton,
                    // LastRibbonItem and LastParameter.
                    ComponentManager.PreviewExecute += ComponentManager_PreviewExecute;
                    return Result.Succeeded;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return Result.Failed;
                }
            }
        }

        /// <summary>
        /// Builds split button data for SplitButton or Stacked definitions, and returns null for
        /// other types or on error.
        /// </summary>
        private SplitButtonData CreateSplitButtonData(Button button)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(CreateSplitButtonData)).WithParameter(nameof(button), button).WithTiming())
            {
                try
                {
                    if (!button.Type.Equals(ButtonType.SplitButton) && !button.Type.Equals(ButtonType.Stacked))
                    {
                        return null;
                    }

                    var buttonData = new SplitButtonData(button.Name, button.Description);
                    buttonData.SetProperties(GetProperties(button, buttonData));

                    return buttonData;
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Turns image bytes into a BitmapSource. Null or empty input logs an error and returns
        /// null. If BitmapImage cannot decode the stream, ImageSourceConverter is tried; an
        /// exception there leaves this method and is caught by the caller, GetProperties.
        /// </summary>
        private BitmapSource GetImage(byte[] imageBytes)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(GetImage)).WithParameter(nameof(imageBytes), imageBytes).WithTiming())
            {
                BitmapSource bmpImage = null;

                if (imageBytes == null || imageBytes.Length == 0)
                {
                    block.LogError("No image provided!");
                    return bmpImage;
                }

                var convertedImage = new BitmapImage();
                var mStream = new System.IO.MemoryStream(imageBytes);

                try
                {
                    // Moves the stream back to its start so the decoder reads from the first byte.
                    mStream.Seek(0, SeekOrigin.Begin);
                    convertedImage.BeginInit();
                    convertedImage.StreamSource = mStream;
                    convertedImage.EndInit();

                    bmpImage = convertedImage;
                }
                catch (Exception)
                {
                    bmpImage = new ImageSourceConverter().ConvertFrom(null, null, mStream) as BitmapSource;
                }

                return bmpImage;
            }
        }

        /// <summary>
        /// Copies a button's settings onto the item data (Name, ToolTip, LongDescription and
        /// images) and returns them as a string dictionary. Callers store that dictionary with
        /// SetProperties, and the SetExtra methods read it back by key. If an exception occurs part
        /// way, the dictionary is returned incomplete, and later lookups of missing keys such as
        /// Visible can fail.
        /// </summary>
        private Dictionary<string, string> GetProperties(Button button, object itemData)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(GetProperties)).WithParameter(nameof(button), button).WithParameter(nameof(itemData), itemData).WithTiming())
            {
                var properties = new Dictionary<string, string>();

                try
                {
                    // itemData must be a RibbonItemData. Otherwise the Name assignment below
                    // throws and an empty dictionary is returned. buttonData is null for text box
                    // data.
                    var ribbonItemData = itemData as RibbonItemData;
                    var buttonData = itemData as ButtonData;

                    ribbonItemData.Name = button.Name;
                    ribbonItemData.ToolTip = button.Tooltip;

                    properties.Add("Availability", button.Availability);
                    // bool.ToString gives "True" or "False"; SetExtraRibbonItemProperties compares
                    // these without regard to case.
                    properties.Add("Enabled", button.IsEnabled.ToString());
                    properties.Add("ImageSize", button.IsSmall ? "small" : "large");
                    properties.Add("Feature", button.Feature);

                    // Convert.ToString returns an empty string for null, so this is effectively a
                    // presence check on the icon. LargeImage is assigned only to ButtonData.
                    if (!string.IsNullOrEmpty(Convert.ToString(button.IconLarge)))
                    {
                        properties.Add("LargeImage", button.IconLarge.ToString());
                        if (buttonData != null)
                        {
                            buttonData.LargeImage = GetImage(button.IconLarge);
                        }
                    }

                    // Whitespace-only descriptions are skipped, because the trimmed text is empty;
                    // a null description is skipped through ?..
                    if (!string.IsNullOrEmpty(button.LongDescription?.Trim()))
                    {
                        properties.Add("LongDescription", button.LongDescription);
                        ribbonItemData.LongDescription = button.LongDescription;
                    }

                    // The small image is assigned to button data, or failing that to text box
                    // data; for other data it is only recorded in the dictionary.
                    if (!string.IsNullOrEmpty(Convert.ToString(button.IconSmall)))
                    {
                        properties.Add("SmallImage", button.IconSmall.ToString());
                        var bitmapImage = GetImage(button.IconSmall);
                        if (buttonData != null)
                        {
                            buttonData.Image = bitmapImage;
                        }
                        else
                        {
                            var textBoxData = itemData as TextBoxData;
                            if (textBoxData != null)
                            {
                                textBoxData.Image = bitmapImage;
                            }
                        }                        
                    }

                    properties.Add("Tooltip", button.Tooltip);
                    if (!string.IsNullOrEmpty(Convert.ToString(button.TooltipImage)))
                    {
                        properties.Add("TooltipImage", button.TooltipImage.ToString());
                        // Tooltip images apply to any RibbonItemData, text boxes included.
                        ribbonItemData.ToolTipImage = GetImage(button.TooltipImage);
                    }

                    // Params is recorded only when it is non-empty, so the later SetParams calls
                    // happen only for buttons that have params.
                    if (!string.IsNullOrEmpty(button.Params))
                    {
                        properties.Add("Params", button.Params);
                    }

                    // ShowText, Visible and Offline are always added as "True" or "False".
                    properties.Add("ShowText", button.ShowText.ToString());
                    properties.Add("Visible", button.IsVisible.ToString());
                    properties.Add("Offline", button.OfflineAvailable.ToString());
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }

                return properties;
            }
        }

        /// <summary>
        /// Used for panels, buttons and children alike. If the check itself throws, the item counts
        /// as shown.
        /// </summary>
        private bool IsHidden(string hideText)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(IsHidden)).WithParameter(nameof(hideText), hideText).WithTiming())
            {
                try
                {
                    var text = hideText + string.Empty;
                    // A null Hide value is treated as "", which means shown. "true" in any case
                    // always hides. "galritra" hides only when _onOwnDomain is false.
                    return text.ToLower().Equals("true") || (text.ToLower().Equals("galritra") && !_onOwnDomain);
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Copies only Params and Feature from the stored dictionary to the underlying entry of a
        /// pulldown or split button. A null underlying item leaves the entry unchanged.
        /// </summary>
        private void SetExtraPulldownPushButtonData(Autodesk.Windows.RibbonItem pushButtonItem, PushButtonData pushButtonData)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(SetExtraPulldownPushButtonData)).WithParameter(nameof(pushButtonItem), pushButtonItem).WithParameter(nameof(pushButtonData), pushButtonData).WithTiming())
            {
                try
                {
                    if (pushButtonData == null)
                    {
                        // A null data object is logged as an exception and not thrown, so the
                        // caller keeps going.
                        block.LogException(new ArgumentNullException(nameof(pushButtonData)));
                        return;
                    }

                    Dictionary<string, string> properties = pushButtonData.GetProperties();
                    if (properties != null)
                    {
                        if (pushButtonItem != null)
                        {
                            if (properties.ContainsKey("Params"))
                            {
                                pushButtonItem.SetParams(properties["Params"]);
                            }

                            if (properties.ContainsKey("Feature"))
                            {
                                pushButtonItem.SetFeature(properties["Feature"]);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Applies the stored settings to the underlying Autodesk.Windows item: enabled state,
        /// size, feature, params, text display and visibility. A null item or null dictionary
        /// leaves the item unchanged.
        /// </summary>
        private void SetExtraRibbonItemProperties(Autodesk.Windows.RibbonItem ribbonItem, RibbonItemData ribbonItemData)
        {
            using (var block = _executionContext.MonitorMethod<RibbonCreator>(nameof(SetExtraRibbonItemProperties)).WithParameter(nameof(ribbonItem), ribbonItem).WithParameter(nameof(ribbonItemData), ribbonItemData).WithTiming())
            {
                try
                {
                    var properties = ribbonItemData.GetProperties();
                    if (properties != null && ribbonItem != null)
                    {
                        // Only disables. "False" from bool.ToString matches case-insensitively,
                        // while "True" leaves the current state as it is and never re-enables an
                        // item.
                        if (properties.ContainsKey("Enabled") && properties["Enabled"].Equals("false", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ribbonItem.IsEnabled = false;
                        }

                        if (properties.Keys.Contains("ImageSize"))
                        {
                            // Any value other than "large" gives Standard size; GetProperties
                            // writes "small" or "large".
                            ribbonItem.Size = properties["ImageSize"].Equals("large", StringComparison.InvariantCultureIgnoreCase) ? RibbonItemSize.Large : RibbonItemSize.Standard;
                        }

                        if (properties.Keys.Contains("Feature"))
                        {
                            ribbonItem.SetFeature(properties["Feature"]);
                        }

                        if (properties.ContainsKey("Params"))
                        {
                            ribbonItem.SetParams(properties["Params"]);
                        }

                        if (properties.Keys.Contains("ShowText"))
                        {
                            bool showText;
                            // An unparsable value leaves showText false, so the label is hidden.
                            // bool.TryParse accepts "True" in any case.
                            bool.TryParse(properties["ShowText"], out showText);
                            ribbonItem.ShowText = showText;
                        }

                        if (properties.ContainsKey("Visible"))
                        {
                            // "galritra" hides the item only off the own domain, "debug" and "false"
                            // always hide, and any other value, including "true", makes the item
                            // visible.
                            switch (properties["Visible"].ToLower())
                            {
                                case "galritra":
                                    if (!this._onOwnDomain)
                                    {
                                        ribbonItem.IsVisible = false;
                                    }
                                    break;

                                case "debug":
                                case "false":
                                    ribbonItem.IsVisible = false;
                                    break;

                                default:
                                case "true":
                                    ribbonItem.IsVisible = true;
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Applies the text-box-specific settings, wires the EnterPressed handler and then the
        /// Autodesk.Windows settings. It is not monitored, so exceptions go to the calling method's
        /// catch. Null arguments return without changes.
        /// </summary>
        private void SetTextBoxProperties(RibbonItem ribbonItem, RibbonItemData ribbonItemData)
        {
            if (ribbonItem == null || ribbonItemData == null)
            {
                return;
            }

            var textBox = ribbonItem as TextBox;
            var properties = ribbonItemData.GetProperties();
            if (properties.Keys.Contains("PromptText"))
            {
                textBox.PromptText = properties["PromptText"];
            }
            // Always set, whatever the button defines.
            textBox.SelectTextOnFocus = true;

            if (properties.Keys.Contains("ImageAsButton"))
            {
                // Only "1" turns the image-as-button mode on; CreateTextBoxData writes "1" or "0".
                textBox.ShowImageAsButton = properties["ImageAsButton"].Equals("1") ? true : false;
            }

            if (properties.Keys.Contains("Width"))
            {
                textBox.Width = Convert.ToDouble(properties["Width"]);
            }

            // The handler is looked up by the item data's name; a text box whose name has no entry
            // gets no EnterPressed handler.
            if (TextBoxEvents != null && TextBoxEvents.ContainsKey(ribbonItemData.Name))
            {
                textBox.EnterPressed += TextBoxEvents[ribbonItemData.Name];
            }

            // Runs after the Revit-level settings, so Width and the other values are also written
            // to the underlying RibbonTextBox.
            SetExtraTextBoxItemProperties(GetRibbonItem(ribbonItem), ribbonItemData);
        }

        /// <summary>
        /// Sets the underlying text box's width limits, Tag and the generic feature, text, size,
        /// enabled and params settings. Unlike SetExtraRibbonItemProperties, it does not touch
        /// visibility.
        /// </summary>
        private void SetExtraTextBoxItemProperties(Autodesk.Windows.RibbonItem awRibbonItem, RibbonItemData ribbonItemData)
        {
            var properties = ribbonItemData.GetProperties();
            if (properties != null && awRibbonItem != null)
            {
                RibbonTextBox awTextBox = awRibbonItem as RibbonTextBox;
                if (awTextBox != null)
                {
                    // A fixed minimum of 100 applies to every text box; Width, when present, sets
                    // the resizable box width.
                    awTextBox.MinWidth = 100;
                    if (properties.Keys.Contains("Width"))
                    {
                        awTextBox.ResizableBoxWidth = Convert.ToDouble(properties["Width"]);
                    }
                    awTextBox.AcceptTextOnLostFocus = true;

                    if (properties.ContainsKey("Params"))
                    {
                        // Params is kept in Tag as well as being applied through SetParams below.
                        awTextBox.Tag = properties["Params"];
                    }
                }

                if (properties.Keys.Contains("Feature"))
                {
                    awRibbonItem.SetFeature(properties["Feature"]);
                }

                if (properties.Keys.Contains("ShowText") || properties.Keys.Contains("ImageSize"))
                {
                    if (properties.Keys.Contains("ShowText"))
                    {
                        bool showText;
                        bool.TryParse(properties["ShowText"], out showText);
                        awRibbonItem.ShowText = showText;
                    }

                    if (properties.Keys.Contains("ImageSize"))
                    {
                        awRibbonItem.Size = properties["ImageSize"].Equals("large", StringComparison.InvariantCultureIgnoreCase) ? RibbonItemSize.Large : RibbonItemSize.Standard;
                    }
                }

                // As for other items, only "False" changes the state; an enabled value leaves it
                // as it is.
                if (properties.ContainsKey("Enabled") && properties["Enabled"].Equals("false", StringComparison.InvariantCultureIgnoreCase))
                {
                    awRibbonItem.IsEnabled = false;
                }

                if (properties.ContainsKey("Params"))
                {
                    awRibbonItem.SetParams(properties["Params"]);
                }
            }
        }
    }
}
