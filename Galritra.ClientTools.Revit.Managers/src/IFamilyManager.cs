using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;

using Galritra.ClientTools.Revit.Models;

using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Service for family and type handling: lookup, loading, activation, placement and part type
    /// resolution.
    /// </summary>
    public interface IFamilyManager
    {
        /// <summary>
        /// Get all families of the document
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        IList<Family> GetFamilies(Document document);


        /// <summary>
        /// Get the familyName of a given element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="typeElement"></param>
        /// <returns></returns>
        string GetFamilyName(Element element, Element typeElement);

        /// <summary>
        /// Get the family in a document by given familyName or null if not found
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyName"></param>
        /// <returns></returns>
        Family GetExistingFamily(Document document, string familyName);


        /// <summary>
        /// Get the family symbol from a document family by family name and symbol name or null if not found
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyName"></param>
        /// <param name="symbolName"></param>
        /// <returns></returns>
        FamilySymbol GetFamilySymbolFromFamily(Document document, string familyName, string symbolName);


        /// <summary>
        /// Get a family symbol from a family by its name or null if not found
        /// </summary>
        /// <param name="family"></param>
        /// <param name="symbolName"></param>
        /// <returns></returns>
        FamilySymbol GetFamilySymbolFromFamily(Family family, string symbolName);


        /// <summary>
        /// Get all FamilySymbols of the document
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        IList<FamilySymbol> GetFamilySymbols(Document document);

        /// <summary>
        /// Get all FamilySymbols (symbol types) of a family
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        IList<FamilySymbol> GetFamilySymbols(Family family);


        /// <summary>
        /// Get FamilySymbols by given familyName
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyName"></param>
        /// <returns></returns>
        IList<FamilySymbol> GetFamilySymbolsWithFamilyName(Document document, string familyName);


        /// <summary>
        /// Create family symbols if not existing
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeInfo"></param>
        /// <returns></returns>
        ElementType LoadTypes(Document document, IEnumerable<TypeData> typeInfo);


        /// <summary>
        /// Get a symbol from a family by its symbol name or null if not found
        /// </summary>
        /// <param name="family"></param>
        /// <param name="symbolName"></param>
        /// <returns></returns>
        FamilySymbol GetSymbolFromFamily(Family family, string symbolName);

        /// <summary>
        /// Activates a family symbol; the result tells whether this succeeded, and callers should
        /// check it before placing instances of the symbol.
        /// </summary>
        bool ActivateFamilySymbol(FamilySymbol familySymbol);


        /// <summary>
        /// Draw a CE symbol into revit modell
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="level"></param>
        /// <param name="instancePlacement"></param>
        /// <param name="idParameterName"></param>
        /// <returns></returns>
        FamilyInstance DrawSymbol(FamilySymbol familySymbol, Level level, InstancePlacement instancePlacement, string idParameterName);


        /// <summary>
        /// Gets or creates the family symbol described by partDefinition; problems are added to
        /// errorMessages so the caller can report all of them together.
        /// </summary>
        FamilySymbol GetOrCreateFamilySymbol(Document document, PartDefinition partDefinition, string idParameterName, IList<string> errorMessages);


        /// <summary>
        /// Resolves the PartType from a placed instance; the overload below reads it from the
        /// symbol instead.
        /// </summary>
        PartType GetRvtPartType(FamilyInstance familyInstance);


        PartType GetRvtPartType(FamilySymbol familySymbol);
    }
}
