/*
 * Puts downloaded content into Revit through the three injected managers, which every call shares.
 * InsertCadContent loads one named type from a family file in its own transaction, activates it,
 * writes matching product property values into its type parameters, commits, and only then may
 * start instance placement. SetPropertyValue writes one named parameter and opens a transaction
 * only when the document is not already modifiable. WriteAdditionalData stores a data string on an
 * element through extensible storage. Each public method reports through a CADHostResult with a
 * state and a list of error texts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Managers;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.UI.Managers;
using IXDELIO.Models;
using IXDELIO.SDK;

namespace IXDELIO.Revit.Addin.Helpers
{
    /// <summary>
    /// Revit as the CAD host of downloaded content: loads the family into the active document,
    /// makes the named type with the product's property values and keeps the IXDELIO data on it.
    /// Each call runs in a transaction of its own.
    /// </summary>
    internal class RevitCADHost : ICADHost
    {
        /// <summary>
        /// The family manager loads and activates types, the parameter manager writes values and
        /// converts units, and the placement manager starts placing an instance.
        /// </summary>
        private readonly IFamilyManager familyManager;
        private readonly IParameterManager parameterManager;
        private readonly IPlacementManager placementManager;

        public RevitCADHost(IFamilyManager familyManager, IParameterManager parameterManager, IPlacementManager placementManager)
        {
            this.familyManager = familyManager;
            this.parameterManager = parameterManager;
            this.placementManager = placementManager;
        }

        /// <summary>
        /// The type parameters whose names start with a property key get its value; parameters
        /// that cannot take their value are listed in the result's errors. The result holds the
        /// family symbol, or fails when the family or type could not be made.
        /// </summary>
        public CADHostResult InsertCadContent(string contentPath, string name, IEnumerable<CADProperty> properties, bool placeInstance, CADMetadata cadMetadata)
        {
            // A document must be open, because the active UI document supplies the transaction's
            // document here and is used again for placement after the commit.
            var uiDocument = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument;
            var document = uiDocument.Document;
            var errors = new List<string>();
            FamilySymbol familySymbol;

            using (var transaction = new Transaction(document, $"Insert {name}"))
            {
                transaction.Start();
                // The type is loaded with an empty parameter set. Values are written afterwards
                // one parameter at a time, so that each failure can be listed on its own.
                var typeData = new TypeData { Path = contentPath, TypeName = name, Parameters = new Dictionary<string, ParameterInfo>() };
                // The result is cast with as, so any result that is not a FamilySymbol, null
                // included, counts as a failed load.
                familySymbol = familyManager.LoadTypes(document, new List<TypeData> { typeData }) as FamilySymbol;
                if (familySymbol == null)
                {
                    // The rollback undoes whatever was partly loaded. The single error names the
                    // file and the type, for example "Valve.rfa: DN50".
                    transaction.RollBack();
                    return new CADHostResult { State = CADHostResultState.Failed, Errors = new List<string> { $"{Path.GetFileName(contentPath)}: {name}" } };
                }

                familyManager.ActivateFamilySymbol(familySymbol);
                // With splitParts set, coordinates and ranges arrive as separate "_X"/"_Y"/"_Z" or
                // "_Min"/"_Max" keys with numeric values, which can go into numeric parameters.
                var values = IXDELIOAddInUtilities.ConvertProperties(properties, true);
                foreach (Parameter parameter in familySymbol.Parameters)
                {
                    var parameterName = parameter.Definition.Name;
                    // Several keys can be prefixes of one name, and the longest one wins:
                    // "uob_prod_ModelCode" matches both the keys "uob_prod_Model" and
                    // "uob_prod_ModelCode" and takes the second. The result is null when no key
                    // matches or the matching value is null.
                    var value = values
                        .Where(entry => parameterName.StartsWith(entry.Key, StringComparison.OrdinalIgnoreCase))
                        .OrderByDescending(entry => entry.Key.Length)
                        .Select(entry => entry.Value.Value)
                        .FirstOrDefault();
                    // Parameters with no value, read-only parameters and element id parameters are
                    // left as they are; ToParameterValue has no conversion for element ids.
                    if (value == null || parameter.IsReadOnly || parameter.StorageType == StorageType.ElementId)
                    {
                        continue;
                    }

                    try
                    {
                        // When the manager refuses the value, the error text is the name and the
                        // invariant-culture value, for example "EC_EF1_0_: 1.5".
                        if (!parameterManager.SetParameterValue(parameter, ToParameterValue(parameter, value)))
                        {
                            errors.Add($"{parameterName}: {Convert.ToString(value, CultureInfo.InvariantCulture)}");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Conversion exceptions are also kept per parameter. Text such as "n/a" in
                        // a double parameter makes double.Parse throw, and the loop goes on with
                        // the next parameter.
                        errors.Add($"{parameterName}: {ex.Message}");
                    }
                }

                // The transaction commits even when some parameters failed, so the type keeps
                // every value that could be set.
                transaction.Commit();
            }

            if (placeInstance)
            {
                // Placement starts after the transaction has been committed and disposed, so no
                // transaction of this method is open while the user places the instance.
                placementManager.PlaceFamilyInstance(uiDocument, familySymbol);
            }

            // The state is Succeeded even when Errors has entries, so callers must read Errors to
            // learn which parameters were not set.
            return new CADHostResult { CADObject = familySymbol, State = CADHostResultState.Succeeded, Errors = errors };
        }

        public CADHostResult SetPropertyValue(object cadObject, string propertyName, object value)
        {
            // cadObject must be an Element; any other object makes the cast throw before a
            // transaction exists.
            var element = (Element)cadObject;
            using (var transaction = new Transaction(element.Document, $"Set {propertyName}"))
            {
                // A transaction is started only when the document is not already modifiable, that
                // is, when no outer transaction is open. started is true only in that case, so
                // this method commits only what it opened and leaves an outer transaction to its
                // owner.
                var started = !element.Document.IsModifiable && transaction.Start() == TransactionStatus.Started;
                var set = parameterManager.SetParameterValue(element, propertyName, value);
                if (started)
                {
                    transaction.Commit();
                }

                // On failure the property name is the only error text.
                return new CADHostResult
                {
                    CADObject = cadObject,
                    State = set ? CADHostResultState.Succeeded : CADHostResultState.Failed,
                    Errors = set ? new List<string>() : new List<string> { propertyName }
                };
            }
        }

        public CADHostResult WriteAdditionalData(object cadObject, string data)
        {
            try
            {
                // Exceptions from the cast or from the storage helper are inside the try, so both
                // become a Failed result that carries the exception message.
                new ExtensibleStorageHelper().SaveIXDELIOData((Element)cadObject, data);
                return new CADHostResult { CADObject = cadObject, State = CADHostResultState.Succeeded, Errors = new List<string>() };
            }
            catch (Exception ex)
            {
                return new CADHostResult { CADObject = cadObject, State = CADHostResultState.Failed, Errors = new List<string> { ex.Message } };
            }
        }

        /// <summary>
        /// Numbers go into length and other unit parameters in the parameter's display unit; yes/no
        /// values become 1 or 0.
        /// </summary>
        private object ToParameterValue(Parameter parameter, object value)
        {
            // The parameter's storage type decides the form of the value passed to
            // SetParameterValue.
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    // Text is parsed with the invariant culture, so "2.5" means two and a half in
                    // any user locale. ConvertToAPI then turns the display-unit number into the
                    // value the parameter stores.
                    var number = value is string text ? double.Parse(text, CultureInfo.InvariantCulture) : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return parameterManager.ConvertToAPI(number, parameter);
                case StorageType.Integer:
                    // True becomes 1 and false becomes 0. Other values are rounded with
                    // Math.Round's default to-even rule, so 2.5 gives 2 and 3.5 gives 4.
                    return value is bool logical ? (logical ? 1 : 0) : Convert.ToInt32(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                default:
                    // All other storage types get invariant text, so 1.5 becomes "1.5" and not
                    // "1,5".
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
