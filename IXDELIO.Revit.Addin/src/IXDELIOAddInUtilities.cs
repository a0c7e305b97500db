/*
 * Static helpers shared by the add-in's commands and forms. The central rule is the naming of
 * family parameters: ConvertProperties, GetParameterBaseNames and GetValueParts turn product
 * properties into values keyed by parameter name prefixes, while
 * CreateCADFilterResultForFamilySymbol, UpdatePropertiesForValidationWithValuesFromFamily and
 * SetPropertyValue read properties back from parameters named the same way. Other helpers clean
 * type and file names, keep the latest metadata version per content key, compose type names from a
 * syntax stored in the project, fill a family's lookup table from products, write log files, check
 * sign-in, and drive a combo box and the host status bar through user32. Services are fetched from
 * the application context on each call, and the static fields are read-only tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using IXDELIO.Models;
using IXDELIO.Revit.Addin.Forms;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;
using IXDELIO.Revit.Addin.Utilities;
using IXDELIO.SDK;
using IXDELIO.SDK.Authorization;
using IXDELIO.SDK.Converters;
using ComboBox = System.Windows.Forms.ComboBox;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// Shared helpers of the add-in's commands and forms.
    /// </summary>
    internal static class IXDELIOAddInUtilities
    {
        /// <summary>
        /// With 50, at most 49 older files are kept before each new log is written, so the folder
        /// holds 50 files afterwards.
        /// </summary>
        private const int MaximumLogFiles = 50;
        /// <summary>
        /// Used both to clean type names and, in the type name dialog, to reject names that would
        /// change when cleaned.
        /// </summary>
        private const string IllegalTypeNameChars = "\\:{}[]|;<>?`~";
        /// <summary>
        /// Union removes the duplicates between the platform's invalid characters and the fixed
        /// list, so the same characters are replaced on any platform.
        /// </summary>
        private static readonly char[] IllegalFileNameChars = Path.GetInvalidFileNameChars().Union("\"<>|:*?\\/".ToCharArray()).ToArray();
        /// <summary>
        /// Checked in this order, and the first one with a non-blank value names the table. The
        /// last two differ only in case.
        /// </summary>
        private static readonly string[] LookupTableParameterNames = { "uob_MC_csv", "uob_manufacturer_csv", "uob_prod_csv", "uob_prod_CSV" };

        /// <summary>
        /// Units as the ETIM structure gives them, and the parameter type that holds them.
        /// </summary>
        private static readonly Dictionary<string, GalritraParameterType> EtimUnitParameterTypes = new Dictionary<string, GalritraParameterType>(StringComparer.OrdinalIgnoreCase)
        {
            { string.Empty, GalritraParameterType.Number },
            { "%", GalritraParameterType.Number },
            { "mm", GalritraParameterType.Length }, { "cm", GalritraParameterType.Length }, { "dm", GalritraParameterType.Length }, { "m", GalritraParameterType.Length }, { "km", GalritraParameterType.Length },
            { "mm²", GalritraParameterType.Area }, { "cm²", GalritraParameterType.Area }, { "m²", GalritraParameterType.Area }, { "mm2", GalritraParameterType.Area }, { "m2", GalritraParameterType.Area },
            { "cm³", GalritraParameterType.Volume }, { "dm³", GalritraParameterType.Volume }, { "m³", GalritraParameterType.Volume }, { "m3", GalritraParameterType.Volume }, { "l", GalritraParameterType.Volume }, { "ml", GalritraParameterType.Volume },
            { "°", GalritraParameterType.Angle }, { "deg", GalritraParameterType.Angle },
            { "g", GalritraParameterType.Mass }, { "kg", GalritraParameterType.Mass }, { "t", GalritraParameterType.Mass },
            { "W", GalritraParameterType.Power }, { "kW", GalritraParameterType.Power },
            { "VA", GalritraParameterType.ApparentPower }, { "kVA", GalritraParameterType.ApparentPower },
            { "V", GalritraParameterType.ElectricalPotential }, { "kV", GalritraParameterType.ElectricalPotential },
            { "A", GalritraParameterType.Current }, { "mA", GalritraParameterType.Current },
            { "Hz", GalritraParameterType.ElectricalFrequency },
            { "°C", GalritraParameterType.HVACTemperature },
            { "K", GalritraParameterType.ColorTemperature },
            { "Pa", GalritraParameterType.HVACPressure }, { "kPa", GalritraParameterType.HVACPressure }, { "bar", GalritraParameterType.HVACPressure }, { "mbar", GalritraParameterType.HVACPressure },
            { "l/s", GalritraParameterType.Flow }, { "l/h", GalritraParameterType.Flow }, { "l/min", GalritraParameterType.Flow }, { "m³/h", GalritraParameterType.Flow },
            { "m/s", GalritraParameterType.Velocity },
            { "lm", GalritraParameterType.LuminousFlux },
            { "lx", GalritraParameterType.Illuminance },
            { "cd", GalritraParameterType.LuminousIntensity },
            { "s", GalritraParameterType.Time }, { "min", GalritraParameterType.Time }, { "h", GalritraParameterType.Time },
            { "EU570448", GalritraParameterType.Length }, { "EU570056", GalritraParameterType.HVACPressure }, { "EU570089", GalritraParameterType.Power }, { "EU570073", GalritraParameterType.HVACTemperature },
        };

        /// <summary>
        /// Runs the call on a pool thread, so callers that wait for the result on the UI thread do
        /// not block the continuation of the call.
        /// </summary>
        public static Task<T> UIThreadSafeAsync<T>(Func<Task<T>> function)
        {
            // The Task.Run overload for Func<Task<T>> unwraps the inner task, so the returned task
            // completes when the async body finishes, not when it merely starts.
            return Task.Run(function);
        }

        /// <summary>
        /// Keeps one metadata entry per content key (application, class, model, type and language):
        /// the one with the highest version, compared part by part as numbers; equal versions go by
        /// the latest change date.
        /// </summary>
        public static IEnumerable<CADMetadata> GetCADMetaDataListLatestVersion(IEnumerable<CADMetadata> cadMetadatas)
        {
            // A null input gives an empty list, the same as an empty input does.
            if (cadMetadatas == null)
            {
                return new List<CADMetadata>();
            }

            // The key joins the five parts with "|" and is upper-cased, so codes that differ only
            // in case share a group, and null parts become empty: "App", "EC1", null, "rfa", "en"
            // gives "APP|EC1||RFA|EN". Within a group, CompareVersions ranks "1.10" above "1.9",
            // and ChangeDate breaks ties between equal versions.
            return cadMetadatas
                .GroupBy(cadMetadata => string.Join("|", cadMetadata.Application?.Name, cadMetadata.Etim?.ClassCode, cadMetadata.Etim?.ModelCode, cadMetadata.Type, cadMetadata.LanguageCode).ToUpperInvariant())
                .Select(group => group
                    .OrderByDescending(cadMetadata => cadMetadata.Version, Comparer<string>.Create(CompareVersions))
                    .ThenByDescending(cadMetadata => cadMetadata.ChangeDate)
                    .First())
                .ToList();
        }

        /// <summary>
        /// Shows the text in the status bar of the host window, when the host has one.
        /// </summary>
        public static void SetStatusBarText(string text)
        {
            // The native calls exist only on Windows and need a host window to search under, so
            // without either the text is dropped.
            if (ApplicationGlobals.HostWindow == null || !RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }

            // FindWindowEx searches only the direct children of the host window, for the first one
            // with the status bar class. It returns zero when there is none, and then nothing is
            // written.
            var statusBar = NativeMethods.FindWindowEx(ApplicationGlobals.HostWindow.Handle, IntPtr.Zero, "msctls_statusbar32", null);
            if (statusBar != IntPtr.Zero)
            {
                NativeMethods.SetWindowText(statusBar, text);
            }
        }

        /// <summary>
        /// Composes the type name from the syntax stored in the project (settings, compose type
        /// name): every field with a value, followed by its delimiter. Without a stored syntax, or
        /// when no field has a value, the product name is used.
        /// </summary>
        public static string ComposeFamilyTypename(CADProduct cadProduct)
        {
            // The syntax is read from the active document's project storage. Blank JSON means no
            // syntax is stored, and the product name is used as it is.
            var document = ApplicationGlobals.ExternalCommandData?.Application?.ActiveUIDocument?.Document;
            var json = new ExtensibleStorageProjectHelper(document).GetIXDELIOTypenameData();
            if (string.IsNullOrWhiteSpace(json))
            {
                return cadProduct.Name;
            }

            var typename = string.Empty;
            // JSON that deserializes to null is treated as an empty syntax list, which leaves
            // typename empty and so also falls back to the product name.
            foreach (var syntaxItem in JsonConvert.DeserializeObject<List<TypenameSyntaxItem>>(json) ?? new List<TypenameSyntaxItem>())
            {
                // Free-text items use their own text. Every other field type is mapped to a
                // product property code whose description, or otherwise code, is the text; field
                // types without a mapping get a null code.
                var value = syntaxItem.FieldType == TypenameFieldType.Freetext ? syntaxItem.FreeTextValue : GetPropertyText(cadProduct, GetTypenameFieldPropertyCode(syntaxItem.FieldType));
                if (!string.IsNullOrEmpty(value))
                {
                    // A free-text item with no text yields only its delimiter.
                    typename += value + new TypenameSyntaxItem { DelimiterType = syntaxItem.DelimiterType }.ToString();
                }
            }

            // Example: with Brand and Productcode fields and a product that has no brand, the name
            // is only the product code followed by its delimiter.
            return string.IsNullOrEmpty(typename) ? cadProduct.Name : typename;
        }

        /// <summary>
        /// Replaces the characters that a type name may not contain by '_'.
        /// </summary>
        public static string ReplaceIllegalTypeNameChars(string typeName)
        {
            // Null is returned as null. Each illegal character becomes '_' and the length stays
            // the same, so "A:B" gives "A_B".
            return typeName == null ? null : new string(typeName.Select(c => IllegalTypeNameChars.IndexOf(c) >= 0 ? '_' : c).ToArray());
        }

        /// <summary>
        /// Replaces the characters that a file name may not contain, on Windows as well as here, by '_'.
        /// </summary>
        public static string ReplaceIllegalFileNameChars(this string fileName)
        {
            // An extension method with the same rule: "a/b.csv" gives "a_b.csv". Because '/' and
            // '\' are replaced, a path cannot be passed through as a file name.
            return fileName == null ? null : new string(fileName.Select(c => IllegalFileNameChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// The setter service is fetched on every call and does the work on the given properties
        /// and metadata.
        /// </summary>
        public static void SetDefaultParameterValues(IEnumerable<CADProperty> cadProperties, CADMetadata cadMetadata)
        {
            ApplicationGlobals.ApplicationContext.GetService<IDefaultPropertyValueSetter>().SetValues(cadProperties, cadMetadata);
        }

        /// <summary>
        /// Adds the products as rows to the size table that the symbol's lookup table parameter names,
        /// keeping the rows it has. Returns the name of the table, or an empty string when the symbol
        /// has no table or the table could not be written.
        /// </summary>
        public static string FillLookupTable(ICADHost cadHost, FamilySymbol familySymbol, List<CADProduct> cadProducts)
        {
            // A missing symbol or an empty product list returns an empty string before any service
            // is touched.
            if (familySymbol == null || cadProducts == null || cadProducts.Count == 0)
            {
                return string.Empty;
            }

            var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
            // The first non-blank value among the listed parameter names, taken in order, is the
            // table name.
            var lookupTableName = LookupTableParameterNames
                .Select(parameterName => parameterManager.GetParameter(familySymbol, parameterName))
                .Where(parameter => parameter != null)
                .Select(parameter => parameterManager.GetParameterValue(parameter)?.ToString())
                .FirstOrDefault(value => !string.IsNullOrWhiteSpace(value));
            if (string.IsNullOrWhiteSpace(lookupTableName))
            {
                return string.Empty;
            }

            var lookupTableManager = ApplicationGlobals.ApplicationContext.GetService<ILookupTableManager>();
            // The manager is bound to the family's document and id before the table is read or
            // written.
            lookupTableManager.Initialize(familySymbol.Document, familySymbol.Family.Id);

            // CreateDirectory does nothing when the folder exists. The table is read into a file
            // named after the table with illegal characters replaced, so a table "a/b" is read
            // into "a_b.csv".
            var tempFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, "temp");
            Directory.CreateDirectory(tempFolder);
            var currentTable = lookupTableManager.GetLookupTable(lookupTableName, Path.Combine(tempFolder, ReplaceIllegalFileNameChars($"{lookupTableName}.csv")), false);
            // A table without columns means no size table could be read, so nothing is written.
            if (currentTable.Columns.Count == 0)
            {
                return string.Empty;
            }

            // The first column holds the row names; the others are the parameter columns.
            var headers = currentTable.Columns.Cast<DataColumn>().Skip(1).Select(column => column.ColumnName).ToList();
            // The existing table is passed along, so its rows stay and the products are added as
            // new rows; the helper returns the path of the CSV it wrote.
            var lookupTableHelper = new LookupTableHelper(ApplicationGlobals.ApplicationContext.GetService<IDataTableConverter>());
            var csvPath = lookupTableHelper.CreateLookupTable(lookupTableName, headers, cadProducts, currentTable);

            // A failed write returns an empty string, the same result as having no table at all.
            return lookupTableManager.WriteLookupTable(csvPath) ? lookupTableName : string.Empty;
        }

        /// <summary>
        /// Asks for the name of the new type. Returns null when the user cancels.
        /// </summary>
        public static string AskUserForFamilyTypeName(string rfaFileName, string proposedName)
        {
            // The document and the family manager are captured once, and the validator below uses
            // them on every check while the dialog is open.
            var document = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document;
            // Existing types are looked up under the family name, which is the file name without
            // its extension: "Valve.rfa" gives "Valve".
            var familyName = Path.GetFileNameWithoutExtension(rfaFileName);
            var familyManager = ApplicationGlobals.ApplicationContext.GetService<IFamilyManager>();

            using (var inputBox = new InputBox(
                       Resources.InputBoxEnterTypeName_Information,
                       $"{Resources.InputBoxEnterTypeName_Property} ({rfaFileName})",
                       proposedName,
                       name =>
                       {
                           // The validator returns an error text, or null to accept the name.
                           // Empty names are checked first, then illegal characters, then
                           // duplicates.
                           if (string.IsNullOrWhiteSpace(name))
                           {
                               return Resources.Error_InputMayNotBeEmpty;
                           }

                           // A name that changes when cleaned contains at least one illegal
                           // character.
                           if (!ReplaceIllegalTypeNameChars(name).Equals(name))
                           {
                               return Resources.InputBoxEnterTypeName_ErrorInvalidNameIllegalCharacters;
                           }

                           // A name that already exists as a type of that family in the document
                           // is refused.
                           if (familyManager.GetFamilySymbolFromFamily(document, familyName, name) != null)
                           {
                               return Resources.InputBoxEnterTypeName_ErrorAlreadyExists;
                           }

                           return null;
                       }))
            {
                // The entered value is returned only on OK; any other dialog result returns null.
                return inputBox.ShowDialog(ApplicationGlobals.HostWindow) == DialogResult.OK ? inputBox.Value : null;
            }
        }

        /// <summary>
        /// Writes the text to a file in the logs folder of the add-in, after removing the oldest log
        /// files beyond a fixed number. Returns the path, or an empty string when writing failed.
        /// </summary>
        public static string WriteToFileInLogsDirectory(string content, string fileName)
        {
            // Any failure in creating the folder, deleting old files or writing the file returns
            // an empty string and does not throw.
            try
            {
                var logDirectory = Path.Combine(ApplicationGlobals.ApplicationFolder, "logs");
                Directory.CreateDirectory(logDirectory);

                // Files are sorted newest first, and everything after the first 49 is deleted
                // before the new file is written. With 60 files, 11 are deleted. If the new name
                // matches a kept file, that file is overwritten, so the count can end up below 50.
                foreach (var oldFile in new DirectoryInfo(logDirectory).GetFiles().OrderByDescending(file => file.LastWriteTimeUtc).Skip(MaximumLogFiles - 1))
                {
                    oldFile.Delete();
                }

                // The file name is cleaned, so any directory separators in it become '_' and the
                // file stays in the logs folder.
                var path = Path.Combine(logDirectory, ReplaceIllegalFileNameChars(fileName));
                File.WriteAllText(path, content);
                return path;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Makes sure the user is signed in before calls are made from pool threads; the sign-in
        /// dialog, when one is needed, opens here on the calling (UI) thread.
        /// </summary>
        public static void AuthorizeIXDELIO()
        {
            // The client is initialized before the token is requested, on the calling thread. An
            // empty token means sign-in did not succeed and ends with an exception that carries
            // the login text.
            ApplicationGlobals.ApplicationContext.GetService<IUOLClient>().Initialize();
            var accessToken = ApplicationGlobals.ApplicationContext.GetService<IAuthorizationService>().GetAccessToken();
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new IXDELIOClientException(Resources.LoginDialog_Text);
            }
        }

        /// <summary>
        /// The parameter type for an ETIM feature with the given unit; undefined for units that have
        /// no parameter type here.
        /// </summary>
        public static GalritraParameterType ConvertEtimType(string unitCode, string featureCode)
        {
            // A null unit counts as empty, and the unit is trimmed and compared without case. So "
            // mm " gives Length, null or "" gives Number, and "ohm" gives the undefined value.
            // featureCode plays no part in the result.
            return EtimUnitParameterTypes.TryGetValue((unitCode ?? string.Empty).Trim(), out var parameterType) ? parameterType : GalritraParameterType.ERROR_GALRITRA_UNDEFINED;
        }

        /// <summary>
        /// The product's property values keyed by the start of the family parameter names that hold
        /// them: the code for "uob_prod_" properties, "EC_{code}_{port}_" for ETIM features and
        /// "MC_{code}_{port}_{drawing code}" for modelling features. With splitParts, coordinates and
        /// ranges give one entry per part (key + "_X", "_Y", "_Z" or "_Min", "_Max").
        /// </summary>
        public static Dictionary<string, ParameterInfo> ConvertProperties(IEnumerable<CADProperty> cadProperties, bool splitParts)
        {
            // Keys ignore case, so parameter names in any case match them.
            var parameters = new Dictionary<string, ParameterInfo>(StringComparer.OrdinalIgnoreCase);
            // Null properties give an empty dictionary.
            foreach (var cadProperty in cadProperties ?? Enumerable.Empty<CADProperty>())
            {
                // A property can yield both an "EC_" and an "MC_" base name, and each of them is
                // combined with every value part.
                foreach (var baseName in GetParameterBaseNames(cadProperty))
                {
                    foreach (var part in GetValueParts(cadProperty, splitParts))
                    {
                        // Example: ETIM feature "EF1" on port 0 gives "EC_EF1_0_". As a split
                        // range it gives "EC_EF1_0__Min" and "EC_EF1_0__Max", and the double
                        // underscore comes from the base name's trailing '_'.
                        var name = baseName + part.Key;
                        // The first property that produces a name keeps it, and later properties
                        // with the same name are ignored. The value type is YesNo for "L", Number
                        // for "N" and for split "C"/"R" parts, and String for everything else,
                        // unsplit coordinates and ranges included.
                        if (!parameters.ContainsKey(name))
                        {
                            parameters.Add(name, new ParameterInfo
                            {
                                Name = name,
                                Value = part.Value,
                                ValueType = cadProperty.Type == "L" ? ParameterValueType.YesNo : cadProperty.Type == "N" || (splitParts && (cadProperty.Type == "C" || cadProperty.Type == "R")) ? ParameterValueType.Number : ParameterValueType.String,
                                UnitType = cadProperty.UnitCode
                            });
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// A filter result with one product built from the IXDELIO parameters of a symbol that carries
        /// no stored IXDELIO data; null when the symbol has no ETIM class.
        /// </summary>
        public static CADFilterResult CreateCADFilterResultForFamilySymbol(FamilySymbol familySymbol)
        {
            // Only symbols whose "uob_prod_ETIM_EC" parameter has a value produce a result.
            var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
            var etimClassCode = parameterManager.GetParameterValue(familySymbol, "uob_prod_ETIM_EC")?.ToString();
            if (string.IsNullOrEmpty(etimClassCode))
            {
                return null;
            }

            var properties = new List<CADProperty>();
            foreach (Parameter parameter in familySymbol.Parameters)
            {
                var name = parameter.Definition.Name;
                // Example: "EC_EF1_0_Width" splits into EC, EF1, 0 and Width, which gives code
                // "EF1" and port 0. "MC_MC1_2_D" also gives drawing code "D". Names whose third
                // part is not an integer are skipped.
                var parts = name.Split('_');
                CADProperty cadProperty;
                if (name.StartsWith("uob_prod_", StringComparison.OrdinalIgnoreCase))
                {
                    cadProperty = new CADProperty { Code = name };
                }
                else if ((name.StartsWith("EC_", StringComparison.OrdinalIgnoreCase) || name.StartsWith("MC_", StringComparison.OrdinalIgnoreCase)) && parts.Length >= 3 && int.TryParse(parts[2], out var portCode))
                {
                    cadProperty = new CADProperty
                    {
                        Code = parts[1],
                        PortCode = portCode,
                        IsEtimFeature = parts[0].Equals("EC", StringComparison.OrdinalIgnoreCase),
                        IsModellingFeature = parts[0].Equals("MC", StringComparison.OrdinalIgnoreCase),
                        DrawingCode = parts[0].Equals("MC", StringComparison.OrdinalIgnoreCase) && parts.Length > 3 ? parts[3] : null
                    };
                }
                else
                {
                    continue;
                }

                // SetPropertyValue sets the property's type and value from the parameter's storage
                // and yes/no type.
                SetPropertyValue(cadProperty, parameter, parameterManager);
                properties.Add(cadProperty);
            }

            return new CADFilterResult
            {
                CADProducts = new List<CADProduct>
                {
                    new CADProduct
                    {
                        // The product is named after the type, and its modelling class may be null
                        // when "uob_MC" is absent.
                        Name = familySymbol.Name,
                        EtimClassCode = etimClassCode,
                        ModellingClassCode = parameterManager.GetParameterValue(familySymbol, "uob_MC")?.ToString(),
                        Properties = properties
                    }
                }
            };
        }

        /// <summary>
        /// The product of the element: matched on product id, then product code, then type name;
        /// the first product otherwise.
        /// </summary>
        public static CADProduct GetCADProduct(Element element, IEnumerable<CADProduct> cadProducts)
        {
            // ValueOf reads the element's own parameter first and falls back to its type's
            // parameter. For elements that are not family instances, only the element is read.
            var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
            var symbol = (element as FamilyInstance)?.Symbol;
            string ValueOf(string parameterName) => (parameterManager.GetParameterValue(element, parameterName) ?? (symbol == null ? null : parameterManager.GetParameterValue(symbol, parameterName)))?.ToString();

            var productId = ValueOf("uob_prod_ProductID");
            var productCode = ValueOf("uob_prod_ProductCode");
            // The products are materialized once, because the chain below can enumerate them up to
            // four times.
            var products = cadProducts.ToList();

            // The product id is compared through its ToString text, and each match step runs only
            // when the earlier ones found nothing. First throws when the list is empty, so at
            // least one product is required.
            return products.FirstOrDefault(product => !string.IsNullOrEmpty(productId) && productId.Equals(product.ProductId?.ToString()))
                   ?? products.FirstOrDefault(product => !string.IsNullOrEmpty(productCode) && productCode.Equals(GetPropertyText(product, "uob_prod_ProductCode")))
                   ?? products.FirstOrDefault(product => symbol != null && symbol.Name.Equals(product.Name))
                   ?? products.First();
        }

        /// <summary>
        /// Takes the values of the properties from the instance's parameters, or its type's.
        /// </summary>
        public static IEnumerable<CADProperty> UpdatePropertiesForValidationWithValuesFromFamily(FamilyInstance familyInstance, IEnumerable<CADProperty> cadProperties)
        {
            // Instance parameters come before type parameters, so when both match, the instance
            // value is taken.
            var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
            var parameters = familyInstance.Parameters.Cast<Parameter>().Concat(familyInstance.Symbol.Parameters.Cast<Parameter>()).ToList();
            foreach (var cadProperty in cadProperties)
            {
                var baseNames = GetParameterBaseNames(cadProperty).ToList();
                // The first parameter whose name starts with any of the property's base names is
                // read. When several parameters belong to one property, such as split coordinate
                // parts, only that first one is used.
                var parameter = parameters.FirstOrDefault(p => baseNames.Any(baseName => p.Definition.Name.StartsWith(baseName, StringComparison.OrdinalIgnoreCase)));
                if (parameter != null)
                {
                    SetPropertyValue(cadProperty, parameter, parameterManager);
                }
            }

            // The same sequence is returned, with its property objects changed in place.
            return cadProperties;
        }

        /// <summary>
        /// Fills the combo box with the items and selects the one with the key; without a selection
        /// the cue text is shown.
        /// </summary>
        public static void FillComboBox(ComboBox comboBox, Dictionary<object, string> items, object selectedKey, string cueText)
        {
            // Items are KeyValuePair entries, so "Value" shows each entry's text while the key
            // identifies it.
            comboBox.DisplayMember = "Value";
            comboBox.Items.Clear();
            foreach (var item in items)
            {
                comboBox.Items.Add(item);
            }

            // FirstOrDefault on KeyValuePair gives a default pair with a null Key when nothing
            // matches, so a null Key means that no item was found.
            var selected = items.FirstOrDefault(item => item.Key.Equals(selectedKey));
            if (selectedKey != null && selected.Key != null)
            {
                comboBox.SelectedItem = selected;
            }
            else
            {
                // Index -1 clears the selection. On Windows the cue banner message then makes the
                // empty box show cueText.
                comboBox.SelectedIndex = -1;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    NativeMethods.SendMessage(comboBox.Handle, NativeMethods.CB_SETCUEBANNER, IntPtr.Zero, cueText);
                }
            }
        }

        /// <summary>
        /// The display units by their type catalog string (the unit part of a lookup table column).
        /// </summary>
        public static Dictionary<string, GalritraDisplayUnitType> GetGalritraDisplayUnitTypeDictionary()
        {
            var parameterManager = ApplicationGlobals.ApplicationContext.GetService<IParameterManager>();
            var dictionary = new Dictionary<string, GalritraDisplayUnitType>(StringComparer.OrdinalIgnoreCase);
            // Enum.GetValues lists aliased members once per name, and Distinct keeps one entry per
            // underlying value.
            foreach (var displayUnitType in Enum.GetValues(typeof(GalritraDisplayUnitType)).Cast<GalritraDisplayUnitType>().Distinct())
            {
                string catalogString;
                try
                {
                    // Units for which the manager cannot give a catalog string are left out.
                    catalogString = parameterManager.GetTypeCatalogString(displayUnitType);
                }
                catch (Exception)
                {
                    continue;
                }

                // The first unit that has a given catalog string keeps it, compared without case;
                // later units with the same string are skipped.
                if (!string.IsNullOrEmpty(catalogString) && !dictionary.ContainsKey(catalogString))
                {
                    dictionary.Add(catalogString, displayUnitType);
                }
            }

            return dictionary;
        }

        private static int CompareVersions(string left, string right)
        {
            // Null counts as an empty string, which gives a single part equal to 0. Missing and
            // non-numeric parts also count as 0, so "1.2" equals "1.2.0", "1.10" is above "1.9"
            // and "1.a" equals "1.0".
            var leftParts = (left ?? string.Empty).Split('.');
            var rightParts = (right ?? string.Empty).Split('.');
            for (var i = 0; i < Math.Max(leftParts.Length, rightParts.Length); i++)
            {
                var leftPart = i < leftParts.Length && int.TryParse(leftParts[i], out var l) ? l : 0;
                var rightPart = i < rightParts.Length && int.TryParse(rightParts[i], out var r) ? r : 0;
                if (leftPart != rightPart)
                {
                    return leftPart.CompareTo(rightPart);
                }
            }

            return 0;
        }

        private static string GetTypenameFieldPropertyCode(TypenameFieldType fieldType)
        {
            // Maps each type name field to the product property code whose text it uses: Serie
            // reads the model and Type reads the version.
            switch (fieldType)
            {
                case TypenameFieldType.Brand:
                    return "uob_prod_Brand";
                case TypenameFieldType.Serie:
                    return "uob_prod_Model";
                case TypenameFieldType.Type:
                    return "uob_prod_Version";
                case TypenameFieldType.Description:
                    return "uob_prod_ShortDescription";
                case TypenameFieldType.Productcode:
                    return "uob_prod_ProductCode";
                default:
                    return null;
            }
        }

        private static string GetPropertyText(CADProduct cadProduct, string code)
        {
            // The first property whose code matches, ignoring case, gives the text. Its
            // description is preferred to its code, and the result is null when the product has no
            // properties or no property matches.
            var value = cadProduct.Properties?.FirstOrDefault(property => string.Equals(property.Code, code, StringComparison.OrdinalIgnoreCase))?.Value;
            return value?.Description ?? value?.Code;
        }

        private static IEnumerable<string> GetParameterBaseNames(CADProperty cadProperty)
        {
            // "uob_prod_" codes are complete parameter names and produce no other base name.
            if (cadProperty.Code != null && cadProperty.Code.StartsWith("uob_prod_", StringComparison.OrdinalIgnoreCase))
            {
                yield return cadProperty.Code;
                yield break;
            }

            // The ETIM name is produced for ETIM features and for properties with neither flag
            // set, and a property with both flags gets both names. The trailing '_' keeps port 1
            // from matching the names of port 10 as a prefix.
            if (cadProperty.IsEtimFeature || !cadProperty.IsModellingFeature)
            {
                yield return $"EC_{cadProperty.Code}_{cadProperty.PortCode}_";
            }

            if (cadProperty.IsModellingFeature)
            {
                // The modelling name ends with the drawing code and has no trailing '_'. A null
                // drawing code gives "MC_MC1_2_".
                yield return $"MC_{cadProperty.Code}_{cadProperty.PortCode}_{cadProperty.DrawingCode}";
            }
        }

        private static IEnumerable<KeyValuePair<string, object>> GetValueParts(CADProperty cadProperty, bool splitParts)
        {
            // The value may be null, and then every part carries a null value that
            // ConvertProperties still adds.
            var value = cadProperty.Value;
            switch (cadProperty.Type)
            {
                case "N":
                    yield return new KeyValuePair<string, object>(string.Empty, value?.NumericValue);
                    break;
                case "L":
                    yield return new KeyValuePair<string, object>(string.Empty, value?.LogicalValue);
                    break;
                // The guarded cases must come before the plain "C" and "R" cases, which take the
                // unsplit forms.
                case "C" when splitParts:
                    yield return new KeyValuePair<string, object>("_X", value?.CoordinateValue?.X);
                    yield return new KeyValuePair<string, object>("_Y", value?.CoordinateValue?.Y);
                    yield return new KeyValuePair<string, object>("_Z", value?.CoordinateValue?.Z);
                    break;
                case "R" when splitParts:
                    yield return new KeyValuePair<string, object>("_Min", value?.RangeValue?.Min);
                    yield return new KeyValuePair<string, object>("_Max", value?.RangeValue?.Max);
                    break;
                case "C":
                    // Unsplit values become text, such as "1, 2, 3" for a coordinate and "10-20"
                    // for a range.
                    yield return new KeyValuePair<string, object>(string.Empty, value?.CoordinateValue == null ? null : $"{value.CoordinateValue.X}, {value.CoordinateValue.Y}, {value.CoordinateValue.Z}");
                    break;
                case "R":
                    yield return new KeyValuePair<string, object>(string.Empty, value?.RangeValue == null ? null : $"{value.RangeValue.Min}-{value.RangeValue.Max}");
                    break;
                default:
                    // Any other type uses the value's code, or its description when there is no
                    // code.
                    yield return new KeyValuePair<string, object>(string.Empty, value?.Code ?? value?.Description);
                    break;
            }
        }

        private static void SetPropertyValue(CADProperty cadProperty, Parameter parameter, IParameterManager parameterManager)
        {
            // A property without a value object gets a new one, so the fields below can be set.
            var value = parameterManager.GetParameterValue(parameter);
            cadProperty.Value = cadProperty.Value ?? new CADPropertyValue();
            // Yes/no is tested before the storage types, because yes/no parameters store integers.
            // The value 1 reads as true and any other value as false.
            if (parameterManager.GetParameterType(parameter.Definition) == GalritraParameterType.YesNo)
            {
                cadProperty.Type = "L";
                cadProperty.Value.LogicalValue = Convert.ToInt32(value, CultureInfo.InvariantCulture) == 1;
            }
            else if (parameter.StorageType == StorageType.Double)
            {
                cadProperty.Type = "N";
                // Doubles are converted from stored units to display units before they become the
                // numeric value.
                cadProperty.Value.NumericValue = parameterManager.ConvertFromAPI(parameter, Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            else if (parameter.StorageType == StorageType.Integer)
            {
                cadProperty.Type = "N";
                cadProperty.Value.NumericValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            else
            {
                // Other storage keeps the property's existing type, or "A" when it has none, and
                // stores the value's text as the description.
                cadProperty.Type = cadProperty.Type ?? "A";
                cadProperty.Value.Description = value?.ToString();
            }
        }

        /// <summary>
        /// user32 entry points for the status bar and combo box helpers, whose callers check for
        /// Windows before calling them.
        /// </summary>
        private static class NativeMethods
        {
            public const int CB_SETCUEBANNER = 0x1703;

            [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, string windowTitle);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern bool SetWindowText(IntPtr hWnd, string text);

            /// <summary>
            /// The string lParam is passed as a Unicode string, which is how the cue banner message
            /// takes its text.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        }
    }
}
