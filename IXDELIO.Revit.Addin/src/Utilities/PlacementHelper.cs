/*
 * Lays out product families as instances in the active Revit document, in rows of five, and
 * records for each product whether it is BIM-ready. PlaceInstancesOfAddedTypes places one instance
 * per given element. It then passes its row position to PlaceInstancesOfAddedLookupTypes, which
 * places one instance per lookup-table row and fills its parameters through the two FillParameters
 * overloads. When a new instance comes with remarks, CreateErrorElement drops a marker instance
 * above it. Both placement methods update BIM-ready details, and WriteBIMReadyList finally
 * serialises the bimReadyList field to JSON files in the logs folder.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Galritra.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXDELIO.Revit.Addin.Helpers;
using IXDELIO.Revit.Addin.Models;
using IXDELIO.Revit.Addin.Properties;
using Path = System.IO.Path;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Microsoft.Extensions.DependencyInjection;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit;

namespace IXDELIO.Revit.Addin.Utilities
{
    /// <summary>
    /// Holds per-run state. The two marker symbols are loaded on first use and reused for later
    /// markers. bimReadyList is replaced on each call to PlaceInstancesOfAddedTypes.
    /// </summary>
    internal class PlacementHelper
    {
        #region Variables

        /// <summary>
        /// Resolved from the application's service container when the helper is constructed. It is
        /// initialised per family and then used to export that family's lookup table to CSV and
        /// read it back as a DataTable.
        /// </summary>
        private readonly Galritra.ClientTools.Revit.Managers.ILookupTableManager lookupTableManager = ApplicationGlobals.ApplicationContext.GetService<Galritra.ClientTools.Revit.Managers.ILookupTableManager>();
        /// <summary>
        /// Reads, writes and unit-converts parameter values on products and markers; all parameter
        /// access in this class goes through it, apart from LookupParameter calls.
        /// </summary>
        private readonly Galritra.ClientTools.Revit.Managers.IParameterManager parameterManager = ApplicationGlobals.ApplicationContext.GetService<Galritra.ClientTools.Revit.Managers.IParameterManager>();

        private readonly IMonitoredExecutionContext monitoredExecutionContext = ApplicationGlobals.ApplicationContext.GetService<IMonitoredExecutionContext>();
        /// <summary>
        /// Maps unit keys to unit types. A key is the text after the last "##" in a lookup-table
        /// column caption, and the unit type is used when converting double values to internal
        /// values.
        /// </summary>
        private readonly Dictionary<string, GalritraDisplayUnitType> typeCatalogDisplayUnitTypeDictionary = IXDELIOAddInUtilities.GetGalritraDisplayUnitTypeDictionary();

        /// <summary>
        /// Loaded lazily by LoadErrorFamilySymbol with the "fout" type and reused for every later
        /// "fout" marker made by this helper.
        /// </summary>
        private FamilySymbol errorFamilySymbol;
        /// <summary>
        /// Loaded lazily with the "opmerking" type. CreateErrorElement uses it for any marker type
        /// other than "fout".
        /// </summary>
        private FamilySymbol warningFamilySymbol;

        /// <summary>
        /// Working copy of the BIM-ready details. The lookup placement step updates entries found
        /// through it, and WriteBIMReadyList serialises it.
        /// </summary>
        private List<BimReadyDetail> bimReadyList = new List<BimReadyDetail>();
        #endregion

        #region Methods
        /// <summary>
        /// Places the product instances of families keyed into the lookup table families.
        /// </summary>
        /// <param name="addedFamilyTypes">The dictionary of parameter name and parameter value pairs with a FamilySymbol which the must be instantiated from as key</param>
        /// <param name="lookupTableFamilyTypes">The dictionary of parameter name and parameter value pairs with a FamilySymbol (contains lookup table) which the must be instantiated from as key</param>
        public void PlaceInstancesOfAddedTypes(Dictionary<Element, IList<string>> addedFamilyTypes, Dictionary<FamilySymbol, KeyValuePair<string, IList<string>>> lookupTableFamilyTypes, IEnumerable<BimReadyDetail> bimReadyList)
        {
            // Walks addedFamilyTypes in dictionary order. A FamilySymbol key gets a new instance,
            // and any other key is taken as an existing FamilyInstance. Each item is moved into
            // the grid, and its Value list of remarks decides whether a marker is made and how
            // BIM-ready details change. A failing item is logged and its open transaction rolled
            // back, and the loop continues without advancing the grid.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(PlaceInstancesOfAddedTypes))
                .WithParameter(nameof(addedFamilyTypes), addedFamilyTypes)
                .WithParameter(nameof(lookupTableFamilyTypes), lookupTableFamilyTypes)
                .WithTiming();

            // Fixed row length. Only successful items count, because the counter increment is the
            // last step of the try block, so a failed item leaves no gap in the grid.
            var instancesPerRow = 5;
            var instancesPlaced = 0;

            // Grid cursor in model units. xValue is where the next slot starts along X, and yValue
            // is the current row's line.
            var xValue = 0.0;
            var yValue = 0.0;

            var maxRowDepth = 0.0;

            // Stored on the field so PlaceInstancesOfAddedLookupTypes and WriteBIMReadyList can
            // read it. The matching code inside this method's loop, and the final count, query the
            // parameter sequence instead.
            this.bimReadyList = bimReadyList.ToList();

            foreach (var familySymbols in addedFamilyTypes)
            {
                // The wrap check runs before an item is placed, so the sixth successful item
                // starts the second row.
                if (instancesPlaced == instancesPerRow)
                {
                    instancesPlaced = 0;
                    xValue = 0;
                    // Rows are spaced by twice the tallest bounding box seen so far, never just
                    // the current row's height. maxRowDepth is a running maximum that is never
                    // reset. If the tallest instance so far is 0.8 high, the next row starts 1.6
                    // further along Y.
                    yValue += 2 * maxRowDepth;
                }

                using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, "new instance");
                // One Transaction object is reused for up to three Start/Commit cycles per item:
                // create, move and marker move. The catch rolls back only a cycle that is still
                // open.
                try
                {
                    FamilyInstance familyInstance = null;

                    var familySymbol = familySymbols.Key as FamilySymbol;
                    // Stays 0 for new instances. For an existing instance its integer id is added
                    // to the X move below.
                    var instanceID = 0;
                    if (familySymbol != null)
                    {
                        transaction.Start();
                        // Created off to the side at x = -10000. The later move adds 10000 back,
                        // so a new symbol 2 wide at xValue 0 ends with its origin at x = 1.
                        familyInstance = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.Create.NewFamilyInstance(new XYZ(-10000, 0, 0), familySymbol, StructuralType.NonStructural);
                        transaction.Commit();
                    }
                    else
                    {
                        // Keys that are not symbols are cast to FamilyInstance. Any other element
                        // type leaves null, the Id access then throws, and the catch logs the
                        // item.
                        familyInstance = familySymbols.Key as FamilyInstance;
                        instanceID = familyInstance.Id.IntegerValue;
                    }

                    // Bounding box in model coordinates (no view). Its size drives both the row
                    // depth and the slot width.
                    var boundingBoxXYZ = familyInstance.get_BoundingBox(null);

                    //get biggest y size for spacing between rows. 
                    double yBoundingBoxValue =
                        boundingBoxXYZ.Max.Y - boundingBoxXYZ.Min.Y;

                    maxRowDepth = maxRowDepth < yBoundingBoxValue ? yBoundingBoxValue : maxRowDepth;

                    //get x size for spacing between symbols
                    double xBoundingBoxValue = boundingBoxXYZ.Max.X - boundingBoxXYZ.Min.X;

                    // Half the width is added to xValue in the move. For a width of 3 at xValue 6,
                    // the origin goes to 7.5.
                    var middleXBoundingBoxValue = xBoundingBoxValue / 2;

                    transaction.Start();
                    // The move is relative, so the final spot depends on where the instance
                    // already is. For existing instances only, Y also gets half the depth. Z
                    // subtracts the box bottom, so a box spanning -0.2 to 0.8 rises by 0.2 and its
                    // bottom rests at z = 0.
                    ElementTransformUtils.MoveElement(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, familyInstance.Id,
                        new XYZ(
                            xValue + middleXBoundingBoxValue + 10000 + instanceID,
                            yValue + (familySymbol == null ? yBoundingBoxValue / 2 : 0),
                            0 - boundingBoxXYZ.Min.Z));
                    transaction.Commit();

                    // Read before branching. The product id comes from a search for the product-id
                    // parameter, and the ETIM and model codes are read by exact name. Together
                    // these three choose which BIM-ready entries receive the item's remarks.
                    var productId = parameterManager.GetParameterValue(
                        parameterManager.GetParameterBySearchString(familySymbols.Key, "uob_prod_ProductID", true));

                    var etimCode = parameterManager.GetParameterValue(
                        familySymbols.Key, "uob_prod_ETIM_EC");

                    var modelCode = parameterManager.GetParameterValue(
                        familySymbols.Key, "uob_MC");

                    // A new instance that arrived with remarks gets an "opmerking" marker. The
                    // marker carries the remarks joined by newlines, plus the product's model
                    // code, brand, ETIM code and product code.
                    if (familySymbol != null && familySymbols.Value.Count > 0)
                    {
                        var error = CreateErrorElement("opmerking", string.Join("\n", familySymbols.Value), modelCode,
                            parameterManager.GetParameterValue(familySymbols.Key, "uob_prod_Brand"),
                            etimCode,
                            parameterManager.GetParameterValue(familySymbols.Key, "uob_prod_ProductCode"));

                        // A product id other than "0" updates the one detail with that ProductId.
                        // Otherwise every detail whose ETIM class and model class both match,
                        // ignoring case, gets the remarks. BIMReady is not changed in this branch.
                        if (productId != null && !productId.ToString().Equals("0"))
                        {
                            BimReadyDetail detail = bimReadyList.FirstOrDefault(b => productId.ToString().Equals(b.ProductId));
                            if (detail != null)
                            {
                                detail.Remarks = string.Join("\n", familySymbols.Value);
                            }
                        }
                        else
                        {
                            foreach (BimReadyDetail detail in bimReadyList.Where(b => b.EtimClassCode.Equals(etimCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                                                      && b.EtimModelClassCode.Equals(modelCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                            {
                                detail.Remarks = string.Join("\n", familySymbols.Value);
                            }
                        }

                        // The marker sits at x = -10000 - id after CreateErrorElement. Adding
                        // 10000 + id leaves it at xValue plus half the product width minus half
                        // the marker width, shifting it left by half its own width.
                        BoundingBoxXYZ boundingBoxXYZError = error.get_BoundingBox(null);
                        double halfMarkerWidth =
                            (boundingBoxXYZError.Max.X - boundingBoxXYZError.Min.X) / 2;
                        double halfMarkerDepth =
                            (boundingBoxXYZError.Max.Y - boundingBoxXYZError.Min.Y) / 2;

                        transaction.Start();
                        // Z adds the product's height to its bottom correction. For a product box
                        // from -0.2 to 0.8 the marker rises by 1.2.
                        ElementTransformUtils.MoveElement(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, error.Id,
                            new XYZ(
                                xValue + middleXBoundingBoxValue + 10000 + error.Id.IntegerValue - halfMarkerWidth,
                                yValue + halfMarkerDepth,
                                0 - boundingBoxXYZ.Min.Z + (boundingBoxXYZ.Max.Z - boundingBoxXYZ.Min.Z)));
                        transaction.Commit();
                    }
                    else if (productId != null && !productId.ToString().Equals("0"))
                    {
                        // Without a marker, a matched detail is updated only while it is not yet
                        // BIM-ready. It becomes ready when the item has no remarks, and once it is
                        // ready, later items with the same id leave it alone.
                        BimReadyDetail detail = bimReadyList.FirstOrDefault(b => productId.ToString().Equals(b.ProductId));
                        if (detail != null)
                        {
                            if (!detail.BIMReady)
                            {
                                detail.BIMReady = familySymbols.Value.Count == 0;
                                detail.Remarks = string.Join("\n", familySymbols.Value);
                            }
                        }
                    }
                    else
                    {
                        // Fallback when there is no usable product id. A product-code match is
                        // tried first, and only if none is found do the remarks go to ETIM/model
                        // matches.
                        var productCodeFound = false;
                        var productCode = parameterManager.GetParameterValue(
                                parameterManager.GetParameterBySearchString(familySymbols.Key, "uob_prod_ProductCode", true));

                        if (productCode != null && !string.IsNullOrWhiteSpace(productCode.ToString()))
                        {
                            // Case-sensitive, and only the first match is updated, unlike the
                            // case-insensitive ETIM/model filter below, which updates every match.
                            BimReadyDetail detail = bimReadyList.FirstOrDefault(b => b.ProductCode.Equals(productCode.ToString()));
                            if (detail != null)
                            {
                                detail.Remarks = string.Join("\n", familySymbols.Value);
                                productCodeFound = true;
                            }
                        }

                        if (!productCodeFound)
                        {
                            foreach (BimReadyDetail detail in bimReadyList.Where(b => b.EtimClassCode.Equals(etimCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                                                      && b.EtimModelClassCode.Equals(modelCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                            {
                                detail.Remarks = string.Join("\n", familySymbols.Value);
                            }
                        }
                    }

                    // The slot advances by 1.5 widths: a product 2 wide moves xValue by 3.
                    xValue += xBoundingBoxValue * 1.5;
                    instancesPlaced++;
                }
                catch (Exception ex)
                {
                    // Logs the document path and type name of the failing key, then the exception
                    // message and the full exception.
                    monitoredExecution.LogError(Resources.AddMultipleCadProductsError_Instantiating);
                    monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_RfaPath}: {familySymbols.Key.Document.PathName}");
                    monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_Typename}: {familySymbols.Key.Name}");
                    monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_ErrorMessage}{ex.Message}");
                    monitoredExecution.LogException(ex);

                    // Only a transaction still open from the failed cycle is rolled back.
                    // Committed steps, such as an instance already created, stay in the model.
                    if (transaction.GetStatus() == TransactionStatus.Started ||
                        transaction.GetStatus() == TransactionStatus.Pending)
                    {
                        transaction.RollBack();
                    }
                }
            }

            // Lookup placement continues from the current cursor, counter and row depth, so lookup
            // instances share the grid. The values are passed by value, so this method's copies
            // are not updated.
            if (lookupTableFamilyTypes.Count > 0)
            {
                PlaceInstancesOfAddedLookupTypes(lookupTableFamilyTypes, instancesPlaced, instancesPerRow, xValue,
                    yValue, maxRowDepth);
            }

            // Counts the parameter sequence, while the written JSON comes from the field.
            if (bimReadyList.Count() > 0)
            {
                WriteBIMReadyList();
            }

        }

        /// <summary>
        /// instantiate an error or warning element
        /// </summary>
        /// <param name="type">fout or opmerking</param>
        /// <param name="errors"></param>
        /// <param name="uobMC"></param>
        /// <param name="uobProdBrand"></param>
        /// <param name="uobProdETIMEC"></param>
        /// <param name="uobProdProductCode"></param>
        public FamilyInstance CreateErrorElement(string type, string errors, object uobMC, object uobProdBrand, object uobProdETIMEC, object uobProdProductCode)
        {
            // Both marker symbols are loaded on the first call, whichever type is requested. Any
            // type other than "fout" uses the warning symbol. Returns the marker after one
            // committed transaction, or null after logging and rolling back.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(CreateErrorElement))
                .WithParameter(nameof(type), type)
                .WithParameter(nameof(errors), errors)
                .WithParameter(nameof(uobMC), uobMC)
                .WithParameter(nameof(uobProdBrand), uobProdBrand)
                .WithParameter(nameof(uobProdETIMEC), uobProdETIMEC)
                .WithParameter(nameof(uobProdProductCode), uobProdProductCode)
                .WithTiming();

            if (errorFamilySymbol == null)
            {
                LoadErrorFamilySymbol("fout");
            }

            if (warningFamilySymbol == null)
            {
                LoadErrorFamilySymbol("opmerking");
            }

            using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document,
               "new error instance");
            try
            {
                transaction.Start();
                // A symbol must be active before NewFamilyInstance can use it, so activation
                // happens inside the same transaction as the creation.
                if (type.Equals("fout") && !errorFamilySymbol.IsActive)
                {
                    errorFamilySymbol.Activate();
                }
                else if (type.Equals("opmerking") && !warningFamilySymbol.IsActive)
                {
                    warningFamilySymbol.Activate();
                }

                FamilyInstance error = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.Create.NewFamilyInstance(new XYZ(-10000, 0, 0), type.Equals("fout") ? errorFamilySymbol : warningFamilySymbol,
                   StructuralType.NonStructural);

                // Moves the marker a further -id in X, leaving it at x = -10000 - id. Callers add
                // 10000 + id back when they position it.
                var instanceID = - error.Id.IntegerValue;

                ElementTransformUtils.MoveElement(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, error.Id, new XYZ(instanceID, 0, 0));

                // All five values are written in the creation transaction, so a failed write also
                // rolls back the marker and the method returns null.
                parameterManager.SetParameterValue(error, "revit_errors", errors);
                parameterManager.SetParameterValue(error, "uob_MC", uobMC);
                parameterManager.SetParameterValue(error, "uob_prod_Brand", uobProdBrand);
                parameterManager.SetParameterValue(error, "uob_prod_ETIM_EC", uobProdETIMEC);
                parameterManager.SetParameterValue(error, "uob_prod_ProductCode", uobProdProductCode);

                transaction.Commit();

                return error;
            }
            catch (Exception ex)
            {
                monitoredExecution.LogException(ex);

                if (transaction.GetStatus() == TransactionStatus.Started ||
                    transaction.GetStatus() == TransactionStatus.Pending)
                {
                    transaction.RollBack();
                }
            }
            return null;
        }

        /// <summary>
        /// Places the product instances of lookup tables with more instances.
        /// </summary>
        /// <param name="lookupTableFamilyTypes">The lookup table with more instances.</param>
        /// <param name="instancesPerRow">The instances drawn per row.</param>
        /// <param name="instancesPlaced">The instances placed.</param>
        /// <param name="xValue">The x value.</param>
        /// <param name="yValue">The y value.</param>
        /// <param name="maxRowDepth">The largest instance depth placed so far.</param>
        private void PlaceInstancesOfAddedLookupTypes(Dictionary<FamilySymbol, KeyValuePair<string, IList<string>>> lookupTableFamilyTypes, int instancesPlaced, int instancesPerRow, double xValue, double yValue, double maxRowDepth)
        {
            // For each lookup-table family symbol: builds an EV-code map, strips EC_/MC_ formulas
            // for some part types, exports the lookup table, and tries to place one instance per
            // table row. A row's remarks are the entry's own list plus the failure lists from both
            // FillParameters calls. Those remarks decide the marker and the BIM-ready update.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(PlaceInstancesOfAddedLookupTypes))
                .WithParameter(nameof(lookupTableFamilyTypes), lookupTableFamilyTypes)
                .WithParameter(nameof(instancesPlaced), instancesPlaced)
                .WithParameter(nameof(xValue), xValue)
                .WithParameter(nameof(yValue), yValue)
                .WithParameter(nameof(maxRowDepth), maxRowDepth)
                .WithTiming();

            foreach (var addedFamilyType in lookupTableFamilyTypes)
            {
                // Diameter entries come first. Angle entries only fill codes the diameter table
                // lacks, so on a shared code the diameter value wins.
                var dictionaryEVcodeToInnerDiameter = GetEVcodeToValueLookup(addedFamilyType.Key, "Nominal inner diameter fitting", "nominal");
                var dictionaryEVcodeToAngle = GetEVcodeToValueLookup(addedFamilyType.Key, "Deflection_angle", "a");

                foreach (var angleKeyPair in dictionaryEVcodeToAngle)
                {
                    if (!dictionaryEVcodeToInnerDiameter.ContainsKey(angleKeyPair.Key))
                    {
                        dictionaryEVcodeToInnerDiameter.Add(angleKeyPair.Key, angleKeyPair.Value);
                    }
                }

                var needsProfileIndependantFilter = false;

                // Part type comes from the family's content part type parameter. A family without
                // that parameter skips the formula reset.
                var partTypeParam = parameterManager.GetParameter(addedFamilyType.Key.Family, GalritraBuiltInParameter.FAMILY_CONTENT_PART_TYPE);
                if (partTypeParam != null)
                {
                    // The parameter's integer is cast to PartType. Only the five listed kinds set
                    // the flag for the formula reset.
                    var partType = (PartType)partTypeParam.AsInteger();
                    switch (partType)
                    {
                        case PartType.Elbow:
                        case PartType.TapAdjustable:
                        case PartType.Union:
                        case PartType.Transition:
                        case PartType.FlexHose:
                            needsProfileIndependantFilter = true;
                            break;
                        default:
                            break;
                    }
                }

                if (needsProfileIndependantFilter)
                {
                    // Runs before the lookup table is exported and instances are placed, so both
                    // of those work on the reloaded family.
                    ModifyFamily(addedFamilyType.Key);
                }

                var exportFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, "temp");

                lookupTableManager.Initialize(addedFamilyType.Key.Document, addedFamilyType.Key.Family.Id);
                // Value.Key names the lookup table. It is exported as a CSV of that name in the
                // temp folder and read back, one DataRow per table row.
                DataTable lookupTable = lookupTableManager.GetLookupTable(addedFamilyType.Value.Key, $@"{exportFolder}\{addedFamilyType.Value.Key}.csv", false);

                // 1-based row counter used only in the error log. It also increases for failed
                // rows, unlike instancesPlaced.
                var numberInstance = 1;
                foreach (DataRow datarow in lookupTable.Rows)
                {
                    using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, "new instance");
                    try
                    {
                        // Same wrap rule as the first method, so a row begun there is completed
                        // here.
                        if (instancesPlaced == instancesPerRow)
                        {
                            instancesPlaced = 0;
                            xValue = 0;
                            yValue += 2 * maxRowDepth;
                        }

                        transaction.Start();
                        // Created at x = -10000, and the later move adds 10000 back. Lookup
                        // instances get no id term.
                        FamilyInstance familyInstance = ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document.Create.NewFamilyInstance(new XYZ(-10000, 0, 0), addedFamilyType.Key, StructuralType.NonStructural);
                        transaction.Commit();

                        var remarks = new List<string>();
                        // Remarks start from the entry's own list, which may be null, and then add
                        // the failure messages from both parameter fills.
                        if (addedFamilyType.Value.Value != null)
                        {
                            remarks.AddRange(addedFamilyType.Value.Value);
                        }
                        // The plain fill copies each column into the parameter named in its
                        // caption. The size fill then sets NLRS size parameters, so a parameter
                        // written by both ends with the size fill's value.
                        remarks.AddRange(FillParameters(familyInstance, addedFamilyType.Key, lookupTable.Columns, datarow));
                        remarks.AddRange(FillParameters(familyInstance, addedFamilyType.Key, dictionaryEVcodeToInnerDiameter, lookupTable.Columns, datarow));

                        // IsValidObject is false once the instance no longer exists in the
                        // document. The product id then comes from the row, and both codes become
                        // empty strings.
                        var productId = familyInstance.IsValidObject 
                            ? parameterManager.GetParameterValue(parameterManager.GetParameterBySearchString(familyInstance, "uob_prod_ProductID", true)) 
                            : GetProductIdFromRow(datarow, lookupTable.Columns);

                        var etimCode = familyInstance.IsValidObject
                            ? parameterManager.GetParameterValue(familyInstance, "uob_prod_ETIM_EC")
                            : string.Empty;

                        var modelCode = familyInstance.IsValidObject
                            ? parameterManager.GetParameterValue(familyInstance, "uob_MC")
                            : string.Empty;
                                
                        // With a usable id, only a detail that is not yet ready is updated. It
                        // becomes ready when the row has no remarks.
                        if (productId != null && !productId.ToString().Equals("0"))
                        {
                            BimReadyDetail detail = this.bimReadyList.FirstOrDefault(b => productId.ToString().Equals(b.ProductId));
                            if (detail != null)
                            {
                                if (!detail.BIMReady)
                                {
                                    detail.BIMReady = remarks.Count == 0;
                                    detail.Remarks = string.Join("\n", remarks);
                                }
                            }
                        }
                        else
                        {
                            // Second chance from the row's product-id column. A match here only
                            // replaces the "Not processed!" placeholder with a fixed explanatory
                            // remark and never sets BIMReady.
                            productId = GetProductIdFromRow(datarow, lookupTable.Columns);
                            if (productId != null && !productId.ToString().Equals("0"))
                            {
                                BimReadyDetail detail = this.bimReadyList.FirstOrDefault(b => productId.ToString().Equals(b.ProductId));
                                if (detail != null)
                                {
                                    if (!detail.BIMReady)
                                    {
                                        if (detail.Remarks.Equals("Not processed!"))
                                        {
                                            detail.Remarks = "ProductID is 0, possible cause, ProductID parameter is linked to NLRS parameter.";
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no usable id at all, ETIM/model matches get the row's
                                // remarks, but only where the placeholder is still present, so the
                                // first row to reach a detail wins.
                                foreach (BimReadyDetail detail in this.bimReadyList.Where(b => b.EtimClassCode.Equals(etimCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                                                                          && b.EtimModelClassCode.Equals(modelCode?.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    if (!detail.BIMReady)
                                    {
                                        if (detail.Remarks.Equals("Not processed!"))
                                        {
                                            detail.Remarks = string.Join("\n", remarks);
                                        }
                                    }
                                }
                            }
                        }

                        // Read after the fill transactions have committed, so the spacing uses the
                        // instance's size after its parameters were set.
                        BoundingBoxXYZ boundingBoxXYZ = familyInstance.get_BoundingBox(null);
                        double yBoundingBoxValue =
                                      boundingBoxXYZ.Max.Y - boundingBoxXYZ.Min.Y;

                        maxRowDepth = maxRowDepth < yBoundingBoxValue ? yBoundingBoxValue : maxRowDepth;

                        double xBoundingBoxValue = boundingBoxXYZ.Max.X - boundingBoxXYZ.Min.X;

                        var middleXBoundingBoxValue = xBoundingBoxValue / 2;

                        transaction.Start();
                        // Unlike the first method, Y gets no half-depth term here.
                        ElementTransformUtils.MoveElement(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, familyInstance.Id,
                            new XYZ(xValue + middleXBoundingBoxValue + 10000,
                                yValue,
                                0 - boundingBoxXYZ.Min.Z));
                        transaction.Commit();

                        // The marker is placed over the product with the same X, Y and Z
                        // arithmetic as in PlaceInstancesOfAddedTypes.
                        if (remarks.Count > 0)
                        {
                            var error = CreateErrorElement("opmerking", string.Join("\n", remarks), modelCode,
                                parameterManager.GetParameterValue(familyInstance, "uob_prod_Brand"),
                                etimCode,
                                parameterManager.GetParameterValue(familyInstance, "uob_prod_ProductCode"));
                            BoundingBoxXYZ boundingBoxXYZError = error.get_BoundingBox(null);
                            double halfMarkerWidth =
                                (boundingBoxXYZError.Max.X - boundingBoxXYZError.Min.X) / 2;
                            double halfMarkerDepth =
                                (boundingBoxXYZError.Max.Y - boundingBoxXYZError.Min.Y) / 2;

                            transaction.Start();
                            ElementTransformUtils.MoveElement(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, error.Id,
                                new XYZ(xValue + middleXBoundingBoxValue + 10000 + error.Id.IntegerValue - halfMarkerWidth,
                                    yValue + halfMarkerDepth,
                                    0 - boundingBoxXYZ.Min.Z + (boundingBoxXYZ.Max.Z - boundingBoxXYZ.Min.Z)));
                            transaction.Commit();
                        }

                        // Slot advance and counter are reached only by rows that did not throw.
                        xValue += xBoundingBoxValue * 1.5;
                        instancesPlaced++;
                    }
                    catch (Exception ex)
                    {
                        monitoredExecution.LogError(Resources.AddMultipleCadProductsError_Instantiating);
                        monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_RfaPath}: {addedFamilyType.Key.Document.PathName}");
                        monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_Typename}: {addedFamilyType.Key.Name}");
                        // Includes the 1-based lookup row number so the failing CSV row can be
                        // found.
                        monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_LookupRow}: {numberInstance}");
                        monitoredExecution.LogError($"\t{Resources.AddMultipleCadProductsError_ErrorMessage}{ex.Message}");
                        monitoredExecution.LogException(ex);

                        if (transaction.GetStatus() == TransactionStatus.Started ||
                            transaction.GetStatus() == TransactionStatus.Pending)
                        {
                            transaction.RollBack();
                        }
                    }
                    numberInstance++;
                }
            }
        }

        /// <summary>
        /// Gets the e vcode to value lookup.
        /// </summary>
        /// <param name="familySymbol">The family symbol.</param>
        /// <param name="lookupTableNameToSearch">The lookup table name to search.</param>
        /// <param name="columnNameWithValue">The column name with value.</param>
        /// <returns></returns>
        private Dictionary<string, double> GetEVcodeToValueLookup(FamilySymbol familySymbol, string lookupTableNameToSearch, string columnNameWithValue)
        {
            // Maps every non-value cell text in a size table to that row's positive value. A row
            // with nominal 50 and cells "EV0020" and "X" maps both texts to 50. Returns an empty
            // map when no size table name contains the search text.
            var dictionaryEVcodeToValue = new Dictionary<string, double>();

            // Picks the first size table whose name contains the search text; the substring match
            // is case-sensitive.
            var lookupTableName = FamilySizeTableManager.GetFamilySizeTableManager(familySymbol.Document, familySymbol.Family.Id)
                .GetAllSizeTableNames().FirstOrDefault(name => name.IndexOf(lookupTableNameToSearch) >= 0);

            if (!string.IsNullOrEmpty(lookupTableName))
            {
                var exportFolder = Path.Combine(ApplicationGlobals.ApplicationFolder, "temp");

                lookupTableManager.Initialize(familySymbol.Document, familySymbol.Family.Id);
                // Uses the custom reader variant, with the CSV written to the temp folder under
                // the table's name.
                DataTable lookupTable = lookupTableManager.GetLookupTableCustomReader(lookupTableName, $@"{exportFolder}\{lookupTableName}.csv", false);

                /* First column is the family family name, as specified when saving the lookup table.
             * We don't want to read it as a property, so we remove it from the columns.*/
                lookupTable.Columns.RemoveAt(0);

                //search for the column name with the value
                var dataColumnWithValue =
                    lookupTable.Columns.Cast<DataColumn>()
                        .FirstOrDefault(tmp => tmp.ColumnName.IndexOf(columnNameWithValue) >= 0);

                //if not found then take the first column
                if (dataColumnWithValue == null)
                {
                    // Falls back to the first column left after the name column has been removed.
                    dataColumnWithValue = lookupTable.Columns[0];
                }

                foreach (DataRow row in lookupTable.Rows)
                {
                    // Dots become commas before parsing with the nl-NL culture, where the comma is
                    // the decimal separator, so "12.5" parses as 12.5. A failed parse leaves 0,
                    // which skips the row.
                    double.TryParse(row[dataColumnWithValue].ToString().Replace(".", ","), NumberStyles.Any, new CultureInfo("nl-NL"), out double value);

                    // Only positive values produce entries.
                    if (value != 0 && value > 0)
                    {
                        foreach (DataColumn column in lookupTable.Columns)
                        {
                            if (!column.ColumnName.Equals(dataColumnWithValue.ColumnName))
                            {
                                var key = row[column].ToString();

                                // For a cell text that repeats, the first row to produce it keeps
                                // its value.
                                if (!dictionaryEVcodeToValue.ContainsKey(key))
                                {
                                    dictionaryEVcodeToValue.Add(key, value);
                                }
                            }
                        }
                    }
                }
            }

            return dictionaryEVcodeToValue;
        }

        /// <summary>
        /// Gets the product identifier from row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        private string GetProductIdFromRow(DataRow row, DataColumnCollection columns)
        {
            // Uses the first column whose lower-cased name contains "_productid" and returns the
            // cell text before the first dot, so "1234.0" gives "1234". Returns an empty string,
            // not null, when no column matches, and callers then compare "" with ProductId.
            foreach (DataColumn column in columns)
            {
                if (column.ColumnName.ToLowerInvariant().Contains("_productid"))
                {
                    return row[column].ToString().Split(new char[] { '.' })[0];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Modify the family. The filters and EC code formulas are being removed.
        /// </summary>
        /// <param name="familySymbol">The family symbol.</param>
        private void ModifyFamily(FamilySymbol familySymbol)
        {
            //find the parameter with the EC code in it.
            if (familySymbol.Family != null)
            {
                // EditFamily opens the loaded family as its own family document, so the formula
                // edits below happen there and not in the project.
                Document familyDocument = familySymbol.Document.EditFamily(familySymbol.Family);
                if (familyDocument != null && familyDocument.IsFamilyDocument)
                {
                    using Transaction transaction = new Transaction(familyDocument, "Reset formulas");
                    try
                    {
                        transaction.Start();
                        foreach (FamilyParameter parameter in familyDocument.FamilyManager.GetParameters())
                        {
                            // Clears the formula of every parameter whose name starts with EC_ or
                            // MC_; formulas on other parameters stay.
                            if (parameter.Definition.Name.StartsWith("EC_") ||
                                parameter.Definition.Name.StartsWith("MC_"))
                            {
                                if (!string.IsNullOrEmpty(parameter.Formula))
                                {
                                    familyDocument.FamilyManager.SetFormula(parameter, null);
                                }
                            }
                        }

                        transaction.Commit();
                    }
                    catch
                    {
                        // On failure the formula changes are rolled back, but the family document
                        // is still saved, reloaded and closed below.
                        transaction.RollBack();
                    }
                }

                familyDocument.Save();
                // Reloads the edited family into the active project with the library's load
                // option. The family document is then closed without saving again, because it was
                // saved just before.
                familyDocument.LoadFamily(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, new Galritra.ClientTools.Revit.FamilyLoadOption());
                familyDocument.Close(false);
            }
        }

        /// <summary>
        /// Fills the parameters.
        /// </summary>
        /// <param name="familyInstance">The family.</param>
        /// <param name="familySymbol">The family symbol.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="row">The row.</param>
        private List<string> FillParameters(FamilyInstance familyInstance, FamilySymbol familySymbol, DataColumnCollection columns, DataRow row)
        {
            // Copies one lookup-table row into the instance inside a single transaction. Each
            // column caption is split on "##": the first part names the parameter, looked up on
            // the instance and then on the type, and the last part names the unit. Returns the
            // preprocessor's failures plus any exception message, after logging each one.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(FillParameters))
                .WithParameter(nameof(familyInstance), familyInstance)
                .WithParameter(nameof(familySymbol), familySymbol)
                .WithParameter(nameof(columns), columns)
                .WithParameter(nameof(row), row)
                .WithTiming();

            // Attached to the transaction before Start, so failures raised while it runs or
            // commits go to this preprocessor, and whatever it records comes back through
            // GetFailures.
            var failuresPreprocessor = new Galritra.ClientTools.Revit.FailurePreprocessorCannotMakeType(new RegistryHelper().PlaceTestContent());

            using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, "new instance");
            FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
            failureHandlingOptions.SetFailuresPreprocessor(failuresPreprocessor);
            transaction.SetFailureHandlingOptions(failureHandlingOptions);
            string fillError = null;
            try
            {
                transaction.Start();

                foreach (DataColumn column in columns)
                {
                    // A caption without "##" yields one part, which then serves as both the
                    // parameter name and the unit key.
                    string[] columnDetails = column.Caption.Split(new string[] { "##" }, StringSplitOptions.None);
                    Parameter familyParameter = familyInstance.LookupParameter(columnDetails[0]);
                    if (familyParameter == null)
                    {
                        familyParameter = familySymbol.LookupParameter(columnDetails[0]);
                    }

                    if (familyParameter != null)
                    {
                        object parameterValue = null;
                        switch (familyParameter.StorageType)
                        {
                            case StorageType.Double:
                                try
                                {
                                    // First throws when no unit key matches the caption tail,
                                    // which sends the value to the catch below. The blank-key
                                    // branch is reached only if the dictionary holds a blank key.
                                    // With a match, "25.4" becomes 25,4 under nl-NL and is
                                    // converted from that unit.
                                    var kvp = typeCatalogDisplayUnitTypeDictionary.First(keyValuePair => keyValuePair.Key.Equals(columnDetails[columnDetails.Length - 1], StringComparison.OrdinalIgnoreCase));
                                    if (!string.IsNullOrWhiteSpace(kvp.Key))
                                    {
                                        parameterValue = parameterManager.ConvertToAPI(
                                        double.Parse(row[column].ToString().Replace(".", ","), new CultureInfo("nl-NL")), kvp.Value);
                                    }
                                    else
                                    {
                                        parameterValue = parameterManager.ConvertToAPI(
                                            double.Parse(row[column].ToString().Replace(".", ","), new CultureInfo("nl-NL")), familyParameter);
                                    }
                                }
                                catch
                                {
                                    // Fallback parse in the current culture, with no unit
                                    // conversion. If this also fails the value stays null and is
                                    // still passed to SetParameterValue.
                                    if (double.TryParse(row[column].ToString(), out double doubleValue))
                                    {
                                        parameterValue = doubleValue;
                                    }
                                }

                                break;
                            case StorageType.Integer:
                            case StorageType.ElementId:
                                // Keeps the text before the first dot, so "3.0" sets 3. Text that
                                // is not an integer is passed on as a string.
                                if (!int.TryParse(row[column].ToString().Split(new char[] { '.' })[0], out int integerValue))
                                {
                                    parameterValue = row[column].ToString();
                                }
                                else
                                {
                                    parameterValue = integerValue;
                                }
                                break;
                            default:
                                parameterValue = row[column].ToString();
                                break;
                        }

                        parameterManager.SetParameterValue(familyInstance, familyParameter.Definition.Name, parameterValue);
                    }
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back every column of the row, so one bad value leaves none of them set,
                // and the message becomes a remark.
                transaction.RollBack();
                fillError = $"Parameters could not be filled: {ex.Message}";
            }

            var failures = failuresPreprocessor.GetFailures();
            if (fillError != null)
            {
                failures.Add(fillError);
            }

            if (failures.Count > 0)
            {
                foreach (var failure in failures)
                {
                    monitoredExecution.LogError(failure);
                }
            }
            return failures;
        }

        /// <summary>
        /// Fills the parameters, this overload is used for family symbols with lookup tables.
        /// </summary>
        /// <param name="familyInstance">The family instance.</param>
        /// <param name="familySymbol">The family symbol.</param>
        /// <param name="dictionaryEVcodeToValue">The dictionary e vcode to value.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="row">The row.</param>
        private List<string> FillParameters(FamilyInstance familyInstance, FamilySymbol familySymbol, Dictionary<string, double> dictionaryEVcodeToValue, DataColumnCollection columns, DataRow row)
        {
            // Sets NLRS size parameters for one row. Only columns whose caption name has more than
            // three underscore parts, with a fourth part that starts with a size key, are used.
            // The value, or the EV-code map's value for texts starting with "EV", goes to the
            // first of the P, M and E parameter variants that accepts it.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(FillParameters))
                .WithParameter(nameof(familyInstance), familyInstance)
                .WithParameter(nameof(familySymbol), familySymbol)
                .WithParameter(nameof(dictionaryEVcodeToValue), dictionaryEVcodeToValue)
                .WithParameter(nameof(columns), columns)
                .WithParameter(nameof(row), row)
                .WithTiming();

            var failuresPreprocessor = new Galritra.ClientTools.Revit.FailurePreprocessorCannotMakeType(new RegistryHelper().PlaceTestContent());

            using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, "new instance");
            FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
            failureHandlingOptions.SetFailuresPreprocessor(failuresPreprocessor);
            transaction.SetFailureHandlingOptions(failureHandlingOptions);
            string fillError = null;
            try
            {
                // Tried in this order with a case-insensitive prefix match on the fourth name
                // part. The mapped word becomes the last part of the target parameter name.
                var sizeKeys = new Dictionary<string, string>
            {
                {"DN", "diameter"},
                {"WN", "breedte"},
                {"HN", "hoogte"},
                {"WO", "breedte"},
                {"HO", "hoogte"},
                {"a", "hoek"}
            };

                transaction.Start();
                foreach (DataColumn column in columns)
                {
                    // Only the caption's name part before any "##" is split on underscores.
                    // NLRS_X_c3_DN gives four parts, with "c3" as the position and "DN" as the
                    // size attribute.
                    string[] columnDetails = column.Caption.Split(new string[] { "##" }, StringSplitOptions.None);
                    string[] namePartsOfColumn = columnDetails[0].Split(new char[] { '_' });
                    if (namePartsOfColumn.Length > 3)
                    {
                        /* NLRS_{NLRS_PART_CODE}_c0{NUMBER}_{METER_ATTRIBUTE}
                        * E.g. NLRS_62M97a_c01_diameterP*/

                        string sizeType = null;
                        foreach (KeyValuePair<string, string> key in sizeKeys)
                        {
                            if (namePartsOfColumn[3].StartsWith(key.Key, StringComparison.OrdinalIgnoreCase))
                            {
                                sizeType = key.Key;
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(sizeType))
                        {
                            var value = row[column].ToString();
                            /* parse the column value to a double (e.g. EV0010=40) */
                            double doubleValue = 0;

                            // EV texts missing from the map stay 0 and are still written. Other
                            // texts are parsed under nl-NL after dot-to-comma, and a text that is
                            // not a number throws and rolls back the whole row.
                            if (value.StartsWith("EV"))
                            {
                                if (dictionaryEVcodeToValue.ContainsKey(value))
                                {
                                    doubleValue = dictionaryEVcodeToValue[value];
                                }
                            }
                            else
                            {
                                doubleValue = double.Parse(value.Replace(".", ","), new CultureInfo("nl-NL"));
                            }
                            // Digits come from the third name part, so "c3" gives "3" and, with
                            // the DN key, the template becomes NLRS_{0}_c03_diameter, tried first
                            // as NLRS_P_c03_diameter. When there are no digits, or only "0",
                            // position 1 is used.
                            string positionNumber = Regex.Match(namePartsOfColumn[2], @"\d+").Value;
                            /* if 0 or no position number found, use 1 as default */
                            positionNumber = string.IsNullOrEmpty(positionNumber) || positionNumber.Equals("0") ? "1" : positionNumber;
                            string inputParameterValueName = $"NLRS_{{0}}_c0{positionNumber}_{sizeKeys[sizeType]}";
                            var parameterAttributes = new List<string>
                        {
                            "P",
                            "M",
                            "E"
                        };
                            foreach (var parameterAttribute in parameterAttributes)
                            {
                                string parameterName = string.Format(inputParameterValueName, parameterAttribute);
                                Parameter familyParameterNominalInner = familyInstance.LookupParameter(parameterName);
                                // A parameter found on the instance but without a value is looked
                                // up again on the type.
                                if ((familyParameterNominalInner == null) || (!familyParameterNominalInner.HasValue))
                                {
                                    familyParameterNominalInner = familySymbol.LookupParameter(parameterName);
                                }

                                if (familyParameterNominalInner != null)
                                {
                                    object parameterValue = null;
                                    switch (familyParameterNominalInner.StorageType)
                                    {
                                        case StorageType.Double:
                                            try
                                            {
                                                // Unit comes from the caption tail as in the other
                                                // overload, and a missing match throws into the
                                                // catch.
                                                var kvp = typeCatalogDisplayUnitTypeDictionary.First(keyValuePair => keyValuePair.Key.Equals(columnDetails[columnDetails.Length - 1], StringComparison.OrdinalIgnoreCase));
                                                if (!string.IsNullOrWhiteSpace(kvp.Key))
                                                {
                                                    parameterValue = parameterManager.ConvertToAPI(
                                                        doubleValue, kvp.Value);
                                                }
                                                else
                                                {
                                                    parameterValue = parameterManager.ConvertToAPI(
                                                        doubleValue, familyParameterNominalInner);
                                                }
                                            }
                                            catch
                                            {
                                                // When no unit matched and the caption has no unit
                                                // part, the linear keys DN, WN, HN, WO and HO are
                                                // read as millimetres. The angle key "a", and
                                                // captions with an unmatched unit, keep the raw
                                                // number.
                                                if (string.IsNullOrWhiteSpace(columnDetails[columnDetails.Length - 1]))
                                                {
                                                    var parameterTypes = new List<string> { "DN", "WN", "HN", "WO", "HO" };
                                                    if (parameterTypes.Contains(sizeType))
                                                    {
                                                        parameterValue = parameterManager.ConvertToAPI(doubleValue, GalritraDisplayUnitType.MILLIMETER);
                                                    }
                                                    else
                                                    {
                                                        parameterValue = doubleValue;
                                                    }
                                                }
                                                else
                                                {
                                                    parameterValue = doubleValue;
                                                }
                                            }
                                            break;

                                        case StorageType.Integer:
                                        case StorageType.ElementId:
                                            // Convert.ToInt32 rounds to the nearest integer,
                                            // sending halves to the even neighbour.
                                            parameterValue = Convert.ToInt32(doubleValue);
                                            break;
                                        default:
                                            parameterValue = value;
                                            break;
                                    }
                                    // Stops at the first variant whose write reports success. If
                                    // none succeeds, the column adds no remark of its own.
                                    if (parameterManager.SetParameterValue(familyInstance, familyParameterNominalInner.Definition.Name, parameterValue))
                                    {
                                        break; //once the parameter has been set, no need to continue.
                                    }
                                }
                            }
                        }
                    }
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.RollBack();
                fillError = $"Size parameters could not be filled: {ex.Message}";
            }
            var failures = failuresPreprocessor.GetFailures();
            if (fillError != null)
            {
                failures.Add(fillError);
            }

            if (failures.Count > 0)
            {
                foreach (var failure in failures)
                {
                    monitoredExecution.LogError(failure);
                }
            }

            return failures;
        }

        /// <summary>
        /// Loads the error family symbol.
        /// </summary>
        private void LoadErrorFamilySymbol(string type)
        {
            // Loads the type named by type from the "Error Symbol.rfa" file in the application
            // folder into the active document, in its own transaction, and stores it in the
            // matching field. Types other than "fout" and "opmerking" load nothing. On failure the
            // exception is logged and the field is left unchanged.
            using var monitoredExecution = monitoredExecutionContext.MonitorMethod<PlacementHelper>(nameof(LoadErrorFamilySymbol))
                .WithTiming();

            using Transaction transaction = new Transaction(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, "Insert Family");
            try
            {
                transaction.Start();

                var manager = ApplicationGlobals.ApplicationContext.GetService<Galritra.ClientTools.Revit.Managers.IFamilyManager>();

                List<TypeData> typeDataList = new List<TypeData>
        {
            new TypeData
            {
                // Both marker kinds are types of the same family file, chosen by TypeName.
                Path = Path.Combine(ApplicationGlobals.ApplicationFolder, "Error Symbol.rfa"),
                Parameters = new Dictionary<string, Galritra.ClientTools.Revit.Models.ParameterInfo>(),
                TypeName = type
            }
        };

                switch (type)
                {
                    case "fout":
                        // The result of LoadTypes is cast to FamilySymbol. A result of any other
                        // type throws, and the transaction is rolled back.
                        errorFamilySymbol = (FamilySymbol)manager.LoadTypes(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, typeDataList);
                        break;
                    case "opmerking":
                        warningFamilySymbol = (FamilySymbol)manager.LoadTypes(ApplicationGlobals.ExternalCommandData.Application.ActiveUIDocument.Document, typeDataList);
                        break;
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                monitoredExecution.LogException(ex);
                transaction.RollBack();
            }
        }

        /// <summary>
        /// Writes the log file.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <returns></returns>
        private string WriteLogFile(string messages)
        {
            // Writes the text to a timestamped file in the logs folder, creating the folder if
            // needed, and returns its path. The name has one-second precision, and StreamWriter
            // overwrites an existing file of that name.
            var logDir = Path.Combine(ApplicationGlobals.ApplicationFolder, "logs");

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            string filepath = Path.Combine(logDir, $"PlaceTestContent_{DateTime.Now:yyyyMMdd_HHmmss}.log");

            using StreamWriter writer = new StreamWriter(filepath);
            writer.Write(messages);
            writer.Flush();
            return filepath;
        }

        private string WriteBIMReadyList()
        {
            // Writes two JSON files to the logs folder: the full detail list, then a map from
            // ProductId to BIMReady.
            var logDir = Path.Combine(ApplicationGlobals.ApplicationFolder, "logs");

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            // Serialises the field, so the file shows entries as they stand in that list.
            var jsonString = JsonConvert.SerializeObject(this.bimReadyList);

            string filepath = Path.Combine(logDir, $"BIMReadyListDetails_{DateTime.Now:yyyyMMdd_HHmmss}.json");

            using StreamWriter writer = new StreamWriter(filepath);
            writer.Write(jsonString);
            writer.Flush();

            try
            {
                // ToDictionary throws on a null or repeated ProductId. Then only the full list is
                // written, and a message box shows the exception.
                var jsonSimplifiedString = JsonConvert.SerializeObject(this.bimReadyList.ToDictionary(br => br.ProductId, br => br.BIMReady));

                filepath = Path.Combine(logDir, $"BIMReadyList_{DateTime.Now:yyyyMMdd_HHmmss}.json");

                using StreamWriter simplifiedWriter = new StreamWriter(filepath);
                simplifiedWriter.Write(jsonSimplifiedString);
                simplifiedWriter.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"The BIMReadyList file couldn't be created, this might happen when a productId = null.\n\nThe following exception was thrown: \n{ex.ToString()}",
                    "Error creating BIMReadyList", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Returns the path of the map file, or the path of the full list when the map could
            // not be built.
            return filepath;
        }
        #endregion
    }
}
