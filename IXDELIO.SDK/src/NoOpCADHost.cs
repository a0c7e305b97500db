/*
 * Stands in for ICADHost when the host has registered none. Every operation throws
 * IXDELIOClientException with the same message and never returns a CADHostResult, so a missing CAD
 * integration shows up on first use.
 */
using System.Collections.Generic;
using IXDELIO.Models;

namespace IXDELIO.SDK
{
    internal sealed class NoOpCADHost : ICADHost
    {
        /// <summary>
        /// Throws before any argument is read, so even an invalid content path or null properties
        /// give this same exception.
        /// </summary>
        public CADHostResult InsertCadContent(string contentPath, string name, IEnumerable<CADProperty> properties, bool placeInstance, CADMetadata cadMetadata)
        {
            throw new IXDELIOClientException("A CAD specific implementation of the ICADHost interface is needed to integrate the IXDELIO SDK with the CAD Application for operations such as inserting CAD contents or updating CAD content properties.");
        }

        /// <summary>
        /// Property updates fail the same way, so no CAD object is changed.
        /// </summary>
        public CADHostResult SetPropertyValue(object cadObject, string propertyName, object value)
        {
            throw new IXDELIOClientException("A CAD specific implementation of the ICADHost interface is needed to integrate the IXDELIO SDK with the CAD Application for operations such as inserting CAD contents or updating CAD content properties.");
        }

        /// <summary>
        /// Writing additional data also throws rather than reporting failure through Errors.
        /// </summary>
        public CADHostResult WriteAdditionalData(object cadObject, string data)
        {
            throw new IXDELIOClientException("A CAD specific implementation of the ICADHost interface is needed to integrate the IXDELIO SDK with the CAD Application for operations such as inserting CAD contents or updating CAD content properties.");
        }
    }
}
