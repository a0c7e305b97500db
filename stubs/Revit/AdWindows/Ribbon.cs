// Stand-in for the host's ribbon library (Autodesk.Windows in AdWindows): a plain object model of the ribbon,
// without any drawing. The one ribbon (ComponentManager.Ribbon) holds tabs, a tab holds panels, a panel's
// source holds items, and a split button holds its child items. The host example shows these items and calls
// ComponentManager.RaisePreviewExecute before it runs one, as the real ribbon raises PreviewExecute on a press.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Autodesk.Windows
{
    /// <summary>The process-wide ribbon and the event raised before a ribbon item executes.</summary>
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();

        /// <summary>Raised with the pressed item as sender, before its command runs.</summary>
        public static event EventHandler PreviewExecute;

        /// <summary>Called by the host for a pressed item, before it runs the item's command.</summary>
        public static void RaisePreviewExecute(RibbonItem item)
        {
            PreviewExecute?.Invoke(item, EventArgs.Empty);
        }
    }

    /// <summary>The ribbon: its tabs in display order.</summary>
    public class RibbonControl
    {
        public RibbonControl()
        {
            Tabs = new ObservableCollection<RibbonTab>();
            // A tab knows the ribbon it was added to, and forgets it when removed.
            Tabs.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move) return;
                if (e.OldItems != null)
                    foreach (RibbonTab tab in e.OldItems) tab.RibbonControl = null;
                if (e.NewItems != null)
                    foreach (RibbonTab tab in e.NewItems) tab.RibbonControl = this;
            };
        }

        public ObservableCollection<RibbonTab> Tabs { get; }
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public RibbonControl RibbonControl { get; internal set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();

        public override string ToString() => Id;
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; } = new RibbonPanelSource();

        public override string ToString() => Source?.Id;
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public enum RibbonItemSize
    {
        Standard,
        Large
    }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool ShowText { get; set; } = true;
        public RibbonItemSize Size { get; set; } = RibbonItemSize.Standard;
        public object Tag { get; set; }

        public override string ToString() => Id;
    }

    public class RibbonButton : RibbonItem
    {
    }

    /// <summary>A button with child items; IsSplit false shows it as a plain drop-down list.</summary>
    public class RibbonSplitButton : RibbonButton
    {
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
        public bool IsSplit { get; set; } = true;
        public RibbonItem Current { get; set; }
        public bool IsSynchronizedWithCurrentItem { get; set; } = true;
    }

    public class RibbonTextBox : RibbonItem
    {
        public double MinWidth { get; set; }
        public double ResizableBoxWidth { get; set; }
        public bool AcceptTextOnLostFocus { get; set; }
        public double Width { get; set; }
        public string TextValue { get; set; }
    }

    public class RibbonSeparator : RibbonItem
    {
    }

    /// <summary>Marks where a panel's slide-out part begins; the items after it are in the slide-out.</summary>
    public class RibbonPanelBreak : RibbonItem
    {
    }
}
