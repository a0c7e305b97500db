/*
 * Evaluates simple additive formulas over CAD property values and extracts nominal diameters from
 * text. CalculateFormula splits a pipe-separated formula into operands and + or - operators and
 * folds them left to right, with GetValue turning each operand into a literal number or a
 * property's numeric value. Unit conversion passes values through unchanged by default: the
 * interface method only adds monitoring around the protected virtual Convert, which a subclass can
 * override.
 */
using System.Collections.Generic;
using System.Linq;
using Galritra.Logging;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    /// <summary>
    /// Provides functionality for converting property values.
    /// </summary>
    public class PropertyValueConverter : IPropertyValueConverter
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueConverter" /> class.
        /// </summary>
        /// <param name="monitoredExecutionContext">The monitored execution context.</param>
        public PropertyValueConverter(IMonitoredExecutionContext monitoredExecutionContext)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
        }

        /// <summary>
        /// Calculates the value using the provided formula.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <param name="properties">The properties.</param>
        public double CalculateFormula(string formula, IEnumerable<CADProperty> properties)
        {
            using (this.monitoredExecutionContext.MonitorMethod<PropertyValueConverter>(nameof(this.CalculateFormula))
                .WithParameter(nameof(formula), formula)
                .WithParameter(nameof(properties), properties)
                .WithTiming())
            {
                // An empty formula or an empty property list yields 0 without parsing.
                if (string.IsNullOrEmpty(formula) || properties == null || !properties.Any())
                {
                    return 0;
                }

                double result = 0;
                // Spaces are stripped and tokens split on "|", so "EF1_0_|+|2.5|-|3" gives five
                // tokens; the first becomes the start value, then each pass consumes an operator
                // and its operand, giving the EF1_0_ value + 2.5 - 3.
                var regels = formula.Replace(" ", string.Empty).Split(new[] { "|" }, System.StringSplitOptions.None);
                for (int i = 0; i < regels.Length; i++)
                {
                    if (i == 0)
                    {
                        // A leading operator makes the whole formula 0.
                        if (regels[i].Equals("+") || regels[i].Equals("-"))
                        {
                            return 0;
                        }
                    }

                    if (i == 0)
                    {
                        result = this.GetValue(regels[i], properties);
                        i++;
                    }

                    // Stops once no operand can follow the current position, so a trailing
                    // operator as in "5|+" is ignored and the result is 5.
                    if (i > regels.Length - 2)
                    {
                        break;
                    }

                    // A token other than + or - here is skipped on its own, so "5|x|3" stops after
                    // 5 because 3 is then the last token.
                    if (regels[i].Equals("+") || regels[i].Equals("-"))
                    {
                        switch (regels[i])
                        {
                            case "+":
                                result += this.GetValue(regels[i + 1], properties);
                                break;
                            case "-":
                                result -= this.GetValue(regels[i + 1], properties);
                                break;
                            default:
                                break;
                        }

                        i++;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="etimUnitCode">The etim unit code.</param>
        /// <param name="value">The value.</param>
        double IPropertyValueConverter.Convert(string etimUnitCode, double value)
        {
            using (this.monitoredExecutionContext.MonitorMethod<PropertyValueConverter>(nameof(this.Convert))
                .WithParameter(nameof(etimUnitCode), etimUnitCode)
                .WithParameter(nameof(value), value)
                .WithTiming())
            {
                // This call resolves to the protected virtual Convert, so an override changes what
                // interface callers receive.
                return this.Convert(etimUnitCode, value);
            }
        }

        /// <summary>
        /// Converts the description of the dn to a decimal value.
        /// </summary>
        /// <param name="description">The description.</param>
        public decimal ConvertDN(string description)
        {
            using (this.monitoredExecutionContext.MonitorMethod<PropertyValueConverter>(nameof(this.ConvertDN))
                .WithParameter(nameof(description), description)
                .WithTiming())
            {
                if (string.IsNullOrEmpty(description))
                {
                    return 0;
                }

                // "DN 50" parses as 50 once DN (case-sensitive) is removed; failing that, the text
                // after the last "(" without ")" is used, so "Pipe (32)" gives 32 and "DN50 (40)"
                // gives 40. Anything else returns 0, and parsing uses the current culture.
                if (description.Contains("DN"))
                {
                    if (decimal.TryParse(description.Replace("DN", string.Empty).Trim(), out decimal result))
                    {
                        return result;
                    }
                }

                if (description.Contains("("))
                {
                    if (decimal.TryParse(description.Substring(description.LastIndexOf("(") + 1).Replace(")", string.Empty), out decimal result))
                    {
                        return result;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Converts the provided value.
        /// </summary>
        /// <param name="etimUnitCode">The etim unit code.</param>
        /// <param name="value">The value.</param>
        protected virtual double Convert(string etimUnitCode, double value)
        {
            return value;
        }

        private double GetValue(string value, IEnumerable<CADProperty> properties)
        {
            // Numbers parse with the current culture; a non-numeric token must start with EF and
            // equal a property's "Code_PortCode_" exactly, e.g. code EF1 on port 0 matches
            // "EF1_0_". Missing properties, other tokens and null numeric values all count as 0.
            if (!double.TryParse(value, out double result))
            {
                if (value.StartsWith("EF"))
                {
                    var prop = properties.FirstOrDefault(p => $"{p.Code}_{p.PortCode}_".Equals(value));
                    if (prop == null)
                    {
                        return 0;
                    }

                    return prop.Value.NumericValue.GetValueOrDefault();
                }

                return 0;
            }

            return result;
        }
    }
}
