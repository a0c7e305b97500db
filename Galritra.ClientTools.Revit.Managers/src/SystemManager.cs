/*
 * Finds or creates Revit MEP curve types (cable tray, conduit, duct, flex duct, pipe and flex
 * pipe) and places pipes, ducts, cable trays and wires in the document given to Initialize. Each
 * GetOrCreate method opens its own transaction only when the document is not already modifiable.
 * It looks a type up by name, or falls back to the first type that passes its shape or fitting
 * filter. When the name differs, it duplicates that type, registers sizes, clears inherited
 * fittings or rules and applies the given routing rule items. Rigid duct and pipe types get
 * routing preference rules through CreateAndAddRoutingPreferenceRule, while conduit, flex and
 * cable tray types get fittings assigned directly. The Create methods fill an invalid level id,
 * and where taken an invalid system type id, with the first one the document yields.
 */
namespace Galritra.ClientTools.Revit.Managers;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.Provider;
using Galritra.Logging;
using Microsoft.Extensions.Options;

/// <summary>
/// Holds one Document at a time, and lookups and creations read this.document. Initialize must
/// therefore run before the other methods, and calling it again points all later calls at the new
/// document.
/// </summary>
internal class SystemManager : ISystemManager
{
    private readonly IMonitoredExecutionContext monitoredExecutionContext;
    private readonly IParameterManager parameterManager;
    private readonly IElementManager elementManager;
    private readonly IRevitProvider revitProvider;
    private readonly GalritraClientToolsForRevitOptions options;
    /// <summary>
    /// Revit version text copied from the options at construction. GetDuctType and GetFlexDuctType
    /// compare it as a string against "2019" to choose between reading Shape directly and probing
    /// the profile.
    /// </summary>
    private readonly string revitVersion;
    private Document document;

    public SystemManager(
        IMonitoredExecutionContext monitoredExecutionContext,
        IParameterManager parameterManager,
        IElementManager elementManager,
        IRevitProvider revitProvider,
        IOptions<GalritraClientToolsForRevitOptions> options)
    {
        this.monitoredExecutionContext = monitoredExecutionContext;
        this.parameterManager = parameterManager;
        this.elementManager = elementManager;
        this.revitProvider = revitProvider;
        this.options = options.Value;
        this.revitVersion = options.Value.RevitVersion;
    }

    public void Initialize(Document document)
    {
        // Only stores the reference; no transaction is opened and nothing is validated here.
        this.document = document;
    }

