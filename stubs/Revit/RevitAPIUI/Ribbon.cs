// Stand-in for the host's UI API (Autodesk.Revit.UI ribbon members and Autodesk.Revit.UI.Events): ribbon tabs,
// panels and items created through UIControlledApplication. Each UI item wraps an item of the AdWindows
// stand-in's ribbon (ComponentManager.Ribbon), which the non-public getRibbonItem() returns, as callers reach
// it by reflection. Item ids read "CustomCtrl_%tab%panel%name" and children add "%child", so the text after the
// last '%' is the item's name. The image members are typed ImageSource but keep their value in an object field,
// so the classes load where WPF is absent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using AW = Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        internal const string AddInsTabName = "Add-Ins";

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName))
            {
                throw new ArgumentNullException(nameof(tabName));
            }
            if (RibbonModel.FindTab(tabName) != null)
            {
                throw new ArgumentException($"A tab named '{tabName}' already exists.", nameof(tabName));
            }
            AW.ComponentManager.Ribbon.Tabs.Add(new AW.RibbonTab { Id = tabName, Title = tabName });
        }

        /// <summary>Creates a panel on the Add-Ins tab.</summary>
        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            if (RibbonModel.FindTab(AddInsTabName) == null)
            {
                AW.ComponentManager.Ribbon.Tabs.Add(new AW.RibbonTab { Id = AddInsTabName, Title = AddInsTabName });
            }
            return CreateRibbonPanel(AddInsTabName, panelName);
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (string.IsNullOrEmpty(panelName))
            {
                throw new ArgumentNullException(nameof(panelName));
            }
            var tab = RibbonModel.FindTab(tabName) ?? throw new ArgumentException($"There is no tab named '{tabName}'.", nameof(tabName));
            if (tab.Panels.Any(p => p.Source.Id == panelName))
            {
                throw new ArgumentException($"The tab '{tabName}' already has a panel named '{panelName}'.", nameof(panelName));
            }
            var awPanel = new AW.RibbonPanel { Source = new AW.RibbonPanelSource { Id = panelName, Title = panelName } };
            tab.Panels.Add(awPanel);
            return RibbonModel.Wrap(tab, awPanel);
        }

        public List<RibbonPanel> GetRibbonPanels()
        {
            return GetRibbonPanels(AddInsTabName);
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            var tab = RibbonModel.FindTab(tabName) ?? throw new ArgumentException($"There is no tab named '{tabName}'.", nameof(tabName));
            return tab.Panels.Select(p => RibbonModel.Wrap(tab, p)).ToList();
        }
    }

    /// <summary>Finds tabs on the ribbon and keeps one UI wrapper per ribbon panel and per ribbon item.</summary>
    internal static class RibbonModel
    {
        private static readonly ConditionalWeakTable<AW.RibbonPanel, RibbonPanel> Panels = new ConditionalWeakTable<AW.RibbonPanel, RibbonPanel>();
        private static readonly ConditionalWeakTable<AW.RibbonItem, RibbonItem> Items = new ConditionalWeakTable<AW.RibbonItem, RibbonItem>();

        internal static AW.RibbonTab FindTab(string tabName)
        {
            return AW.ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == tabName);
        }

        internal static RibbonPanel Wrap(AW.RibbonTab tab, AW.RibbonPanel awPanel)
        {
            return Panels.GetValue(awPanel, p => new RibbonPanel(tab, p));
        }

        internal static void Register(RibbonItem item)
        {
            Items.Remove(item.AwItem);
            Items.Add(item.AwItem, item);
        }

        /// <summary>The UI item of a ribbon item; one made elsewhere gets a wrapper of its kind.</summary>
        internal static RibbonItem Wrap(AW.RibbonItem awItem)
        {
            return Items.GetValue(awItem, item =>
            {
                switch (item)
                {
                    case AW.RibbonSplitButton split:
                        return split.IsSplit ? new SplitButton(split) : new PulldownButton(split);
                    case AW.RibbonTextBox textBox:
                        return new TextBox(textBox);
                    default:
                        return new PushButton(item, null, null);
                }
            });
        }

        /// <summary>Items that callers see: separators and slide-out breaks are layout only.</summary>
        internal static bool IsItem(AW.RibbonItem awItem)
        {
            return !(awItem is AW.RibbonSeparator) && !(awItem is AW.RibbonPanelBreak);
        }

        internal static string NameOf(string id)
        {
            if (id == null)
            {
                return null;
            }
            return id.Substring(id.LastIndexOf('%') + 1);
        }

        /// <summary>Makes the ribbon item for the data, with the given id, and its UI wrapper.</summary>
        internal static RibbonItem Create(RibbonItemData data, string id)
        {
            RibbonItem item;
            switch (data)
            {
                case PushButtonData push:
                    item = new PushButton(new AW.RibbonButton(), push.AssemblyName, push.ClassName);
                    break;
                case SplitButtonData _:
                    item = new SplitButton(new AW.RibbonSplitButton { IsSplit = true });
                    break;
                case PulldownButtonData _:
                    item = new PulldownButton(new AW.RibbonSplitButton { IsSplit = false });
                    break;
                case TextBoxData _:
                    item = new TextBox(new AW.RibbonTextBox());
                    break;
                default:
                    throw new ArgumentException("Unknown kind of ribbon item data.", nameof(data));
            }
            var awItem = item.AwItem;
            awItem.Id = id;
            awItem.Text = (data as ButtonData)?.Text ?? data.Name;
            item.ItemText = awItem.Text;
            item.ToolTip = data.ToolTip;
            item.LongDescription = data.LongDescription;
            Register(item);
            return item;
        }
    }

    public class RibbonPanel
    {
        private readonly AW.RibbonTab tab;
        private readonly AW.RibbonPanel awPanel;

        internal RibbonPanel(AW.RibbonTab tab, AW.RibbonPanel awPanel)
        {
            this.tab = tab;
            this.awPanel = awPanel;
        }

        public string Name => awPanel.Source.Id;

        public string Title
        {
            get => awPanel.Source.Title;
            set => awPanel.Source.Title = value;
        }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            CheckNewName(itemData);
            var item = RibbonModel.Create(itemData, ItemId(itemData.Name));
            awPanel.Source.Items.Add(item.AwItem);
            return item;
        }

        public void AddSeparator()
        {
            awPanel.Source.Items.Add(new AW.RibbonSeparator());
        }

        /// <summary>Starts the panel's slide-out: the items added after this call go there.</summary>
        public void AddSlideOut()
        {
            if (awPanel.Source.Items.OfType<AW.RibbonPanelBreak>().Any())
            {
                throw new InvalidOperationException("The panel already has a slide-out.");
            }
            awPanel.Source.Items.Add(new AW.RibbonPanelBreak());
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
        {
            return AddStacked(item1, item2);
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
        {
            return AddStacked(item1, item2, item3);
        }

        public IList<RibbonItem> GetItems()
        {
            return awPanel.Source.Items.Where(RibbonModel.IsItem).Select(RibbonModel.Wrap).ToList();
        }

        private IList<RibbonItem> AddStacked(params RibbonItemData[] data)
        {
            foreach (var itemData in data)
            {
                CheckNewName(itemData);
                if (itemData is SplitButtonData)
                {
                    throw new ArgumentException("A split button cannot be stacked.");
                }
            }
            if (data.Select(d => d.Name).Distinct().Count() != data.Length)
            {
                throw new ArgumentException("Stacked items need different names.");
            }
            var items = data.Select(d => RibbonModel.Create(d, ItemId(d.Name))).ToList();
            foreach (var item in items)
            {
                awPanel.Source.Items.Add(item.AwItem);
            }
            return items;
        }

        private void CheckNewName(RibbonItemData itemData)
        {
            if (itemData == null)
            {
                throw new ArgumentNullException(nameof(itemData));
            }
            if (string.IsNullOrEmpty(itemData.Name))
            {
                throw new ArgumentException("A ribbon item needs a name.");
            }
            if (GetItems().Any(i => i.Name == itemData.Name))
            {
                throw new ArgumentException($"The panel '{Name}' already has an item named '{itemData.Name}'.");
            }
        }

        private string ItemId(string name)
        {
            return $"CustomCtrl_%{tab.Id}%{Name}%{name}";
        }
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(AW.RibbonItem awItem)
        {
            AwItem = awItem;
        }

        internal AW.RibbonItem AwItem { get; }

        public string Name => RibbonModel.NameOf(AwItem.Id);

        /// <summary>
        /// In this stub the text lives only on the wrapper: RibbonModel.Create copies it in once,
        /// and setting it later leaves the ribbon item's Text as it was, unlike Revit, where
        /// changing ItemText changes the label shown on the ribbon.
        /// </summary>
        public string ItemText { get; set; }

        /// <summary>
        /// ToolTip and LongDescription are likewise kept only on the wrapper and never reach the
        /// ribbon item in this stub, unlike Revit, which shows them in the item's tooltip.
        /// </summary>
        public string ToolTip { get; set; }

        public string LongDescription { get; set; }

        public bool Enabled
        {
            get => AwItem.IsEnabled;
            set => AwItem.IsEnabled = value;
        }

        public bool Visible
        {
            get => AwItem.IsVisible;
            set => AwItem.IsVisible = value;
        }

        /// <summary>The ribbon item behind this UI item (reached by reflection).</summary>
        internal AW.RibbonItem getRibbonItem()
        {
            return AwItem;
        }
    }

    public abstract class RibbonButton : RibbonItem
    {
        internal RibbonButton(AW.RibbonItem awItem) : base(awItem)
        {
        }
    }

    /// <summary>A button that runs the command class ClassName of the assembly AssemblyName.</summary>
    public class PushButton : RibbonButton
    {
        internal PushButton(AW.RibbonItem awItem, string assemblyName, string className) : base(awItem)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    /// <summary>A button that drops down a list of push buttons.</summary>
    public class PulldownButton : RibbonButton
    {
        internal PulldownButton(AW.RibbonSplitButton awItem) : base(awItem)
        {
        }

        internal AW.RibbonSplitButton AwSplitButton => (AW.RibbonSplitButton)AwItem;

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (buttonData == null)
            {
                throw new ArgumentNullException(nameof(buttonData));
            }
            var button = (PushButton)RibbonModel.Create(buttonData, AwItem.Id + "%" + buttonData.Name);
            AwSplitButton.Items.Add(button.AwItem);
            if (AwSplitButton.Current == null)
            {
                AwSplitButton.Current = button.AwItem;
            }
            return button;
        }

        public void AddSeparator()
        {
            AwSplitButton.Items.Add(new AW.RibbonSeparator());
        }

        public IList<PushButton> GetItems()
        {
            return AwSplitButton.Items.Where(RibbonModel.IsItem).Select(RibbonModel.Wrap).OfType<PushButton>().ToList();
        }
    }

    /// <summary>A pulldown whose face runs its current button.</summary>
    public class SplitButton : PulldownButton
    {
        internal SplitButton(AW.RibbonSplitButton awItem) : base(awItem)
        {
        }

        public PushButton CurrentButton
        {
            get => AwSplitButton.Current == null ? null : RibbonModel.Wrap(AwSplitButton.Current) as PushButton;
            set
            {
                if (value == null || !AwSplitButton.Items.Contains(value.AwItem))
                {
                    throw new ArgumentException("The current button must be one of the split button's items.");
                }
                AwSplitButton.Current = value.AwItem;
            }
        }

        public bool IsSynchronizedWithCurrentItem
        {
            get => AwSplitButton.IsSynchronizedWithCurrentItem;
            set => AwSplitButton.IsSynchronizedWithCurrentItem = value;
        }
    }

    public class TextBox : RibbonItem
    {
        internal TextBox(AW.RibbonTextBox awItem) : base(awItem)
        {
        }

        private AW.RibbonTextBox AwTextBox => (AW.RibbonTextBox)AwItem;

        /// <summary>
        /// PromptText, SelectTextOnFocus and ShowImageAsButton are only stored here and change
        /// nothing on the ribbon text box in this stub, unlike Revit, where they set the box's
        /// prompt text and how it behaves.
        /// </summary>
        public string PromptText { get; set; }

        public bool SelectTextOnFocus { get; set; }

        public bool ShowImageAsButton { get; set; }

        public double Width
        {
            get => AwTextBox.Width;
            set => AwTextBox.Width = value;
        }

        /// <summary>The entered text.</summary>
        public object Value
        {
            get => AwTextBox.TextValue;
            set => AwTextBox.TextValue = value?.ToString();
        }

        public event EventHandler<Events.TextBoxEnterPressedEventArgs> EnterPressed;

        /// <summary>Called by the host when the user presses Enter in the box: takes the text and raises EnterPressed.</summary>
        public void EnterText(string text)
        {
            Value = text;
            EnterPressed?.Invoke(this, new Events.TextBoxEnterPressedEventArgs());
        }
    }

    public abstract class RibbonItemData
    {
        private object toolTipImage;

        internal RibbonItemData(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string ToolTip { get; set; }

        public string LongDescription { get; set; }

        /// <summary>
        /// The tooltip image is stored but RibbonModel.Create never passes it on, so no item made
        /// in this stub gets it, unlike Revit, which shows it in the item's tooltip.
        /// </summary>
        public ImageSource ToolTipImage
        {
            get => (ImageSource)toolTipImage;
            set => toolTipImage = value;
        }
    }

    public abstract class ButtonData : RibbonItemData
    {
        private object image;
        private object largeImage;

        internal ButtonData(string name, string text) : base(name)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>
        /// Image and LargeImage are kept on the data only: RibbonModel.Create does not copy them,
        /// so buttons made in this stub carry no image, unlike Revit, which draws the small or
        /// large image on the button.
        /// </summary>
        public ImageSource Image
        {
            get => (ImageSource)image;
            set => image = value;
        }

        public ImageSource LargeImage
        {
            get => (ImageSource)largeImage;
            set => largeImage = value;
        }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public class TextBoxData : RibbonItemData
    {
        private object image;

        public TextBoxData(string name) : base(name)
        {
        }

        public ImageSource Image
        {
            get => (ImageSource)image;
            set => image = value;
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class TextBoxEnterPressedEventArgs : EventArgs
    {
    }
}
