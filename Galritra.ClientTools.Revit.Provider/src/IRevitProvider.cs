/*
 * Declares the Revit operations callers use through dependency injection; DefaultRevitProvider
 * implements it and AddRevitProvider registers that implementation. The members cover material and
 * view-filter graphics, parameter and unit metadata, unit conversion, family and binding setup,
 * and electrical correction factors. Units cross the interface as boxed objects or Galritra enums,
 * and the conversion methods work in Revit internal units on the API side.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Galritra.ClientTools.Revit.Models;
using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Provider
{
    /// <summary>
    /// Abstraction over the Revit calls used by the add-ins; unit-bearing values cross it as object
    /// or Galritra enums.
    /// </summary>
    public interface IRevitProvider
    {
        /// <summary>
        /// In DefaultRevitProvider these getters return Color.InvalidColorValue when the material
        /// is null.
        /// </summary>
        Color GetMaterialCutBackgroundPatternColor(Material material);
        Color GetMaterialCutForegroundPatternColor(Material material);
        Color GetMaterialSurfaceBackgroundColor(Material material);
        Color GetMaterialSurfaceForegroundColor(Material material);
        /// <summary>
        /// In DefaultRevitProvider these setters ignore a null material, color or element id and
        /// leave the material as it was.
        /// </summary>
        void SetMaterialCutBackgroundPatternColor(Material material, Color color);
        void SetMaterialCutForegroundPatternColor(Material material, Color color);
        void SetMaterialCutBackgroundPatternId(Material material, ElementId elementId);
        void SetMaterialCutForegroundPatternId(Material material, ElementId elementId);
        void SetMaterialSurfaceBackgroundColor(Material material, Color color);
        void SetMaterialSurfaceForegroundColor(Material material, Color color);
        void SetMaterialSurfaceForegroundPatternId(Material material, ElementId elementId);
        void SetMaterialSurfaceBackgroundPatternId(Material material, ElementId elementId);
        /// <summary>
        /// A null filter element is ignored; the rules are passed on unchanged.
        /// </summary>
        void SetParameterFilterRules(ParameterFilterElement filterElement, IList<FilterRule> filterRules);

        /// <summary>
        /// Return boxed Revit enums; GetUnitTypeObject gives null for a null definition.
        /// </summary>
        object GetDisplayUnitTypeObject(Parameter parameter);
        object GetUnitTypeObject(Definition definition);

        /// <summary>
        /// Write and read extensible-storage fields in the stated display unit, which is cast to
        /// Revit's DisplayUnitType.
        /// </summary>
        void SetEntityData<T>(string fieldName, T value, Entity entity, GalritraDisplayUnitType revitDisplayUnitType);
        T GetEntityData<T>(string fieldName, Entity entity, GalritraDisplayUnitType revitDisplayUnitType);

        void SetSchemaUnitType(FieldBuilder fieldBuilder, GalritraUnitType unitType);

        /// <summary>
        /// ConvertFromApi turns internal units into the target unit and ConvertToApi does the
        /// reverse; a null parameter or an unusable unit gives the value back unchanged. The object
        /// overload accepts a GalritraDisplayUnitType, Parameter, FamilyParameter or
        /// DisplayUnitType.
        /// </summary>
        double ConvertFromApi(GalritraDisplayUnitType to, double value);
        double ConvertFromApi(Parameter toParameter, double value);
        double ConvertFromApi(FamilyParameter toParameter, double value);
        double ConvertToApi(double value, GalritraDisplayUnitType from);
        double ConvertToApi(double value, object from);
        double ConvertToApi(double value, Parameter fromParameter);
        double ConvertToApi(double value, FamilyParameter fromParameter);
        /// <summary>
        /// Compares by integer value against a boxed UnitType or GalritraUnitType; other objects
        /// give false.
        /// </summary>
        bool IsEqualUnitType(GalritraUnitType unitType, object unitObject);

        /// <summary>
        /// Type catalog strings for a display unit, or for a definition's unit type, as UnitUtils
        /// formats them.
        /// </summary>
        string GetTypeCatalogString(GalritraDisplayUnitType displayUnitType);
        string GetTypeCatalogString(Parameter parameter);
        string GetTypeCatalogString(FamilyParameter parameter);
        string GetUnitTypeCatalogString(Definition definition);

        /// <summary>
        /// True when any listed unit equals the family parameter's display unit.
        /// </summary>
        bool MatchesADisplayUnitType(FamilyParameter familyParameter, IList<GalritraDisplayUnitType> displayUnitTypes);
        /// <summary>
        /// Boxed display unit from the document's units for the definition's unit type, or null.
        /// </summary>
        object GetDisplayUnits(Document document, InternalDefinition definition);

        /// <summary>
        /// Copy of the model's electrical systems; empty when the model has none.
        /// </summary>
        IList<ElectricalSystem> GetElectricalSystems(MEPModel mepModel);
        /// <summary>
        /// Change the projection fill color, pattern and visibility on the given override settings.
        /// </summary>
        void SetViewFilterSurfaceForgroundPatternColor(OverrideGraphicSettings overrideGraphicSettings, Color color);
        void SetViewFilterForegroundPatternId(OverrideGraphicSettings overrideGraphicSettings, ElementId elementId);
        void SetViewFilterForegroundPatternVisible(OverrideGraphicSettings overrideGraphicSettings, bool visible);

        /// <summary>
        /// Galritra enums for built-in parameters, groups and parameter types are cast to the Revit
        /// enums with the same numbers.
        /// </summary>
        Parameter GetParameter(Element element, GalritraBuiltInParameter builtInParameter);
        GalritraParameterType GetParameterType(Definition definition);
        GalritraBuiltInParameterGroup GetParameterGroup(Definition definition);
        bool IsDefinitionOfBuiltInParameter(Definition definition, GalritraBuiltInParameter builtInParameter);
        ExternalDefinitionCreationOptions CreateExternalDefinitionCreationOptions(string name, GalritraParameterType parameterType);
        FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, ExternalDefinition externalDefinition, GalritraBuiltInParameterGroup builtInParameterGroup, bool isInstance);
        FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, string name, GalritraBuiltInParameterGroup builtInParameterGroup, GalritraParameterType parameterType, bool isInstance);
        FamilyParameter GetFamilyManagerParameter(FamilyManager familyManager, GalritraBuiltInParameter builtInParameter);
        bool InsertParameterBinding(BindingMap bindingMap, Definition definition, Binding elementBinding, GalritraBuiltInParameterGroup parameterGroup);

        /// <summary>
        /// Returns one line per correction factor skipped because its temperature already exists;
        /// the string is empty when all of them were added.
        /// </summary>
        string AddCorrectionFactorsToTemperatureRatingType(TemperatureRatingType temperatureRatingType, bool removeExistingValues, Dictionary<double, double> correctionFactors);
        FilterStringRule GetFilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive);
        double GetTemperature(CorrectionFactor correctionFactor);
        Element GetAnalyticalModelElement(Element element);
    }
}
