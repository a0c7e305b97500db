/*
 * Groups imported CAD products by their ETIM class and modelling class codes, matches CAD metadata
 * to each group, and derives lookup criteria and per-typename buckets from the groups.
 * DataToProcessCollection.AddCADProducts builds the groups first. AddCADMetadataToDataToProcess
 * then attaches metadata to them, splitting a group when several metadata records match and
 * routing its products by the filter values in each record's parameter info.
 * PopulateCadProductsByTypename afterwards subdivides each group by the values of selected
 * parameters that are marked as new types. The criteria methods read the first product of each
 * group, and the remaining small types carry processing results and one element of a typename
 * pattern.
 */
using Galritra.ClientTools.Revit.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Properties;

namespace IXDELIO.Revit.Addin.Models
{
    /// <summary>
    /// Plain holder of a product's readiness flags, ETIM codes and remarks, with no logic of its
    /// own.
    /// </summary>
    class BimReadyDetail
    {
        public string ProductId { get; set; }
        public string ProductCode { get; set; }
        public bool BIMReady { get; set; }
        public string EtimClassCode { get; set; }
        public string EtimClassCodeVersion { get; set; }
        public string EtimModelClassCode { get; set; }
        public string EtimModelClassCodeVersion { get; set; }
        public bool CADObjectMissing { get; set; }

        public string Remarks { get; set; }

    }

    /// <summary>
    /// Adds no members, so a handler can tell it apart from a plain PropertyChangedEventArgs only
    /// by its runtime type.
    /// </summary>
    class ControlDeletedEventArgs : PropertyChangedEventArgs
    {
        public ControlDeletedEventArgs(string propertyName) : base(propertyName)
        {
        }
    }

    /// <summary>
    /// One group of CAD products that share ETIM class and modelling codes, together with the
    /// single metadata record chosen for them, which may be null.
    /// </summary>
    class DataToProcess
    {
        public CADMetadata CadMetadata { get; set; }

        public List<CADProduct> CadProducts { get; } = new List<CADProduct>();

        public bool IsProcessed { get; set; }

        /// <summary>
        /// Keys are the concatenated values of selected new-type parameters, each followed by "|".
        /// The key is the empty string when the metadata carries no parameter info.
        /// </summary>
        public Dictionary<string, List<CADProduct>> CadProductsByTypename { get; } = new Dictionary<string, List<CADProduct>>();
      
