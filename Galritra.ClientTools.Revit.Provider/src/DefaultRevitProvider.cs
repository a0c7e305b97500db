/*
 * Implements IRevitProvider as a thin layer over the Revit API, where most methods forward to a
 * single Revit call. Many are preceded by a null guard that turns a missing argument into a no-op,
 * a default value or the input returned unchanged. Galritra enums are turned into their Revit
 * counterparts by plain numeric casts, so those enums must keep the Revit values. The unit
 * conversion methods move numbers between Revit internal units and a display unit taken from an
 * enum, a Parameter or a FamilyParameter, and leave the number as it is when no usable unit is
 * found. The class keeps no state besides the execution context given to its constructor, so its
 * calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.Provider
{
    /// <summary>
    /// Every public method is virtual, so a subclass can override any single Revit call while
    /// inheriting the rest.
    /// </summary>
    public class DefaultRevitProvider : IRevitProvider
    {
        /// <summary>
        /// Execution context supplied by the container; the constructor stores it inside the
        /// monitoring scope it opens.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public DefaultRevitProvider(IMonitoredExecutionContext monitoredExecutionContext)
        {
            // The monitoring scope covers only the field assignment and is disposed when the using
            // block ends, before the constructor returns.
            using (monitoredExecutionContext.MonitorConstructor<DefaultRevitProvider>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
            }
        }

        /// <summary>
        /// The display unit the document uses for the definition's unit type, boxed; null when the
        /// document or definition is missing or the unit type has no display units.
        /// </summary>
        public virtual object GetDisplayUnits(Document document, InternalDefinition definition)
        {
            // The unit type is checked against Revit's list of valid unit types before
            // GetFormatOptions is asked for it, so a definition whose unit type is not in that
            // list yields null instead of a format lookup.
            if (document == null || definition == null || !UnitUtils.GetValidUnitTypes().Contains(definition.UnitType))
            {
                return null;
            }

            // DisplayUnits comes from the document's own Units settings, so the result depends on
            // the project and not on the definition alone.
            return document.GetUnits().GetFormatOptions(definition.UnitType).DisplayUnits;
        }

        public virtual IList<ElectricalSystem> GetElectricalSystems(MEPModel mepModel)
        {
            // A new list is built so callers get an IList they can index and change without
            // altering the set held by the model; it stays empty when the model reports no
            // electrical systems.
            IList<ElectricalSystem> electricalSystems = new List<ElectricalSystem>();

            if (mepModel.ElectricalSystems != null)
            {
                foreach (ElectricalSystem electricalSystem in mepModel.ElectricalSystems)
                {
                    electricalSystems.Add(electricalSystem);
                }
            }

            return electricalSystems;
        }

        /// <summary>
        /// The view filter's surface foreground maps to the projection fill in
        /// OverrideGraphicSettings; this and the next two setters change only the settings object
        /// passed in.
        /// </summary>
        public virtual void SetViewFilterSurfaceForgroundPatternColor(OverrideGraphicSettings overrideGraphicSettings, Color color)
        {
            overrideGraphicSettings.SetProjectionFillColor(color);
        }

        public virtual void SetViewFilterForegroundPatternId(OverrideGraphicSettings overrideGraphicSettings, ElementId elementId)
        {
            overrideGraphicSettings.SetProjectionFillPatternId(elementId);
        }

        public virtual void SetViewFilterForegroundPatternVisible(OverrideGraphicSettings overrideGraphicSettings, bool visible)
        {
            overrideGraphicSettings.SetProjectionFillPatternVisible(visible);
        }

        public virtual void SetMaterialSurfaceForegroundColor(Material material, Color color)
        {
            // A null material or color makes the setter a silent no-op, and the other material
            // setters use the same guard.
            if (material == null || color == null)
            {
                return;
            }

            material.SurfacePatternColor = color;
        }

        public virtual void SetMaterialSurfaceBackgroundColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.SurfacePatternColor = color;
        }

        public virtual void SetMaterialCutForegroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            // The cut variants write the cut pattern properties instead of the surface ones.
            material.CutPatternColor = color;
        }


        public virtual void SetMaterialCutBackgroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            material.CutPatternColor = color;
        }

        public virtual void SetMaterialSurfaceForegroundPatternId(Material material, ElementId elementId)
        {
            // Pattern ids follow the same rule as colors: a null material or id leaves the
            // material unchanged.
            if (material == null || elementId == null)
            {
                return;
            }

            material.SurfacePatternId = elementId;
        }

        public virtual void SetMaterialSurfaceBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.SurfacePatternId = elementId;
        }

        public virtual void SetMaterialCutForegroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.CutPatternId = elementId;
        }

        public virtual void SetMaterialCutBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            material.CutPatternId = elementId;
        }

        public virtual Color GetMaterialSurfaceForegroundColor(Material material)
        {
            if (material != null)
            {
                return material.SurfacePatternColor;
            }

            // Without a material the getters return Color.InvalidColorValue rather than null, so
            // callers compare against that value instead of testing for null.
            return Color.InvalidColorValue;
        }

        public virtual Color GetMaterialSurfaceBackgroundColor(Material material)
        {
            if (material != null)
            {
                return material.SurfacePatternColor;
            }

            return Color.InvalidColorValue;
        }

        public virtual Color GetMaterialCutForegroundPatternColor(Material material)
        {
            if (material != null)
            {
                return material.CutPatternColor;
            }

            return Color.InvalidColorValue;
        }

        public virtual Color GetMaterialCutBackgroundPatternColor(Material material)
        {
            if (material != null)
            {
                return material.CutPatternColor;
            }

            return Color.InvalidColorValue;
        }

        public virtual void SetParameterFilterRules(ParameterFilterElement filterElement, IList<FilterRule> filterRules)
        {
            // A null filter element is ignored; the rule list is handed to SetRules exactly as
            // given.
            if (filterElement == null)
            {
                return;
            }

            filterElement.SetRules(filterRules);
        }

        public virtual object GetDisplayUnitTypeObject(Parameter parameter)
        {
            // Returns the Revit DisplayUnitType boxed as object; ConvertToApi(double, object)
            // accepts that boxed value back.
            return parameter.DisplayUnitType;
        }

        public virtual object GetUnitTypeObject(Definition definition)
        {
            // A null definition gives null; otherwise the boxed UnitType, which IsEqualUnitType
            // can compare with a GalritraUnitType.
            return definition?.UnitType;
        }

        public virtual void SetEntityData<T>(string fieldName, T value, Entity entity, GalritraDisplayUnitType revitDisplayUnitType)
        {
            // The Galritra enum is cast by number to DisplayUnitType, which tells extensible
            // storage what unit the value is given in; GetEntityData reads it back in the unit
            // requested.
            entity.Set<T>(fieldName, value, (DisplayUnitType)revitDisplayUnitType);
        }

        public virtual T GetEntityData<T>(string fieldName, Entity entity, GalritraDisplayUnitType revitDisplayUnitType)
        {
            return entity.Get<T>(fieldName, (DisplayUnitType)revitDisplayUnitType);
        }

        public virtual void SetSchemaUnitType(FieldBuilder fieldBuilder, GalritraUnitType unitType)
        {
            if (fieldBuilder == null)
            {
                return;
            }

            // Sets the unit type the schema field is declared with; a null builder is skipped.
            fieldBuilder.SetUnitType((UnitType)unitType);
        }

        public virtual double ConvertFromApi(GalritraDisplayUnitType to, double value)
        {
            // Converts from Revit internal units to the target display unit: a length of 1.0
            // internal foot with millimetres as target gives 304.8. An undefined or invalid unit
            // returns the value untouched.
            DisplayUnitType displayUnitType = this.GetDisplayUnitType(to);

            if (displayUnitType != DisplayUnitType.DUT_UNDEFINED && UnitUtils.IsValidDisplayUnit(displayUnitType))
            {
                return UnitUtils.ConvertFromInternalUnits(value, displayUnitType);
            }

            return value;
        }

        public virtual double ConvertFromApi(Parameter toParameter, double value)
        {
            // Same conversion using the parameter's own display unit; a null parameter returns the
            // value unchanged.
            if (toParameter == null)
            {
                return value;
            }

            if (toParameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED && UnitUtils.IsValidDisplayUnit(toParameter.DisplayUnitType))
            {
                return UnitUtils.ConvertFromInternalUnits(value, toParameter.DisplayUnitType);
            }

            return value;
        }

        public virtual double ConvertFromApi(FamilyParameter toParameter, double value)
        {
            // FamilyParameter variant of the same rule, with the same null handling.
            if (toParameter == null)
            {
                return value;
            }

            if (toParameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED && UnitUtils.IsValidDisplayUnit(toParameter.DisplayUnitType))
            {
                return UnitUtils.ConvertFromInternalUnits(value, toParameter.DisplayUnitType);
            }

            return value;
        }

        public virtual double ConvertToApi(double value, GalritraDisplayUnitType from)
        {
            // Inverse of ConvertFromApi, from display unit to internal units: 304.8 with
            // millimetres gives 1.0 internal foot; unusable units pass the value through.
            DisplayUnitType displayUnitType = this.GetDisplayUnitType(from);

            if (displayUnitType != DisplayUnitType.DUT_UNDEFINED && UnitUtils.IsValidDisplayUnit(displayUnitType))
            {
                return UnitUtils.ConvertToInternalUnits(value, displayUnitType);
            }

            return value;
        }

        public virtual double ConvertToApi(double value, object from)
        {
            DisplayUnitType displayUnitType;

            // GalritraDisplayUnitType must be tested before DisplayUnitType, since its branch goes
            // through the typed overload.
            if (from is GalritraDisplayUnitType)
            {
                return ConvertToApi(value, (GalritraDisplayUnitType)from);
            }
            else if (from is Parameter)
            {
                // Parameter and FamilyParameter go through their typed overloads, which do their
                // own null and unit checks.
                return ConvertToApi(value, from as Parameter);
            }
            else if (from is FamilyParameter)
            {
                return ConvertToApi(value, from as FamilyParameter);
            }
            else if (from is DisplayUnitType)
            {
                displayUnitType = (DisplayUnitType)from;
            }
            else
            {
                // Anything else, including null because every is test fails on null, falls back to
                // DUT_UNDEFINED.
                displayUnitType = DisplayUnitType.DUT_UNDEFINED;
            }

            // Only a boxed DisplayUnitType or the fallback reaches this check; a unit that is not
            // valid returns the value unchanged.
            if (UnitUtils.IsValidDisplayUnit(displayUnitType))
            {
                return UnitUtils.ConvertToInternalUnits(value, displayUnitType);
            }

            return value;
        }

        public virtual double ConvertToApi(double value, Parameter fromParameter)
        {
            // A null parameter returns the value unchanged; otherwise it is converted from the
            // parameter's display unit into internal units.
            if (fromParameter == null)
            {
                return value;
            }

            if (UnitUtils.IsValidDisplayUnit(fromParameter.DisplayUnitType))
            {
                return UnitUtils.ConvertToInternalUnits(value, fromParameter.DisplayUnitType);
            }

            return value;
        }

        public virtual double ConvertToApi(double value, FamilyParameter fromParameter)
        {
            if (fromParameter == null)
            {
                return value;
            }

            if (UnitUtils.IsValidDisplayUnit(fromParameter.DisplayUnitType))
            {
                return UnitUtils.ConvertToInternalUnits(value, fromParameter.DisplayUnitType);
            }

            return value;
        }


        public virtual bool IsEqualUnitType(GalritraUnitType unitType, object unitObject)
        {
            // The comparison uses the enums' integer values, so a boxed Revit UnitType matches the
            // GalritraUnitType with the same number.
            if (unitObject is UnitType)
            {
                UnitType obj = (UnitType)unitObject;
                return (int)obj == (int)unitType;
            }
            else if (unitObject is GalritraUnitType)
            {
                GalritraUnitType obj = (GalritraUnitType)unitObject;
                return obj == unitType;
            }

            // Null or any other boxed type, a DisplayUnitType included, gives false.
            return false;
        }


        public virtual string GetTypeCatalogString(GalritraDisplayUnitType displayUnitType)
        {
            return UnitUtils.GetTypeCatalogString((DisplayUnitType)displayUnitType);
        }

        public virtual string GetTypeCatalogString(Parameter parameter)
        {
            DisplayUnitType? unit = parameter?.DisplayUnitType;

            return UnitUtils.GetTypeCatalogString(unit.Value);
        }

        public virtual string GetTypeCatalogString(FamilyParameter parameter)
        {
            DisplayUnitType? unit = parameter?.DisplayUnitType;

            return UnitUtils.GetTypeCatalogString(unit.Value);
        }

        public virtual string GetUnitTypeCatalogString(Definition definition)
        {
            // Uses the definition's UnitType rather than a display unit, through the UnitType
            // overload of GetTypeCatalogString.
            UnitType? unit = definition?.UnitType;

            return UnitUtils.GetTypeCatalogString(unit.Value);
        }

        public virtual bool MatchesADisplayUnitType(FamilyParameter familyParameter, IList<GalritraDisplayUnitType> displayUnitTypes)
        {
            // True when any listed Galritra unit has the same integer value as the family
            // parameter's display unit; an empty list gives false.
            return displayUnitTypes.Any(item => ((int)item).Equals((int)familyParameter.DisplayUnitType));
        }

        public virtual Parameter GetParameter(Element element, GalritraBuiltInParameter builtInParameter)
        {
            Parameter parameter = null;

            // Returns null for a null element; otherwise whatever get_Parameter returns for the
            // cast built-in parameter.
            if (element == null)
            {
                return parameter;
            }

            parameter = element.get_Parameter((BuiltInParameter)builtInParameter);

            return parameter;
        }

        public virtual GalritraParameterType GetParameterType(Definition definition)
        {
            return (GalritraParameterType)definition.ParameterType;
        }

        public virtual GalritraBuiltInParameterGroup GetParameterGroup(Definition definition)
        {
            return (GalritraBuiltInParameterGroup)definition.ParameterGroup;
        }

        public virtual bool IsDefinitionOfBuiltInParameter(Definition definition, GalritraBuiltInParameter builtInParameter)
        {
            // Only an InternalDefinition carries a BuiltInParameter; for any other definition, or
            // null, the lifted comparison of null against the enum gives false.
            InternalDefinition internalDefinition = definition as InternalDefinition;

            return internalDefinition?.BuiltInParameter == (BuiltInParameter)builtInParameter;
        }

        public virtual ExternalDefinitionCreationOptions CreateExternalDefinitionCreationOptions(string name, GalritraParameterType parameterType)
        {
            return new ExternalDefinitionCreationOptions(name, (Autodesk.Revit.DB.ParameterType)parameterType);
        }

        public virtual FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, ExternalDefinition externalDefinition, GalritraBuiltInParameterGroup builtInParameterGroup, bool isInstance)
        {
            return familyManager.AddParameter(externalDefinition, (BuiltInParameterGroup)builtInParameterGroup, isInstance);
        }

        public virtual FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, string name, GalritraBuiltInParameterGroup builtInParameterGroup, GalritraParameterType parameterType, bool isInstance)
        {
            return familyManager.AddParameter(name, (BuiltInParameterGroup)builtInParameterGroup, (Autodesk.Revit.DB.ParameterType)parameterType, isInstance);
        }

        public virtual FamilyParameter GetFamilyManagerParameter(FamilyManager familyManager, GalritraBuiltInParameter builtInParameter)
        {
            return familyManager.get_Parameter((BuiltInParameter)builtInParameter);
        }

        public virtual bool InsertParameterBinding(BindingMap bindingMap, Definition definition, Binding elementBinding, GalritraBuiltInParameterGroup parameterGroup)
        {
            return bindingMap.Insert(definition, elementBinding, (BuiltInParameterGroup)parameterGroup);
        }

        public virtual string AddCorrectionFactorsToTemperatureRatingType(TemperatureRatingType temperatureRatingType, bool removeExistingValues, Dictionary<double, double> correctionFactors)
        {
            // Collects one line per skipped temperature; the returned string is empty when every
            // entry was added.
            StringBuilder buffer = new StringBuilder();
            List<double> existingTemperatures = new List<double>();

            // With removeExistingValues set, the existing correction factors are removed first, so
            // the duplicate check below sees only what remains afterwards.
            if (removeExistingValues)
            {
                foreach (CorrectionFactor correctionFactorStub in temperatureRatingType.CorrectionFactors)
                {
                    temperatureRatingType.RemoveCorrectionFactor(correctionFactorStub);
                }
            }

            // Temperatures still on the type after the optional removal; input keys equal to one
            // of these are skipped and reported.
            foreach (CorrectionFactor correctionFactorStub in temperatureRatingType.CorrectionFactors)
            {
                existingTemperatures.Add(correctionFactorStub.Temperature);
            }

            foreach (KeyValuePair<double, double> correctionFactor in correctionFactors)
            {
                // Example: with 30 already present and input {30: 0.9, 40: 0.8}, 40 is added and
                // one message line names 30. Dictionary keys are unique, so only clashes with
                // existing factors are reported.
                if (existingTemperatures.Contains(correctionFactor.Key) == false)
                {
                    // Convert.ToInt64 rounds the key to the nearest whole number, with halves
                    // going to the even neighbour, so 20.5 becomes 20 and 21.5 becomes 22.
                    temperatureRatingType.AddCorrectionFactor(Convert.ToInt64(correctionFactor.Key), correctionFactor.Value);
                }
                else
                {
                    buffer.AppendLine("The following CorrectionFactor wasn't added, because the CorrectionFactor temperature: '" + correctionFactor.Key + "' already exists!");
                }
            }

            return buffer.ToString();
        }

        public virtual FilterStringRule GetFilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            return new FilterStringRule(valueProvider, evaluator, ruleString, caseSensitive);
        }

        public virtual double GetTemperature(CorrectionFactor correctionFactor)
        {
            return Convert.ToDouble(correctionFactor.Temperature);
        }

        public virtual Element GetAnalyticalModelElement(Element element)
        {
            // Returns the element's analytical model as a plain Element.
            return element.GetAnalyticalModel();
        }

        /// <summary>
        /// GalritraDisplayUnitType carries the values of DisplayUnitType, so a cast converts it.
        /// </summary>
        private DisplayUnitType GetDisplayUnitType(GalritraDisplayUnitType revitUnitType)
        {
            return (DisplayUnitType)revitUnitType;
        }
    }
}