    /// <summary>
    /// Returns the cable tray type named cableTrayTypeName, creating it by duplication when
    /// missing. For example, asking for "Tray A" with Ladder shape when only another ladder type
    /// exists duplicates that type as "Tray A". Asking for "tray a" when "Tray A" exists returns
    /// "Tray A" unchanged, with sizes and fittings untouched, because the name check ignores case.
    /// </summary>
    public MEPCurveType GetOrCreateCableTrayType(string cableTrayTypeName, bool isWithFitting, CableTrayShape cableTrayShape, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems)
    {
        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.GetOrCreateCableTrayType))
            .WithParameter(nameof(cableTrayTypeName), cableTrayTypeName)
            .WithParameter(nameof(isWithFitting), isWithFitting)
            .WithParameter(nameof(cableTrayShape), cableTrayShape)
            .WithParameter(nameof(mepSizes), mepSizes)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            // A null or empty name returns null before any transaction is created.
            if (string.IsNullOrEmpty(cableTrayTypeName))
            {
                return null;
            }

            // True only when this method started the transaction itself. It gates both commit and
            // rollback, so a transaction the caller already opened is neither committed nor rolled
            // back here.
            bool transactionCommit = false;
            using (Transaction transaction = new Transaction(this.document, "Create CableTrayType"))
            {
                try
                {
                    // IsModifiable is true when a transaction is already open on the document; the
                    // work then joins it and the caller decides whether to commit.
                    if (!this.document.IsModifiable)
                    {
                        transactionCommit = transaction.Start() == TransactionStatus.Started;
                    }

                    // Passing true returns the first tray type with the same fitting flag and
                    // shape when no name matches, so resultType is either the exact match or a
                    // template to copy.
                    MEPCurveType resultType = this.GetCableTrayType(cableTrayTypeName, isWithFitting, cableTrayShape, true);
                    
                    // A case-insensitive name match means the type already exists and is returned
                    // as found; only a template type goes through duplication and setup.
                    if (resultType != null && !resultType.Name.Equals(cableTrayTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The copy starts with the template's settings; the following steps
                        // overwrite its type parameter, sizes and fittings.
                        resultType = resultType.Duplicate(cableTrayTypeName) as MEPCurveType;
                        // The type parameter receives the same name when the provider finds it; a
                        // missing parameter is skipped without error.
                        Parameter typeMarkParameter = this.revitProvider.GetParameter(resultType, GalritraBuiltInParameter.ELEM_TYPE_PARAM);
                        if (typeMarkParameter != null)
                        {
                            typeMarkParameter.Set(cableTrayTypeName);
                        }

                        // Cable tray sizes are fetched from the document, not from the type, so
                        // the added sizes apply document-wide. A size is added only when its
                        // nominal diameter is not already present.
                        CableTraySizes cableTraySizes = CableTraySizes.GetCableTraySizes(this.document);
                        foreach (MEPSize mepSize in mepSizes)
                        {
                            if (!cableTraySizes.Contains(mepSize.NominalDiameter))
                            {
                                cableTraySizes.AddSize(mepSize);
                            }
                        }

                        // Clearing first removes the fittings inherited from the template, so only
                        // the given items end up assigned.
                        this.ClearRoutingPreferenceRules(resultType);

                        // The tray-specific setter is used because it filters items by part type
                        // according to the tray shape.
                        this.SetRoutingRulesCableTray(resultType, routingRuleItems);
                    }
                    else if (resultType == null)
                    {
                        // With no type of the requested shape there is nothing to duplicate. The
                        // error is logged, the transaction, which holds no changes, is committed
                        // if owned, and null is returned.
                        monitor.LogError($"No Cabletray with the right {nameof(CableTrayShape)} was found!");
                    }

                    if (transactionCommit)
                    {
                        transaction.Commit();
                    }

                    return resultType;
                }
                catch (Exception ex)
                {
                    // The exception is logged, this method's own transaction is rolled back if it
                    // is still open, and the exception is rethrown unchanged to the caller.
                    monitor.LogException(ex);
                    if (transactionCommit && transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }

                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same find-or-duplicate flow as the cable tray method, with two differences: the
    /// template is filtered only by the fitting flag, and a conduit standard named standardName is
    /// created and linked to the new type.
    /// </summary>
    public MEPCurveType GetOrCreateConduitType(string conduitTypeName, bool isWithFitting, string standardName, IList<ConduitSize> conduitSizes, IList<RoutingRuleItem> routingRuleItems)
    {
        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.GetOrCreateConduitType))
            .WithParameter(nameof(conduitTypeName), conduitTypeName)
            .WithParameter(nameof(isWithFitting), isWithFitting)
            .WithParameter(nameof(standardName), standardName)
            .WithParameter(nameof(conduitSizes), conduitSizes)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            if (string.IsNullOrEmpty(conduitTypeName))
            {
                return null;
            }

            bool transactionCommit = false;
            using (Transaction transaction = new Transaction(this.document, "Create ConduitType"))
            {
                try
                {
                    if (!this.document.IsModifiable)
                    {
                        transactionCommit = transaction.Start() == TransactionStatus.Started;
                    }

                    // Conduit types have no shape filter, so the template is the first type with
                    // the same fitting flag.
                    MEPCurveType resultType = this.GetConduitType(conduitTypeName, isWithFitting, true);

                    if (resultType != null && !resultType.Name.Equals(conduitTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        resultType = resultType.Duplicate(conduitTypeName) as MEPCurveType;
                        Parameter typeMarkParameter = this.revitProvider.GetParameter(resultType, GalritraBuiltInParameter.ELEM_TYPE_PARAM);
                        if (typeMarkParameter != null)
                        {
                            typeMarkParameter.Set(conduitTypeName);
                        }

                        // The standard is created only when no standard with that name exists; an
                        // existing standard keeps its sizes even if conduitSizes differs.
                        this.CreateConduitStandard(standardName, conduitSizes);
                        // With true as its second argument, GetConduitStandard falls back to the
                        // first conduit standard in the document when the name is not found.
                        this.parameterManager.SetParameterValue(resultType, GalritraBuiltInParameter.CONDUIT_SIZE_STANDARD, this.GetConduitStandard(standardName, true).Id);

                        this.ClearRoutingPreferenceRules(resultType);

                        // Conduit types use the general setter, which assigns fittings directly
                        // without any shape-based filtering.
                        this.SetRoutingRules(resultType, routingRuleItems);
                    }

                    if (transactionCommit)
                    {
                        transaction.Commit();
                    }
                                        
                    return resultType;
                }
                catch (Exception ex)
                {
                    monitor.LogException(ex);
                    if (transactionCommit && transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }

                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Finds or duplicates a rigid or flex duct type of the given shape. ductShape is cast to
    /// ConnectorProfileType by its integer value, so the shape filter only matches when both enums
    /// share that value.
    /// </summary>
    public MEPCurveType GetOrCreateDuctType(string ductTypeName, bool isFlex, DuctShape ductShape, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems)
    {
        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.GetOrCreateDuctType))
            .WithParameter(nameof(ductTypeName), ductTypeName)
            .WithParameter(nameof(isFlex), isFlex)
            .WithParameter(nameof(ductShape), ductShape)
            .WithParameter(nameof(mepSizes), mepSizes)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            if (string.IsNullOrEmpty(ductTypeName))
            {
                return null;
            }

            bool transactionCommit = false;
            using (Transaction transaction = new Transaction(this.document, "Create DuctType"))
            {
                try
                {
                    if (!this.document.IsModifiable)
                    {
                        transactionCommit = transaction.Start() == TransactionStatus.Started;
                    }

                    MEPCurveType resultType = null;
                    // isFlex chooses which class is searched; the name lookup and default fallback
                    // behave alike in both branches.
                    if (isFlex)
                    {
                        resultType = this.GetFlexDuctType(ductTypeName, (ConnectorProfileType)ductShape, true);
                    }
                    else
                    {
                        resultType = this.GetDuctType(ductTypeName, (ConnectorProfileType)ductShape, true);
                    }

                    if (resultType != null && !resultType.Name.Equals(ductTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        resultType = resultType.Duplicate(ductTypeName) as MEPCurveType;
                        Parameter typeMarkParameter = this.revitProvider.GetParameter(resultType, GalritraBuiltInParameter.ELEM_TYPE_PARAM);
                        if (typeMarkParameter != null)
                        {
                            typeMarkParameter.Set(ductTypeName);
                        }

                        // Duct sizes are kept per shape in the document's settings. Each size
                        // whose nominal diameter is missing from that shape's list is added.
                        DuctSizeSettings ductSizeSettings = DuctSizeSettings.GetDuctSizeSettings(this.document);
                        DuctSizes ductSizes = ductSizeSettings[ductShape];

                        foreach (MEPSize mepSize in mepSizes)
                        {
                            if (!ductSizes.Contains(mepSize.NominalDiameter))
                            {
                                ductSizeSettings.AddSize(ductShape, mepSize);
                            }
                        }

                        this.ClearRoutingPreferenceRules(resultType);

                        // Flex duct types take fittings directly, while rigid duct types are
                        // configured through routing preference rules.
                        if (isFlex)
                        {
                            this.SetRoutingRules(resultType, routingRuleItems);
                        }
                        else
                        {
                            RoutingPreferenceManager routingPreferenceManager = resultType.RoutingPreferenceManager;
                            // Junctions for the new rigid type are set to prefer tees.
                            routingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;

                            // Only items whose family is in the duct fitting category become
                            // rules; items without a symbol or in another category are skipped.
                            // Each rule takes the item's part category and its size range.
                            foreach (RoutingRuleItem routingRuleItem in routingRuleItems)
                            {
                                if (routingRuleItem.FamilySymbol != null)
                                {
                                    int categoryId = routingRuleItem.FamilySymbol.Category.Id.IntegerValue;
                                    if (categoryId.Equals((int)BuiltInCategory.OST_DuctFitting))
                                    {
                                        this.CreateAndAddRoutingPreferenceRule(routingPreferenceManager, routingRuleItem.PartCategory, routingRuleItem.FamilySymbol.Id, routingRuleItem.MinimumSize, routingRuleItem.MaximumSize);
                                    }
                                }
                            }
                        }
                    }

                    if (transactionCommit)
                    {
                        transaction.Commit();
                    }

                    return resultType;
                }
                catch (Exception ex)
                {
                    monitor.LogException(ex);
                    if (transactionCommit && transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }

                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Finds or duplicates a rigid or flex pipe type. For rigid types, it finds or creates a
    /// material named materialName and a schedule type named after pipeTypeName. It then reuses or
    /// creates a pipe segment whose name joins the two.
    /// </summary>
    public MEPCurveType GetOrCreatePipeType(string pipeTypeName, bool isFlex, string materialName, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems)
    {
        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.GetOrCreatePipeType))
            .WithParameter(nameof(pipeTypeName), pipeTypeName)
            .WithParameter(nameof(isFlex), isFlex)
            .WithParameter(nameof(materialName), materialName)
            .WithParameter(nameof(mepSizes), mepSizes)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            if (string.IsNullOrEmpty(pipeTypeName))
            {
                return null;
            }

            bool transactionCommit = false;
            using (Transaction transaction = new Transaction(this.document, "Create PipeType"))
            {
                try
                {
                    if (!this.document.IsModifiable)
                    {
                        transactionCommit = transaction.Start() == TransactionStatus.Started;
                    }

                    MEPCurveType resultType = null;
                    // GetPipeType and GetFlexPipeType apply no shape filter, so the fallback is
                    // simply the first type of that class.
                    if (isFlex)
                    {
                        resultType = this.GetFlexPipeType(pipeTypeName, true);
                    }
                    else
                    {
                        resultType = this.GetPipeType(pipeTypeName, true);
                    }

                    if (resultType != null && !resultType.Name.Equals(pipeTypeName, StringComparison.OrdinalIgnoreCase))
                    {
                        resultType = resultType.Duplicate(pipeTypeName) as MEPCurveType;
                        Parameter typeMarkParameter = this.revitProvider.GetParameter(resultType, GalritraBuiltInParameter.ELEM_TYPE_PARAM);
                        if (typeMarkParameter != null)
                        {
                            typeMarkParameter.Set(pipeTypeName);
                        }

                        PipeSegment pipeSegment = null;
                        if (!isFlex)
                        {
                            Material material = this.GetOrCreateMaterial(materialName);
                            // The schedule type takes the pipe type's own name, so pipe types with
                            // different names get different schedule types.
                            PipeScheduleType pipeScheduleType = this.GetOrCreatePipeScheduleType(pipeTypeName);

                            // For example, material "Steel" and schedule "Main" give "Steel -
                            // Main". The lookup below matches element names against this text, and
                            // a created segment gets it as its Description.
                            string pipeSegmentName = $"{material.Name} - {pipeScheduleType.Name}";

                            pipeSegment = this.GetElementTypeByName<PipeSegment>(pipeSegmentName) as PipeSegment;
                            // A segment is created only when it is missing and mepSizes has items.
                            // Otherwise pipeSegment stays null and no straight segment rule is
                            // added below. GetMinimumSize and GetMaximumSize also throw on an
                            // empty list.
                            if (pipeSegment == null && mepSizes != null)
                            {
                                if (mepSizes.Count > 0)
                                {
                                    pipeSegment = PipeSegment.Create(this.document, material.Id, pipeScheduleType.Id, mepSizes);
                                    pipeSegment.Description = pipeSegmentName;
                                }
                            }
                        }

                        this.ClearRoutingPreferenceRules(resultType);

                        if (isFlex)
                        {
                            this.SetRoutingRules(resultType, routingRuleItems);
                        }
                        else
                        {
                            RoutingPreferenceManager routingPreferenceManager = resultType.RoutingPreferenceManager;
                            // Junctions for the new rigid pipe type are set to prefer tees.
                            routingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;

                            // The straight segment rule is added before the fitting rules, so it
                            // precedes any segment rules created from routingRuleItems.
                            if (pipeSegment != null)
                            {
                                // Sizes with nominal diameters 0.05, 0.1 and 0.2 give a rule
                                // covering 0.05 to 0.2. With no sizes both bounds are 0, which
                                // CreateAndAddRoutingPreferenceRule turns into an all-sizes
                                // criterion.
                                bool hasSizes = mepSizes != null && mepSizes.Count > 0;
                                this.CreateAndAddRoutingPreferenceRule(routingPreferenceManager, PartCategory.STRAIGHT, pipeSegment.Id, hasSizes ? this.GetMinimumSize(mepSizes) : 0, hasSizes ? this.GetMaximumSize(mepSizes) : 0);
                            }

                            // Only families in the pipe fitting category become rules; items
                            // without a symbol are skipped.
                            foreach (RoutingRuleItem routingRuleItem in routingRuleItems)
                            {
                                if (routingRuleItem.FamilySymbol != null)
                                {
                                    int categoryId = routingRuleItem.FamilySymbol.Category.Id.IntegerValue;
                                    if (categoryId.Equals((int)BuiltInCategory.OST_PipeFitting))
                                    {
                                        this.CreateAndAddRoutingPreferenceRule(routingPreferenceManager, routingRuleItem.PartCategory, routingRuleItem.FamilySymbol.Id, routingRuleItem.MinimumSize, routingRuleItem.MaximumSize);
                                    }
                                }
                            }
                        }
                    }

                    if (transactionCommit)
                    {
                        transaction.Commit();
                    }

                    return resultType;
                }
                catch (Exception ex)
                {
                    monitor.LogException(ex);
                    if (transactionCommit && transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }

                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Delegates straight to the provider with no extra handling.
    /// </summary>
    public IList<ElectricalSystem> GetElectricalSystems(MEPModel mepModel)
    {
        return this.revitProvider.GetElectricalSystems(mepModel);
    }

    /// <summary>
    /// Falls back to the first level when levelId is InvalidElementId, and to the first piping
    /// system type when systemTypeId is null or invalid. A null levelId is passed on unchanged.
    /// </summary>
    public Pipe CreatePipe(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == null || systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstPipingSystemTypeId();
        }

        return Pipe.Create(this.document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
    }

    /// <summary>
    /// Uses the same fallbacks as CreatePipe. The two points become the point list passed to
    /// FlexPipe.Create.
    /// </summary>
    public FlexPipe CreateFlexPipe(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == null || systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstPipingSystemTypeId();
        }

        IList<XYZ> pointList = new List<XYZ>
        {
            startPoint,
            endPoint,
        };

        return FlexPipe.Create(this.document, systemTypeId, pipeTypeId, levelId, pointList);
    }

    /// <summary>
    /// Uses the same fallbacks as CreatePipe but creates a placeholder pipe.
    /// </summary>
    public Pipe CreatePipePlaceHolder(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == null || systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstPipingSystemTypeId();
        }

        return Pipe.CreatePlaceholder(this.document, systemTypeId, pipeTypeId, levelId, startPoint, endPoint);
    }

    /// <summary>
    /// Only InvalidElementId triggers the system type fallback here; a null systemTypeId reaches
    /// Duct.CreatePlaceholder unchanged.
    /// </summary>
    public Duct CreateDuctPlaceHolder(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstDuctSystemTypeId();
        }

        return Duct.CreatePlaceholder(this.document, systemTypeId, ductTypeId, levelId, startPoint, endPoint);
    }

    /// <summary>
    /// Cable trays take no system type, so only the level falls back.
    /// </summary>
    public CableTray CreateCableTray(ElementId cableTrayTypeId, XYZ startPoint, XYZ endPoint, ElementId levelId)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        return CableTray.Create(this.document, cableTrayTypeId, startPoint, endPoint, levelId);
    }

    /// <summary>
    /// GetProfileTypeForMepCurveType also calls this with both ids invalid to place a probe duct,
    /// so both fallbacks apply in that case. Only InvalidElementId, not null, triggers the system
    /// type fallback.
    /// </summary>
    public Duct CreateDuct(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstDuctSystemTypeId();
        }

        return Duct.Create(this.document, systemTypeId, ductTypeId, levelId, startPoint, endPoint);
    }

    /// <summary>
    /// Both the public callers and the private two-point overload reach this method. Level and
    /// system type fall back as in CreatePipe.
    /// </summary>
    public FlexDuct CreateFlexDuct(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, IList<XYZ> pointList)
    {
        if (levelId == ElementId.InvalidElementId)
        {
            levelId = this.GetFirstLevelId();
        }

        if (systemTypeId == null || systemTypeId == ElementId.InvalidElementId)
        {
            systemTypeId = this.GetFirstDuctSystemTypeId();
        }

        return FlexDuct.Create(this.document, systemTypeId, ductTypeId, levelId, pointList);
    }

    /// <summary>
    /// Returns null instead of throwing when curve, view, wireType or either connector is null, or
    /// when the curve is unbound.
    /// </summary>
    public Wire CreateWire(Curve curve, View view, Connector startConnector, Connector endConnector, WireType wireType, WiringType wiringType)
    {
        if (curve == null || view == null || wireType == null || startConnector == null || endConnector == null)
        {
            return null;
        }

        if (!curve.IsBound)
        {
            return null;
        }

        // Tessellate turns the curve into a list of points along it, which Wire.Create uses as the
        // wire's vertices; a straight line yields its two end points.
        IList<XYZ> points = curve.Tessellate();

        return Wire.Create(this.document, wireType.Id, view.Id, wiringType, points, startConnector, endConnector);
    }

    /// <summary>
    /// Removes what a duplicated type inherited from its template. Flex, cable tray and conduit
    /// types hold fittings as properties, which are set to null along with two type parameters.
    /// Rigid duct and pipe types hold routing preference rules, which are removed group by group.
    /// </summary>
    private void ClearRoutingPreferenceRules(MEPCurveType mepCurveType)
    {
        if (mepCurveType is FlexDuctType || mepCurveType is FlexPipeType)
        {
            mepCurveType.Elbow = null;
            mepCurveType.Transition = null;
            mepCurveType.Union = null;
            mepCurveType.Tap = null;
            mepCurveType.Tee = null;
            mepCurveType.Cross = null;
            mepCurveType.MultiShapeTransition = null;

            // When the parameter manager cannot set null, the parameter is set to InvalidElementId
            // directly, so no element stays referenced.
            Parameter diameterInsertParameter = this.parameterManager.GetParameter(mepCurveType, GalritraBuiltInParameter.RBS_FLEX_DIAM_INSERT);
            if (!this.parameterManager.SetParameterValue(diameterInsertParameter, null))
            {
                diameterInsertParameter.Set(ElementId.InvalidElementId);
            }

            Parameter diameterTransitionParameter = this.parameterManager.GetParameter(mepCurveType, GalritraBuiltInParameter.RBS_FLEX_UNION_INSERT);
            if (!this.parameterManager.SetParameterValue(diameterTransitionParameter, null))
            {
                diameterTransitionParameter.Set(ElementId.InvalidElementId);
            }
        }
        else if (mepCurveType is CableTrayType || mepCurveType is ConduitType)
        {
            mepCurveType.Elbow = null;
            mepCurveType.Transition = null;
            mepCurveType.Union = null;
            mepCurveType.Tap = null;
            mepCurveType.Tee = null;
            mepCurveType.Cross = null;
            mepCurveType.MultiShapeTransition = null;

            // Follows the same clearing pattern with the conduit size parameter pair, which
            // SetRoutingRulesCableTray later fills from JUNCTION and TRANSITION_FLEX_PIPE items.
            Parameter diameterInsertParameter = this.parameterManager.GetParameter(mepCurveType, GalritraBuiltInParameter.CONDUIT_SIZE_END_SIZE);
            if (!this.parameterManager.SetParameterValue(diameterInsertParameter, null))
            {
                diameterInsertParameter.Set(ElementId.InvalidElementId);
            }

            Parameter diameterTransitionParameter = this.parameterManager.GetParameter(mepCurveType, GalritraBuiltInParameter.CONDUIT_SIZE_INSERT_SIZE);
            if (!this.parameterManager.SetParameterValue(diameterTransitionParameter, null))
            {
                diameterTransitionParameter.Set(ElementId.InvalidElementId);
            }
        }
        else
        {
            // Visits each value of the rule group enum and empties that group.
            foreach (RoutingPreferenceRuleGroupType routingPreferenceRuleGroupType in Enum.GetValues(typeof(RoutingPreferenceRuleGroupType)))
            {
                int ruleCount = mepCurveType.RoutingPreferenceManager.GetNumberOfRules(routingPreferenceRuleGroupType);
                // Index 0 is removed ruleCount times because each removal shifts the remaining
                // rules down. With 3 rules, removing at 0, 0, 0 empties the group, whereas
                // removing at 0, 1, 2 would skip rules and run past the end.
                for (int routingPreferenceRuleIndex = 0; routingPreferenceRuleIndex != ruleCount; routingPreferenceRuleIndex++)
                {
                    mepCurveType.RoutingPreferenceManager.RemoveRule(routingPreferenceRuleGroupType, 0);
                }
            }
        }
    }

    /// <summary>
    /// Builds one rule for elementId with a size criterion and adds it to the group that matches
    /// partCategory. Returns null for a null or invalid id. When the category maps to no group, the
    /// rule is returned but not added. Exceptions are logged and swallowed, so a failed AddRule
    /// still returns the built rule.
    /// </summary>
    private RoutingPreferenceRule CreateAndAddRoutingPreferenceRule(RoutingPreferenceManager routingPreferenceManager, PartCategory partCategory, ElementId elementId, double minimumSize, double maximumSize)
    {
        RoutingPreferenceRule result = null;
        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.CreateAndAddRoutingPreferenceRule))
            .WithParameter(nameof(routingPreferenceManager), routingPreferenceManager)
            .WithParameter(nameof(partCategory), partCategory)
            .WithParameter(nameof(elementId), elementId)
            .WithParameter(nameof(minimumSize), minimumSize)
            .WithParameter(nameof(maximumSize), maximumSize)
            .WithTiming())
        {
            try
            {
                if (elementId != null && elementId != ElementId.InvalidElementId)
                {
                    // The part category's enum name becomes the rule description.
                    result = new RoutingPreferenceRule(elementId, partCategory.ToString());

                    // Both bounds must be positive for a ranged criterion. For example, 0.05 and
                    // 0.2 give a range from 0.05 to 0.2, while 0 and 0.2 give an all-sizes
                    // criterion.
                    if (minimumSize > 0 && maximumSize > 0)
                    {
                        result.AddCriterion(new PrimarySizeCriterion(minimumSize, maximumSize));
                    }
                    else
                    {
                        result.AddCriterion(PrimarySizeCriterion.All());
                    }

                    // Stays Undefined when partCategory has no case below, such as JUNCTION, and
                    // the rule is then not added.
                    RoutingPreferenceRuleGroupType routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Undefined;

                    switch (partCategory)
                    {
                        case PartCategory.STRAIGHT:
                        case PartCategory.RISER:
                        case PartCategory.OFFSET:
                        case PartCategory.UNIVERSAL:
                        case PartCategory.ROUTING_LINK:
                        case PartCategory.CORNER_TRANSITION:
                        case PartCategory.FACE_TRANSITION:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Segments;
                            break;

                        case PartCategory.ELBOW:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Elbows;
                            break;

                        case PartCategory.TEE:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Junctions;
                            break;

                        case PartCategory.CROSS:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Crosses;
                            break;

                        case PartCategory.TRANSITION:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Transitions;
                            break;

                        case PartCategory.UNION:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Unions;
                            break;

                        case PartCategory.CAP:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.Caps;
                            break;

                        case PartCategory.MULTI_SHAPE_TRANSITION:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.TransitionsRectangularToRound;
                            break;

                        case PartCategory.FLEX_PIPE:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.TransitionsRectangularToOval;
                            break;

                        case PartCategory.FLEX_DUCT:
                            routingPreferenceRuleGroupType = RoutingPreferenceRuleGroupType.TransitionsOvalToRound;
                            break;
                    }

                    if (routingPreferenceRuleGroupType != RoutingPreferenceRuleGroupType.Undefined && result != null)
                    {
                        routingPreferenceManager.AddRule(routingPreferenceRuleGroupType, result);
                    }
                }
            }
            catch (Exception ex)
            {
                monitor.LogException(ex);
            }
        }

        return result;
    }

    /// <summary>
    /// Acts only when no standard named standardName exists. The new standard is copied from the
    /// first standard in the settings. If conduitSizes is non-empty, the copy's size list is then
    /// made to match it by nominal diameter. For example, source sizes {16, 20, 25} with input {20,
    /// 32} first become {16, 20, 25, 32}, then lose 16 and 25, leaving {20, 32}. An empty input
    /// keeps the copied sizes.
    /// </summary>
    private void CreateConduitStandard(string standardName, IList<ConduitSize> conduitSizes)
    {
        ConduitSizeSettings conduitSizeSettings = ConduitSizeSettings.GetConduitSizeSettings(this.document);
        if (!conduitSizeSettings.DoesConduitStandardTypeExist(standardName))
        {
            // FirstOrDefault().Key is the name of the first existing standard, which serves as the
            // copy source.
            conduitSizeSettings.CreateConduitStandardTypeFromExisingStandardType(this.document, standardName, conduitSizeSettings.FirstOrDefault().Key);
            if (conduitSizes.Count > 0)
            {
                // Finds the new standard's size list by an exact, case-sensitive key match.
                ConduitSizes standardConduitSizes = conduitSizeSettings.FirstOrDefault(tmp => tmp.Key.Equals(standardName)).Value;
                foreach (ConduitSize conduitSize in conduitSizes)
                {
                    if (!standardConduitSizes.Contains(conduitSize.NominalDiameter))
                    {
                        conduitSizeSettings.AddSize(standardName, conduitSize);
                    }
                }

                // ToList takes a snapshot so that RemoveSize can change the standard while this
                // loop runs.
                foreach (ConduitSize conduitSizeFromStandard in standardConduitSizes.ToList())
                {
                    ConduitSize conduitSize = conduitSizes.FirstOrDefault(conduitSize => conduitSize.NominalDiameter.Equals(conduitSizeFromStandard.NominalDiameter));
                    if (conduitSize == null)
                    {
                        conduitSizeSettings.RemoveSize(standardName, conduitSizeFromStandard.NominalDiameter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only tray types with the same fitting flag and shape. A case-insensitive name match
    /// wins; otherwise the first remaining type is returned when returnDefaultIfNotFound is true.
    /// The query is deferred, so each FirstOrDefault reruns the filter.
    /// </summary>
    private MEPCurveType GetCableTrayType(string name, bool isWithFitting = true, CableTrayShape cableTrayShape = CableTrayShape.Trapezoidal, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(CableTrayType));
        IEnumerable<CableTrayType> cableTrayTypes = collector
            .Cast<CableTrayType>()
            .Where(cableTrayType => cableTrayType.IsWithFitting == isWithFitting
                && cableTrayType.ShapeType == cableTrayShape);

        if (!string.IsNullOrEmpty(name))
        {
            CableTrayType mepCurveType = cableTrayTypes.FirstOrDefault(cableTrayType => cableTrayType.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (mepCurveType != null)
            {
                return mepCurveType;
            }
        }

        if (returnDefaultIfNotFound)
        {
            return cableTrayTypes.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Works like GetCableTrayType but filters only by the fitting flag.
    /// </summary>
    private MEPCurveType GetConduitType(string name, bool isWithFitting = true, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(ConduitType));
        IEnumerable<ConduitType> conduitTypes = collector
            .Cast<ConduitType>()
            .Where(conduitType => conduitType.IsWithFitting == isWithFitting);

        if (!string.IsNullOrEmpty(name))
        {
            ConduitType mepCurveType = conduitTypes.FirstOrDefault(conduitType => conduitType.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (mepCurveType != null)
            {
                return mepCurveType;
            }
        }

        if (returnDefaultIfNotFound)
        {
            return conduitTypes.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Finds a duct type by name among types of the given profile, or returns the first type of
    /// that profile when requested.
    /// </summary>
    private DuctType GetDuctType(string name, ConnectorProfileType connectorProfileType, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(DuctType));
        IEnumerable<DuctType> ductTypes;
        // Compares the version text with "2019". "2018" sorts before it and takes the probe
        // branch, while "2019" and later values take the branch that reads Shape.
        if (this.revitVersion.CompareTo("2019") >= 0)
        {
            ductTypes = collector
           .Cast<DuctType>()
           .Where(ductType => ductType.Shape == connectorProfileType);
        }
        else
        {
            // Both the types and the filtered result are listed. This keeps the collector
            // enumeration apart from the ducts the probe may create and delete, and runs each
            // probe once instead of once per FirstOrDefault below.
            ductTypes = collector
           .Cast<DuctType>()
           .ToList()
           .Where(ductType => this.GetProfileTypeForMepCurveType(ductType) == connectorProfileType)
           .ToList();
        }

        if (!string.IsNullOrEmpty(name))
        {
            DuctType ductType = ductTypes.FirstOrDefault(ductType => ductType.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (ductType != null)
            {
                return ductType;
            }
        }

        if (returnDefaultIfNotFound)
        {
            return ductTypes.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Flex duct counterpart of GetDuctType. In the probe branch the query stays deferred, so each
    /// FirstOrDefault below runs GetProfileTypeForMepCurveType again on the types it reaches.
    /// </summary>
    private FlexDuctType GetFlexDuctType(string name, ConnectorProfileType connectorProfileType, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(FlexDuctType));
        IEnumerable<FlexDuctType> ductTypes;
        if (this.revitVersion.CompareTo("2019") >= 0)
        {
            ductTypes = collector
           .Cast<FlexDuctType>()
           .Where(ductType => ductType.Shape == connectorProfileType);
        }
        else
        {
            ductTypes = collector
           .Cast<FlexDuctType>()
           .Where(ductType => this.GetProfileTypeForMepCurveType(ductType) == connectorProfileType);
        }

        if (!string.IsNullOrEmpty(name))
        {
            FlexDuctType flexDuctType = ductTypes.FirstOrDefault(flexDuctType => flexDuctType.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (flexDuctType != null)
            {
                return flexDuctType;
            }
        }

        if (returnDefaultIfNotFound)
        {
            return ductTypes.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Filters only by class. A name that matches nothing falls through, and with
    /// returnDefaultIfNotFound the first pipe type the collector yields is returned.
    /// </summary>
    private PipeType GetPipeType(string name, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(PipeType));

        if (!string.IsNullOrEmpty(name))
        {
            Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (result != null)
            {
                if (result is PipeType pipeType)
                {
                    return pipeType;
                }
            }
        }

        if (returnDefaultIfNotFound)
        {
            Element result = collector.FirstElement();
            if (result != null)
            {
                if (result is PipeType pipeType)
                {
                    return pipeType;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup as GetPipeType, applied to flex pipe types.
    /// </summary>
    private FlexPipeType GetFlexPipeType(string name, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(FlexPipeType));

        if (!string.IsNullOrEmpty(name))
        {
            Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (result != null)
            {
                if (result is FlexPipeType flexPipeType)
                {
                    return flexPipeType;
                }
            }
        }

        if (returnDefaultIfNotFound)
        {
            Element result = collector.FirstElement();
            if (result != null)
            {
                if (result is FlexPipeType flexPipeType)
                {
                    return flexPipeType;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Conduit standards are found as element types in the conduit standard category. An unmatched
    /// name falls back to the first one when requested.
    /// </summary>
    private ElementType GetConduitStandard(string name, bool returnDefaultIfNotFound = false)
    {
        FilteredElementCollector collector = new FilteredElementCollector(this.document).OfCategory(BuiltInCategory.OST_ConduitStandard);
        collector.WhereElementIsElementType();

        if (!string.IsNullOrEmpty(name))
        {
            Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (result != null)
            {
                if (result is ElementType elementType)
                {
                    return elementType;
                }
            }
        }

        if (returnDefaultIfNotFound)
        {
            Element result = collector.FirstElement();
            if (result != null)
            {
                if (result is ElementType elementType)
                {
                    return elementType;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for an empty name. Otherwise it reuses a schedule type whose name matches
    /// case-insensitively, or creates one with that name.
    /// </summary>
    private PipeScheduleType GetOrCreatePipeScheduleType(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(PipeScheduleType));
        collector.WhereElementIsElementType();

        Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (result != null)
        {
            if (result is PipeScheduleType pipeSchedule)
            {
                return pipeSchedule;
            }
        }

        return PipeScheduleType.Create(this.document, name);
    }

    /// <summary>
    /// Looks up a material by case-insensitive name and creates it when missing. Null is returned
    /// for an empty name or when creation yields an invalid id.
    /// </summary>
    private Material GetOrCreateMaterial(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(Material));
        collector.WhereElementIsNotElementType();

        Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (result != null)
        {
            if (result is Material material)
            {
                return material;
            }
        }

        ElementId materialId = Material.Create(this.document, name);
        if (materialId != ElementId.InvalidElementId)
        {
            Material material = this.document.GetElement(materialId) as Material;
            // The fixed color and the shading setting are applied only to newly created materials;
            // a material that is found keeps its own.
            material.Color = new Color(255, 96, 0);
            material.UseRenderAppearanceForShading = false;
            return material;
        }

        return null;
    }

    /// <summary>
    /// Returns the first element of class T whose Name matches case-insensitively. T goes to
    /// OfClass, so it must be a Revit element class, as PipeSegment is in its use here.
    /// </summary>
    private Element GetElementTypeByName<T>(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(T));

        Element result = collector.FirstOrDefault(element => element.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if (result != null && result is T)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Finds any element of class T whose type id equals elementId. GetProfileTypeForMepCurveType
    /// uses it to reuse an existing duct of the type before creating a probe.
    /// </summary>
    private Element GetElementUsingTypeId<T>(ElementId elementId)
    {
        if (elementId == ElementId.InvalidElementId)
        {
            return null;
        }

        FilteredElementCollector collector = new FilteredElementCollector(this.document);
        collector.OfClass(typeof(T));

        Element result = collector.FirstOrDefault(element => element.GetTypeId().Equals(elementId));
        if (result != null && result is T)
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// Largest nominal diameter in the list, used as the upper bound of the pipe segment rule.
    /// </summary>
    private double GetMaximumSize(IList<MEPSize> mepSizes)
    {
        return mepSizes.Max(size => size.NominalDiameter);
    }

    /// <summary>
    /// Smallest nominal diameter in the list, used as the lower bound of the pipe segment rule.
    /// </summary>
    private double GetMinimumSize(IList<MEPSize> mepSizes)
    {
        return mepSizes.Min(size => size.NominalDiameter);
    }

    /// <summary>
    /// Assigns fittings directly onto conduit, flex duct and flex pipe types. Items apply in order,
    /// so a later item of the same category overwrites an earlier one. A failing item is logged and
    /// the loop continues; unlisted categories are ignored. A null type or a null or empty list
    /// returns without logging.
    /// </summary>
    private void SetRoutingRules(MEPCurveType mepCurveType, IList<RoutingRuleItem> routingRuleItems)
    {
        if (mepCurveType == null || routingRuleItems == null || !routingRuleItems.Any())
        {
            return;
        }

        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.SetRoutingRules))
            .WithParameter(nameof(mepCurveType), mepCurveType)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            foreach (RoutingRuleItem routingRuleItem in routingRuleItems)
            {
                try
                {
                    if (routingRuleItem.FamilySymbol != null)
                    {
                        switch (routingRuleItem.PartCategory)
                        {
                            case PartCategory.ELBOW:
                                mepCurveType.Elbow = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.TEE:
                                {
                                    // TEE items are split by the family's part type. Adjustable or
                                    // perpendicular taps go to Tap; any other value, including -1
                                    // from a missing parameter, goes to Tee.
                                    PartType partType = this.GetRvtPartType(routingRuleItem.FamilySymbol);
                                    if (partType == PartType.TapAdjustable || partType == PartType.TapPerpendicular)
                                    {
                                        mepCurveType.Tap = routingRuleItem.FamilySymbol;
                                    }
                                    else
                                    {
                                        mepCurveType.Tee = routingRuleItem.FamilySymbol;
                                    }
                                }

                                break;

                            case PartCategory.CROSS:
                                mepCurveType.Cross = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.TRANSITION:
                                mepCurveType.Transition = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.UNION:
                                mepCurveType.Union = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.MULTI_SHAPE_TRANSITION:
                                mepCurveType.MultiShapeTransition = routingRuleItem.FamilySymbol;
                                break;

                            // FLEX_PIPE and FLEX_DUCT items set the two flex insert parameters
                            // that ClearRoutingPreferenceRules empties for flex types.
                            case PartCategory.FLEX_PIPE:
                                this.parameterManager.SetParameterValue(mepCurveType, GalritraBuiltInParameter.RBS_FLEX_UNION_INSERT, routingRuleItem.FamilySymbol.Id);
                                break;

                            case PartCategory.FLEX_DUCT:
                                this.parameterManager.SetParameterValue(mepCurveType, GalritraBuiltInParameter.RBS_FLEX_DIAM_INSERT, routingRuleItem.FamilySymbol.Id);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    monitor.LogException(ex);
                }
            }
        }
    }

    /// <summary>
    /// Cable tray variant of SetRoutingRules. The pattern in the guard binds cableTrayType, so
    /// non-tray types return early. Each item's part type is checked against a range for the tray
    /// shape before any assignment.
    /// </summary>
    private void SetRoutingRulesCableTray(MEPCurveType mepCurveType, IList<RoutingRuleItem> routingRuleItems)
    {
        if (mepCurveType == null || routingRuleItems == null || !routingRuleItems.Any() || (!(mepCurveType is CableTrayType cableTrayType)))
        {
            return;
        }

        using (var monitor = this.monitoredExecutionContext.MonitorMethod<SystemManager>(nameof(this.SetRoutingRulesCableTray))
            .WithParameter(nameof(mepCurveType), mepCurveType)
            .WithParameter(nameof(routingRuleItems), routingRuleItems)
            .WithTiming())
        {
            foreach (RoutingRuleItem routingRuleItem in routingRuleItems)
            {
                // A null family symbol gives -1, which lies outside both ranges below, so such
                // items are skipped for trapezoidal and ladder trays.
                int partType = Convert.ToInt32(this.GetRvtPartType(routingRuleItem.FamilySymbol));

                // Trapezoidal trays accept part types 35 to 42 inclusive and ladder trays 43 to
                // 50, so an item with part type 44 is skipped on a trapezoidal tray. Other shapes
                // get no range check.
                if (cableTrayType.ShapeType == CableTrayShape.Trapezoidal && (partType < 35 || partType > 42))
                {
                    continue;
                }

                if (cableTrayType.ShapeType == CableTrayShape.Ladder && (partType < 43 || partType > 50))
                {
                    continue;
                }

                try
                {
                    if (routingRuleItem.FamilySymbol != null)
                    {
                        switch (routingRuleItem.PartCategory)
                        {
                            case PartCategory.ELBOW:
                                mepCurveType.Elbow = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.TEE:
                                mepCurveType.Tee = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.CROSS:
                                mepCurveType.Cross = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.TRANSITION:
                                mepCurveType.Transition = routingRuleItem.FamilySymbol;
                                break;

                            case PartCategory.UNION:
                                mepCurveType.Union = routingRuleItem.FamilySymbol;
                                break;

                            // JUNCTION and TRANSITION_FLEX_PIPE items fill the two conduit size
                            // parameters that ClearRoutingPreferenceRules clears for tray types.
                            case PartCategory.JUNCTION:
                                this.parameterManager.SetParameterValue(mepCurveType, GalritraBuiltInParameter.CONDUIT_SIZE_INSERT_SIZE, routingRuleItem.FamilySymbol.Id);
                                break;

                            case PartCategory.TRANSITION_FLEX_PIPE:
                                this.parameterManager.SetParameterValue(mepCurveType, GalritraBuiltInParameter.CONDUIT_SIZE_END_SIZE, routingRuleItem.FamilySymbol.Id);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    monitor.LogException(ex);
                }
            }
        }
    }

    /// <summary>
    /// Reads the part type integer from the symbol's family, not from the symbol itself. Returns -1
    /// cast to PartType when the symbol is null or the parameter is missing or has no value.
    /// </summary>
    private PartType GetRvtPartType(FamilySymbol familySymbol)
    {
        PartType partType = (PartType)(-1);

        if (familySymbol != null)
        {
            Parameter parameter = this.revitProvider.GetParameter(familySymbol.Family, GalritraBuiltInParameter.ROUTING_PREFERENCE_RULE_PART_TYPE);
            if (parameter != null && parameter.HasValue)
            {
                partType = (PartType)parameter.AsInteger();
            }
        }

        return partType;
    }

    /// <summary>
    /// Determines a duct or flex duct type's profile. First the classification text is matched. If
    /// that gives no answer, a duct of the type is inspected, either an existing instance or a
    /// temporary one that is deleted afterwards. Because the probe creates elements, a transaction
    /// must be open; any other type, or a failed probe, returns Invalid.
    /// </summary>
    private ConnectorProfileType GetProfileTypeForMepCurveType(MEPCurveType mepCurveType)
    {
        ConnectorProfileType result = ConnectorProfileType.Invalid;
        if (mepCurveType is DuctType)
        {
            // The value is compared as exact text. Any other value, including the empty string
            // used for a missing value, falls through to the probe.
            string classificationParameterValue = this.parameterManager.GetParameterValue(mepCurveType, GalritraBuiltInParameter.RBS_DUCT_CLASSIFICATION_PARAM) as string ?? string.Empty;
            switch (classificationParameterValue)
            {
                case "Round Duct":
                    return ConnectorProfileType.Round;
                case "Rectangular Duct":
                    return ConnectorProfileType.Rectangular;
                case "Oval Duct":
                    return ConnectorProfileType.Oval;
            }

            Duct duct = this.GetElementUsingTypeId<Duct>(mepCurveType.Id) as Duct;
            bool deleteDuct = false;
            if (duct == null)
            {
                try
                {
                    // The probe runs 0.1 internal units (feet) along X from the origin, on the
                    // first level and the first mechanical system type. Creation errors are
                    // swallowed and leave duct null.
                    duct = this.CreateDuct(mepCurveType.Id, ElementId.InvalidElementId, ElementId.InvalidElementId, XYZ.Zero, new XYZ(0.1, 0, 0));
                    deleteDuct = true;
                }
                catch
                {
                }
            }

            if (duct != null)
            {
                try
                {
                    // A positive Diameter means Round. If Diameter reads 0 without throwing,
                    // result stays Invalid.
                    if (duct.Diameter > 0)
                    {
                        result = ConnectorProfileType.Round;
                    }
                }
                catch
                {
                    // Reading Diameter threw, so the first connector's shape is used instead, or
                    // Rectangular when no connector is returned.
                    Connector connector = this.elementManager.GetFirstConnector(duct, true);
                    result = connector?.Shape ?? ConnectorProfileType.Rectangular;
                }

                // Only the temporary probe is deleted; a reused instance stays in the document.
                if (deleteDuct)
                {
                    this.document.Delete(duct.Id);
                }

                return result;
            }
        }
        else if (mepCurveType is FlexDuctType)
        {
            // Flex ducts recognise only the round and rectangular classifications. The probe that
            // follows mirrors the rigid duct branch.
            string classificationParameterValue = this.parameterManager.GetParameterValue(mepCurveType, GalritraBuiltInParameter.RBS_DUCT_CLASSIFICATION_PARAM) as string ?? string.Empty;
            switch (classificationParameterValue)
            {
                case "Flex Duct Round":
                    return ConnectorProfileType.Round;
                case "Flex Duct Rectangular":
                    return ConnectorProfileType.Rectangular;
            }

            FlexDuct flexDuct = this.GetElementUsingTypeId<FlexDuct>(mepCurveType.Id) as FlexDuct;
            bool deleteFlexDuct = false;
            if (flexDuct == null)
            {
                try
                {
                    // Goes through the private two-point overload, which wraps the points into a
                    // list.
                    flexDuct = this.CreateFlexDuct(mepCurveType.Id, ElementId.InvalidElementId, ElementId.InvalidElementId, XYZ.Zero, new XYZ(0.1, 0, 0));
                    deleteFlexDuct = true;
                }
                catch
                {
                }
            }

            if (flexDuct != null)
            {
                try
                {
                    if (flexDuct.Diameter > 0)
                    {
                        result = ConnectorProfileType.Round;
                    }
                }
                catch
                {
                    Connector connector = this.elementManager.GetFirstConnector(flexDuct, true);
                    result = connector?.Shape ?? ConnectorProfileType.Rectangular;
                }

                if (deleteFlexDuct)
                {
                    this.document.Delete(flexDuct.Id);
                }

                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Wraps the two points in a list for the public CreateFlexDuct overload.
    /// </summary>
    private FlexDuct CreateFlexDuct(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
    {
        return this.CreateFlexDuct(ductTypeId, systemTypeId, levelId, new List<XYZ>() { startPoint, endPoint });
    }

    /// <summary>
    /// First() throws InvalidOperationException when the document has no levels, so an empty
    /// document does not reach the InvalidElementId default.
    /// </summary>
    private ElementId GetFirstLevelId()
    {
        ElementId result = ElementId.InvalidElementId;

        if (new FilteredElementCollector(this.document).OfClass(typeof(Level)).First() is Level level)
        {
            result = level.Id;
        }

        return result;
    }

    /// <summary>
    /// Returns the first mechanical system type the collector yields, and throws the same way when
    /// there is none.
    /// </summary>
    private ElementId GetFirstDuctSystemTypeId()
    {
        ElementId result = ElementId.InvalidElementId;

        if (new FilteredElementCollector(this.document).OfClass(typeof(MechanicalSystemType)).First() is MechanicalSystemType mechanicalSystemType)
        {
            result = mechanicalSystemType.Id;
        }

        return result;
    }

    /// <summary>
    /// Returns the first piping system type's id, matched as its base MEPSystemType, and throws
    /// when the document has none.
    /// </summary>
    private ElementId GetFirstPipingSystemTypeId()
    {
        ElementId result = ElementId.InvalidElementId;

        if (new FilteredElementCollector(this.document).OfClass(typeof(PipingSystemType)).First() is MEPSystemType pipingSystemType)
        {
            result = pipingSystemType.Id;
        }

        return result;
    }
}