        /// <summary>
        /// Builds criteria from the first product only, since every product in the group was
        /// grouped by the same codes. A null or "0" version becomes "1". MinorVersion is -1 when
        /// the registry helper says to use minor versions and 0 otherwise. The language code is the
        /// text before the first dash, so "nl-NL" gives "nl". Returns null for an empty group.
        /// </summary>
        public CADMetadataCriteria GetCADMetadataCriteria()
        {
            CADProduct cadProduct = CadProducts.FirstOrDefault();
            if (cadProduct != null)
            {
                return new CADMetadataCriteria
                {
                    Identifier = new CADMetadataIdentifier
                    {
                        Application = new CADApplication
                        {
                            Name = "Revit",
                            Version = ApplicationGlobals.RevitVersion
                        },
                        ETIM = new ETIM
                        {
                            ClassCode = cadProduct.EtimClassCode,
                            ClassCodeVersion = cadProduct.EtimClassCodeVersion == null || cadProduct.EtimClassCodeVersion.Equals("0") ? "1" : cadProduct.EtimClassCodeVersion,
                            ModelCode = cadProduct.ModellingClassCode,
                            ModelCodeVersion = cadProduct.ModellingClassCodeVersion == null || cadProduct.ModellingClassCodeVersion.Equals("0") ? "1" : cadProduct.ModellingClassCodeVersion
                        }
                    },
                    Options = new CADMetadataIdentifierOptions
                    {
                        MajorVersion = -1,
                        MinorVersion = new RegistryHelper().UseMinor() ? -1 : 0,
                        LanguageCode = ApplicationGlobals.Language.Substring(0, ApplicationGlobals.Language.IndexOf('-'))
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Falls back to GenericModel when there is no metadata or when the category text does not
        /// parse to a PartCategory value.
        /// </summary>
        public PartCategory GetPartCategory()
        {
            if (CadMetadata is null) return PartCategory.GenericModel;
            
            return Enum.TryParse<PartCategory>(CadMetadata.Category, out PartCategory result) ? result : PartCategory.GenericModel;
        }

        public bool HasLookUpTable()
        {
            // Upper-cases the tags so the match ignores case; tags such as "x;LookupTable" return
            // true.
            return !string.IsNullOrEmpty(CadMetadata?.Tags) && CadMetadata.Tags.ToUpper().Contains("LOOKUPTABLE");
        }

        /// <summary>
        /// True only for the fabrication, cable, conduit, duct and pipe-segment categories listed
        /// here. Every other category, including the GenericModel fallback, yields false.
        /// </summary>
        public bool IsMEPCurveType() 
        {
            PartCategory partCategory = GetPartCategory();
            return partCategory == PartCategory.FabricationHanger
                || partCategory == PartCategory.FabricationPipeline
                || partCategory == PartCategory.FabricationConduit
                || partCategory == PartCategory.Cable
                || partCategory == PartCategory.Conduit
                || partCategory == PartCategory.CableTray
                || partCategory == PartCategory.FabricationDuct
                || partCategory == PartCategory.CableCarrierFitting || partCategory == PartCategory.CableCarrierSegment || partCategory == PartCategory.ConduitSegment
                || partCategory == PartCategory.DuctFitting || partCategory == PartCategory.DuctSegment || partCategory == PartCategory.Duct || partCategory == PartCategory.PipeSegment;
        }

        /// <summary>
        /// Intended to run after CadMetadata is assigned, since without parameter info every
        /// product lands under the empty key. Calling it twice appends each product again under the
        /// same key.
        /// </summary>
        public void PopulateCadProductsByTypename()
        {
            if (!string.IsNullOrEmpty(CadMetadata?.ParameterInfo))
            {
                // Only parameters flagged NewType take part in the key, and their order in the
                // deserialized list fixes the order of the key's segments.
                IEnumerable<CADObjectParameter> cadObjectParameters = JsonConvert.DeserializeObject<List<CADObjectParameter>>(CadMetadata.ParameterInfo)
                    .Where(cadObjectParameter => cadObjectParameter.NewType);

                foreach (CADProduct cadProduct in CadProducts)
                {
                    // Products whose selected values coincide share one list, so each distinct key
                    // later stands for one type.
                    string cadProductTypenameKey = GetCADProductTypenameKey(cadProduct, cadObjectParameters);

                    if (!CadProductsByTypename.ContainsKey(cadProductTypenameKey)) CadProductsByTypename.Add(cadProductTypenameKey, new List<CADProduct>());
                    CadProductsByTypename[cadProductTypenameKey].Add(cadProduct);
                }
            }
            else
            {
                if (!CadProductsByTypename.ContainsKey(string.Empty)) CadProductsByTypename.Add(string.Empty, new List<CADProduct>());
                CadProductsByTypename[string.Empty].AddRange(CadProducts);
            }
        }

        /// <summary>
        /// Walks the new-type parameters in order and appends one segment per matched, selected
        /// product property. Unmatched or unselected parameters add nothing, so products that
        /// differ only there get equal keys.
        /// </summary>
        private string GetCADProductTypenameKey(CADProduct cadProduct, IEnumerable<CADObjectParameter> cadObjectParameters)
        {
            string cadProductTypenameKey = string.Empty;
            foreach (CADObjectParameter cadObjectParameter in cadObjectParameters)
            {
                // Names starting with "uob_prod_" match the first property whose Code occurs in
                // the name, ignoring case. Other names must contain "Code_PortCode_", so
                // port-specific properties are told apart.
                CADProperty cadProductProperty = cadObjectParameter.Name.StartsWith("uob_prod_", StringComparison.OrdinalIgnoreCase) 
                    ? cadProduct.Properties?.FirstOrDefault(property => cadObjectParameter.Name.ToLower().Contains((property.Code ?? string.Empty).ToLower()))
                    : cadProduct.Properties?.FirstOrDefault(property => cadObjectParameter.Name.ToLower().Contains(($"{property.Code}_{property.PortCode}_").ToLower()));

                if (cadProductProperty != null && cadProductProperty.Selected)
                {
                    switch (cadProductProperty.Type)
                    {
                        // Numeric and logical types use their typed values. For example, 12.5 and
                        // True give "12.5|True|".
                        case "N":
                            cadProductTypenameKey += $"{cadProductProperty.Value.NumericValue}|";
                            break;
                        case "L":
                            cadProductTypenameKey += $"{cadProductProperty.Value.LogicalValue}|";
                            break;
                        // Other types use the value code, or the description when the code is
                        // null.
                        default:
                            cadProductTypenameKey += $"{cadProductProperty.Value.Code ?? cadProductProperty.Value.Description}|";
                            break;
                    }
                }
            }

            return cadProductTypenameKey;
        }
    }

    /// <summary>
    /// Maps "classCode|modelCode" keys to their product groups. Split groups get a third, GUID
    /// segment appended to the key.
    /// </summary>
    class DataToProcessCollection : Dictionary<string, DataToProcess>
    {
        public void AddCADProducts(IEnumerable<CADProduct> cadProducts)
        {
            foreach (CADProduct cadProduct in cadProducts)
            {
                // Null codes concatenate as empty text, so a product with neither code lands under
                // "|".
                string key = string.Concat(cadProduct.EtimClassCode, "|", cadProduct.ModellingClassCode);
                if (!ContainsKey(key)) Add(key, new DataToProcess());

                this[key].CadProducts.Add(cadProduct);
            }
        }

        public void AddCADMetadataToDataToProcess(IEnumerable<CADMetadata> cadMetadatas)
        {
            // Iterates a snapshot because the loop body adds the split groups to this dictionary
            // and removes the original.
            foreach (KeyValuePair<string, DataToProcess> keyValue in this.ToList())
            {
                string[] keyValues = keyValue.Key.Split('|');
                // A metadata ClassCode may list several codes separated by "|"; any of them equal
                // to the group's class code ignoring case counts as a match. The model code must
                // match exactly, ignoring case. The query is lazy and is re-evaluated on each
                // Count.
                IEnumerable<CADMetadata> metadata = cadMetadatas.Where(cadMetadata => cadMetadata.Etim.ClassCode.ToLower().Split('|').Contains(keyValues[0].ToLower()) && cadMetadata.Etim.ModelCode.Equals(keyValues[1], StringComparison.OrdinalIgnoreCase));
                if (metadata != null && metadata.Count() > 0)
                {
                    // A single match is attached directly, with no filtering of products.
                    if (metadata.Count() == 1)
                    {
                        keyValue.Value.CadMetadata = metadata.FirstOrDefault();
                    }
                    else
                    {
                        // With several matches, each metadata record gets its own new group. The
                        // GUID suffix keeps keys unique while the first two "|" segments still
                        // hold the class and model codes.
                        DataToProcessCollection dataToProcessCollection = new DataToProcessCollection();
                        foreach(CADMetadata cadMetadata in metadata)
                        {
                            string newKey = $"{keyValue.Key}|{Guid.NewGuid()}";
                            dataToProcessCollection.Add(newKey, new DataToProcess() { CadMetadata = cadMetadata });
                        }

                        // Iterates a copy because matched products are removed from the original
                        // list inside the loop.
                        foreach (CADProduct cadProduct in keyValue.Value.CadProducts.ToList())
                        {
                            bool removeFromDictionary = false;
                            Dictionary<string, ParameterInfo> productProperties = IXDELIOAddInUtilities.ConvertProperties(cadProduct.Properties, true);
                            foreach (KeyValuePair<string, DataToProcess> kv in dataToProcessCollection)
                            {
                                // Only parameters with a non-blank FilterValue act as filters,
                                // reduced to name/value pairs.
                                var cadObjectParameters = string.IsNullOrWhiteSpace(kv.Value.CadMetadata.ParameterInfo) ? null : JsonConvert.DeserializeObject<List<CADObjectParameter>>(kv.Value.CadMetadata.ParameterInfo)?.Where(cadObjectParameter => !string.IsNullOrWhiteSpace(cadObjectParameter.FilterValue)).Select(cadObjectParameter => new { ParameterName = cadObjectParameter.Name, ParameterValue = cadObjectParameter.FilterValue });
                                // A metadata record without filters accepts every product. A
                                // product can therefore be placed in several new groups.
                                if (cadObjectParameters == null || cadObjectParameters.Count() == 0)
                                {
                                    removeFromDictionary = true;
                                    kv.Value.CadProducts.Add(cadProduct);
                                    continue;
                                }

                                // Every filter must pass for the product to be placed. The first
                                // failing filter ends the check.
                                bool found = true;
                                foreach (var filterParameterValue in cadObjectParameters)
                                {
                                    // Finds the first converted property whose key is a prefix of
                                    // the filter's parameter name, ignoring case. When none is
                                    // found, that filter is skipped rather than failed.
                                    var productProperty = productProperties.FirstOrDefault(tmp => filterParameterValue.ParameterName.StartsWith(tmp.Key, StringComparison.OrdinalIgnoreCase));
                                    if (productProperty.Value != null)
                                    {
                                        // "<>0" passes only for a numeric property whose value
                                        // parses to non-zero. Unparseable text leaves 0 and fails,
                                        // as does any non-numeric property.
                                        if (filterParameterValue.ParameterValue.Equals("<>0", StringComparison.OrdinalIgnoreCase) || filterParameterValue.ParameterValue.Equals("<> 0", StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (productProperty.Value.ValueType == ParameterValueType.Number)
                                            {
                                                double.TryParse(productProperty.Value.Value?.ToString(), out double value);
                                                if (value == 0)
                                                {
                                                    found = false;
                                                }
                                            }
                                            else
                                            {
                                                found = false;
                                            }
                                        }
                                        else if (filterParameterValue.ParameterValue.Equals("IsNullOrEmpty", StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (!string.IsNullOrWhiteSpace(productProperty.Value?.Value?.ToString()))
                                            {
                                                found = false;
                                            }
                                        }
                                        else if (filterParameterValue.ParameterValue.StartsWith("Equals ", StringComparison.OrdinalIgnoreCase))
                                        {
                                            string filterParameterName = filterParameterValue.ParameterValue.Substring(7, filterParameterValue.ParameterValue.Length - 7).Trim();
                                            var filterProductProperty = productProperties.FirstOrDefault(tmp => filterParameterName.StartsWith(tmp.Key, StringComparison.OrdinalIgnoreCase));
                                            if (string.IsNullOrEmpty(filterProductProperty.Key) || !object.Equals(filterProductProperty.Value?.Value, productProperty.Value.Value))
                                            {
                                                found = false;
                                            }
                                        }
                                        else if (productProperty.Value.ValueType == ParameterValueType.YesNo)
                                        {
                                            var parsed = bool.TryParse(filterParameterValue.ParameterValue, out bool result);
                                            if (!Convert.ToBoolean(productProperty.Value.Value).Equals((parsed ? result : filterParameterValue.ParameterValue == "1")))
                                            {
                                                found = false;
                                            }
                                        }
                                        else
                                        {
                                            if (productProperty.Value.Value == null || !productProperty.Value.Value.ToString().Equals(filterParameterValue.ParameterValue))
                                            {
                                                found = false;
                                            }
                                        }
                                    }
                                    if (!found) break;
                                }

                                if (found)
                                {
                                    removeFromDictionary = true;
                                    kv.Value.CadProducts.Add(cadProduct);
                                }
                            }
                            // A product placed in at least one new group leaves the original
                            // group. Unplaced products remain for the fallback below.
                            if (removeFromDictionary)
                            {
                                keyValue.Value.CadProducts.Remove(cadProduct);
                            }
                        }

                        // Products that passed no filter go to the first entry the new dictionary
                        // enumerates, so they are not lost.
                        if (keyValue.Value.CadProducts.Count > 0 && dataToProcessCollection.FirstOrDefault().Value?.CadProducts != null)
                        {
                            dataToProcessCollection.FirstOrDefault().Value.CadProducts.AddRange(keyValue.Value.CadProducts);
                        }

                        // Only new groups that received products are added under their GUID keys.
                        foreach (KeyValuePair<string, DataToProcess> kv in dataToProcessCollection)
                        {
                            if (kv.Value?.CadProducts?.Count() > 0) Add(kv.Key, kv.Value);
                        }

                        // The unsplit group is dropped, since its products now live in the new
                        // groups.
                        Remove(keyValue.Key);
                    }
                }
            }
        }

        public void PopulateCadProductsByTypename()
        {
            // Delegates to each group, so metadata should already be attached by
            // AddCADMetadataToDataToProcess.
            foreach (KeyValuePair<string, DataToProcess> keyValue in this)
            {
                keyValue.Value.PopulateCadProductsByTypename();
            }
        }

        /// <summary>
        /// Collects one criteria object per group and skips groups whose product list is empty.
        /// </summary>
        public List<CADMetadataCriteria> GetCADMetadataCriteriaList()
        {
            List<CADMetadataCriteria> list = new List<CADMetadataCriteria>();
            foreach (KeyValuePair<string, DataToProcess> keyValue in this)
            {
                CADMetadataCriteria cadMetadataCriteria = keyValue.Value.GetCADMetadataCriteria();
                if (cadMetadataCriteria != null) list.Add(cadMetadataCriteria);
            }
            return list;
        }

        /// <summary>
        /// Builds criteria only for groups that found no matching metadata.
        /// </summary>
        public List<CADMetadataCriteria> GetNonExistentCADMetadatas()
        {
            List<CADMetadataCriteria> list = new List<CADMetadataCriteria>();
            foreach (KeyValuePair<string, DataToProcess> keyValue in this)
            {
                if (keyValue.Value.CadMetadata == null)
                {
                    list.Add(keyValue.Value.GetCADMetadataCriteria());
                }
            }

            return list;
        }
    }

    /// <summary>
    /// Count of processed items plus error messages. The constructor ensures the error list starts
    /// empty rather than null.
    /// </summary>
    class ProcessResult
    {
        public ProcessResult()
        {
            ProcessingErrors = new List<string>();
        }

        public int NumberOfProcessedItems { get; set; }
        public List<string> ProcessingErrors { get; set; }
    }

    /// <summary>
    /// One element of a typename pattern: a field, or free text, followed by a delimiter.
    /// </summary>
    class TypenameSyntaxItem
    {
        public TypenameDelimiterType DelimiterType { get; set; }

        public TypenameFieldType FieldType { get; set; } = TypenameFieldType.Freetext;

        public string FreeTextValue { get; set; } = string.Empty;

        /// <summary>
        /// Maps each delimiter to its localized display text. Keys are typed object, so any lookup
        /// must pass the enum value itself.
        /// </summary>
        public static Dictionary<object, string> PossibleFieldDelimeters { get; } = new Dictionary<object, string> {
            { TypenameDelimiterType.None, Resources.TypenameDelimiterType_NoneEnumText },
            { TypenameDelimiterType.Dash, Resources.TypenameDelimiterType_DashEnumText },
            { TypenameDelimiterType.Underscore, Resources.TypenameDelimiterType_UnderscoreEnumText },
            { TypenameDelimiterType.Space, Resources.TypenameDelimiterType_SpaceEnumText },
            { TypenameDelimiterType.SpaceDashSpace, Resources.TypenameDelimiterType_SpaceDashSpaceEnumText }
        };

        /// <summary>
        /// Maps each field type to its localized display text, in the same object-keyed form as the
        /// delimiters.
        /// </summary>
        public static Dictionary<object, string> PossibleFieldValues { get; } = new Dictionary<object, string> {
            { TypenameFieldType.Brand, Resources.TypenameFieldType_BrandEnumText },
            { TypenameFieldType.Serie, Resources.TypenameFieldType_SerieEnumText },
            { TypenameFieldType.Type, Resources.TypenameFieldType_TypeEnumText },
            { TypenameFieldType.Description, Resources.TypenameFieldType_DescriptionEnumText },
            { TypenameFieldType.Productcode, Resources.TypenameFieldType_ProductCodeEnumText },
            { TypenameFieldType.Freetext, Resources.TypenameFieldType_FreeTextEnumText }
        };
 
        /// <summary>
        /// Joins the field's display text, or FreeTextValue for free text, with the delimiter's
        /// literal. For example, Freetext "ABC" with SpaceDashSpace gives "ABC - ", and Brand with
        /// Dash gives the brand display text followed by "-".
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;

            switch (FieldType)
            {
                case TypenameFieldType.Brand:
                    result += Resources.TypenameFieldType_BrandEnumText;
                    break;
                case TypenameFieldType.Description:
                    result += Resources.TypenameFieldType_DescriptionEnumText;
                    break;
                case TypenameFieldType.Freetext:
                    result += FreeTextValue;
                    break;
                case TypenameFieldType.Productcode:
                    result += Resources.TypenameFieldType_ProductCodeEnumText;
                    break;
                case TypenameFieldType.Serie:
                    result += Resources.TypenameFieldType_SerieEnumText;
                    break;
                case TypenameFieldType.Type:
                    result += Resources.TypenameFieldType_TypeEnumText;
                    break;
            }

            // None appends nothing, so the field text stands alone.
            switch (DelimiterType)
            {
                case TypenameDelimiterType.Dash:
                    result += "-";
                    break;
                case TypenameDelimiterType.None:
                    result += string.Empty;
                    break;
                case TypenameDelimiterType.Space:
                    result += " ";
                    break;
                case TypenameDelimiterType.SpaceDashSpace:
                    result += " - ";
                    break;
                case TypenameDelimiterType.Underscore:
                    result += "_";
                    break;
            }

            return result;
        }
    }
}
