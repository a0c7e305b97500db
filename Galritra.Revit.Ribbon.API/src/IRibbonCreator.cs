namespace Galritra.Revit.Ribbon.API
{
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Builds, rebuilds and deletes ribbon tabs from <see cref="Ribbon"/> definitions. Initialize must be called
    /// first.
    /// </summary>
    public interface IRibbonCreator
    {
        /// <summary>
        /// Text box Enter handlers by ribbon item name; set before CreateRibbons.
        /// </summary>
        Dictionary<string, EventHandler<Autodesk.Revit.UI.Events.TextBoxEnterPressedEventArgs>> TextBoxEvents { get; set; }

        /// <summary>
        /// The favourites pulldown, found while the ribbons are built.
        /// </summary>
        Autodesk.Revit.UI.RibbonItem FavoriteItem { get; set; }

        Result CreateRibbons(List<Ribbon> ribbons);

        Result UpdateRibbons(List<Ribbon> ribbons);

        Result DeleteRibbons(List<Ribbon> ribbons);

        Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item);

        void Initialize(UIControlledApplication application, string mainDllFileName, string appPath);

        void Initialize(UIControlledApplication application, string mainDllFileName, string appPath, string controlPrefix);

        Result UpdateFavoritesMenu(Autodesk.Revit.UI.RibbonItem favoriteItem, IList<Button> favoriteButtons);
    }
}
