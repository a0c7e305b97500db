/*
 * Builds a DataTable of CAD products against a caller-given list of headers and renders such
 * tables as CSV. Create first maps each header to a lookup key by matching it against those
 * properties of the first product that have a value in every product. It then fills one row per
 * product by splitting each key back into code, port and extension and resolving it through the
 * string-based GetPropertyValue. That lookup finds the property, falls back to port 0 when needed,
 * and formats it through the CADProperty-based GetPropertyValue, which turns each property type
 * into text. WriteToCsvStream renders a table with ToCsv and returns it as a rewound memory
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Galritra.Core;
using Galritra.Logging;
using IXDELIO.Models;

namespace IXDELIO.SDK.Converters
{
    internal sealed class DataTableConverter : IDataTableConverter
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly IPropertyValueConverter propertyValueConverter;

        public DataTableConverter(IMonitoredExecutionContext monitoredExecutionContext, IPropertyValueConverter propertyValueConverter)
        {
            using (monitoredExecutionContext.MonitorConstructor<DataTableConverter>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.propertyValueConverter = propertyValueConverter;
            }
        }

        /// <summary>
        /// Renders one property as text by its Type. N gives two decimals in invariant culture, so
        /// 3.456 becomes "3.46" and a missing number "0.00"; L gives "1" or "0", with a missing
        /// value as "0". C and R pick one part by extension or join all parts, and any other type
        /// yields Code, or Description when Code is null. A null property yields an empty string.
        /// </summary>
        public string GetPropertyValue(CADProperty cadProperty, string extension)
        {
            if (cadProperty != null)
            {
                switch (cadProperty.Type)
                {
                    case "N":
                        if (cadProperty.Value.NumericValue.HasValue)
                        {
                            return cadProperty.Value.NumericValue.GetValueOrDefault().ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                        }

                        return "0.00";
                    case "L":
                        if (cadProperty.Value.LogicalValue.HasValue)
                        {
                            return cadProperty.Value.LogicalValue.Value ? "1" : "0";
                        }

                        return "0";
                    case "C":
                        switch (extension)
                        {
                            case "X":
                                if (!cadProperty.Value.CoordinateValue.X.HasValue)
                                {
                                    return string.Empty;
                                }

                                // Axis and range parts use the current culture's default double
                                // format, unlike the invariant two-decimal N case.
                                return cadProperty.Value.CoordinateValue.X.ToString();
                            case "Y":
                                if (!cadProperty.Value.CoordinateValue.Y.HasValue)
                                {
                                    return string.Empty;
                                }

                                return cadProperty.Value.CoordinateValue.Y.ToString();
                            case "Z":
                                if (!cadProperty.Value.CoordinateValue.Z.HasValue)
                                {
                                    return string.Empty;
                                }

                                return cadProperty.Value.CoordinateValue.Z.ToString();
                            default:

                                if (cadProperty.Value.CoordinateValue != null)
                                {
                                    // Null axes print as empty, so a coordinate with only X = 1
                                    // gives "1, , ".
                                    return string.Format("{0}, {1}, {2}", cadProperty.Value.CoordinateValue?.X, cadProperty.Value.CoordinateValue?.Y, cadProperty.Value.CoordinateValue?.Z);
                                }

                                return string.Empty;
                        }

                    case "R":
                        switch (extension)
                        {
                            case "Min":
                                if (!cadProperty.Value.RangeValue.Min.HasValue)
                                {
                                    return string.Empty;
                                }

                                return cadProperty.Value.RangeValue.Min.ToString();
                            case "Max":
                                if (!cadProperty.Value.RangeValue.Max.HasValue)
                                {
                                    return string.Empty;
                                }

                                return cadProperty.Value.RangeValue.Max.ToString();
                            default:
                                if (cadProperty.Value.RangeValue != null)
                                {
                                    // Min 10 and Max 20 give "10-20"; with both ends null the text
                                    // is "-", which still counts as a value.
                                    return string.Format("{0}-{1}", cadProperty.Value.RangeValue?.Min, cadProperty.Value.RangeValue?.Max);
                                }

                                return string.Empty;
                        }

                    default:
                        return cadProperty.Value.Code ?? cadProperty.Value.Description;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds one row per product with one column per header. firstColumnIsName adds a leading
        /// unnamed column holding the product name; removeUnknownColumns drops headers that matched
        /// no property, while false keeps them, filled as described below.
        /// </summary>
        public DataTable Create(IEnumerable<string> headers, IEnumerable<CADProduct> cadProducts, bool firstColumnIsName, bool removeUnknownColumns = true)
        {
            using (monitoredExecutionContext.MonitorMethod<DataTableConverter>(nameof(Create))
                .WithParameter(nameof(headers), headers)
                .WithParameter(nameof(cadProducts), cadProducts)
                .WithParameter(nameof(firstColumnIsName), firstColumnIsName)
                .WithParameter(nameof(removeUnknownColumns), removeUnknownColumns)
                .WithTiming())
            {
                // Every header starts unmapped with an empty key; a repeated header makes
                // ToDictionary throw ArgumentException.
                var headerMapping = headers.ToDictionary(x => x, x => string.Empty);
                // Only the first product's properties drive the mapping, and an empty cadProducts
                // makes First throw InvalidOperationException.
                foreach (CADProperty cadProperty in cadProducts.First().Properties)
                {
                    // A property is mapped only when every product yields a non-empty value for
                    // its code and port, as ColumnHasValue checks.
                    if (this.ColumnHasValue(cadProperty.Code, cadProperty.PortCode, cadProducts))
                    {
                        // Headers are matched by case-insensitive containment of this name: code
                        // A1 on port 2 searches for "A1_2_", while uob_prod_ codes search for the
                        // bare code. A header matched by several properties keeps the mapping of
                        // the last one.
                        var searchName = cadProperty.Code.StartsWith("uob_prod_", System.StringComparison.OrdinalIgnoreCase) ? cadProperty.Code : $"{cadProperty.Code}_{cadProperty.PortCode}_";
                        string[] extensions;
                        switch (cadProperty.Type)
                        {
                            case "C":
                                extensions = new[] { "X", "Y", "Z" };
                                foreach (var extension in extensions)
                                {
                                    foreach (var header in headers.Where(headerName => headerName.IndexOf(searchName, StringComparison.OrdinalIgnoreCase) >= 0 && headerName.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase)).ToList())
                                    {
                                        if (header != null)
                                        {
                                            // A header like "A1_2_Pos_X" contains "A1_2_" and ends
                                            // with X, so it maps to "A1_2__X", whose double
                                            // underscore later splits into four parts with the
                                            // extension last.
                                            headerMapping[header] = searchName + "_" + extension;
                                        }
                                    }
                                }

                                break;
                            case "R":
                                extensions = new[] { "Min", "Max" };
                                foreach (var extension in extensions)
                                {
                                    foreach (var header in headers.Where(headerName => headerName.IndexOf(searchName, StringComparison.OrdinalIgnoreCase) >= 0 && headerName.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase)).ToList())
                                    {
                                        if (header != null)
                                        {
                                            headerMapping[header] = searchName + "_" + extension;
                                        }
                                    }
                                }

                                break;
                            default:
                                foreach (var header in headers.Where(headerName => headerName.IndexOf(searchName, StringComparison.OrdinalIgnoreCase) >= 0).ToList())
                                {
                                    if (header != null)
                                    {
                                        headerMapping[header] = searchName;
                                    }
                                }

                                break;
                        }
                    }
                }

                var dataTable = new DataTable();
                // The name column keeps its default column name but gets an empty caption, so the
                // CSV header line starts with an empty field.
                if (firstColumnIsName)
                {
                    dataTable.Columns.Add();
                    dataTable.Columns[0].Caption = string.Empty;
                }

                foreach (var headerMapEntry in headerMapping)
                {
                    // When removeUnknownColumns is true, headers without a mapping get no column,
                    // and no value is written for those headers later.
                    if (removeUnknownColumns == false || (removeUnknownColumns && !string.IsNullOrEmpty(headerMapEntry.Value)))
                    {
                        // The column's name and caption are the header text, so rows are addressed
                        // by header and the CSV header reproduces it.
                        dataTable.Columns.Add(headerMapEntry.Key);
                    }
                }

                foreach (var cadProduct in cadProducts)
                {
                    var row = dataTable.NewRow();
                    if (firstColumnIsName)
                    {
                        row[0] = cadProduct.Name;
                    }

                    foreach (var headerMapEntry in headerMapping)
                    {
                        if (!string.IsNullOrEmpty(headerMapEntry.Value))
                        {
                            if (headerMapEntry.Value.StartsWith("uob_prod_", System.StringComparison.OrdinalIgnoreCase))
                            {
                                // The part after the last underscore is treated as the extension:
                                // "uob_prod_Size_X" splits into "uob_prod_Size" and "X".
                                var extensionIndex = headerMapEntry.Value.LastIndexOf('_');
                                var baseCode = headerMapEntry.Value.Substring(0, extensionIndex);
                                // For a plain key such as "uob_prod_Size" the shortened code is
                                // "uob_prod", so unless a C or R property carries that exact code,
                                // the else branch looks up the full key with no extension.
                                if (cadProduct.Properties.Any(p => p.Code.Equals(baseCode) && (p.Type == "C" || p.Type == "R")))
                                {
                                    row[headerMapEntry.Key] = this.GetPropertyValue(baseCode, -1, headerMapEntry.Value.Substring(extensionIndex + 1), cadProduct);
                                }
                                else
                                {
                                    row[headerMapEntry.Key] = this.GetPropertyValue(headerMapEntry.Value, -1, string.Empty, cadProduct);
                                }

                                continue;
                            }

                            // Keys built above split as "A1_2_" into ["A1","2",""] (three parts,
                            // no extension) and "A1_2__X" into ["A1","2","","X"] (four parts,
                            // extension X); the port segment goes through int.Parse, which throws
                            // FormatException if it isn't an integer.
                            var parts = headerMapEntry.Value.Split(new[] { '_' });
                            switch (parts.Length)
                            {
                                case 1:
                                    row[headerMapEntry.Key] = this.GetPropertyValue(parts[0], -1, string.Empty, cadProduct);
                                    break;
                                case 2:
                                    row[headerMapEntry.Key] = this.GetPropertyValue(parts[0], int.Parse(parts[1]), string.Empty, cadProduct);
                                    break;
                                case 3:
                                    row[headerMapEntry.Key] = this.GetPropertyValue(parts[0], int.Parse(parts[1]), string.Empty, cadProduct);
                                    break;
                                case 4:
                                    row[headerMapEntry.Key] = this.GetPropertyValue(parts[0], int.Parse(parts[1]), parts[3], cadProduct);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Unmapped headers that kept a column are filled with 0, except
                            // headers that contain "##other##", which stay empty.
                            if (!removeUnknownColumns && !headerMapEntry.Key.Contains("##other##"))
                            {
                                row[headerMapEntry.Key] = 0;
                            }
                        }
                    }

                    dataTable.Rows.Add(row);
                }

                return dataTable;
            }
        }

        /// <summary>
        /// True when the string lookup gives non-empty text for every product, and true for an
        /// empty product sequence. Because N and L always render text, and C and R render
        /// separators once their coordinate or range object exists, such columns count as filled
        /// whenever the property is present on each product.
        /// </summary>
        public bool ColumnHasValue(string code, int portCode, IEnumerable<CADProduct> cadProducts)
        {
            return cadProducts.All(cadProduct => string.IsNullOrEmpty(this.GetPropertyValue(code, portCode, string.Empty, cadProduct)) == false);
        }

        public string GetPropertyValue(string code, int portCode, string extension, CADProduct cadProduct)
        {
            var value = string.Empty;

            // Codes compare case-sensitively and the first match in list order wins; portCode -1
            // accepts any port.
            var cadProperty = cadProduct.Properties.FirstOrDefault(p => p.Code.Equals(code) && (p.PortCode.Equals(portCode) || portCode == -1));
            if (cadProperty != null)
            {
                value = this.GetPropertyValue(cadProperty, extension);
            }

            // if nothing could be found, check the default property
            if (string.IsNullOrEmpty(value) && portCode > 0)
            {
                // Recursion ends at port 0 because 0 is not above zero, so a miss on port 2 costs
                // at most one extra lookup; ports -1 and 0 never retry.
                value = this.GetPropertyValue(code, 0, extension, cadProduct);
            }

            return value;
        }

        /// <summary>
        /// Returns the CSV as a MemoryStream rewound to position 0, owned by the caller; the text
        /// uses StreamWriter's default UTF-8 encoding without a byte order mark.
        /// </summary>
        public Stream WriteToCsvStream(DataTable dataTable)
        {
            using (this.monitoredExecutionContext.MonitorMethod<DataTableConverter>(nameof(this.WriteToCsvStream))
                .WithParameter(nameof(dataTable), dataTable)
                .WithTiming())
            {
                Guard<DataTable>.Require(nameof(dataTable), dataTable).IsNotNull();
                string output = this.ToCsv(dataTable);
                var stream = new MemoryStream();
                // The writer is left undisposed, since disposing it would also close the returned
                // stream; Flush pushes its buffered text into the stream before rewinding.
                var writer = new StreamWriter(stream);
                writer.Write(output);
                writer.Flush();
                stream.Position = 0;
                return stream;
            }
        }

        private string ToCsv(DataTable dataTable)
        {
            Guard<DataTable>.Require(nameof(dataTable), dataTable).IsNotNull();
            var sbData = new StringBuilder();
            // The header line uses column captions, and every line, including the last, ends with
            // CRLF.
            var colNames = dataTable.Columns.Cast<DataColumn>().Select(column => column.Caption);
            sbData.Append(string.Join(",", colNames));
            sbData.Append("\r\n");
            foreach (DataRow row in dataTable.Rows)
            {
                // A field containing a comma, quote, CR or LF is wrapped in quotes with inner
                // quotes doubled, so a"b,c becomes "a""b,c"; unset cells hold DBNull, whose text
                // is empty.
                var fields = row.ItemArray.Select(field =>
                  field != null ? field.ToString().IndexOfAny(new[] { ',', '"', '\r', '\n' }) > -1 ? "\"" + field.ToString().Replace("\"", "\"\"") + "\"" : field.ToString() : string.Empty);
                sbData.Append(string.Join(",", fields));
                sbData.Append("\r\n");
            }

            return sbData.ToString();
        }
    }
}
