/*
 * Contract for numeric work on CAD property values. It evaluates a formula against properties,
 * converts a value by its etimUnitCode, and gets a decimal from a description with ConvertDN.
 */
using System.Collections.Generic;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    public interface IPropertyValueConverter
    {
        #region Methods

        double CalculateFormula(string formula, IEnumerable<CADProperty> properties);

        double Convert(string etimUnitCode, double value);

        decimal ConvertDN(string description);

        #endregion
    }
}
