/*
 * Looks up, loads, creates and places Revit families and their types (family symbols) for part and
 * placement models. Query methods build FilteredElementCollector queries and match names.
 * GetOrCreateFamilySymbol resolves a PartDefinition to an existing or duplicated type, writing
 * parameter values, materials and a lookup table name, while LoadTypes loads family files and sets
 * type parameters through SetType. DrawSymbol activates a type and creates an instance according
 * to the family's placement type, then moves and displaces it and writes level and placement
 * parameters. Most public methods run inside a monitored execution block that records parameters
 * and timing and logs exceptions instead of rethrowing, so callers see null, empty or false
 * results on failure.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Galritra.Logging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.Provider;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Holds no state of its own beyond the injected collaborators, so each call works only on the
    /// Revit objects passed to it.
    /// </summary>
    internal class FamilyManager : IFamilyManager
    {
        /// <summary>
        /// Supplies the monitored blocks that wrap most methods; each block records the call's
        /// parameters and timing and receives any logged exception.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        /// <summary>
        /// Reads and writes parameter values on families, types and instances; every parameter
        /// lookup by name or built-in id goes through it.
        /// </summary>
        private readonly IParameterManager parameterManager;
        /// <summary>
        /// Used only to build the string rule that filters family types by family name.
        /// </summary>
        private readonly IRevitProvider revitProvider;

        /// <summary>
        /// Applies the placement's position to a new instance in DrawSymbol.
        /// </summary>
        private readonly IDisplacementManager displacementManager;
        /// <summary>
        /// Finds levels, materials and element faces, and creates materials.
        /// </summary>
        private readonly IElementManager elementManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyManager"/> class.
        /// </summary>
        public FamilyManager(IMonitoredExecutionContext monitoredExecutionContext, IParameterManager parameterManager,
                                 IDisplacementManager displacementManager, IElementManager elementManager, IRevitProvider revitProvider)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.parameterManager = parameterManager;
            this.revitProvider = revitProvider;
            this.elementManager = elementManager;
            this.displacementManager = displacementManager;
        }

        /// <summary>Get a list of all families that have been loaded into a document.</summary>
        /// <param name="document">The Revit document to be interrogated</param>
        /// <returns>
        /// A list of all family objects loaded into the supplied Revit document.
        /// </returns>
        public IList<Family> GetFamilies(Document document)
        {
            // The collector gathers every Family element in the document; a failure is logged and
            // yields null rather than an empty list, so callers such as LoadTypes must expect
            // null.
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithTiming())
            {
                try
                {
                    return new FilteredElementCollector(document)
                        .WherePasses(new ElementClassFilter(typeof(Family)))
                        .Cast<Family>()
                        .ToList();
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>Get the family name of the supplied Revit element.</summary>
        /// <param name="element">The Revit element to get the family name for.</param>
        /// <param name="typeElement">The Revit type element to get the family name for.</param>
        /// <returns>Family name of the Revit element.</returns>
        public string GetFamilyName(Element element, Element typeElement)
        {
            // Starts empty so the method returns an empty string when no branch applies or when an
            // exception is logged.
            string familyName = string.Empty;
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(element), element)
                                         .WithParameter(nameof(typeElement), typeElement)
                                         .WithTiming())
            {
                try
                {
                    // A null element throws here; the exception is logged and the empty result is
                    // returned.
                    var category = element.Category;
                    // With a type element the family name comes from its built-in family-name
                    // parameter, and the element's own Name is a fallback used only when the
                    // element has a category. Example: a type whose parameter holds "Pipe Elbow"
                    // gives "Pipe Elbow", while an element with no category and no type gives "".
                    if (typeElement != null)
                    {
                        var familyNameParam = typeElement.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM);
                        if (familyNameParam != null)
                            familyName = familyNameParam.AsString();
                        else if (category != null)
                            familyName = element.Name;
                    }
                    else if (category != null)
                    {
                        familyName = element.Name;
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familyName;
            }
        }

        /// <summary>Get an existing family from a document.</summary>
        /// <param name="document">document to be searched.</param>
        /// <param name="familyName">
        /// the string name of the family.  If the family name ends with '.rfa'
        /// the .rfa portion of the name will be removed.  If nothing is supplied
        /// null will be returned.
        /// </param>
        /// <returns>The family object or null.</returns>
        public Family GetExistingFamily(Document document, string familyName)
        {
            Family retVal = null;
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(familyName), familyName)
                                         .WithTiming())
            {
                // Null or empty names return null before any search is made.
                if (string.IsNullOrEmpty(familyName))
                {
                    return retVal;
                }

                // The check is case-sensitive, so "Pipe.rfa" becomes "Pipe" while "Pipe.RFA" is
                // searched as given; GetFileNameWithoutExtension also drops any folder, so
                // "C:\lib\Pipe.rfa" becomes "Pipe".
                if (familyName.EndsWith(".rfa"))
                {
                    familyName = Path.GetFileNameWithoutExtension(familyName);
                }

                try
                {
                    // Name matching is exact and case-sensitive and runs in memory after the class
                    // filter; when several families share the name, the first in collector order
                    // is returned.
                    var families = new FilteredElementCollector(document).OfClass(typeof(Family))
                                                                         .Where(element => element.Name == familyName)
                                                                         .Cast<Family>()
                                                                         .ToList();

                    if (families is null || families.Count == 0)
                        return retVal;

                    return families.First();
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }
            }

            return retVal;
        }

        /// <summary>Get family symbol from family object.</summary>
        /// <param name="family">family object to search.</param>
        /// <param name="symbolName">The name of the family symbol (or, was there originally a family type here).</param>
        /// <returns>A family symbol (or was there originally a family type here).</returns>
        public FamilySymbol GetFamilySymbolFromFamily(Family family, string symbolName)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(family), family)
                                         .WithParameter(nameof(symbolName), symbolName)
                                         .WithTiming())
            {
                FamilySymbol familySymbol = null;
                try
                {
                    // A null family returns null without touching any document.
                    if (family != null)
                    {
                        Document document = family.Document;

                        // If no name matches, null is returned.
                        foreach (var ID in family.GetFamilySymbolIds())
                        {
                            // The cast yields null for ids that do not resolve to a FamilySymbol,
                            // and those are skipped; names compare case-insensitively under the
                            // invariant culture, so "TYPE 1" matches "Type 1".
                            var candidate = document.GetElement(ID) as FamilySymbol;

                            if (candidate != null && candidate.Name.Equals(symbolName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                familySymbol = candidate;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familySymbol;
            }
        }

        /// <summary>Gets the family symbol from family.</summary>
        /// <param name="document">The document.</param>
        /// <param name="familyName">Name of the family.</param>
        /// <param name="symbolName">Name of the symbol.</param>
        public FamilySymbol GetFamilySymbolFromFamily(Document document, string familyName, string symbolName)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(familyName), familyName)
                                         .WithParameter(nameof(symbolName), symbolName)
                                         .WithTiming())
            {
                try
                {
                    // The family-name filter, including its .rfa trimming, is delegated to
                    // GetFamilySymbolsWithFamilyName; the first type whose name matches
                    // case-insensitively is returned, and no match gives null.
                    var familySymbols = this.GetFamilySymbolsWithFamilyName(document, familyName);
                    return familySymbols.FirstOrDefault(familySymbol => familySymbol.Name.Equals(symbolName, StringComparison.InvariantCultureIgnoreCase));
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>Get all family symbols (was there originally family types here) in a document.</summary>
        /// <param name="document">The Revit document to be searched.</param>
        /// <returns>A list of family symbols (or, was there originally here a family types).</returns>
        public IList<FamilySymbol> GetFamilySymbols(Document document)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithTiming())
            {
                try
                {
                    // Returns every FamilySymbol in the document across all families, or null if
                    // the query throws.
                    return new FilteredElementCollector(document).WherePasses(new ElementClassFilter(typeof(FamilySymbol)))
                                                                 .Cast<FamilySymbol>()
                                                                 .ToList();
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>Get a list of family symbols (was there family types) from a Revit family object.</summary>
        /// <param name="family">Revit family object to search.</param>
        /// <returns>A list of family symbols (or, was there family types).</returns>
        public IList<FamilySymbol> GetFamilySymbols(Family family)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(family), family)
                                         .WithTiming())
            {
                // Created before the try so that a null family or a failure part way through the
                // loop returns the symbols gathered so far instead of null.
                List<FamilySymbol> familySymbols = new List<FamilySymbol>();
                try
                {
                    if (family != null)
                    {
                        Document document = family.Document;

                        foreach (var ID in family.GetFamilySymbolIds())
                        {
                            // The as cast adds null for any id that does not resolve to a
                            // FamilySymbol, so the list can hold null entries.
                            familySymbols.Add(document.GetElement(ID) as FamilySymbol);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familySymbols;
            }
        }

        /// <summary>Gets all family symbols that have a named family.</summary>
        /// <param name="document">The Revit document to be searched.</param>
        /// <param name="familyName">
        /// Name of the family.  If the family name ends with '.rfa'
        /// the .rfa portion of the name will be removed.
        /// </param>
        public IList<FamilySymbol> GetFamilySymbolsWithFamilyName(Document document, string familyName)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(familyName), familyName)
                                         .WithTiming())
            {
                // Stays empty when the query throws, so callers always get a list and can test its
                // Count.
                var familySymbols = new List<FamilySymbol>();
                try
                {
                    // Restricts the collector to element types of class FamilySymbol; the name
                    // filter below is added only when a name is supplied, so a null or empty name
                    // returns every family type in the document.
                    FilteredElementCollector filter = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol))
                                                                                            .WhereElementIsElementType();
                    if (filter != null)
                    {
                        if (!string.IsNullOrEmpty(familyName))
                        {
                            // Unlike GetExistingFamily, only the last four characters are cut and
                            // any folder stays: "Pipe.rfa" gives "Pipe" but "C:\lib\Pipe.rfa"
                            // gives "C:\lib\Pipe".
                            if (familyName.EndsWith(".rfa"))
                            {
                                familyName = familyName.Substring(0, familyName.Length - 4);
                            }

                            // The rule compares each type's built-in family-name parameter with
                            // the name using FilterStringEquals, so matching happens inside the
                            // collector rather than in memory.
                            ParameterValueProvider provider =
                                new ParameterValueProvider(new ElementId(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM));
                            ElementParameterFilter familyNameFilter =
                                new ElementParameterFilter(revitProvider.GetFilterStringRule(provider,
                                                                                             new FilterStringEquals(),
                                                                                             familyName,
                                                                                             false));
                            // WherePasses narrows this same collector, so discarding its return
                            // value still applies the filter before the Cast below enumerates the
                            // results.
                            _ = filter.WherePasses(familyNameFilter);
                        }

                        familySymbols = filter.Cast<FamilySymbol>().ToList();
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familySymbols;
            }
        }

        /// <summary>
        /// Gets or creates a revit family symbol from a supplied model of a part.
        /// If the family symbol already exists in the document and has
        /// all the correct properties associate with the supplied model.
        /// </summary>
        /// <param name="document">The Revit document.</param>
        /// <param name="partDefinition">The model of the part.</param>
        /// <param name="idParameterName">Parameter name to be updated with the id number from the supplied part model.</param>
        /// <param name="errorMessages">List to receive error messages.</param>
        /// <returns>A Revit FamilySymbol or null if no family is found.</returns>
        public FamilySymbol GetOrCreateFamilySymbol(Document document, PartDefinition partDefinition, string idParameterName, IList<string> errorMessages)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(partDefinition), partDefinition)
                                         .WithParameter(nameof(idParameterName), idParameterName)
                                         .WithParameter(nameof(errorMessages), errorMessages)
                                         .WithTiming())
            {
                FamilySymbol familySymbol = null;
                try
                {
                    // Null inputs end the call with null and without adding any error message.
                    if (document is null || partDefinition is null)
                        return familySymbol;

                    // A null list is replaced by a local one, so messages added later are not seen
                    // by a caller that passed null.
                    errorMessages ??= new List<string>();
                    string familyName = partDefinition.GetFamilyName();
                    // The part's family name selects the candidate types; an empty result is
                    // reported and ends the call before any material or parameter is touched.
                    var familySymbols = this.GetFamilySymbolsWithFamilyName(document, familyName);

                    if (familySymbols.Count.Equals(0))
                    {
                        errorMessages.Add($"Family {familyName} not present in model");
                        return familySymbol;
                    }

                    // The id entry is appended on every call, carrying the part's Id as a single
                    // text value; the branch for a reused type looks it up again by this name.
                    partDefinition.Parameters ??= new List<ParameterInfo>();
                    if (!string.IsNullOrEmpty(idParameterName))
                    {
                        partDefinition.Parameters.Add(new ParameterInfo
                        {
                            Name = idParameterName, Type = ParameterType.Text, ValueType = ParameterValueType.Single, Value = partDefinition.Id
                        });
                    }

                    // Runs before parameters are set because it rewrites material placeholders
                    // such as "%M1%" into "%<material UniqueId>%", the form the element-reference
                    // handling below converts into an ElementId.
                    CreatePartDefinitionMaterials(document, partDefinition);

                    var typeName = partDefinition.GetTypeName();
                    // An existing type whose name matches case-insensitively is reused; only when
                    // none matches is a new type created and every part parameter written to it.
                    familySymbol = familySymbols.FirstOrDefault(item => item.Name.Equals(typeName, StringComparison.InvariantCultureIgnoreCase));
                    // Failures to set parameters with these two names are not added to
                    // errorMessages.
                    var excludeSetParmsNames = new List<string> { "FamilyName", "TypeName" };
                    if (familySymbol is null && familySymbols.Count > 0)
                    {
                        // The new type duplicates the last matching type under the part's type
                        // name, so it starts with that type's values and only the supplied
                        // parameters change.
                        familySymbol = familySymbols.LastOrDefault().Duplicate(typeName) as FamilySymbol;
                        // Accepts a GUID, optionally in braces, followed by a hyphen and eight hex
                        // digits, the shape of a Revit element UniqueId; values of any other shape
                        // are passed on unchanged.
                        Regex regEx = new Regex("^[{]?[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}-[0-9a-fA-F]{8}[}]?$");

                        // Each parameter is looked up on the new type; one the type lacks counts
                        // as a failure and is reported unless its name is excluded.
                        foreach (var parm in partDefinition.Parameters)
                        {
                            var successful = false;
                            var symbolParameter = parameterManager.GetParameter(familySymbol, parm.Name);
                            if (symbolParameter != null)
                            {
                                if (parm.ValueType == ParameterValueType.Element)
                                {
                                    // Element-valued parameters marked with percent signs carry a
                                    // UniqueId: every "%" is removed, and if the rest matches the
                                    // pattern and resolves to an element in the document, the
                                    // value is replaced by that element's ElementId before it is
                                    // set.
                                    if (parm.Value != null && parm.Value.ToString().StartsWith("%"))
                                    {
                                        string uId = parm.Value.ToString().Replace("%", "");
                                        if (regEx.IsMatch(uId))
                                        {
                                            ElementId eId = document.GetElement(uId)?.Id;

                                            if (eId != null)
                                            {
                                                parm.Value = eId;
                                            }
                                        }
                                    }
                                }

                                // The boolean returned here decides whether an error is reported
                                // below.
                                successful = parameterManager.SetParameterValue(symbolParameter, parm.Value);
                            }
                            if (!successful && !excludeSetParmsNames.Contains(parm.Name))
                            {
                                errorMessages.Add($"Unable to set parameter {parm.Name} for family type {familyName} - {typeName}");
                            }
                        }

                        // The lookup table name comes from a part parameter named LookupTableName
                        // in any case; it is applied only to newly duplicated types.
                        string lookupTableName = partDefinition.Parameters.Where(item => item.Name.Equals("LookupTableName", StringComparison.InvariantCultureIgnoreCase))
                                                                          .FirstOrDefault()
                                                                         ?.Value?.ToString();

                        if (!string.IsNullOrEmpty(lookupTableName))
                        {
                            // The table must already exist in the family's size table manager; its
                            // name is then written to the type's uob_MC_csv parameter, or to
                            // Lookup Table Name when the first is absent, and a missing table or
                            // parameter is reported instead.
                            var manager = FamilySizeTableManager.GetFamilySizeTableManager(document, familySymbol.Family.Id);

                            bool hasTable = manager.HasSizeTable(lookupTableName);
                            if( hasTable )
                            {
                                var parm = parameterManager.GetParameter(familySymbol, "uob_MC_csv");
                                if (parm is null)
                                {
                                    parm = parameterManager.GetParameter(familySymbol, "Lookup Table Name");
                                }
                                if (parm != null)
                                {
                                    parameterManager.SetParameterValue(parm, lookupTableName);
                                }
                                else
                                {
                                    errorMessages.Add($"Unable to set Lookup table {lookupTableName} in parameter(s) 'uob_MC_csv' or 'Lookup Table Name' for family {familyName}.");
                                }
                            }
                            else
                            {
                                errorMessages.Add($"Lookup table {lookupTableName} not available in {familyName}.");
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(idParameterName))
                    {
                        // For a reused type only the id parameter is refreshed, taking the first
                        // entry whose name equals idParameterName exactly; the entry appended
                        // earlier means one is always present.
                        var part = partDefinition.Parameters.Where(item => item.Name.Equals(idParameterName))
                                                            .FirstOrDefault();
                        var parm = parameterManager.GetParameter(familySymbol, part.Name);

                        if (parm != null)
                        {
                            parameterManager.SetParameterValue(parm, part.Value);
                        }
                    }

                    // The integer id of the chosen or created type is written back to the part and
                    // to each of its instances, linking the model to the Revit type.
                    if (familySymbol is not null)
                    {
                        partDefinition.E_Id = familySymbol.Id.IntegerValue;
                        if (partDefinition.Instances != null)
                        {
                            foreach (var instance in partDefinition.Instances)
                            {
                                instance.DefinitionId = familySymbol.Id.IntegerValue;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familySymbol;
            }
        }

        /// <summary>
        /// Loads each described family when no family of that name is in the document, then finds
        /// or creates the named type and sets its parameters. SetType runs for every entry whose
        /// family is found or loaded, and the type from the last such call is returned, or null
        /// when there is none or that call failed.
        /// </summary>
        public ElementType LoadTypes(Document document, IEnumerable<TypeData> typeInfo)
        {
            ElementType newType = null;

            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(typeInfo), typeInfo)
                                         .WithTiming())
            {
                // Collects the names of text parameters that a type lacks; one list is shared
                // across all entries of this call.
                var parameterNames = new List<string>();
                // A null or empty sequence is logged as an ArgumentNullException and returns null
                // without touching the document.
                if (typeInfo is null || typeInfo.Count() == 0)
                {
                    _ = executionBlock.LogException(new ArgumentNullException(nameof(typeInfo)));
                    return newType;
                }

                try
                {
                    Family family = null;
                    try
                    {
                        // If GetFamilies returned null, ToList throws here and the inner catch
                        // logs it, so the method returns null.
                        var families = this.GetFamilies(document).ToList();
                        ElementType familySymbol = null;

                        foreach (var type in typeInfo)
                        {
                            // The family name is the file name of the path without its extension,
                            // so "C:\lib\Pipe.rfa" looks for "Pipe", compared case-insensitively
                            // with the families already in the document.
                            var familyName = Path.GetFileNameWithoutExtension(type.Path);

                            family = families.FirstOrDefault(f => f.Name.Equals(familyName, StringComparison.InvariantCultureIgnoreCase));
                            if (family is null)
                            {
                                // Only families not yet present are loaded from the path; the
                                // LoadFamily result is discarded and the out family decides
                                // whether the type is processed.
                                _ = document.LoadFamily(type.Path, new FamilyLoadOption(), out family);
                            }
                            if (family != null)
                            {
                                var symbolIds = family.GetFamilySymbolIds().ToList();
                                // A fresh symbol id list is read for each family and passed to
                                // SetType, which reuses or duplicates a type from that list.
                                familySymbol = SetType(document, type, symbolIds, parameterNames);
                            }
                        }

                        if (familySymbol != null)
                        {
                            newType = familySymbol;
                        }
                    }
                    catch (Exception ex)
                    {
                        _ = executionBlock.LogException(ex);
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }
            }

            return newType;
        }

        /// <summary>Sets a family symbol as active.</summary>
        /// <param name="familySymbol">Symbol to be activated.</param>
        /// <returns>
        /// A boolean result that indicates whether the family symbol is activated within method.
        /// True represents symbol is activated within method and false otherwise.
        /// </returns>
        public bool ActivateFamilySymbol(FamilySymbol familySymbol)
        {
            // Returns true only when this call activated the symbol; null or already-active
            // symbols return false, so false does not mean the symbol is inactive.
            bool retVal = false;
            if (familySymbol == null)
            {
                return retVal;
            }

            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
                retVal = true;
            }

            return retVal;
        }

        /// <summary>Draws a geometry symbol to a document.</summary>
        /// <param name="familySymbol">Family symbol to be drawn.</param>
        /// <param name="level">Level of the symbol to be drawn on</param>
        /// <param name="instancePlacement">
        /// Instance placement information to be applied to the instance of the symbol, this information
        /// will override all other placement information.
        /// </param>
        /// <returns>Family symbol created.</returns>
        public FamilyInstance DrawSymbol(FamilySymbol familySymbol, Level level, InstancePlacement instancePlacement, string idParameterName)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(familySymbol), familySymbol)
                                         .WithParameter(nameof(level), level)
                                         .WithParameter(nameof(instancePlacement), instancePlacement)
                                         .WithTiming())
            {
                FamilyInstance familyInstance = null;
                // Both the type and the placement are required; a null level is allowed and
                // resolved below.
                if (familySymbol == null || instancePlacement == null)
                {
                    return familyInstance;
                }

                try
                {
                    // A missing origin defaults to the project origin and a missing hand
                    // orientation to the X axis; the orientation is used only to lay out a
                    // temporary host wall.
                    XYZ location = instancePlacement.GetOrigin() ?? XYZ.Zero;
                    XYZ orientation = instancePlacement.GetHandOrientation() ?? XYZ.BasisX;

                    // A symbol must be active before Revit can place instances of it; the returned
                    // flag is not needed here.
                    this.ActivateFamilySymbol(familySymbol);
                    Document document = familySymbol.Document;

                    // When no level is given, one is chosen from the origin's elevation; the level
                    // is also written to the level parameters after placement.
                    level ??= this.elementManager.GetLevelForElevation(document, location.Z);
                    // Derived from the family's category for the placement calls that take a
                    // structural type.
                    StructuralType structuralType = this.GetStructuralType(familySymbol);

                    XYZ cutFaceNormal;
                    Line l;

                    // The family's placement type selects which NewFamilyInstance overload is used
                    // and which parts of the placement data matter.
                    switch (familySymbol.Family.FamilyPlacementType)
                    {
                        // Curve-based families are placed along a bound line from the placement's
                        // start point to its end point; points too close together make
                        // Line.CreateBound throw, which is logged and leaves the result null.
                        case FamilyPlacementType.CurveBased:
                        case FamilyPlacementType.CurveBasedDetail:
                            l = Line.CreateBound(instancePlacement.GetLineStart(), instancePlacement.GetLineEnd());
                            familyInstance = document.Create.NewFamilyInstance(l, familySymbol, level, structuralType);
                            break;
                        case FamilyPlacementType.CurveDrivenStructural:
                            l = Line.CreateBound(instancePlacement.GetLineStart(), instancePlacement.GetLineEnd());
                            familyInstance = document.Create.NewFamilyInstance(l, familySymbol, level, structuralType);
                            break;
                        // Hosted and work-plane families need a host: the placement's HostId is
                        // parsed as an integer element id, and a missing or non-numeric id leaves
                        // the host null.
                        case FamilyPlacementType.OneLevelBasedHosted:
                        case FamilyPlacementType.WorkPlaneBased:
                            int hostId = 0;
                            Element host = null;
                            if (!string.IsNullOrEmpty(instancePlacement.HostId) && int.TryParse(instancePlacement.HostId, out hostId))
                            {
                                host = familySymbol.Document.GetElement(new ElementId(hostId));
                            }

                            var wallCreated = false;
                            // Without a host, a wall three feet long is built on the level from
                            // the origin along the hand orientation, serving as a host only for
                            // this placement. Example: origin (10,0,0) with orientation X gives a
                            // wall from (10,0,0) to (13,0,0).
                            if (host is null)
                            {
                                l = Line.CreateBound(location, location.Add(orientation.Multiply(3)));
                                host = Wall.Create(document, l, level.Id, false);
                                _ = ElementTransformUtils.MoveElement(document, host.Id, XYZ.Zero);
                                wallCreated = true;
                            }

                            if (familySymbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBasedHosted)
                            {
                                familyInstance = document.Create.NewFamilyInstance(location, familySymbol, host, level, structuralType);
                            }
                            else if (familySymbol.Family.FamilyPlacementType == FamilyPlacementType.WorkPlaneBased)
                            {
                                Transform hostTransform;
                                // The host's face at the origin, taken in the active view,
                                // supplies the work plane, and its X vector is passed as the
                                // reference direction for the instance.
                                PlanarFace workPlane = this.elementManager.GetElementFaceAtPoint(host.Document.ActiveView, host, location, out hostTransform);

                                if (workPlane != null)
                                {
                                    cutFaceNormal = workPlane.XVector;
                                    familyInstance = document.Create.NewFamilyInstance(workPlane.Reference, location, cutFaceNormal, familySymbol);
                                }
                                else
                                {
                                    // When no face is found at the point, the family is placed on
                                    // the host as a level-based hosted instance instead.
                                    familyInstance = document.Create.NewFamilyInstance(location, familySymbol, host, level, structuralType);
                                }
                            }
                            // Only a wall created in this call is deleted; a host found by HostId
                            // is left in place.
                            if (wallCreated)
                                document.Delete(host.Id);
                            break;
                        case FamilyPlacementType.ViewBased:
                            // View-based families are placed at the origin in the document's
                            // active view.
                            familyInstance = document.Create.NewFamilyInstance(location, familySymbol, document.ActiveView);
                            break;
                        default:
                            // All other placement types use the overload taking the point, level
                            // and structural type.
                            familyInstance = document.Create.NewFamilyInstance(location, familySymbol, level, structuralType);
                            break;
                    }

                    // A missing or no-longer-valid instance returns null without any move or
                    // parameter change.
                    if (familyInstance == null || !familyInstance.IsValidObject)
                    {
                        return null;
                    }

                    // A placement position triggers a zero move followed by the displacement
                    // manager, which applies the placement's location to the instance.
                    if (instancePlacement.Position != null)
                    {
                        // Set element origin to 0,0,0
                        _ = ElementTransformUtils.MoveElement(document, familyInstance.Id, XYZ.Zero);

                        // Apply Location
                        this.displacementManager.Displace(familyInstance, instancePlacement);
                    }

                    // The level is written to five level-related parameters; the results of these
                    // calls are ignored.
                    if (level != null)
                    {
                        this.parameterManager.SetParameterValue(familyInstance, GalritraBuiltInParameter.SCHEDULE_LEVEL, level.Id);
                        this.parameterManager.SetParameterValue(familyInstance, GalritraBuiltInParameter.WALL_BASE_CONSTRAINT, level.Id);
                        this.parameterManager.SetParameterValue(familyInstance, GalritraBuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, level.Id);
                        this.parameterManager.SetParameterValue(familyInstance, GalritraBuiltInParameter.FAMILY_LEVEL_PARAM, level.Id);
                        this.parameterManager.SetParameterValue(familyInstance, GalritraBuiltInParameter.FAMILY_HOST_CONCRETE_LEVEL_PARAM, level.Id);
                    }

                    if (instancePlacement != null)
                    {
                        // The new instance's integer id is written back to the placement, and the
                        // id parameter is appended here as a number, unlike the text entry used
                        // for types.
                        instancePlacement.E_Id = familyInstance.Id.IntegerValue;

                        instancePlacement.Parameters ??= new List<ParameterInfo>();
                        if (!string.IsNullOrEmpty(idParameterName))
                        {
                            instancePlacement.Parameters.Add(new ParameterInfo
                            {
                                Name = idParameterName, Type = ParameterType.Number, ValueType = ParameterValueType.Single, Value = instancePlacement.Id
                            });
                        }

                        // All placement parameters, including the appended id entry, are applied
                        // to the instance in one call.
                        _ = this.parameterManager.SetParameters(familyInstance, instancePlacement);
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }

                return familyInstance;
            }
        }

        /// <summary>Gets a family symbol from a supplied family.</summary>
        /// <param name="family">Family to be searched.</param>
        /// <param name="symbolName">The name of the family symbol to be returned.</param>
        /// <returns>Matching family symbol.</returns>
        public FamilySymbol GetSymbolFromFamily(Family family, string symbolName)
        {
            // Unlike GetFamilySymbolFromFamily, names compare with ==, so the match is exact and
            // case-sensitive; no match returns null.
            var symbols = this.GetFamilySymbols(family);
            foreach (var symbol in symbols)
            {
                if (symbol.Name == symbolName)
                {
                    return symbol;
                }
            }

            return null;
        }

        public PartType GetRvtPartType(FamilyInstance familyInstance)
        {
            // The value -1 cast to PartType is returned whenever there is no instance, no type or
            // no part-type parameter.
            PartType partType = (PartType)(-1);
            if (familyInstance is null)
                return partType;

            var familySymbol = familyInstance.Symbol;
            if (familySymbol is null)
                return partType;

            // Instances delegate to the overload for their type.
            partType = this.GetRvtPartType(familySymbol);
            return partType;
        }

        public PartType GetRvtPartType(FamilySymbol familySymbol)
        {
            PartType partType = (PartType)(-1);
            if (familySymbol is null)
                return partType;

            var family = familySymbol.Family;
            // The part type is read as an integer from the family's own parameter rather than the
            // type's, so all types of one family share it.
            var dataExchangeIdParameter = parameterManager.GetParameter(family, GalritraBuiltInParameter.UOB_DataExchangeID);
            if (dataExchangeIdParameter is null)
                return partType;

            partType = (PartType)dataExchangeIdParameter.AsInteger();
            // A MultiPort family becomes Transition when the type's IfcExportType value reads
            // exactly "TRANSITION"; any other value keeps MultiPort.
            if (partType == PartType.MultiPort)
            {
                var val = parameterManager.GetParameterValue(familySymbol, "IfcExportType");
                if (val != null && val.ToString() == "TRANSITION")
                    partType = PartType.Transition;
            }

            return partType;
        }

        /// <summary>Sets a part definition materials.</summary>
        /// <param name="document">Document for the part.</param>
        /// <param name="partDefinition">Parts definition.</param>
        /// <returns>
        /// A boolean result that indicates whether any materials were created based on the part definition.
        /// True represents materials created successfully, false otherwise.
        /// </returns>
        private bool CreatePartDefinitionMaterials(Document document, PartDefinition partDefinition)
        {
            // Returns true if at least one material was found or created; GetOrCreateFamilySymbol
            // ignores the result.
            bool retVal = false;

            // A single Material is moved into the Materials list and then cleared, so later calls
            // on the same part see only the list.
            if (partDefinition.Material != null)
            {
                // A null or empty list is replaced with a new one before the single material is
                // added.
                if (partDefinition.Materials == null || partDefinition.Materials.Count.Equals(0))
                    partDefinition.Materials = new List<MaterialDefinition>();

                partDefinition.Materials.Add(partDefinition.Material);
                partDefinition.Material = null;
            }

            if (partDefinition.Materials != null &&
                partDefinition.Materials.Count > 0)
            {
                foreach (var materialDef in partDefinition.Materials)
                {
                    // Materials are matched by name first and created from the definition only
                    // when no material has that name.
                    var materialElement = this.elementManager.GetMaterialByName(document, materialDef.Name);
                    if (materialElement is null)
                    {
                        materialElement = this.elementManager.GetOrCreateMaterial(document, materialDef);
                    }

                    if (materialElement != null)
                    {
                        // The material's UniqueId is stored on the definition and replaces its
                        // placeholder: an element parameter holding "%M1%" for a definition with
                        // Id M1 becomes "%<UniqueId>%", which GetOrCreateFamilySymbol later turns
                        // into an ElementId.
                        materialDef.E_UId = materialElement.UniqueId;
                        foreach (var parm in partDefinition.Parameters?.Where(item => item.ValueType == ParameterValueType.Element &&
                                                                                      item.Value?.ToString() == $"%{materialDef.Id}%")
                                             ?? Enumerable.Empty<ParameterInfo>())
                        {
                            parm.Value = $"%{materialElement.UniqueId}%";
                        }

                        // Sub-parts are processed recursively inside the per-material loop, so
                        // each resolved material of this part triggers another pass over every
                        // sub-part.
                        if (partDefinition.SubParts != null)
                        {
                            foreach (var subPart in partDefinition.SubParts)
                            {
                                CreatePartDefinitionMaterials(document, subPart);
                            }
                        }

                        // Instance parameters get the same placeholder rewrite, so placed
                        // instances reference the same material element as the type.
                        if (partDefinition.Instances != null)
                        {
                            foreach (var instance in partDefinition.Instances)
                            {
                                foreach (var parm in instance.Parameters?.Where(item => item.ValueType == ParameterValueType.Element &&
                                                                                        item.Value?.ToString() == $"%{materialDef.Id}%")
                                                     ?? Enumerable.Empty<ParameterInfo>())
                                {
                                    parm.Value = $"%{materialElement.UniqueId}%";
                                }
                            }
                        }

                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>Sets an element material.</summary>
        /// <param name="element">Element to receive the material.</param>
        /// <param name="materialDef">Definition of the material</param>
        /// <returns>
        /// A boolean result that indicates whether the element has had the supplied material added to it.
        /// True represents that the material is added within method and false otherwise.
        /// </returns>
        private bool SetElementMaterial(Element element, MaterialDefinition materialDef)
        {
            bool retVal = false;
            if (element is null || materialDef is null)
                return retVal;

            // The material is looked up or created once; the first writable material-type
            // parameter that accepts its id receives it, and the search then stops.
            var material = this.elementManager.GetOrCreateMaterial(element.Document, materialDef);
            foreach (var parm in element.GetOrderedParameters())
            {
                if (parm.Definition != null && !parm.IsReadOnly && this.parameterManager.GetParameterType(parm.Definition) == GalritraParameterType.Material)
                {
                    var successful = this.parameterManager.SetParameterValue(parm, material.Id);
                    if (successful)
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>Gets a structural type represents the main linear category of a family symbol.</summary>
        /// <param name="familySymbol">Symbol to get structural type for.</param>
        /// <returns>The structural type of the specific family symbol.</returns>
        private StructuralType GetStructuralType(FamilySymbol familySymbol)
        {
            StructuralType retVal = StructuralType.NonStructural;
            // The family's category id is cast to BuiltInCategory; for example, a family in
            // OST_StructuralColumns gives Column, and any category not listed here gives
            // NonStructural.
            var categoryId = (BuiltInCategory)familySymbol.Family.FamilyCategoryId.IntegerValue;

            if (categoryId == BuiltInCategory.OST_StructuralFoundation)
            {
                retVal = StructuralType.Footing;
            }
            else if (categoryId == BuiltInCategory.OST_StructuralColumns)
            {
                retVal = StructuralType.Column;
            }
            else if (categoryId == BuiltInCategory.OST_StructuralFraming)
            {
                retVal = StructuralType.Beam;
            }
            else if (categoryId == BuiltInCategory.OST_StructuralStiffener)
            {
                retVal = StructuralType.UnknownFraming;
            }
            else if (categoryId == BuiltInCategory.OST_StructuralBracePlanReps)
            {
                retVal = StructuralType.Brace;
            }

            return retVal;
        }

        private ElementId GetElmentIdFromName(Document document, string name)
        {
            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(name), name)
                                         .WithTiming())
            {
                try
                {
                    // Searches only elements in the Materials category, comparing names
                    // case-insensitively; no match or an error gives InvalidElementId.
                    var col = new FilteredElementCollector(document).WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials))
                                                                    .ToList();

                    var element = col.FirstOrDefault(e => e.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
                    return element != null ? element.Id : ElementId.InvalidElementId;
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                    return ElementId.InvalidElementId;
                }
            }
        }

        /// <summary>
        /// Reuses or creates the named type among the given symbol ids and writes its text
        /// parameters, returning that type or null when the list is empty or an error is logged.
        /// </summary>
        private ElementType SetType(Document document, TypeData typeData, List<ElementId> familySymbols, List<string> parameternames)
        {
            ElementType newType = null;

            using (var executionBlock = this.monitoredExecutionContext.MonitorMethod(this)
                                         .WithParameter(nameof(document), document)
                                         .WithParameter(nameof(familySymbols), familySymbols)
                                         .WithParameter(nameof(parameternames), parameternames)
                                         .WithTiming())
            {
                try
                {
                    Element element = null;
                    // Looks for a type whose name matches TypeName case-insensitively; the loop
                    // leaves element set to the matching type or, when none matches, to the last
                    // symbol examined.
                    foreach (var ID in familySymbols)
                    {
                        element = document.GetElement(ID);
                        if (element.Name.Equals(typeData.TypeName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            newType = (FamilySymbol)element;
                            break;
                        }
                    }

                    // An empty symbol id list returns null.
                    if (element == null)
                    {
                        return null;
                    }

                    // With no match, the last examined type is duplicated under the requested
                    // name, so the new type starts from that type's values.
                    if (!element.Name.Equals(typeData.TypeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        newType = ((FamilySymbol)element).Duplicate(typeData.TypeName);
                    }

                    // Only entries whose declared type is Text are applied; a name the type lacks
                    // is recorded in parameternames and skipped.
                    foreach (var item in typeData.Parameters)
                    {
                        if (item.Value.Type == ParameterType.Text)
                        {
                            var parameter = this.parameterManager.GetParameter(newType, item.Key);
                            if (parameter is null)
                            {
                                parameternames.Add(item.Key);
                                continue;
                            }

                            var setValue = string.Empty;

                            switch (parameter.StorageType)
                            {
                                // Double and integer storage receive a string normalised through
                                // double parsing: "12.5" stays "12.5", text that does not parse
                                // becomes "0", and "true" or "false" in any case become "1" or "0"
                                // because those checks run after the parse.
                                case StorageType.Double:
                                case StorageType.Integer:
                                    if (double.TryParse(item.Value.Value.ToString(), out var val))
                                    {
                                        setValue = val.ToString();
                                    }

                                    if (string.IsNullOrEmpty(setValue))
                                    {
                                        setValue = "0";
                                    }

                                    if (item.Value.Value.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        setValue = "1";
                                    }

                                    if (item.Value.Value.ToString().Equals("false", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        setValue = "0";
                                    }

                                    _ = this.parameterManager.SetParameterValue(newType, item.Key, setValue);
                                    break;
                                case StorageType.ElementId:
                                    // ElementId storage treats the value as a material name and
                                    // sets the matching material's id, or InvalidElementId when no
                                    // material has that name.
                                    _ = this.parameterManager.SetParameterValue(newType, item.Key, this.GetElmentIdFromName(document, item.Value.Value.ToString()));
                                    break;
                                case StorageType.None:
                                case StorageType.String:
                                default:
                                    // String storage and every other kind receive the raw value
                                    // unchanged.
                                    _ = this.parameterManager.SetParameterValue(newType, item.Key, item.Value.Value);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _ = executionBlock.LogException(ex);
                }
            }

            return newType;
        }
    }
}
