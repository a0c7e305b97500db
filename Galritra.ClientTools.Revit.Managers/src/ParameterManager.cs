using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.Provider;
using Galritra.Logging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Electrical;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// ParameterManager
    /// </summary>
    /// <seealso cref="Galritra.ClientTools.Revit.Managers.IParameterManager" />
    internal class ParameterManager : IParameterManager
    {
        #region Field(s)

        /// <summary>
        /// The monitored execution context
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        /// <summary>
        /// Where the API calls are handled
        /// </summary>
        private readonly IRevitProvider revitProvider;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterManager"/> class.
        /// </summary>
        /// <param name="monitoredExecutionContext">The monitored execution context.</param>
        /// <param name="revitProvider">Where the API calls are handled</param>
        public ParameterManager(IMonitoredExecutionContext monitoredExecutionContext,
                                IRevitProvider revitProvider)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.revitProvider = revitProvider;
        }

        #endregion

        #region Display and Units

        /// <summary>
        /// Gets the display unit type object of a parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>
        /// An instance of Revit's DisplayUnit
        /// </returns>
        public object GetDisplayUnitTypeObject(Parameter parameter)
        {
            return revitProvider.GetDisplayUnitTypeObject(parameter);
        }

        /// <summary>
        /// Gets the unit type object of a definition.
        /// </summary>
        /// <param name="definition"></param>
        /// <returns>
        /// An instance of Revit's Unit
        /// </returns>
        public object GetUnitTypeObject(Definition definition)
        {
            return revitProvider.GetUnitTypeObject(definition);
        }

        /// <summary>
        /// Converts a Revit internal unit (api value) to the display value of a specific unit.
        /// </summary>
        /// <param name="displayUnitTypeTo">The unit type to convert the value to.</param>
        /// <param name="value">The value in Revit internal units (api).</param>
        /// <returns>
        /// The display value (as shown in the Revit UI).
        /// </returns>
        public double ConvertFromAPI(GalritraDisplayUnitType displayUnitTypeTo, double value)
        {
            return revitProvider.ConvertFromApi(displayUnitTypeTo, value);
        }

        /// <summary>
        /// Converts a Revit internal unit (api value) to the display value as defined in a parameter.
        /// </summary>
        /// <param name="parameter">The parameter to use to convert the value into display value.</param>
        /// <param name="value">The value in Revit internal units (api).</param>
        /// <returns>
        /// The display value (as shown in the Revit UI).
        /// </returns>
        public double ConvertFromAPI(Parameter parameter, double value)
        {
            return revitProvider.ConvertFromApi(parameter, value);
        }

        /// <summary>
        /// Converts a Revit internal unit (api value) to the display value as defined in a family parameter.
        /// </summary>
        /// <param name="parameter">The family parameter to use to convert the value into display value.</param>
        /// <param name="value">The value in Revit internal units (api).</param>
        /// <returns>
        /// The display value (as shown in the Revit UI).
        /// </returns>
        public double ConvertFromAPI(FamilyParameter parameter, double value)
        {
            return revitProvider.ConvertFromApi(parameter, value);
        }

        /// <summary>
        /// Convert the ('local') display value to the Revit internal unit.
        /// </summary>
        /// <param name="value">The value in display units specified by unitInfo.</param>
        /// <param name="from">Ther display unit from (can be Unit type or DisplayUnitType type)</param>
        /// <returns>
        /// The value in Revit internal units.
        /// </returns>
        public double ConvertToAPI(double value, object from)
        {
            return revitProvider.ConvertToApi(value, from);
        }

        /// <summary>
        /// Converts the value to a value in Revit API internal value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="displayUnitTypeFrom">The display unit type the value is in.</param>
        /// <returns>
        /// The value in internal Revit API internal value.
        /// </returns>
        public double ConvertToAPI(double value, GalritraDisplayUnitType displayUnitTypeFrom)
        {
            return revitProvider.ConvertToApi(value, displayUnitTypeFrom);
        }

        /// <summary>
        /// Determines whether the unit type is of type UnitType or DisplayUnitType
        /// </summary>
        /// <param name="unitType">The unit type to check on.</param>
        /// <param name="unitObject">The unit object to check.</param>
        /// <returns>
        ///   <c>true</c> if [is equal unit type] [the specified unit type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEqualUnitType(GalritraUnitType unitType, object unitObject)
        {
            return revitProvider.IsEqualUnitType(unitType, unitObject);
        }

        /// <summary>
        /// Returns the catalog string of a display unit type. This is most likely an untranslated string.
        /// </summary>
        /// <param name="displayUnitType">
        /// The display unit type of which the TypeCatalogString needs to be retrieved.
        /// </param>
        /// <returns>
        /// The catalog string of a display unit type.
        /// This is most likely an untranslated string.
        /// </returns>
        public string GetTypeCatalogString(GalritraDisplayUnitType displayUnitType)
        {
            return revitProvider.GetTypeCatalogString(displayUnitType);
        }

        /// <summary>
        /// Gets the type catalog string based on Revit's parameter.
        /// Only Autodesk-predetermined family parameters give a typecatalogstring relation with DisplayUnitType
        /// </summary>
        /// <param name="parameter">The family manager parameter.</param>
        /// <returns>
        /// The string you need to use in Revit's popup and in csv files for type catalog values that have a DisplayUnitType
        /// </returns>
        public string GetTypeCatalogString(Parameter parameter)
        {
            return revitProvider.GetTypeCatalogString(parameter);
        }

        /// <summary>
        /// Gets the type catalog string based on Revit's familyparameter.
        /// Only Autodesk-predetermined family parameters give a typecatalogstring relation with DisplayUnitType
        /// </summary>
        /// <param name="parameter">The family manager parameter.</param>
        /// <returns>
        /// The string you need to use in Revit's popup and in csv files for type catalog values that have a DisplayUnitType
        /// </returns>
        public string GetTypeCatalogString(FamilyParameter parameter)
        {
            return revitProvider.GetTypeCatalogString(parameter);
        }

        /// <summary>
        /// Returns the catalog string of the UnitType of a definition. 
        /// This catalog string is most likely an untranslated string.
        /// </summary>
        /// <param name="definition">
        /// The definition that belongs to the UnitType of which the TypeCatalogString needs to be retrieved.
        /// </param>
        /// <returns>
        /// The catalog string of a unit type.
        /// This catalog string is most likely an untranslated string from
        /// the Revit database which can be used internally but not shown to the user in a translated string.
        /// </returns>
        public string GetUnitTypeCatalogString(Definition definition)
        {
            return revitProvider.GetUnitTypeCatalogString(definition);
        }

        /// <summary>
        /// Determines whether the specified family parameter matches the specified display unit types.
        /// This is prone to the many pitfalls hidden in Revit's many display unit types. 
        /// </summary>
        /// <param name="familyParameter">The family parameter.</param>
        /// <param name="displayUnitTypes">
        /// The display unit types to check equality to.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the parameter matches with one of the specified <paramref name="displayUnitTypes"/>; 
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool MatchesADisplayUnitType(FamilyParameter familyParameter,
                                            IList<GalritraDisplayUnitType> displayUnitTypes)
        {
            if (familyParameter == null || displayUnitTypes == null)
            {
                return false;
            }

            return revitProvider.MatchesADisplayUnitType(familyParameter, displayUnitTypes);
        }

        /// <summary>
        /// Gets the display units applicable for a given definition on the given document.
        /// Note: This differs from ForgeTypeId! The FormatOptions returns the forge type id as well.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="definition">The definition.</param>
        public object GetDisplayUnits(Document document, InternalDefinition definition)
        {
            return revitProvider.GetDisplayUnits(document, definition);
        }

        #endregion

        #region Schemas
        

        /// <summary>
        /// Sets the entity data.
        /// </summary>
        /// <typeparam name="T">The return type of the data.</typeparam>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="value">The value.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="revitDisplayUnitType">Type of the display unit within Revit.</param>
        /// <remarks>
        /// For internal use of the Revit's UnitType based DisplayUnitType gveals.
        /// </remarks>
        public void SetEntityData<T>(string fieldName, T value, Entity entity, GalritraDisplayUnitType revitDisplayUnitType)
        {
            revitProvider.SetEntityData(fieldName, value, entity, revitDisplayUnitType);
        }

        /// <summary>
        /// Gets the entity data based on a display unit type.
        /// </summary>
        /// <typeparam name="T">The return type of the data. If double,
        /// conversion is tried to a supported unit based on the display unit type.
        /// The value in the display units is converted back to Revit API (internal units).
        /// </typeparam>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="revitDisplayUnitType">Type of the display unit within Revit.</param>
        /// <returns>The value on the entity field.</returns>
        /// For internal use of the Revit's UnitType based DisplayUnitType reveals.
        public T GetEntityData<T>(string fieldName, Entity entity, GalritraDisplayUnitType revitDisplayUnitType)
        {
            return revitProvider.GetEntityData<T>(fieldName, entity, revitDisplayUnitType);
        }

        /// <summary>
        /// Sets the schema unit type.
        /// </summary>
        /// <param name="fieldBuilder">The field builder.</param>
        /// <param name="unitType">Type of the unit.</param>
        /// For internal use of the Revit's UnitType based DisplayUnitType reveals.
        public void SetSchemaUnitType(FieldBuilder fieldBuilder, GalritraUnitType unitType)
        {
            revitProvider.SetSchemaUnitType(fieldBuilder, unitType);
        }

        #endregion

        #region GET Parameters

        /// <summary>
        /// Returns a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <returns>
        /// A parameter for the current element that matches the built in parameter.
        /// If no match could be found then <c>null</c>.
        /// </returns>
        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. " +
                  "Please use the `GetParameter(Element, GalritraBuiltInParameter)` method instead.")]
        public Parameter GetParameter(Element element, BuiltInParameter builtInParameter)
        {
            return element.get_Parameter(builtInParameter);
        }

        /// <summary>
        /// Returns a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <returns>
        /// A parameter for the current element that matches the built in parameter.
        /// If no match could be found then <c>null</c>.
        /// </returns>
        public Parameter GetParameter(Element element, GalritraBuiltInParameter builtInParameter)
        {
            return revitProvider.GetParameter(element, builtInParameter);
        }

        /// <summary>
        /// Returns a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterGuid">The parameter guid.</param>
        /// <returns>
        /// A parameter for the current element that matches the parameter guid.
        /// If no match could be found then <c>null</c>.
        /// </returns>
        public Parameter GetParameter(Element element, Guid parameterGuid)
        {
            return element.get_Parameter(parameterGuid);
        }

        /// <summary>
        /// Returns the first parameter for the current element that contains
        /// the search string. The parameter label is used for comparison!
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="searchString">The search string.</param>
        /// <param name="ignoreCase">if set to <c>true</c> [ignore case].</param>
        /// <returns>
        /// A parameter for the current element that contains the search string.
        /// If no match could be found then <c>null</c>.
        /// </returns>
        public Parameter GetParameterBySearchString(Element element, string searchString, bool ignoreCase = false)
        {
            if (ignoreCase)
            {
                var parameter = element.GetOrderedParameters()
                                        .FirstOrDefault(parameter => parameter.Definition.Name.IndexOf(
                                                                  searchString,
                                                                  StringComparison.OrdinalIgnoreCase)
                                                              >= 0);
                if (parameter == null)
                {
                    foreach (Parameter item in element.Parameters)
                    {
                        if (item.Definition.Name.IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            parameter = item;
                            break;
                        }
                    }
                }
                return parameter;
            }
            var param = element.GetOrderedParameters()
                                .FirstOrDefault(parameter => parameter.Definition.Name.Contains(searchString));
            if (param == null)
            {
                foreach (Parameter item in element.Parameters)
                {
                    if (item.Definition.Name.Contains(searchString))
                    {
                        param = item;
                        break;
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// Returns a parameter for the current element by name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns></returns>
        public Parameter GetParameter(Element element, string parameterName)
        {
            var result = element.LookupParameter(parameterName);
            if (result == null)
            {
                result = element.GetOrderedParameters()
                                .FirstOrDefault(item => item.Definition.Name.Equals(parameterName,
                                                                                        StringComparison.
                                                                                            OrdinalIgnoreCase));
            }
            return result;
        }

        /// <summary>
        /// Gets the parameter identifier.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns></returns>
        public int GetParameterId(Document document, string parameterName)
        {
            var iterator = document.ParameterBindings.ForwardIterator();
            iterator.Reset();

            while (iterator.MoveNext())
            {
                var definition = (InternalDefinition)iterator.Key;
                if (document.GetElement(definition.Id) is SharedParameterElement param)
                {
                    if (param.Name.Equals(parameterName))
                    {
                        return param.Id.IntegerValue;
                    }
                }
            }

            return ElementId.InvalidElementId.IntegerValue;
        }

        /// <summary>
        /// Gets the parameters of the specified document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>
        /// A dictionary containing the element id and name of the parameter.
        /// </returns>
        public Dictionary<int, string> GetParameters(Document document)
        {
            var result = new Dictionary<int, string>();
            var iterator = document.ParameterBindings.ForwardIterator();
            iterator.Reset();

            while (iterator.MoveNext())
            {
                var definition = (InternalDefinition)iterator.Key;
                if (document.GetElement(definition.Id) is SharedParameterElement param)
                {
                    result.Add(param.Id.IntegerValue, param.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Attempts to read the value of a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The build in parameter.</param>
        /// <returns>
        /// The value of the parameter. The value is of either type 
        /// System.Double, System.Int32, 
        /// System.ElementId or System.String
        /// or <c>null</c> if the parameter could not be found or does not contain a value.
        /// </returns>
        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. " +
                  "Please use the `GetParameter(Element, GalritraBuiltInParameter)` method instead.")]
        public object GetParameterValue(Element element, BuiltInParameter builtInParameter)
        {
            return GetParameterValue(GetParameter(element, builtInParameter));
        }

        /// <summary>
        /// Attempts to read the value of a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The build in parameter.</param>
        /// <returns>
        /// The value of the parameter. The value is of either type 
        /// System.Double, System.Int32, 
        /// System.ElementId or System.String
        /// or <c>null</c> if the parameter could not be found or does not contain a value.
        /// </returns>
        public object GetParameterValue(Element element, GalritraBuiltInParameter builtInParameter)
        {
            return GetParameterValue(GetParameter(element, builtInParameter));
        }

        /// <summary>
        /// Attempts to read the value of a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterGuid">The parameter guid.</param>
        /// <returns>
        /// The value of the parameter. The value is of either type 
        /// System.Double, System.Int32, 
        /// System.ElementId or System.String
        /// or <c>null</c> if the parameter could not be found or does not contain a value.
        /// </returns>
        public object GetParameterValue(Element element, Guid parameterGuid)
        {
            return GetParameterValue(GetParameter(element, parameterGuid));
        }

        /// <summary>
        /// Attempts to read the value of a parameter for the current element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>
        /// The value of the parameter. The value is of either type 
        /// System.Double, System.Int32, 
        /// System.ElementId or System.String
        /// or <c>null</c> if the parameter could not be found or does not contain a value.
        /// </returns>
        public object GetParameterValue(Element element, string parameterName)
        {
            return GetParameterValue(GetParameter(element, parameterName));
        }

        /// <summary>
        /// Attempts to read the value of a parameter for the current element.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// The value of the parameter. The value is of either type 
        /// System.Double, System.Int32, 
        /// System.ElementId or System.String
        /// or <c>null</c> if the parameter could not be found or does not contain a value.
        public object GetParameterValue(Parameter parameter)
        {
            object result = null;
            if (parameter == null || !parameter.HasValue)
            {
                return result;
            }

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    result = parameter.AsDouble();
                    break;

                case StorageType.Integer:
                    result = parameter.AsInteger();
                    break;

                case StorageType.String:
                    result = parameter.AsString();
                    break;

                case StorageType.ElementId:
                    result = parameter.AsElementId();
                    break;
            }

            return result;
        }

        #endregion

        #region SET Parameters

        /// <summary>
        /// Attempts to set a parameter of the current element. In case of double, the system will
        /// attempt to convert the value to a double first. If this didn't work, the value is assumed
        /// to be in internal format.
        /// In case of int, the system will attempt to convert it first.
        /// In case of string, the system will attempt to convert it to a string with the ToString()
        /// method.
        /// In case of elementid, the element id will be expected as value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value has been successfully set;
        /// otherwise, <c>false</c>.
        /// </returns>
        [Obsolete("BuiltInParameter is deprecated after Revit 2022 and may be removed in a future version of Revit. " +
                  "Please use the `SetParameterValue(Element, GalritraBuiltInParameter, object)` method instead.")]
        public bool SetParameterValue(Element element, BuiltInParameter builtInParameter, object value)
        {
            return SetParameterValue(GetParameter(element, builtInParameter), value);
        }

        /// <summary>
        /// Attempts to set a parameter of the current element. In case of double, the system will
        /// attempt to convert the value to a double first. If this didn't work, the value is assumed
        /// to be in internal format.
        /// In case of int, the system will attempt to convert it first.
        /// In case of string, the system will attempt to convert it to a string with the ToString()
        /// method.
        /// In case of elementid, the element id will be expected as value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value has been successfully set;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool SetParameterValue(Element element, GalritraBuiltInParameter builtInParameter, object value)
        {
            return SetParameterValue(GetParameter(element, builtInParameter), value);
        }

        /// <summary>
        /// Attempts to set a parameter of the current element. In case of double, the system will
        /// attempt to convert the value to a double first. If this didn't work, the value is assumed
        /// to be in internal format.
        /// In case of int, the system will attempt to convert it first.
        /// In case of string, the system will attempt to convert it to a string with the ToString()
        /// method.
        /// In case of elementid, the element id will be expected as value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterGuid">The parameter guid.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value has been successfully set;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool SetParameterValue(Element element, Guid parameterGuid, object value)
        {
            return SetParameterValue(GetParameter(element, parameterGuid), value);
        }

        /// <summary>
        /// Attempts to set a parameter of the current element. In case of double, the system will
        /// attempt to convert the value to a double first. If this didn't work, the value is assumed
        /// to be in internal format.
        /// In case of int, the system will attempt to convert it first.
        /// In case of string, the system will attempt to convert it to a string with the ToString()
        /// method.
        /// In case of elementid, the element id will be expected as value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value has been successfully set;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool SetParameterValue(Element element, string parameterName, object value)
        {
            return SetParameterValue(GetParameter(element, parameterName), value);
        }

        /// <summary>
        /// Attempts to set a parameter of the current element. In case of double, the system will
        /// attempt to convert the value to a double first. If this didn't work, the value is assumed
        /// to be in internal format.
        /// In case of int, the system will attempt to convert it first.
        /// In case of string, the system will attempt to convert it to a string with the ToString()
        /// method.
        /// In case of elementid, the element id will be expected as value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the value has been successfully set;
        /// otherwise, <c>false</c>.
        /// </returns>
        public bool SetParameterValue(Parameter parameter, object value)
        {
            var result = false;
            if (parameter == null || parameter.IsReadOnly)
            {
                return result;
            }

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    var doubleValue = ValueToDouble(value);
                    if (double.IsNaN(doubleValue))
                    {
                        return result;
                    }
                    result = parameter.Set(doubleValue);
                    break;

                case StorageType.Integer:
                    result = parameter.Set(ValueToInt(value));
                    break;

                case StorageType.String:
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    result = parameter.Set(value.ToString());
                    break;

                case StorageType.ElementId:
                    var intValue = ValueToInt(value);
                    if (intValue == 0 || intValue == ElementId.InvalidElementId.IntegerValue)
                    {
                        return result;
                    }
                    result = parameter.Set(new ElementId(intValue));
                    break;
            }

            return result;
        }

        #endregion

        #region Shared Parameters

        /// <summary>
        /// Gets the shared parameter file.
        /// Throws an exception if operation fails.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="path">The path where the file is supposed to be.</param>
        /// <returns>The shared parameter file.</returns>
        public DefinitionFile GetSharedParameterFile(Document document, string path)
        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("GetSharedParameterFile")
                                                        .WithParameter("document", document)
                                                        .WithParameter("path", path)
                                                        .WithTiming())
            {
                try
                {
                    return GetSharedParameterDefinitionFile(document, path);
                }
                catch (Exception ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the shared parameter.
        /// </summary>
        /// <param name="definitionFile">The definition file which should contain the shared parameter.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>
        ///   If the parameter exists in the file, it is returned, otherwise null.
        /// </returns>
        public Definition GetSharedParameter(DefinitionFile definitionFile, string parameterName, string groupName)
        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("GetSharedParameter")
                                                                 .WithParameter("definitionFile", definitionFile)
                                                                 .WithParameter("parameterName", parameterName)
                                                                 .WithParameter("groupName", groupName)
                                                        .WithTiming())
            {
                try
                {
                    ExternalDefinition result = null;
                    if (definitionFile == null)
                    {
                        return result;
                    }

                    // first try exact match
                    var definitionGroup = definitionFile.Groups.get_Item(groupName);
                    if (definitionGroup != null)
                    {
                        result = definitionGroup.Definitions.get_Item(parameterName) as ExternalDefinition;
                        if (result != null)
                        {
                            return result;
                        }
                    }

                    // next try a case insensitive lookup
                    foreach (DefinitionGroup definitionGroupItem in definitionFile.Groups)
                    {
                        foreach (Definition definition in definitionGroupItem.Definitions)
                        {
                            if (definition.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                result = definition as ExternalDefinition;
                                break;
                            }
                        }
                        if (result != null)
                        {
                            break;
                        }
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Links the given definition to the categories of elements.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="bindCategory">The bind category.</param>
        /// <param name="revitParameterGroup">The revit parameter group.  A string that is equal to the revit paramter group 
        /// that the parameter needs to be assigned.</param>
        /// <param name="isInstanceBinding">if set to true will create an instance binding, otherwise a type  binding will be used</param>
        /// <returns>
        /// The <c>Definition</c> of the added shared paramater; or <c>null</c>.
        /// </returns>
        public Definition LinkDefinitionToObjects(Document document, Definition definition,
                                                  BindCategory bindCategory, string revitParameterGroup,
                                                  bool isInstanceBinding)
        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("LinkDefinitionToObjects")
                                                                 .WithParameter("document", document)
                                                                 .WithParameter("definition", definition)
                                                                 .WithParameter("bindCategory", bindCategory)
                                                                 .WithParameter("revitParameterGroup", revitParameterGroup)
                                                                 .WithParameter("isInstanceBinding", isInstanceBinding)
                                                                 .WithTiming())
            {
                try
                {
                    Category category = null;
                    var categorySet = document.Application.Create.NewCategorySet();

                    // get all of the used objects (as category) from the model
                    var usedCategories = GetUsedCategories(document);

                    if (definition == null)
                    {
                        return definition;
                    }

                    switch (bindCategory)
                    {
                        case BindCategory.All:
                            foreach (var cat in GetAllBoundCategories(document))
                            {
                                if (cat.AllowsBoundParameters)
                                {
                                    categorySet.Insert(cat);
                                }
                            }
                            category = document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
                            categorySet.Insert(category);
                            break;

                        case BindCategory.UsedInModel:
                            foreach (var cat in usedCategories)
                            {
                                if (cat.AllowsBoundParameters)
                                {
                                    categorySet.Insert(cat);
                                }
                            }
                            break;

                        case BindCategory.AllModelCategories:
                            foreach (var cat in GetAllBoundModelCategories(document))
                            {
                                categorySet.Insert(cat);
                            }
                            break;

                        case BindCategory.ProjectGridsModelView:
                            category = document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);                            
                            categorySet.Insert(category);
                            break;

                        case BindCategory.ProjectInformation:
                            category = document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
                            categorySet.Insert(category);
                            break;
                    }

                    ElementBinding elem = null;
                    if (!document.ParameterBindings.Contains(definition))
                    {
                        if (!isInstanceBinding)
                        {
                            elem = document.Application.Create.NewTypeBinding(categorySet);
                        }
                        else
                        {
                            elem = document.Application.Create.NewInstanceBinding(categorySet);
                        }

                        revitProvider.InsertParameterBinding(document.ParameterBindings, definition, elem, GetParameterGroupByString(revitParameterGroup));
                    }
                    else
                    {
                        var changes = false;
                        elem = (ElementBinding)document.ParameterBindings.get_Item(definition);
                        foreach (Category item in categorySet)
                        {
                            if (!elem.Categories.Contains(item))
                            {
                                elem.Categories.Insert(item);
                                changes = true;
                            }
                        }

                        if (changes)
                        {
                            document.ParameterBindings.ReInsert(definition, elem);
                        }
                    }
                    return definition;
                }
                catch (InvalidOperationException ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Links the given definition to the categories of elements.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="bindCategories">The bind categories.</param>
        /// <param name="builtInParameterGroup">The built in parameter group.</param>
        /// <param name="isInstanceBinding">
        /// if set to true will create an instance binding, otherwise a type  binding will be used
        /// </param>
        /// <returns>
        /// The <c>Definition</c> of the added shared paramater; or <c>null</c>.
        /// </returns>
        [Obsolete("BuiltInParameterGroup is deprecated in Revit 2022 and may be removed in a future version of Revit. " +
                  "Please use the `LinkDefinitionToObjects(Document, Definition, BuiltInCategory[], " +
                  "GalritraBuiltInParameterGroup, bool)` method instead.")]
        public ElementBinding LinkDefinitionToObjects(Document document, Definition definition,
                                                      BuiltInCategory[] bindCategories,
                                                      BuiltInParameterGroup builtInParameterGroup,
                                                      bool isInstanceBinding)
        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("LinkDefinitionToObjects")
                                                        .WithParameter("document", document)
                                                        .WithParameter("definition", definition)
                                                        .WithParameter("bindCategories", bindCategories)
                                                        .WithParameter("builtInParameterGroup", builtInParameterGroup)
                                                        .WithParameter("isInstanceBinding", isInstanceBinding)
                                                        .WithTiming())
            {
                try
                {
                    ElementBinding result = null;
                    if (definition == null)
                    {
                        return result;
                    }

                    var categorySet = document.Application.Create.NewCategorySet();
                    foreach (var binding in bindCategories)
                    {
                        var category = document.Settings.Categories.get_Item(binding);
                        categorySet.Insert(category);
                    }

                    if (!document.ParameterBindings.Contains(definition))
                    {
                        if (!isInstanceBinding)
                        {
                            result = document.Application.Create.NewTypeBinding(categorySet);
                        }
                        else
                        {
                            result = document.Application.Create.NewInstanceBinding(categorySet);
                        }
                        document.ParameterBindings.Insert(definition, result, builtInParameterGroup);
                    }
                    else
                    {
                        var changes = false;
                        result = (ElementBinding)document.ParameterBindings.get_Item(definition);
                        foreach (Category item in categorySet)
                        {
                            if (!result.Categories.Contains(item))
                            {
                                result.Categories.Insert(item);
                                changes = true;
                            }
                        }
                        if (changes)
                        {
                            document.ParameterBindings.ReInsert(definition, result);
                        }
                    }
                    return result;
                }
                catch (InvalidOperationException ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Links the given definition to the categories of elements.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="bindCategories">The bind categories.</param>
        /// <param name="builtInParameterGroup">The built in parameter group.</param>
        /// <param name="isInstanceBinding">
        /// if set to true will create an instance binding, otherwise a type  binding will be used
        /// </param>
        /// <returns>
        /// The <c>Definition</c> of the added shared paramater; or <c>null</c>.
        /// </returns>
        public ElementBinding LinkDefinitionToObjects(Document document, Definition definition,
                                                      BuiltInCategory[] bindCategories,
                                                      GalritraBuiltInParameterGroup builtInParameterGroup,
                                                      bool isInstanceBinding)
        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("LinkDefinitionToObjects")
                                                        .WithParameter("document", document)
                                                        .WithParameter("definition", definition)
                                                        .WithParameter("bindCategories", bindCategories)
                                                        .WithParameter("builtInParameterGroup", builtInParameterGroup)
                                                        .WithParameter("isInstanceBinding", isInstanceBinding)
                                                        .WithTiming())
            {
                try
                {
                    ElementBinding result = null;
                    if (definition == null)
                    {
                        return result;
                    }

                    var categorySet = document.Application.Create.NewCategorySet();
                    foreach (var binding in bindCategories)
                    {
                        var category = document.Settings.Categories.get_Item(binding);
                        categorySet.Insert(category);
                    }

                    if (!document.ParameterBindings.Contains(definition))
                    {
                        if (!isInstanceBinding)
                        {
                            result = document.Application.Create.NewTypeBinding(categorySet);
                        }
                        else
                        {
                            result = document.Application.Create.NewInstanceBinding(categorySet);
                        }
                        revitProvider.InsertParameterBinding(document.ParameterBindings, definition, result, builtInParameterGroup);
                    }
                    else
                    {
                        var changes = false;
                        result = (ElementBinding)document.ParameterBindings.get_Item(definition);
                        foreach (Category item in categorySet)
                        {
                            if (!result.Categories.Contains(item))
                            {
                                result.Categories.Insert(item);
                                changes = true;
                            }
                        }
                        if (changes)
                        {
                            document.ParameterBindings.ReInsert(definition, result);
                        }
                    }
                    return result;
                }
                catch (InvalidOperationException ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds the shared family parameter. Use "AccessOrCreateExternalSharedParameterFile" first and then "GetSharedParameter" to retrieve 
        /// the definition for use in this method.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="parameterData">The parameter data. Use "AccessOrCreateExternalSharedParameterFile" first and then 
        /// "GetSharedParameter" to retrieve the definition for use here.</param>
        /// <param name="bindCategory">The bind category.</param>
        /// <returns></returns>
        public Definition AddSharedFamilyParameter(Document document,
                                                   SharedParameterData parameterData,
                                                   BindCategory bindCategory)

        {
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<ParameterManager>("AddSharedFamilyParameter")
                                                        .WithParameter("document", document)
                                                        .WithParameter("parameterData", parameterData)
                                                        .WithParameter("bindCategory", bindCategory)
                                                        .WithTiming())
            {
                var definitionFile = AccessOrCreateExternalSharedParameterFile(document);
                if (definitionFile == null)
                {
                    return null;
                }

                var definitionGroups = definitionFile.Groups;
                var group = definitionGroups.get_Item(parameterData.Group);
                if (group == null)
                {
                    definitionGroups.Create(parameterData.Group);
                    group = definitionGroups.get_Item(parameterData.Group);
                }

                Definition definition = null;
                try
                {
                    definition = group.Definitions.get_Item(parameterData.Name);
                    if (definition == null)
                    {
                        definition = CreateSharedParamDefinition(group.Definitions,
                                                                 parameterData.Name,
                                                                 parameterData.Description,
                                                                 GetParameterTypeByString(parameterData.Type),
                                                                 parameterData.Visible,
                                                                 parameterData.AllowUserModify);
                    }

                    return LinkDefinitionToObjects(document,
                                                      definition,
                                                      bindCategory,
                                                      parameterData.RevitParameterGroup,
                                                      parameterData.IsInstanceParameter);
                }
                catch (InvalidOperationException ex)
                {
                    executionBlock.LogException(ex);
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        /// <remarks>
        /// The return type takes a version lag between Revit and Galritra service.
        /// </remarks>
        /// <param name="definition">The definition.</param>
        /// <returns>
        /// The value from the GalritraParameterType enumeration.
        /// </returns>
        public GalritraParameterType GetParameterType(Definition definition)
        {
            return revitProvider.GetParameterType(definition);
        }

        /// <summary>
        /// Gets the parameter group of a definition.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <returns>
        /// The value from the GalritraBuiltInParameterGroup enumeration.
        /// </returns>
        public GalritraBuiltInParameterGroup GetParameterGroup(Definition definition)
        {
            return revitProvider.GetParameterGroup(definition);
        }

        /// <summary>
        /// Is the definition of a built-in parameter.
        /// </summary>
        /// <param name="definition">The definition of a parameter.</param>
        /// <param name="builtInParameter">The built in parameter.</param>
        /// <returns>
        ///   <c>true</c> if the definition belongs to built-in parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDefinitionOfBuiltInParameter(Definition definition,
                                                   GalritraBuiltInParameter builtInParameter)
        {
            return revitProvider.IsDefinitionOfBuiltInParameter(definition, builtInParameter);
        }

        /// <summary>
        /// Creates the external definition creation options.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns>
        /// An instance of <see cref="ExternalDefinitionCreationOptions"/>
        /// </returns>
        /// <remarks>
        /// The return type takes a version lag between Revit and Galritra service.
        /// </remarks>
        public ExternalDefinitionCreationOptions CreateExternalDefinitionCreationOptions(string name,
                                                                                         GalritraParameterType parameterType)
        {
            return revitProvider.CreateExternalDefinitionCreationOptions(name, parameterType);
        }

        /// <summary>
        /// Adds the family manager parameter.
        /// </summary>
        /// <param name="familyManager">The <see cref="FamilyManager"/> instance to add the parameter to.</param>
        /// <param name="externalDefinition">The <see cref="ExternalDefinition"/> to be associated with the shared parameter being added.</param>
        /// <param name="builtInParameterGroup">In which group should the parameter be created in Revit.</param>
        /// <param name="isInstance">If this parameter should be created as an instance parameter or as a type parameter.</param>
        /// <returns>
        /// The instance of  <see cref="FamilyParameter"/> created.
        /// </returns>
        /// <remarks>
        /// For compatibility reasons, this is the only method available in this manager class and should be used for 
        /// shared parameters.
        /// </remarks>
        public FamilyParameter AddFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager,
                                                      ExternalDefinition externalDefinition,
                                                      GalritraBuiltInParameterGroup builtInParameterGroup,
                                                      bool isInstance)
        {
            return revitProvider.AddFamilyManagerParameter(familyManager, externalDefinition, builtInParameterGroup, isInstance);
        }

        /// <summary>
        /// Adds the family manager parameter.
        /// </summary>
        /// <param name="familyManager">The <see cref="FamilyManager"/> instance to add the parameter to.</param>
        /// <param name="name">The name of the family manager parameter.</param>
        /// <param name="builtInParameterGroup">In which group should the parameter be created in Revit.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="isInstance">If this parameter should be created as an instance parameter or as a type parameter.</param>
        /// <returns>
        /// The instance of  <see cref="FamilyParameter"/> created.
        /// </returns>
        /// <remarks>
        /// For compatibility reasons, this method is not to be used for shared parameters.
        /// </remarks>
        public FamilyParameter AddFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager,
                                                         string name,
                                                         GalritraBuiltInParameterGroup builtInParameterGroup,
                                                         GalritraParameterType parameterType,
                                                         bool isInstance)
        {
            return revitProvider.AddFamilyManagerParameter(familyManager, name, builtInParameterGroup, parameterType, isInstance);
        }

        /// <summary>
        /// Gets the family manager parameter.
        /// </summary>
        /// <param name="familyManager">The family manager.</param>
        /// <param name="builtInParameter">The build in parameter.</param>
        /// <returns>Returns an existing <see cref="FamilyParameter"/> if present, otherwise <c>null</c>.</returns>
        public FamilyParameter GetFamilyManagerParameter(Autodesk.Revit.DB.FamilyManager familyManager,
                                                              GalritraBuiltInParameter builtInParameter)
        {
            return revitProvider.GetFamilyManagerParameter(familyManager, builtInParameter);
        }

        /// <summary>
        /// Inserts the parameter binding.
        /// </summary>
        /// <param name="bindingMap">The binding map.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="elementBinding">The element binding.</param>
        /// <param name="parameterGroup">The parameter group.</param>
        /// <returns>
        ///   <c>true</c> if parameter binding is inserted; otherwise, <c>false</c>.
        /// </returns>
        public bool InsertParameterBinding(BindingMap bindingMap, Definition definition, Binding elementBinding, GalritraBuiltInParameterGroup parameterGroup)
        {
            return revitProvider.InsertParameterBinding(bindingMap, definition, elementBinding, parameterGroup);
        }

        /// <summary>
        /// Adds the correction factors to temperature rating type.
        /// </summary>
        /// <param name="temperatureRatingType">Type of the temperature rating.</param>
        /// <param name="removeExistingValues">if set to <c>true</c> the existing factors will be removed.</param>
        /// <param name="correctionFactors">The correction factors dictionary</param>
        /// <returns>Empty string if successful or exception message if it fails to update.</returns>
        /// <exception cref="System.ArgumentException">If the correction factors are outside of a predefined (by the service) range, meaning
        /// they were invalid.</exception>
        /// <exception cref="ApplicationException">If the temperature rating type cannot be updated.</exception>
        public string AddCorrectionFactorsToTemperatureRatingType(TemperatureRatingType temperatureRatingType,
                                                                  bool removeExistingValues,
                                                                  Dictionary<double, double> correctionFactors)
        {
            return revitProvider.AddCorrectionFactorsToTemperatureRatingType(temperatureRatingType, removeExistingValues, correctionFactors);
        }

        /// <summary>
        /// Gets the filter string rule.
        /// </summary>
        /// <param name="valueProvider">The value provider.</param>
        /// <param name="evaluator">The evaluator.</param>
        /// <param name="ruleString">The rule string.</param>
        /// <param name="caseSensitive">if set to <c>true</c> [case sensitive].</param>
        /// <returns></returns>
        public FilterStringRule GetFilterStringRule(FilterableValueProvider valueProvider,
                                                            FilterStringRuleEvaluator evaluator,
                                                            string ruleString, 
                                                            bool caseSensitive)
        {
            return revitProvider.GetFilterStringRule(valueProvider, evaluator, ruleString, caseSensitive);
        }

        /// <summary>
        /// Sets the parameters for an instance placement
        /// </summary>
        /// <param name="element">The element to set values of.</param>
        /// <param name="instancePlacement">The instance placement with the parameter values.</param>
        /// <returns>
        /// True if at least one parameter was set; otherwise False
        /// </returns>
        public bool SetParameters(Element element, InstancePlacement instancePlacement)
        {
            var result = false;
            if (element == null || instancePlacement == null || instancePlacement.Parameters == null)
            {
                return result;
            }

            // validate if value is an element unique id in string format
            var regexUuid = new Regex("^[{]?[0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}-[0-9a-fA-F]{8}[}]?$");
            foreach (var param in instancePlacement.Parameters)
            {
                if (param.ValueType == ParameterValueType.Element && param.Value != null && param.Value.ToString().StartsWith("%"))
                {
                    var guidString = param.Value.ToString().Replace("%", "");
                    if (regexUuid.IsMatch(guidString))
                    {
                        var id = element.Document.GetElement(guidString)?.Id;
                        if (id != null)
                        {
                            param.Value = id;
                        }
                    }
                }

                result |= SetParameterValue(element, param.Name, param.Value);
            }
            return result;
        }

        #region Misc

        /// <summary>
        /// Gets a list of the built in categories, that has the following options:
        /// CategoryType to set to Model
        /// and CategoryType to Annotation is set to False
        /// and CategoryType to AnalyticalModel is set to False
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>
        /// An enumerable collection of <see cref="Category"/> items.
        /// </returns>
        public List<Category> GetAllBoundModelCategories(Document document)
        {
            var result = new List<Category>();
            foreach (Category cat in document.Settings.Categories)
            {
                if (cat.CategoryType != CategoryType.Model)
                {
                    continue;
                }

                if (cat.AllowsBoundParameters)
                {
                    result.Add(cat);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a list of the built in categories that have the AllowsBoundParameters set to True
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>
        /// An enumerable collection of <see cref="Category"/> items.
        /// </returns>
        public List<Category> GetAllBoundCategories(Document document)
        {
            var result = new List<Category>();
            foreach (Category cat in document.Settings.Categories)
            {
                if (cat.AllowsBoundParameters)
                {
                    result.Add(cat);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the label from a built in parameter coming from the service
        /// </summary>
        /// <param name="galritraBuiltInParameter">The galritra build in parameter.</param>
        /// <returns></returns>
        public string GetLabelFor(GalritraBuiltInParameter galritraBuiltInParameter)
        {
            return LabelUtils.GetLabelFor((BuiltInParameter)galritraBuiltInParameter);
        }

        /// <summary>
        /// Gets the temperature. 
        /// Use the <see cref="GetUnitTypeObject"/> and <see cref="GetDisplayUnitTypeObject"/> method to
        /// convert this to a value.
        /// </summary>
        /// <param name="correctionFactor">The correction factor.</param>
        /// <returns>The temperature.</returns>
        public double GetTemperature(CorrectionFactor correctionFactor)
        {
            return revitProvider.GetTemperature(correctionFactor);
        }

        /// <summary>
        /// Gets the element of a of the analytical model that is associated with the given Revit 3D Element.
        /// </summary>
        /// <remarks>
        /// This is at the moment limited to physical material parameters.
        /// </remarks>
        /// <param name="element">The element.</param>
        /// <returns>
        /// If found, the analytical model element, else null.
        /// </returns>
        public Element GetAnalyticalModelElement(Element element)
        {
            return revitProvider.GetAnalyticalModelElement(element);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Values to double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value as double.</returns>
        private double ValueToDouble(object value)
        {
            double result = 0;
            if (value is double)
            {
                result = (double)value;
            }
            else if (value is string)
            {
                if (!double.TryParse((value as string).Replace(".", ","), NumberStyles.Any, new CultureInfo("nl-NL"), out result))
                {
                    result = double.NaN;
                }
            }
            else
            {
                result = Convert.ToDouble(value);
            }
            return result;
        }

        /// <summary>
        /// Values to int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private int ValueToInt(object value)
        {
            int result = 0;
            if (value is int)
            {
                result = (int)value;
            }
            else if (value is bool)
            {
                result = ((bool)value) ? 1 : 0;
            }
            else if (value is double)
            {
                result = Convert.ToInt32(value);
            }
            else if (value is string)
            {
                int.TryParse(value.ToString(), out result);
            }
            else
            {
                result = (value is ElementId) ? (value as ElementId).IntegerValue : ((value == null) ? 0 : Convert.ToInt32(value));
            }

            return result;
        }

        /// <summary>
        /// Creates the shared parameter definition.
        /// </summary>
        /// <param name="definitions">The definitions.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="visible">if set to <c>true</c> the parameter is visible.</param>
        /// <param name="allowUserModify">if set to <c>true</c> the parameter may be modified by users.</param>
        /// <returns>The definition.</returns>
        private ExternalDefinition CreateSharedParamDefinition(Definitions definitions, string name, string description,
                                                       GalritraParameterType parameterType, bool visible, bool allowUserModify)
        {
            var options = revitProvider.CreateExternalDefinitionCreationOptions(name, parameterType);
            options.Visible = visible;
            options.UserModifiable = allowUserModify;
            options.Description = description;
            return definitions.Create(options) as ExternalDefinition;
        }

        /// <summary>
        /// Gets the type of the parameter by string.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns></returns>
        private GalritraParameterType GetParameterTypeByString(string parameterType)
        {
            return (GalritraParameterType)Enum.Parse(typeof(GalritraParameterType), parameterType);
        }

        /// <summary>
        /// Gets the built in parameter group by string.
        /// </summary>
        /// <param name="parameterGroup">The parameter group.</param>
        /// <returns></returns>
        private GalritraBuiltInParameterGroup GetParameterGroupByString(string parameterGroup)
        {
            return (GalritraBuiltInParameterGroup)Enum.Parse(typeof(GalritraBuiltInParameterGroup), parameterGroup);
        }

        /// <summary>
        /// Accesses the or create a external shared parameter file.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private DefinitionFile AccessOrCreateExternalSharedParameterFile(Document document)
        {
            var path = document.Application.SharedParametersFilename;
            if (string.IsNullOrEmpty(path))
            {
                path = Path.GetTempPath();
                path += "\\IXDELIOParameters.txt";
                document.Application.SharedParametersFilename = path;
            }

            if (!File.Exists(path))
            {
                File.Create(path).Close();
            }

            document.Application.SharedParametersFilename = path;
            return document.Application.OpenSharedParameterFile();
        }

        /// <summary>
        /// Gets the shared parameter definition file.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        private DefinitionFile GetSharedParameterDefinitionFile(Document document, string path)
        {
            var sharedParameterFilename = document.Application.SharedParametersFilename;
            if (string.IsNullOrEmpty(sharedParameterFilename) || (!sharedParameterFilename.Equals(path, StringComparison.InvariantCultureIgnoreCase)))
            {
                sharedParameterFilename = path;
            }

            if (!File.Exists(sharedParameterFilename))
            {
                File.Create(sharedParameterFilename).Close();
            }

            document.Application.SharedParametersFilename = sharedParameterFilename;
            return document.Application.OpenSharedParameterFile();
        }

        /// <summary>
        /// Gets the used categories.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private List<Category> GetUsedCategories(Document document)
        {
            var categoriesToIgnore = new List<int>()
                                        {
                                            (int)BuiltInCategory.OST_Materials,
                                            (int)BuiltInCategory.OST_ProjectInformation,
                                            (int)BuiltInCategory.OST_Sheets,
                                            (int)BuiltInCategory.OST_Views,
                                            -2000288
                                        };
            var result = new List<Category>();
            using (var collector = new FilteredElementCollector(document))
            {
                foreach (var instance in collector.WhereElementIsNotElementType().ToElements())
                {
                    if ((instance.Category != null) &&
                        (!categoriesToIgnore.Contains(instance.Category.Id.IntegerValue)) &&
                        instance.Category.AllowsBoundParameters &&
                        (!result.Any(f => f.Id == instance.Category.Id)))
                    {
                        result.Add(instance.Category);
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
