/*
 * Contract for turning CAD products into a DataTable built from the given headers. It can also
 * test whether a column has a value, read a property value by code and port code, and write a
 * table out as a CSV stream.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    public interface IDataTableConverter
    {
        #region Methods

        /// <summary>
        /// removeUnknownColumns defaults to true when the caller omits it.
        /// </summary>
        DataTable Create(IEnumerable<string> headers, IEnumerable<CADProduct> cadProducts, bool firstColumnIsName, bool removeUnknownColumns = true);

        bool ColumnHasValue(string code, int portCode, IEnumerable<CADProduct> cadProducts);

        string GetPropertyValue(CADProperty cadProperty, string extension);

        string GetPropertyValue(string code, int portCode, string extension, CADProduct cadProduct);

        Stream WriteToCsvStream(DataTable dataTable);

        #endregion
    }
}
