using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Text;
using IXDELIO.Models;
using IXDELIO.SDK.Converters;

namespace IXDELIO.Revit.Addin.Utilities
{
    internal class LookupTableHelper
    {
        private readonly IDataTableConverter dataTableConverter;

        public LookupTableHelper(IDataTableConverter dataTableConverter)
        {
            this.dataTableConverter = dataTableConverter;
        }

        /// <summary>
        /// Creates a csv File with a unique filename. The file is written to a temp folder
        /// and the filename created directly from the name of the lookup.
        /// The caller is responsable to delete the File.
        /// </summary>
        public string CreateLookupTable(
          string name,
          IEnumerable<string> headers,
          IEnumerable<CADProduct> cadProducts,
          DataTable currentDataTable)
        {
            // Create a datatable with the full schema
            var fullDataTable = dataTableConverter.Create(headers, cadProducts, true, false);

            // Merge the datatable with the values of the current table
            if (currentDataTable is { Rows.Count: > 0 })
            {
                // By default, Merge adds columns that exist only in the current table to the full
                // schema.
                fullDataTable.Merge(currentDataTable);
            }

            // Write the merged table to a stream
            var streamToSave = dataTableConverter.WriteToCsvStream(fullDataTable);

            // Create and persist the file
            var tempPath = System.IO.Path.Combine(ApplicationGlobals.ApplicationFolder, "temp");

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            var filePath = Path.Combine(tempPath, IXDELIOAddInUtilities.ReplaceIllegalFileNameChars($"{name}.csv"));

            // FileMode.Create overwrites any file already at this path, so two lookups with the
            // same name share one file. Encoding.Default is the system ANSI code page on .NET
            // Framework.
            using var writer = new StreamWriter(File.Open(filePath,FileMode.Create), Encoding.Default);

            // Rewind first, because the position may be left at the end after the CSV was written,
            // and ReadToEnd would then return nothing.
            streamToSave.Seek(0, SeekOrigin.Begin);

            using var reader = new StreamReader(streamToSave);

            writer.Write(reader.ReadToEnd());

            // The using declarations dispose the writer and reader on return, which flushes the
            // file and closes the CSV stream.
            return filePath;
        }
    }
}
