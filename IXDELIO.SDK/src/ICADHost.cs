/*
 * Contract that a CAD host implements to insert content with its properties and metadata, set a
 * named property on a CAD object, and write extra data to it. Each call returns a CADHostResult.
 */
using System.Collections.Generic;
using IXDELIO.Models;

namespace IXDELIO.SDK
{
    public interface ICADHost
    {
        #region Methods

        CADHostResult InsertCadContent(string contentPath, string name, IEnumerable<CADProperty> properties, bool placeInstance, CADMetadata cadMetadata);

        CADHostResult SetPropertyValue(object cadObject, string propertyName, object value);

        CADHostResult WriteAdditionalData(object cadObject, string data);

        #endregion
    }
}
