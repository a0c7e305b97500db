namespace Galritra.Revit.Ribbon.API.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.UI;
    using Autodesk.Windows;

    /// <summary>
    /// Ribbon helpers that the Revit UI API lacks: tabs and panels reached through the AdWindows ribbon, UI items
    /// rebuilt around AdWindows items, and the extra values (properties, params, feature) kept beside ribbon
    /// item data and AdWindows items.
    /// </summary>
    public static class RibbonExtensions
    {
        private static readonly ConditionalWeakTable<RibbonItemData, Dictionary<string, string>> DataProperties =
            new ConditionalWeakTable<RibbonItemData, Dictionary<string, string>>();

        private static readonly ConditionalWeakTable<Autodesk.Windows.RibbonItem, ItemValues> ItemExtras =
            new ConditionalWeakTable<Autodesk.Windows.RibbonItem, ItemValues>();

        /// <summary>
        /// Gets the ribbon tab with the given id, or null when there is none.
        /// </summary>
        public static RibbonTab GetRibbonTab(this UIControlledApplication application, string tabName)
        {
            return ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == tabName);
        }

        /// <summary>
        /// Removes the ribbon tab with the given id, with its panels; a missing tab is ignored.
        /// </summary>
        public static void DeleteRibbonTab(this UIControlledApplication application, string tabName)
        {
            var tab = application.GetRibbonTab(tabName);
            if (tab != null)
            {
                ComponentManager.Ribbon.Tabs.Remove(tab);
            }
        }

        /// <summary>
        /// Gets the ribbon tab with the given name, creating it first when it does not exist yet.
        /// </summary>
        public static RibbonTab CreateRibbonTabExt(this UIControlledApplication application, string tabName)
        {
            if (application.GetRibbonTab(tabName) == null)
            {
                application.CreateRibbonTab(tabName);
            }
            return application.GetRibbonTab(tabName);
        }

        /// <summary>
        /// Gets the panel of the tab with the given name, creating it first when it does not exist yet.
        /// </summary>
        public static Autodesk.Revit.UI.RibbonPanel CreateRibbonPanel(this UIControlledApplication application, RibbonTab tab, string panelName)
        {
            return application.GetRibbonPanels(tab.Id).FirstOrDefault(p => p.Name == panelName)
                   ?? application.CreateRibbonPanel(tab.Id, panelName);
        }

        /// <summary>
        /// Removes the panel with the given name from the tab; a missing panel is ignored.
        /// </summary>
        public static void DeleteRibbonPanel(this UIControlledApplication application, RibbonTab tab, string panelName)
        {
            var panel = tab?.Panels.FirstOrDefault(p => p.Source?.Id == panelName);
            if (panel != null)
            {
                tab.Panels.Remove(panel);
            }
        }

        /// <summary>
        /// Rebuilds the Revit UI split button around an AdWindows split button (found by id when not given).
        /// </summary>
        public static SplitButton GetSplitUiItem(this UIControlledApplication application, RibbonSplitButton splitButton, string id)
        {
            return WrapUiItem<SplitButton>(splitButton ?? FindItem(id) as RibbonSplitButton);
        }

        /// <summary>
        /// Rebuilds the Revit UI pulldown button around an AdWindows split button (found by id when not given).
        /// </summary>
        public static PulldownButton GetPulldownUiItem(this UIControlledApplication application, RibbonSplitButton splitButton, string id)
        {
            return WrapUiItem<PulldownButton>(splitButton ?? FindItem(id) as RibbonSplitButton);
        }

        /// <summary>
        /// Gets the property bag kept for the item data; empty when none was set.
        /// </summary>
        public static Dictionary<string, string> GetProperties(this RibbonItemData ribbonItemData)
        {
            return DataProperties.TryGetValue(ribbonItemData, out var properties)
                ? properties
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Keeps the property bag for the item data, replacing the one kept before.
        /// </summary>
        public static void SetProperties(this RibbonItemData ribbonItemData, Dictionary<string, string> properties)
        {
            DataProperties.Remove(ribbonItemData);
            DataProperties.Add(ribbonItemData, properties ?? new Dictionary<string, string>());
        }

        public static object GetParams(this Autodesk.Windows.RibbonItem ribbonItem)
        {
            return ItemExtras.TryGetValue(ribbonItem, out var values) ? values.Params : null;
        }

        public static void SetParams(this Autodesk.Windows.RibbonItem ribbonItem, string parameters)
        {
            ItemExtras.GetOrCreateValue(ribbonItem).Params = parameters;
        }

        public static void SetFeature(this Autodesk.Windows.RibbonItem ribbonItem, string feature)
        {
            ItemExtras.GetOrCreateValue(ribbonItem).Feature = feature;
        }

        private static Autodesk.Windows.RibbonItem FindItem(string id)
        {
            IEnumerable<Autodesk.Windows.RibbonItem> items = ComponentManager.Ribbon.Tabs
                .SelectMany(t => t.Panels)
                .SelectMany(p => p.Source.Items);
            return items
                .Concat(items.OfType<RibbonSplitButton>().SelectMany(s => s.Items))
                .FirstOrDefault(i => i.Id == id);
        }

        /// <summary>
        /// The Revit UI item types keep their constructor over an AdWindows item non-public, so it is reached by
        /// reflection.
        /// </summary>
        private static T WrapUiItem<T>(RibbonSplitButton splitButton) where T : Autodesk.Revit.UI.RibbonItem
        {
            if (splitButton == null)
            {
                return null;
            }
            var constructor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(RibbonSplitButton) }, null);
            return (T)constructor?.Invoke(new object[] { splitButton });
        }

        private class ItemValues
        {
            public string Params { get; set; }

            public string Feature { get; set; }
        }
    }
}
