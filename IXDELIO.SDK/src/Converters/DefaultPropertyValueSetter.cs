/*
 * Copies CAD parameter values, stored as a JSON list in the metadata's ParameterInfo, into the
 * values of properties that are not selected. SetValues deserializes that list once, then for each
 * eligible property asks GetCADObjectParameterByProperty for the matching parameter: per range end
 * for R, per axis for C and once for other types. That lookup builds its search name with
 * GetPropertyNameForSearch and tries prefixed names before the bare one. Numbers are parsed with
 * Dutch culture after dots become commas; other values land in NumericValue, LogicalValue, Code or
 * Description depending on the parameter's ValueType and text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galritra.Logging;
using Newtonsoft.Json;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    internal sealed class DefaultPropertyValueSetter : IDefaultPropertyValueSetter
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public DefaultPropertyValueSetter(IMonitoredExecutionContext monitoredExecutionContext)
        {
            using (monitoredExecutionContext.MonitorConstructor<DefaultPropertyValueSetter>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
            }
        }

        /// <summary>
        /// Mutates the given property objects in place; a null metadata or empty ParameterInfo
        /// makes the call do nothing.
        /// </summary>
        public void SetValues(IEnumerable<CADProperty> properties, CADMetadata cadMetadata)
        {
            using (this.monitoredExecutionContext.MonitorMethod<DefaultPropertyValueSetter>(nameof(this.SetValues))
                .WithParameter(nameof(properties), properties)
                .WithParameter(nameof(cadMetadata), cadMetadata)
                .WithTiming())
            {
                if (!string.IsNullOrEmpty(cadMetadata?.ParameterInfo))
                {
                    // Malformed JSON makes JsonConvert throw before any property is touched.
                    var cadObjectParameters = JsonConvert.DeserializeObject<List<CADObjectParameter>>(cadMetadata.ParameterInfo);

                    // Shared scratch value for all parses; a failed TryParse sets it to 0, so an
                    // unparsable parameter writes 0 rather than keeping the old value.
                    double numericValuedouble = 0d;

                    foreach (var cadProperty in properties)
                    {
                        // check of er al een value gekoppeld is
                        // check of er een parameter met de juiste naam gevonden kan worden
                        if (!cadProperty.Selected && cadProperty.Value != null)
                        {
                            if (cadProperty.Type.Equals("R"))
                            {
                                if (cadProperty.Value?.RangeValue != null)
                                {
                                    var ranges = new List<string>();
                                    ranges.Add("Min");
                                    ranges.Add("Max");

                                    foreach (var range in ranges)
                                    {
                                        // For codes not starting with uob_prod_, the name carries
                                        // DrawingCode and the end, e.g. "A1_2_D_Min"; for
                                        // uob_prod_ codes the suffix is dropped, so Min and Max
                                        // resolve to the same parameter.
                                        var cadObjectParameter = GetCADObjectParameterByProperty(cadObjectParameters, cadProperty, range);
                                        // An end with no matching parameter keeps its current
                                        // value; an empty parameter value writes 0.
                                        if (cadObjectParameter != null)
                                        {
                                            numericValuedouble = 0d;
                                            if (!string.IsNullOrEmpty(cadObjectParameter.Value))
                                            {
                                                // Dots become commas first, so "1.5" and "1,5" both
                                                // parse as 1.5 under nl-NL rules.
                                                double.TryParse(cadObjectParameter.Value.Replace(".", ","), System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("nl-NL"), out numericValuedouble);
                                            }

                                            switch (range)
                                            {
                                                case "Min":
                                                    cadProperty.Value.RangeValue.Min = numericValuedouble;
                                                    break;
                                                case "Max":
                                                    cadProperty.Value.RangeValue.Max = numericValuedouble;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (cadProperty.Type.Equals("C"))
                            {
                                if (cadProperty.Value?.CoordinateValue != null)
                                {
                                    var axes = new List<string>();
                                    axes.Add("X");
                                    axes.Add("Y");
                                    axes.Add("Z");

                                    foreach (var axis in axes)
                                    {
                                        // Axes follow the same naming as range ends, e.g.
                                        // "A1_2_D_X" for axis X.
                                        var cadObjectParameter = GetCADObjectParameterByProperty(cadObjectParameters, cadProperty, axis);
                                        if (cadObjectParameter != null)
                                        {
                                            numericValuedouble = 0d;
                                            if (!string.IsNullOrEmpty(cadObjectParameter.Value))
                                            {
                                                double.TryParse(cadObjectParameter.Value.Replace(".", ","), System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("nl-NL"), out numericValuedouble);
                                            }

                                            switch (axis)
                                            {
                                                case "X":
                                                    cadProperty.Value.CoordinateValue.X = numericValuedouble;
                                                    break;
                                                case "Y":
                                                    cadProperty.Value.CoordinateValue.Y = numericValuedouble;
                                                    break;
                                                case "Z":
                                                    cadProperty.Value.CoordinateValue.Z = numericValuedouble;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no suffix the name is just "A1_2_" (or the bare uob_prod_
                                // code), and since matching is by prefix, the first parameter
                                // starting with it is taken.
                                var cadObjectParameter = GetCADObjectParameterByProperty(cadObjectParameters, cadProperty, string.Empty);
                                if (cadObjectParameter != null)
                                {
                                    if (!string.IsNullOrEmpty(cadObjectParameter.Value))
                                    {
                                        // The branch is chosen by the parameter's ValueType, not
                                        // the property's Type; N and L continue to the next
                                        // property, so the code and description handling below is
                                        // skipped.
                                        switch (cadObjectParameter.ValueType)
                                        {
                                            case "N":
                                                double.TryParse(cadObjectParameter.Value.Replace(".", ","), System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("nl-NL"), out numericValuedouble);
                                                cadProperty.Value.NumericValue = numericValuedouble;
                                                continue;
                                            case "L":
                                                // bool.TryParse accepts only true or false in any
                                                // letter case, so "1" or "yes" stores false.
                                                bool.TryParse(cadObjectParameter.Value, out bool value);
                                                cadProperty.Value.LogicalValue = value;
                                                continue;
                                            default:
                                                break;
                                        }

                                        // Values starting with EV, or any value of the
                                        // uob_prod_Status property, go into Code; Description is
                                        // cleared only when the code actually changes, compared
                                        // without case.
                                        if (cadObjectParameter.Value.StartsWith("EV", System.StringComparison.OrdinalIgnoreCase) || cadProperty.Code.Equals("uob_prod_Status", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            // if an ETIM product option is found (starting with EV) we set the value in the code property
                                            if (string.IsNullOrEmpty(cadProperty.Value.Code) || !cadProperty.Value.Code.Equals(cadObjectParameter.Value, System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                cadProperty.Value.Code = cadObjectParameter.Value;
                                                cadProperty.Value.Description = null;
                                            }
                                        }
                                        else
                                        {
                                            // other option is setting the given value in the description property
                                            cadProperty.Value.Code = null;
                                            cadProperty.Value.Description = string.IsNullOrEmpty(cadObjectParameter.Value) ? null : cadObjectParameter.Value;
                                        }
                                    }
                                    else
                                    {
                                        cadProperty.Value = new CADPropertyValue(); //// value contains a dynamic with the information about the range (min, max) or the coordinate (x, y, z), using an empty value will clear all values!
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Properties flagged both ETIM and modelling try the "MC_" prefix, then "EC_"; ETIM-only
        /// properties try "EC_" and modelling-only ones "MC_"; if none matches, the bare name is
        /// tried. Each step takes the first parameter, in list order, whose Name starts with the
        /// candidate, ignoring case. Example: a modelling-only property A1 on port 2 with
        /// DrawingCode D and suffix X looks for "MC_A1_2_D_X", then "A1_2_D_X".
        /// </summary>
        private static CADObjectParameter GetCADObjectParameterByProperty(List<CADObjectParameter> cadObjectParameters, CADProperty cadProperty, string propertyNameSuffix)
        {
            var propertyName = GetPropertyNameForSearch(cadProperty, propertyNameSuffix);

            CADObjectParameter searchByCadProperty = null;
            if (cadProperty.IsEtimFeature && cadProperty.IsModellingFeature)
            {
                searchByCadProperty = cadObjectParameters.FirstOrDefault(parameterInfo => parameterInfo.Name.StartsWith("MC_" + propertyName, System.StringComparison.OrdinalIgnoreCase));
                if (searchByCadProperty == null)
                {
                    searchByCadProperty = cadObjectParameters.FirstOrDefault(parameterInfo => parameterInfo.Name.StartsWith("EC_" + propertyName, System.StringComparison.OrdinalIgnoreCase));
                }
            }
            else if (cadProperty.IsEtimFeature)
            {
                searchByCadProperty = cadObjectParameters.FirstOrDefault(parameterInfo => parameterInfo.Name.StartsWith("EC_" + propertyName, System.StringComparison.OrdinalIgnoreCase));
            }
            else if (cadProperty.IsModellingFeature)
            {
                searchByCadProperty = cadObjectParameters.FirstOrDefault(parameterInfo => parameterInfo.Name.StartsWith("MC_" + propertyName, System.StringComparison.OrdinalIgnoreCase));
            }

            if (searchByCadProperty == null)
            {
                searchByCadProperty = cadObjectParameters.FirstOrDefault(parameterInfo => parameterInfo.Name.StartsWith(propertyName, System.StringComparison.OrdinalIgnoreCase));
            }

            return searchByCadProperty;
        }

        /// <summary>
        /// uob_prod_ codes are used as they stand; other codes become "Code_Port_", extended with
        /// "DrawingCode_suffix" only when a suffix is given, so code A1, port 2, DrawingCode D and
        /// suffix Max give "A1_2_D_Max".
        /// </summary>
        private static string GetPropertyNameForSearch(CADProperty cadProperty, string propertyNameSuffix)
        {
            return cadProperty.Code.StartsWith("uob_prod_", System.StringComparison.OrdinalIgnoreCase) ?
                cadProperty.Code :
                $"{cadProperty.Code}_{cadProperty.PortCode}_" + (string.IsNullOrEmpty(propertyNameSuffix) ? string.Empty : cadProperty.DrawingCode + "_" + propertyNameSuffix);
        }
    }
}
