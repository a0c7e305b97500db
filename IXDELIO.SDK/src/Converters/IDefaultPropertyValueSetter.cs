/*
 * Contract for assigning default values to a set of CAD properties, given CAD metadata.
 */
using System.Collections.Generic;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    public interface IDefaultPropertyValueSetter
    {
        #region Methods

        void SetValues(IEnumerable<CADProperty> properties, CADMetadata cadMetadata);

        #endregion
    }
}
