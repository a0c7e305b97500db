/*
 * Reads product data from Revit families and publishes it to the IXDELIO service. Families are
 * read either from the open family document's types or from selected family instances, and each
 * becomes a CADObjectInfo. That CADObjectInfo holds the ETIM class and model codes, an optional
 * lookup table name, a part-type category, and every parameter whose name starts with EC_, MC_ or
 * uob_. When a lookup table is present, each of its rows becomes its own type entry. For
 * instances, a PNG of each new entry is also exported. The publish methods bump a
 * uob_PublishedVersion parameter, save the document, and upload either a temporary copy of the
 * .rfa or a JSON definition, with metadata built by ConvertToCADMetadata.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.UI.Managers;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using IXDELIO.Models;
using IXDELIO.SDK;
using static IXDELIO.Revit.Addin.ApplicationGlobals;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// Class for analyzing loaded Revit families. Will retrieve all kind of information, parameter names, values, unit types, ETIM codes etc. from a Revit family file.
    /// </summary>
    class FamilyHelper
    {
        #region Fields

        /// <summary>
        /// Supplies the language code stored in each LanguageInfo entry that the analyze methods
        /// create.
        /// </summary>
        private readonly RegistryHelper registryHelper = new RegistryHelper();

        /// <summary>
        /// The three managers are resolved once, from the application's service container, when the
        /// helper is constructed, so ApplicationContext must be set up before any FamilyHelper is
        /// created.
        /// </summary>
        private readonly ILookupTableManager lookupTableManager = ApplicationGlobals.ApplicationContext.GetService<ILookupTableManager>();
        private readonly IParameterManager parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
        private readonly ISelectionManager selectionManager = ApplicationGlobals.ApplicationContext.GetService<ISelectionManager>();

        #endregion Fields

        #region Analyze
        /// <summary>
        /// Builds the info for one type of the active family document, reading each value through
        /// FamilyType because the document is open in the family editor. The base filename comes
        /// from the document path, not from the type name.
        /// </summary>
        public CADObjectInfo AnalyzeFamily(FamilyType familyType, bool addUniqueIdentifierForExporting)
        {
            CADObjectInfo familyInfo = new CADObjectInfo();
            familyInfo.LanguageData.Add(new LanguageInfo() { BaseFilename = Path.GetFileNameWithoutExtension(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName), LanguageCode = registryHelper.GetLanguageCode() });
            familyInfo.CadApplication = @"Revit";
            familyInfo.CadApplicationVersion = ApplicationGlobals.UiControlledApplication.ControlledApplication.VersionNumber;
            // The ETIM class code comes from the first of two parameters that exists. When neither
            // exists, the code is an empty string.
            FamilyParameter eTIM_EC_Parameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("uob_prod_ETIM_EC");
            if (eTIM_EC_Parameter == null) eTIM_EC_Parameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("NLRS_C_code_ETIM");
            // Prefers the formatted value string and falls back to the raw string when formatting
            // yields null or empty, for example for text parameters.
            familyInfo.EtimClassCode = eTIM_EC_Parameter == null ? string.Empty : string.IsNullOrEmpty(familyType.AsValueString(eTIM_EC_Parameter)) ? familyType.AsString(eTIM_EC_Parameter) : familyType.AsValueString(eTIM_EC_Parameter);
            FamilyParameter eTIM_MC_Parameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("uob_MC");
            if (eTIM_MC_Parameter == null) eTIM_MC_Parameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("uob_prod_MC");
            if (eTIM_MC_Parameter == null) eTIM_MC_Parameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("NLRS_C_code_ETIM_MC");
            familyInfo.ModelClassCode = eTIM_MC_Parameter == null ? string.Empty : string.IsNullOrEmpty(familyType.AsValueString(eTIM_MC_Parameter)) ? familyType.AsString(eTIM_MC_Parameter) : familyType.AsValueString(eTIM_MC_Parameter);
            // Only uob_MC_csv is checked here, while AnalyzeSymbol also accepts three other names
            // for the lookup table parameter.
            FamilyParameter lookupTableParameter = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("uob_MC_csv");
            familyInfo.LookupTable = lookupTableParameter == null ? string.Empty : string.IsNullOrEmpty(familyType.AsValueString(lookupTableParameter)) ? familyType.AsString(lookupTableParameter) : familyType.AsValueString(lookupTableParameter);
            DataTable lookup = new DataTable();
            // The lookup table's columns are later used to flag which parameters it drives, so
            // when there is no table the empty DataTable created above leaves every parameter
            // unflagged.
            if (!string.IsNullOrEmpty(familyInfo.LookupTable))
            {
                // Unload all families loaded by this lookup table, because sometimes these families are still in memory (open) and therefore not deletable!!
                lookupTableManager.Initialize(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.OwnerFamily.Id);
                // The CSV is written to a temp folder beside the add-in assembly, named after the
                // table; for a table named "Lamps" the file is temp\Lamps.csv.
                string tempFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"temp");
                if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                string path = Path.Combine(tempFolder, familyInfo.LookupTable + ".csv");
                lookup = lookupTableManager.GetLookupTable(familyInfo.LookupTable, path, false);
                // A table that cannot be read or has no columns counts as no lookup table at all,
                // so LookupTable is cleared and the exported metadata gets no LOOKUPTABLE tag.
                if (lookup == null || lookup.Columns.Count == 0)
                {
                    familyInfo.LookupTable = string.Empty;
                    lookup = new DataTable();
                }
            }

            // The part type is stored on the owner family as an integer and is turned into its
            // PartType enum name for the category; without the parameter, Category keeps its
            // default.
            Parameter partTypeParameter = parameterManager.GetParameter(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.OwnerFamily, GalritraBuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            if (partTypeParameter != null)
            {
                PartType partType = (PartType)partTypeParameter.AsInteger();
                familyInfo.Category = partType.ToString();
            }

            // Only parameters whose names start with EC_, MC_ or uob_ are exported; the checks are
            // case-sensitive, so "mc_Width" is skipped.
            foreach (FamilyParameter parameter in ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.GetParameters().Where(p => p.Definition.Name.StartsWith("EC_") || p.Definition.Name.StartsWith("MC_") || p.Definition.Name.StartsWith("uob_")))
            {
                string valueString = string.Empty;
                try
                {
                    // Any failure while reading the unit text is swallowed, leaving Unit empty for
                    // that parameter.
                    valueString = parameterManager.GetTypeCatalogString(parameter);
                }
                catch { }
                string unitType = parameterManager.GetUnitTypeCatalogString(parameter.Definition);
                // Plain numbers carry no unit, so their type becomes OTHER and any unit text is
                // dropped.
                if (unitType.Equals("NUMBER")) { unitType = "OTHER"; valueString = string.Empty; }
                string valueType = string.Empty;
                // ValueType codes: Yes/No parameters become "L", other integer, double and element
                // id parameters become "N", and strings become "A".
                switch (parameter.StorageType)
                {
                    case StorageType.Integer:
                    case StorageType.Double:
                    case StorageType.ElementId:
                        valueType = parameterManager.GetParameterType(parameter.Definition) == GalritraParameterType.YesNo ? "L" : "N";
                        break;
                    default:
                        valueType = "A";
                        break;
                }
                // A parameter is a lookup-table parameter when some column caption starts with its
                // name, matched by the prefix rule in ParameterExists.
                bool isLookupTableParameter = ParameterExists(lookup.Columns, parameter.Definition.Name) > -1;
                string value = string.Empty;
                switch (parameter.StorageType)
                {
                    case StorageType.Double:
                        // A double with no value for this type is read as 0 before conversion from
                        // Revit's internal units through the parameter manager.
                        value = parameterManager.ConvertFromAPI(parameter, familyType.AsDouble(parameter) ?? 0).ToString();
                        break;
                    case StorageType.ElementId:
                        value = familyType.AsElementId(parameter).IntegerValue.ToString();
                        break;
                    case StorageType.Integer:
                        value = familyType.AsInteger(parameter).ToString();
                        break;
                    default:
                        value = string.IsNullOrEmpty(familyType.AsValueString(parameter)) ? familyType.AsString(parameter) : familyType.AsValueString(parameter);
                        break;
                }

                // Required is true for every MC_ parameter and for any parameter driven by the
                // lookup table; the non-short-circuit | gives the same result as || here.
                familyInfo.Parameters.Add(new CADObjectParameter()
                {
                    Name = parameter.Definition.Name,
                    Required = (parameter.Definition.Name.StartsWith("MC_") | isLookupTableParameter),
                    IsLookupTableParameter = isLookupTableParameter,
                    Type = unitType,
                    Unit = valueString,
                    Value = value,
                    ValueType = valueType
                }
                );
            }
            // The optional identifier uses the type name, or "Default99999" when the type has no
            // name.
            if (addUniqueIdentifierForExporting) familyInfo.Parameters.Add(new CADObjectParameter() { Name = "UniqueIdentifier", Required = false, Type = "OTHER", Unit = string.Empty, Value = string.IsNullOrEmpty(familyType.Name) ? "Default99999" : familyType.Name, ValueType = "A" });
            return familyInfo;
        }

        /// <summary>
        /// Builds the same info as AnalyzeFamily for a placed instance in a project document,
        /// reading type parameters from its symbol and then instance parameters from the instance
        /// itself.
        /// </summary>
        public CADObjectInfo AnalyzeSymbol(FamilyInstance familyInstance, bool addUniqueIdentifierForExporting)
        {
            CADObjectInfo familyInfo = new CADObjectInfo();
            // Illegal filename characters are replaced in the symbol (type) name, which then
            // serves as the base filename.
            familyInfo.LanguageData.Add(new LanguageInfo() { BaseFilename = Path.GetFileNameWithoutExtension(IXDELIOAddInUtilities.ReplaceIllegalFileNameChars((familyInstance.Symbol).Name)), LanguageCode = registryHelper.GetLanguageCode() });
            familyInfo.CadApplication = @"Revit";
            familyInfo.CadApplicationVersion = ApplicationGlobals.UiControlledApplication.ControlledApplication.VersionNumber;
            Parameter eTIM_EC_Parameter = (familyInstance.Symbol).LookupParameter("uob_prod_ETIM_EC");
            if (eTIM_EC_Parameter == null) eTIM_EC_Parameter = (familyInstance.Symbol).LookupParameter("NLRS_C_code_ETIM");
            // Values are read through the parameter manager by name and converted with ToString.
            familyInfo.EtimClassCode = eTIM_EC_Parameter == null ? string.Empty : parameterManager.GetParameterValue(familyInstance.Symbol, eTIM_EC_Parameter.Definition.Name).ToString();
            Parameter eTIM_MC_Parameter = (familyInstance.Symbol).LookupParameter("uob_MC");
            if (eTIM_MC_Parameter == null) eTIM_MC_Parameter = (familyInstance.Symbol).LookupParameter("uob_prod_MC");
            if (eTIM_MC_Parameter == null) eTIM_MC_Parameter = (familyInstance.Symbol).LookupParameter("NLRS_C_code_ETIM_MC");
            familyInfo.ModelClassCode = eTIM_MC_Parameter == null ? string.Empty : parameterManager.GetParameterValue(familyInstance.Symbol, eTIM_MC_Parameter.Definition.Name).ToString();
            // The lookup table name is taken from the first of four parameter names that exists on
            // the symbol. Both "uob_prod_csv" and "uob_prod_CSV" are tried, because the two
            // spellings name different parameters.
            Parameter lookupTableParameter = (familyInstance.Symbol).LookupParameter("uob_MC_csv");
            if (lookupTableParameter == null) lookupTableParameter = (familyInstance.Symbol).LookupParameter("uob_manufacturer_csv");
            if (lookupTableParameter == null) lookupTableParameter = (familyInstance.Symbol).LookupParameter("uob_prod_csv");
            if (lookupTableParameter == null) lookupTableParameter = (familyInstance.Symbol).LookupParameter("uob_prod_CSV");
            familyInfo.LookupTable = lookupTableParameter == null ? string.Empty : parameterManager.GetParameterValue(familyInstance.Symbol, lookupTableParameter.Definition.Name).ToString();
            DataTable lookup = new DataTable();
            // Unlike AnalyzeFamily, a table that loads with no columns does not clear LookupTable
            // here; only a null result is replaced by an empty table.
            if (!string.IsNullOrEmpty(familyInfo.LookupTable))
            {
                // Unload all families loaded by this lookup table, because sometimes these families are still in memory (open) and therefore not deletable!!
                lookupTableManager.Initialize(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, (familyInstance.Symbol.Family).Id);
                string tempFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"temp");
                if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                string path = Path.Combine(tempFolder, familyInfo.LookupTable + ".csv");
                lookup = lookupTableManager.GetLookupTable(familyInfo.LookupTable, path, false) ?? new DataTable();
            }

            Parameter partTypeParameter = parameterManager.GetParameter(familyInstance.Symbol.Family, GalritraBuiltInParameter.FAMILY_CONTENT_PART_TYPE);
            if (partTypeParameter != null)
            {
                PartType partType = (PartType)partTypeParameter.AsInteger();
                familyInfo.Category = partType.ToString();
            }

            // Type parameters are added before instance parameters; a name present on both levels
            // appears twice in the list.
            foreach (Parameter parameter in (familyInstance.Symbol).Parameters)
            {
                if (parameter.Definition.Name.StartsWith("EC_") || parameter.Definition.Name.StartsWith("MC_") || parameter.Definition.Name.StartsWith("uob_"))
                {
                    familyInfo.Parameters.Add(GetParameterInfo(familyInstance.Symbol, parameter, lookup));
                }
            }
            foreach (Parameter parameter in (familyInstance).Parameters)
            {
                if (parameter.Definition.Name.StartsWith("EC_") || parameter.Definition.Name.StartsWith("MC_") || parameter.Definition.Name.StartsWith("uob_"))
                {
                    familyInfo.Parameters.Add(GetParameterInfo(familyInstance, parameter, lookup));
                }
            }
            // For instances the identifier is the element id number as text.
            // AnalyzeLookupTableBySymbol later appends a row counter to it.
            if (addUniqueIdentifierForExporting) familyInfo.Parameters.Add(new CADObjectParameter() { Name = "UniqueIdentifier", Required = false, Type = "OTHER", Unit = string.Empty, Value = (familyInstance.Id)?.IntegerValue.ToString(), ValueType = "A" });
            return familyInfo;
        }

        /// <summary>
        /// Returns one CADObjectInfo per exportable type. In a family document, the keys are type
        /// names. Otherwise the keys are built from each selected instance's family name, an
        /// underscore, and either the lookup row key or the symbol name.
        /// </summary>
        public Dictionary<string, CADObjectInfo> AnalyzeFamilyTypes(bool addUniqueIdentifierForExporting)
        {
            Dictionary<string, CADObjectInfo> familyInfos = new Dictionary<string, CADObjectInfo>();
            // Dictionary.Add throws on a repeated key, so this branch relies on the family's type
            // names being distinct.
            if (ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
            {
                foreach (FamilyType familyType in ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.Types)
                {
                    familyInfos.Add(familyType.Name, AnalyzeFamily(familyType, addUniqueIdentifierForExporting));
                }
            }
            else
            {
                // Elements in the selection that are not family instances are ignored.
                foreach (Element element in selectionManager.GetSelectedElements(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument))
                {
                    if (element is FamilyInstance familyInstance)
                    {
                        CADObjectInfo familyInfo = AnalyzeSymbol(familyInstance, addUniqueIdentifierForExporting);
                        if (!string.IsNullOrEmpty(familyInfo.LookupTable))
                        {
                            // When the symbol has a lookup table, every table row is exported in
                            // place of the symbol itself. AnalyzeSymbol is run again inside that
                            // call, so each instance is read twice.
                            foreach (KeyValuePair<string, CADObjectInfo> lookupTableType in AnalyzeLookupTableBySymbol(familyInstance, familyInfo.LookupTable, addUniqueIdentifierForExporting))
                            {
                                // The first instance to produce a key wins. For example, two
                                // selected instances of family "Lamp" that both yield row
                                // "default_1" add one entry and export one image under
                                // "Lamp_default_1".
                                if (!familyInfos.ContainsKey(familyInstance.Symbol.FamilyName + "_" + lookupTableType.Key))
                                {
                                    familyInfos.Add(familyInstance.Symbol.FamilyName + "_" + lookupTableType.Key, lookupTableType.Value);
                                    // Make image
                                    CreateImage(familyInstance, familyInstance.Symbol.FamilyName + "_" + lookupTableType.Key);
                                }
                            }
                        }
                        else
                        {
                            // Without a lookup table the key is family name plus symbol name, so
                            // several instances of one type give a single entry and image.
                            if (!familyInfos.ContainsKey(familyInstance.Symbol.FamilyName + "_" + familyInstance.Symbol.Name))
                            {
                                familyInfos.Add(familyInstance.Symbol.FamilyName + "_" + familyInstance.Symbol.Name, familyInfo);
                                // Make image
                                CreateImage(familyInstance, familyInstance.Symbol.FamilyName + "_" + familyInstance.Symbol.Name);
                            }
                        }
                    }
                }
            }
            return familyInfos;
        }
        #endregion Analyze

        #region Lookup Table

        /// <summary>
        /// Expands a family document's current type into one CADObjectInfo per row of the named
        /// lookup table, keyed by the first column's value.
        /// </summary>
        public Dictionary<string, CADObjectInfo> AnalyzeLookupTable(Document document, string lookupTableName, bool addUniqueIdentifierForExporting)
        {
            Dictionary<string, CADObjectInfo> types = new Dictionary<string, CADObjectInfo>();
            // The current type supplies the shared properties and the parameter list that each row
            // entry copies.
            CADObjectInfo familyInfo = AnalyzeFamily(document.FamilyManager.CurrentType, addUniqueIdentifierForExporting);

            // Unload all families loaded by this lookup table, because sometimes these families are still in memory (open) and therefore not deletable!!
            lookupTableManager.Initialize(document, document.OwnerFamily.Id);
            string tempFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, @"temp");
            if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
            string path = Path.Combine(tempFolder, lookupTableName + ".csv");
            // Here the CSV goes to a temp folder under ApplicationFolder, not beside the assembly
            // as in AnalyzeFamily.
            DataTable lookup = lookupTableManager.GetLookupTable(lookupTableName, path, false);
            // End unload

            if (lookup != null && lookup.Rows.Count > 0)
            {
                // A missing or row-less table falls through to a single entry for the current
                // type.
                foreach (DataRow row in lookup.Rows)
                {
                    // Rows with a repeated first-column value are skipped, so the first such row
                    // defines that type.
                    if (!types.ContainsKey(row[0].ToString()))
                    {
                        // LanguageData and Tags are assigned by reference, so every row entry
                        // shares the same lists as the family info.
                        CADObjectInfo typeInfo = new CADObjectInfo()
                        { CadApplication = familyInfo.CadApplication, CadApplicationVersion = familyInfo.CadApplicationVersion, Category = familyInfo.Category, EtimClassCode = familyInfo.EtimClassCode, EtimClassCodeVersion = familyInfo.EtimClassCodeVersion, EtimModelClassCodeVersion = familyInfo.EtimModelClassCodeVersion, LanguageData = familyInfo.LanguageData, LookupTable = familyInfo.LookupTable, ModelClassCode = familyInfo.ModelClassCode, Status = familyInfo.Status, Tags = familyInfo.Tags };
                        foreach (CADObjectParameter parameter in familyInfo.Parameters)
                        {
                            string value = string.Empty;
                            // A parameter with no matching column gets an empty value here.
                            // AnalyzeLookupTableBySymbol keeps the read value in that case.
                            int ordinal = ParameterExists(lookup.Columns, parameter.Name);
                            if (ordinal > -1)
                            {
                                // Convert string value to local value
                                if (parameter.ValueType == "N")
                                {
                                    // CSV numbers are parsed with invariant culture and
                                    // re-rendered in the application language's culture; "1.5"
                                    // becomes "1,5" under a decimal-comma culture. A cell that is
                                    // not a number makes double.Parse throw.
                                    value = double.Parse(row[ordinal].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture).ToString(new CultureInfo(ApplicationGlobals.Language));
                                }
                                else
                                {
                                    value = row[ordinal].ToString();
                                }
                            }
                            // IsLookupTableParameter is not copied to the row entries, so it has
                            // its default value there.
                            typeInfo.Parameters.Add(new CADObjectParameter() { Name = parameter.Name, NewType = parameter.NewType, Required = parameter.Required, Type = parameter.Type, Unit = parameter.Unit, Value = value, ValueType = parameter.ValueType });
                        }

                        types.Add(row[0].ToString(), typeInfo);
                    }
                }
            }
            else
            {
                types.Add(document.FamilyManager.CurrentType.Name, familyInfo);
            }
            return types;
        }

        /// <summary>
        /// Expands a placed instance's symbol into one CADObjectInfo per lookup-table row.
        /// Parameters without a table column keep the value read from the model.
        /// </summary>
        public Dictionary<string, CADObjectInfo> AnalyzeLookupTableBySymbol(FamilyInstance familyInstance, string lookupTableName, bool addUniqueIdentifierForExporting)
        {
            Dictionary<string, CADObjectInfo> types = new Dictionary<string, CADObjectInfo>();
            // Reads the instance again, including its own instance parameters, to get the template
            // copied into each row.
            CADObjectInfo familyInfo = AnalyzeSymbol(familyInstance, addUniqueIdentifierForExporting);

            // Unload all families loaded by this lookup table, because sometimes these families are still in memory (open) and therefore not deletable!!
            lookupTableManager.Initialize(familyInstance.Symbol.Document, familyInstance.Symbol.Family.Id);
            string tempFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, @"temp");
            if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
            string path = Path.Combine(tempFolder, lookupTableName + ".csv");
            DataTable lookup = lookupTableManager.GetLookupTable(lookupTableName, path, false);
            // End unload

            if (lookup != null && lookup.Rows.Count > 0)
            {
                // The counter is the 1-based row position and advances for every row, including
                // skipped duplicates.
                int counter = 1;
                foreach (DataRow row in lookup.Rows)
                {
                    // Every case-insensitive occurrence of "dummy" in the row key becomes
                    // "default", so "Dummy_600" is stored as "default_600".
                    string rowKey = Regex.Replace(row[0].ToString(), @"dummy", "default", RegexOptions.IgnoreCase);
                    if (!types.ContainsKey(rowKey))
                    {
                        CADObjectInfo typeInfo = new CADObjectInfo()
                        { CadApplication = familyInfo.CadApplication, CadApplicationVersion = familyInfo.CadApplicationVersion, Category = familyInfo.Category, EtimClassCode = familyInfo.EtimClassCode, EtimClassCodeVersion = familyInfo.EtimClassCodeVersion, EtimModelClassCodeVersion = familyInfo.EtimModelClassCodeVersion, LanguageData = familyInfo.LanguageData, LookupTable = familyInfo.LookupTable, ModelClassCode = familyInfo.ModelClassCode, Status = familyInfo.Status, Tags = familyInfo.Tags };
                        foreach (CADObjectParameter parameter in familyInfo.Parameters)
                        {
                            string value = parameter.Value;
                            // Gives each row a distinct identifier by appending the row position:
                            // an identifier "31415" becomes "31415|3" for the third row.
                            if (parameter.Name.Equals("UniqueIdentifier", StringComparison.OrdinalIgnoreCase)) value = string.Format("{0}|{1}", parameter.Value, counter);
                            int ordinal = ParameterExists(lookup.Columns, parameter.Name);
                            if (ordinal > -1)
                            {
                                // Convert string value to local value
                                if (parameter.ValueType == "N")
                                {
                                    // Numbers are parsed with invariant culture and re-rendered in
                                    // the application language's culture, as in
                                    // AnalyzeLookupTable.
                                    value = double.Parse(row[ordinal].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture).ToString(new CultureInfo(ApplicationGlobals.Language));
                                }
                                else if (parameter.ValueType == "L")
                                {
                                    // Yes/No cells become "1" only when the text starts with "1";
                                    // "1", "1.0" and "10" give "1", and "yes", "0" or an empty
                                    // cell give "0".
                                    value = row[ordinal].ToString().StartsWith("1") ? "1" : "0";
                                }
                                else
                                {
                                    value = row[ordinal].ToString();
                                }
                            }
                            typeInfo.Parameters.Add(new CADObjectParameter() { Name = parameter.Name, NewType = parameter.NewType, Required = parameter.Required, Type = parameter.Type, Unit = parameter.Unit, Value = value, ValueType = parameter.ValueType });
                        }
                        types.Add(rowKey, typeInfo);
                    }
                    // Counting after the duplicate check keeps the counter aligned with row
                    // positions.
                    counter++;
                }
            }
            else
            {
                // Without usable rows, the symbol's own info is returned under the symbol name.
                types.Add(familyInstance.Symbol.Name, familyInfo);
            }
            return types;
        }
        #endregion Lookup Table

        #region Addin Environment
        /// <summary>
        /// Builds one metadata record for each ETIM class code and each language; the codes come
        /// from a semicolon-separated list. For example, "EC1;EC2" with two languages gives four
        /// records. An empty class code still gives one record per language, with an empty code.
        /// </summary>
        public IList<CADMetadata> ConvertToCADMetadata(CADObjectInfo familyInfo, IEnumerable<CADStandardFileName> standardFileNames, string typeSuffix, bool isDefinitionFile)
        {
            List<CADMetadata> metadatas = new List<CADMetadata>();
            // EtimClassCode must not be null; both analyze methods set it to at least an empty
            // string.
            string[] etimClassCodes = familyInfo.EtimClassCode.Split(';');

            foreach (string etimClassCode in etimClassCodes)
            {
                foreach (LanguageInfo languageInfo in familyInfo.LanguageData)
                {
                    // Every record carries the full parameter list serialized to JSON. When a
                    // lookup table is present, the record is also tagged "LOOKUPTABLE=" plus its
                    // name; the type reads "Template" plus the suffix, and the extension is json
                    // for definition files and rfa otherwise.
                    metadatas.Add(new CADMetadata()
                    {
                        Application = new CADApplication() { Name = familyInfo.CadApplication, Version = familyInfo.CadApplicationVersion },
                        Etim = new ETIM() { ClassCode = etimClassCode, ClassCodeVersion = familyInfo.EtimClassCodeVersion, ModelCode = familyInfo.ModelClassCode, ModelCodeVersion = familyInfo.EtimModelClassCodeVersion },
                        BaseFilename = languageInfo.BaseFilename,
                        LanguageCode = languageInfo.LanguageCode,
                        Category = familyInfo.Category,
                        FileExtension = isDefinitionFile ? "json" : "rfa",
                        StandardFilenames = standardFileNames,
                        Tags = string.IsNullOrEmpty(familyInfo.LookupTable) ? string.Empty : "LOOKUPTABLE=" + familyInfo.LookupTable,
                        Type = "Template" + typeSuffix,
                        ParameterInfo = JsonConvert.SerializeObject(familyInfo.Parameters)
                    });
                }
            }
            return metadatas;
        }

        /// <summary>
        /// Uploads the active family file as content: bumps and saves the published version, copies
        /// the saved file to a temporary path, streams the copy to the service, then deletes the
        /// copy.
        /// </summary>
        public void PublishFamily(CADObjectInfo familyInfo, IEnumerable<CADStandardFileName> standardFileNames, string typeSuffix, bool isRelease)
        {
            // The temporary name inserts a new GUID before the extension. The Replace acts on
            // every ".rfa" in the path, so "C:\x\Lamp.rfa" becomes "C:\x\Lamp<guid>.rfa".
            string tempFilePath = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName.Replace(".rfa", string.Format("{0}.rfa", Guid.NewGuid()));
            // Must run before the copy, because it saves the document and the copy has to contain
            // the new uob_PublishedVersion value.
            AddVersionToFamily(familyInfo, typeSuffix, isRelease);

            // Copying leaves the family document itself untouched by the upload and lets the file
            // be read while it is open in Revit.
            File.Copy(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.PathName, tempFilePath, true);

            FileStream tempFileStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read);
            using (MemoryStream stream = new MemoryStream())
            {
                tempFileStream.CopyTo(stream);
                IList<CADMetadata> metadata = ConvertToCADMetadata(familyInfo, standardFileNames, typeSuffix, false);
                // The stream is rewound after filling so the upload reads it from the start.
                stream.Seek(0, SeekOrigin.Begin);
                // Blocks until the upload completes; the result is converted to text and
                // discarded.
                IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
                {
                    IUOLClient ixdelioClient = ApplicationContext.GetService<IUOLClient>();
                    ixdelioClient.Initialize();
                    return ixdelioClient.PublishContentAsync(stream, metadata);
                }).GetAwaiter().GetResult().ToString();
            }
            // The copy is deleted only after the read stream is closed, since an open handle would
            // prevent deletion.
            tempFileStream.Close();
            tempFileStream.Dispose();
            File.Delete(tempFilePath);
        }

        /// <summary>
        /// Uploads a product definition as UTF-8 JSON, with metadata marked as a definition file,
        /// no standard filenames and the plain "Template" type.
        /// </summary>
        public void PublishDefinition(CADProductDefinition cadProductDefinition, CADObjectInfo familyInfo)
        {
            IUOLClient ixdelioClient = ApplicationContext.GetService<IUOLClient>();
            ixdelioClient.Initialize();

            using (MemoryStream stream = new MemoryStream())
            {
                // The definition is serialized whole and written into memory before the stream is
                // rewound for upload.
                string json = JsonConvert.SerializeObject(cadProductDefinition);
                UTF8Encoding encoding = new UTF8Encoding();
                byte[] jsonBytes = encoding.GetBytes(json);
                stream.Write(jsonBytes, 0, jsonBytes.Length);

                FamilyHelper familyHelper = new FamilyHelper();
                IList<CADMetadata> metadata = familyHelper.ConvertToCADMetadata(familyInfo, new List<CADStandardFileName>(), string.Empty, true);
                stream.Seek(0, SeekOrigin.Begin);
                IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
                {
                    return ixdelioClient.PublishContentAsync(stream, metadata);
                }).GetAwaiter().GetResult().ToString();
            }
        }

        #endregion Addin Environment

        #region Image Export
        /// <summary>
        /// Computes the next published version and writes it into uob_PublishedVersion, which is
        /// created as a text parameter if missing. Then it commits and saves the document.
        /// </summary>
        private void AddVersionToFamily(CADObjectInfo familyInfo, string typeSuffix, bool isRelease)
        {
            using (Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, @"Add PublishedVersion"))
            {
                transaction.Start();

                // The parameter is created inside the transaction, because adding a family
                // parameter changes the document.
                FamilyParameter publishedVersion = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.get_Parameter("uob_PublishedVersion");
                if (publishedVersion == null) publishedVersion = parameterManager.AddFamilyManagerParameter(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager, "uob_PublishedVersion", GalritraBuiltInParameterGroup.PG_TEXT, GalritraParameterType.Text, false);

                CADApplication application = new CADApplication() { Name = familyInfo.CadApplication, Version = familyInfo.CadApplicationVersion };
                ETIM etim = new ETIM() { ClassCode = familyInfo.EtimClassCode, ClassCodeVersion = familyInfo.EtimClassCodeVersion, ModelCode = familyInfo.ModelClassCode, ModelCodeVersion = familyInfo.EtimModelClassCodeVersion };

                // Fetches the version history the service holds for this application, ETIM codes,
                // template type and first language; the result may be null.
                CADContentVersions editableContent = IXDELIOAddInUtilities.UIThreadSafeAsync(() =>
                {
                    IUOLClient ixdelioClient = ApplicationGlobals.ApplicationContext.GetService<IUOLClient>();
                    ixdelioClient.Initialize();
                    return ixdelioClient.GetCadContentVersionsAsync(application, etim, @"Template" + typeSuffix, familyInfo.LanguageData?.FirstOrDefault()?.LanguageCode);
                }).GetAwaiter().GetResult();

                if (publishedVersion != null)
                {
                    // Only the first version returned is used as the base for the next number.
                    CADContentVersion version = editableContent?.Versions?.FirstOrDefault();
                    if (version == null)
                    {
                        // With no version on record, numbering starts at 0.0 with the given
                        // fields. Values holding '|' keep only the last segment, so "2022|2023"
                        // yields "2023". The language defaults to "nl".
                        version = new CADContentVersion()
                        {
                            CADVersion = familyInfo.CadApplicationVersion.Split('|').LastOrDefault(),
                            EtimClassVersion = Convert.ToInt32(familyInfo.EtimClassCodeVersion.Split('|').LastOrDefault()),
                            ModelClassVersion = Convert.ToInt32(familyInfo.EtimModelClassCodeVersion.Split('|').LastOrDefault()),
                            LanguageCode = !string.IsNullOrWhiteSpace(familyInfo.LanguageData?.FirstOrDefault()?.LanguageCode) ? familyInfo.LanguageData?.FirstOrDefault()?.LanguageCode : @"nl",
                            MajorVersion = 0,
                            MinorVersion = 0
                        };
                    }
                    // A release raises the major number and resets the minor, so 2.3 becomes 3.0;
                    // other publishes raise only the minor, so 2.3 becomes 2.4. A first release is
                    // 1.0 and a first non-release is 0.1.
                    if (isRelease)
                    {
                        version.MajorVersion += 1;
                        version.MinorVersion = 0;
                    }
                    else
                    {
                        version.MinorVersion += 1;
                    }
                    // The version is written as a quoted string formula, so it is fixed as a text
                    // constant.
                    ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.FamilyManager.SetFormula(publishedVersion, $"\"{version.Version}\"");
                }

                // Committing must come before Save, because a document cannot be saved while a
                // transaction is open.
                transaction.Commit();
                ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.Save();
            }
        }

        /// <summary>
        ///  Create an image of the family instance in the Attachments folder of the document.
        /// </summary>
        private void CreateImage(FamilyInstance familyInstance, string imageName)
        {
            // Exports a PNG of one instance into an Attachments folder beside the project file.
            // All view changes are made inside a transaction that is always rolled back.
            using (Transaction transactionImage = new Transaction(familyInstance.Document, @"Create Image"))
            {
                try
                {
                    transactionImage.Start();
                    // Temporary isolation hides every other element, so only this instance appears
                    // in the image.
                    familyInstance.Document.ActiveView.IsolateElementsTemporary(new List<ElementId>() { familyInstance.Id });
                    // When the active view is open in the UI, it is zoomed to fit; otherwise
                    // ShowElements is used to bring the instance into view.
                    UIView uiview = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.GetOpenUIViews().FirstOrDefault(item => item.ViewId.Equals(familyInstance.Document.ActiveView.Id));
                    if (uiview != null)
                    {
                        uiview.ZoomToFit();
                    }
                    else
                    {
                        ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.ShowElements(familyInstance);
                    }
                    // Clears the selection, so that no element is shown selected when the view is
                    // exported.
                    ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>());
                    // The returned path is not used; a failed export simply leaves no file.
                    SaveThumbnail(familyInstance.Document, Path.Combine(Path.GetDirectoryName(familyInstance.Document.PathName), @"Attachments"), imageName + ".png");
                    // Rolling back undoes the isolation, so the model and view are left as they
                    // were before the image was made.
                    transactionImage.RollBack();
                }
                catch (Exception)
                {
                    // On any error, a transaction still open is rolled back and the error is
                    // swallowed, so one failed image does not stop the analysis.
                    if (transactionImage != null && transactionImage.HasStarted() && !transactionImage.HasEnded()) transactionImage.RollBack();
                }
            }
        }

        /// <summary>
        /// Exports the document's current view as a 72 dpi PNG fitted to the page, and returns the
        /// full file path, or an empty string if no file results or the export throws.
        /// </summary>
        private string SaveThumbnail(Document document, string fileDirectory, string fileName)
        {
            string documentThumbnailFile = string.Empty;
            using (ImageExportOptions imageExportOptions = new ImageExportOptions())
            {
                // Only the file name is cleaned of illegal characters; the directory is used as
                // given.
                string fullName = Path.Combine(fileDirectory, IXDELIOAddInUtilities.ReplaceIllegalFileNameChars(fileName));
                imageExportOptions.FilePath = fullName;
                imageExportOptions.ExportRange = ExportRange.CurrentView;
                imageExportOptions.HLRandWFViewsFileType = ImageFileType.PNG;
                imageExportOptions.ImageResolution = ImageResolution.DPI_72;
                imageExportOptions.ZoomType = ZoomFitType.FitToPage;
                imageExportOptions.ShadowViewsFileType = ImageFileType.PNG;

                try
                {
                    if (!Directory.Exists(fileDirectory)) Directory.CreateDirectory(fileDirectory);
                    document.ExportImage(imageExportOptions);
                    // The path is returned only if the file exists on disk after the export.
                    if (File.Exists(fullName)) documentThumbnailFile = fullName;
                }
                catch (Exception)
                {
                }
            }
            return documentThumbnailFile;
        }
        #endregion Image Export

        /// <summary>
        /// Builds one parameter entry from an element in a project document. The rules for Unit,
        /// Type, ValueType and Required are the same as in AnalyzeFamily's loop, but values are
        /// read by name through the parameter manager.
        /// </summary>
        private CADObjectParameter GetParameterInfo(Element element, Parameter parameter, DataTable lookupTable)
        {
            string valueString = string.Empty;
            try
            {
                valueString = parameterManager.GetTypeCatalogString(parameter);
            }
            catch
            {
            }

            string unitType = parameterManager.GetUnitTypeCatalogString(parameter.Definition);
            if (unitType.Equals("NUMBER"))
            {
                unitType = "OTHER";
                valueString = string.Empty;
            }
            string valueType = string.Empty;
            switch (parameter.StorageType)
            {
                case StorageType.Integer:
                case StorageType.Double:
                case StorageType.ElementId:
                    valueType = parameterManager.GetParameterType(parameter.Definition) == GalritraParameterType.YesNo ? "L" : "N";
                    break;
                default:
                    valueType = "A";
                    break;
            }
            bool isLookupTableParameter = ParameterExists(lookupTable.Columns, parameter.Definition.Name) > -1;
            string value;
            if (parameter.StorageType == StorageType.Double)
            {
                // Doubles are converted from internal units and rounded to six decimals, so
                // 0.12345678 becomes "0.123457".
                value = Math.Round(parameterManager.ConvertFromAPI(parameter, Convert.ToDouble(parameterManager.GetParameterValue(element, parameter.Definition.Name))), 6).ToString();
            }
            else
            {
                value = parameterManager.GetParameterValue(element, parameter.Definition.Name).ToString();
            }
            // Required is true for MC_ parameters and for any parameter that has a lookup column.
            return new CADObjectParameter() { Name = parameter.Definition.Name, Required = (parameter.Definition.Name.StartsWith("MC_") | isLookupTableParameter), IsLookupTableParameter = isLookupTableParameter, Type = unitType, Unit = valueString, Value = value, ValueType = valueType };
        }

        /// <summary>
        /// Returns the ordinal of the first column whose caption starts with the parameter name, or
        /// -1 when there is none, including for an empty table.
        /// </summary>
        private int ParameterExists(DataColumnCollection columns, string parameterName)
        {
            foreach (DataColumn col in columns)
            {
                // The match is a case-sensitive prefix test on the caption, so a parameter "MC_A"
                // also matches a column captioned "MC_AB".
                if (col.Caption.StartsWith(parameterName)) return col.Ordinal;
            }
            return -1;
        }
    }
}
