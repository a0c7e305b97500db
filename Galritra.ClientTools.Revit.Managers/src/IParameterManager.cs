using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;

using Galritra.ClientTools.Revit.Models;

using System;
using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Service for parameters, unit conversion, extensible storage fields and shared parameter
    /// binding; unit handling goes through the Galritra unit enums instead of the Revit API unit
    /// types.
    /// </summary>
    public interface IParameterManager
    {
        /// <summary>
        /// Returns the display unit as object because the underlying Revit unit type differs
        /// between API versions.
        /// </summary>
        object GetDisplayUnitTypeObject(Parameter parameter);


        /// <summary>
        /// Returns the unit type of a definition as object, for the same reason as the display unit
        /// lookup above.
        /// </summary>
        object GetUnitTypeObject(Definition definition);


        /// <summary>
        /// Conversion from revit's internal foot to displaytype unit e.g. millimeters
        /// </summary>
        /// <param name="displayUnitTypeTo"></param>
        /// <param name="value"></param>
        /// <returns>converted value as double</returns>
        double ConvertFromAPI(GalritraDisplayUnitType displayUnitTypeTo, double value);


        /// <summary>
        /// Conversion from revit's internal foot to unit of specified parameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns>converted value as double</returns>
        double ConvertFromAPI(Parameter parameter, double value);


        /// <summary>
        /// Conversion from revit's internal foot to unit of specified parameter
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns>converted value as double</returns>
        double ConvertFromAPI(FamilyParameter parameter, double value);


        /// <summary>
        /// Conversion from display type unit e.g. milliemeters to revit's internal foot
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayUnitTypeFrom"></param>
        /// <returns>converted value as double</returns>
        double ConvertToAPI(double value, GalritraDisplayUnitType displayUnitTypeFrom);


        /// <summary>
        /// Conversion from display parameter unit e.g. milliemeters to revit's internal foot
        /// </summary>
        /// <param name="value"></param>
        /// <param name="from"></param>
        /// <returns></returns>
        double ConvertToAPI(double value, object from);


        /// <summary>
        /// Compares an Galritra unit type with a unit object returned by the object-typed getters
        /// above.
        /// </summary>
        bool IsEqualUnitType(GalritraUnitType unitType, object unitObject);


        /// <summary>
        /// Gives the unit string used in type catalogs; the overloads below take a parameter or
        /// definition instead of an explicit display unit type.
        /// </summary>
        string GetTypeCatalogString(GalritraDisplayUnitType displayUnitType);


        string GetTypeCatalogString(Parameter parameter);


        string GetTypeCatalogString(FamilyParameter parameter);


        string GetUnitTypeCatalogString(Definition definition);


        /// <summary>
        /// True when the family parameter's display unit is one of the given types.
        /// </summary>
        bool MatchesADisplayUnitType(FamilyParameter familyParameter, IList<GalritraDisplayUnitType> displayUnitTypes);

        object GetDisplayUnits(Document document, InternalDefinition definition);

        /// <summary>
        /// Reads and writes an extensible storage field; revitDisplayUnitType gives the unit the
        /// stored value is expressed in.
        /// </summary>
        void SetEntityData<T>(string fieldName, T value, Entity entity, GalritraDisplayUnitType revitDisplayUnitType);

        T GetEntityData<T>(string fieldName, Entity entity, GalritraDisplayUnitType revitDisplayUnitType);


        /// <summary>
        /// Sets the unit type of a schema field while it is being built; this must happen before
        /// the schema is finished.
        /// </summary>
        void SetSchemaUnitType(FieldBuilder fieldBuilder, GalritraUnitType unitType);


        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. Please use the `" + nameof(GetParameter) + "(" + nameof(Element) + ", " + nameof(GalritraBuiltInParameter) + ")` method instead.")]
        Parameter GetParameter(Element element, BuiltInParameter builtInParameter);
        /// <summary>
        /// Preferred overload; uses the version-independent GalritraBuiltInParameter.
        /// </summary>
        Parameter GetParameter(Element element, GalritraBuiltInParameter builtInParameter);


        /// <summary>
        /// Looks up a parameter by its shared parameter Guid.
        /// </summary>
        Parameter GetParameter(Element element, Guid parameterGuid);


        /// <summary>
        /// Looks up a parameter by its display name; a name is not necessarily unique on an
        /// element.
        /// </summary>
        Parameter GetParameter(Element element, string parameterName);


        /// <summary>
        /// Searches parameters by a search string, case-sensitive unless ignoreCase is set.
        /// </summary>
        Parameter GetParameterBySearchString(Element element, string searchString, bool ignoreCase = false);


        /// <summary>
        /// Resolves a parameter name in the document to its integer id.
        /// </summary>
        int GetParameterId(Document document, string parameterName);


        /// <summary>
        /// Maps parameter ids to names for the document.
        /// </summary>
        Dictionary<int, string> GetParameters(Document document);


        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. Please use the `" + nameof(GetParameterValue) + "(" + nameof(Element) + ", " + nameof(GalritraBuiltInParameter) + ")` method instead.")]
        object GetParameterValue(Element element, BuiltInParameter builtInParameter);
        /// <summary>
        /// Value getters return object, so callers must cast to the storage type of the parameter.
        /// </summary>
        object GetParameterValue(Element element, GalritraBuiltInParameter builtInParameter);


        object GetParameterValue(Element element, Guid parameterGuid);


        object GetParameterValue(Element element, string parameterName);


        /// <summary>
        /// Reads the value straight from an already resolved parameter.
        /// </summary>
        object GetParameterValue(Parameter parameter);


        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. Please use the `" + nameof(SetParameterValue) + "(" + nameof(Element) + ", " + nameof(GalritraBuiltInParameter) + ", object)` method instead.")]
        bool SetParameterValue(Element element, BuiltInParameter builtInParameter, object value);
        /// <summary>
        /// Value setters return false when the value could not be set.
        /// </summary>
        bool SetParameterValue(Element element, GalritraBuiltInParameter builtInParameter, object value);


        bool SetParameterValue(Element element, Guid parameterGuid, object value);


        bool SetParameterValue(Element element, string parameterName, object value);

        /// <summary>
        /// Writes the value straight to an already resolved parameter.
        /// </summary>
        bool SetParameterValue(Parameter parameter, object value);

        /// <summary>
        /// Adds a shared parameter described by parameterData and binds it to the categories in
        /// bindCategory.
        /// </summary>
        Definition AddSharedFamilyParameter(Document document, SharedParameterData parameterData, BindCategory bindCategory);


        #region Shared Parameter


        /// <summary>
        /// Opens the shared parameter file at path for the document.
        /// </summary>
        DefinitionFile GetSharedParameterFile(Document document, string path);

        /// <summary>
        /// Finds a definition by parameter name within the named group of the file.
        /// </summary>
        Definition GetSharedParameter(DefinitionFile definitionFile, string parameterName, string groupName);

        /// <summary>
        /// Binds a definition to categories as an instance or type binding; the group is passed as
        /// a string.
        /// </summary>
        Definition LinkDefinitionToObjects(Document document, Definition definition, BindCategory bindCategory, string revitParameterGroup, bool isInstanceBinding);

        [Obsolete("BuiltInParameterGroup is deprecated in Revit 2022 and may be removed in a future version of Revit. Please use the `" + nameof(LinkDefinitionToObjects) + "(" + nameof(Document) + ", " + nameof(Definition) + ", " + nameof(BuiltInCategory) + "[]" + ", " + nameof(GalritraBuiltInParameterGroup) + ", bool)` method instead.")]
        ElementBinding LinkDefinitionToObjects(Document document, Definition definition, BuiltInCategory[] bindCategories, BuiltInParameterGroup builtInParameterGroup, bool isInstanceBinding);
        /// <summary>
        /// Preferred overload; uses the version-independent GalritraBuiltInParameterGroup.
        /// </summary>
        ElementBinding LinkDefinitionToObjects(Document document, Definition definition, BuiltInCategory[] bindCategories, GalritraBuiltInParameterGroup builtInParameterGroup, bool isInstanceBinding);

        /// <summary>
        /// Converts definition metadata into Galritra enums so callers avoid the API types that
        /// differ between versions.
        /// </summary>
        GalritraParameterType GetParameterType(Definition definition);

        GalritraBuiltInParameterGroup GetParameterGroup(Definition definition);

        /// <summary>
        /// True when the definition belongs to the given built-in parameter.
        /// </summary>
        bool IsDefinitionOfBuiltInParameter(Definition definition, GalritraBuiltInParameter builtInParameter);

        /// <summary>
        /// Builds creation options for a new external definition of the given type.
        /// </summary>
        ExternalDefinitionCreationOptions CreateExternalDefinitionCreationOptions(string name, GalritraParameterType parameterType);

        /// <summary>
        /// Adds a family parameter from a shared external definition; the overload below creates
        /// one by name and type instead.
        /// </summary>
        FamilyParameter AddFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager, ExternalDefinition externalDefinition, GalritraBuiltInParameterGroup builtInParameterGroup, bool isInstance);

        FamilyParameter AddFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager, string name, GalritraBuiltInParameterGroup builtInParameterGroup, GalritraParameterType parameterType, bool isInstance);

        /// <summary>
        /// Looks up a family parameter that corresponds to a built-in parameter.
        /// </summary>
        FamilyParameter GetFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager, GalritraBuiltInParameter builtInParameter);

        /// <summary>
        /// Inserts a binding into the binding map under the given group; the result tells whether
        /// the insert succeeded.
        /// </summary>
        bool InsertParameterBinding(BindingMap bindingMap, Definition definition, Binding elementBinding, GalritraBuiltInParameterGroup parameterGroup);

        #endregion Shared Parameter


        /// <summary>
        /// Adds correction factors to a temperature rating type; removeExistingValues decides
        /// whether the existing entries are removed first, and the returned string carries the
        /// outcome.
        /// </summary>
        string AddCorrectionFactorsToTemperatureRatingType(TemperatureRatingType temperatureRatingType, bool removeExistingValues, Dictionary<double, double> correctionFactors);

        /// <summary>
        /// Builds a string filter rule; caseSensitive controls how the comparison is made.
        /// </summary>
        FilterStringRule GetFilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive);

        /// <summary>
        /// Writes the parameter values carried by instancePlacement onto the element.
        /// </summary>
        bool SetParameters(Element element, InstancePlacement instancePlacement);

        List<Category> GetAllBoundModelCategories(Document document);
        string GetLabelFor(GalritraBuiltInParameter galritraBuiltInParameter);
        double GetTemperature(CorrectionFactor correctionFactor);
        Element GetAnalyticalModelElement(Element element);
    }
}
