using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Galritra.ClientTools
{
    /// <summary>
    /// primary purpose is to parse a csv file into a datatable.
    /// </summary>
    internal class CSVManager : ICSVManager
    {
        /// <summary>
        /// reads a .csv file and parses its contents into a <see cref="DataTable"/> that is returned.
        /// Delimiters embedded within double quoted values are supported.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="delimiter"></param>
        /// <returns>the contents of the csv file as a <see cref="DataTable"/> </returns>
        public DataTable ReadCsv(string filePath, char delimiter = ',')
        {
            // The first line supplies the column names, so an empty file throws here because
            // ReadLine returns null.
            DataTable dt = new DataTable();

            using (StreamReader sr = new StreamReader(filePath))
            {
                string[] headers = JoinQuoted(sr.ReadLine().Split(delimiter), delimiter);
                foreach (string header in headers)
                {
                    dt.Columns.Add(header);
                }
                while (!sr.EndOfStream)
                {
                    //need to allow for delimiters within a quoted cell value eg "part 1, part 2"
                    string[] rows = JoinQuoted(sr.ReadLine().Split(delimiter), delimiter);

                    DataRow dr = dt.NewRow();
                    // Cells are filled per header, so extra fields in a row are dropped and
                    // missing ones become empty strings.
                    for (int i = 0; i < headers.Length; i++)
                    {
                        dr[i] = i < rows.Length ? rows[i] : string.Empty;
                    }
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// A cell that opens with a quote but does not close it was split at an embedded delimiter;
        /// later pieces are glued back with the delimiter until one ends with a quote or the line
        /// runs out. Quotes are kept in the value.
        /// </summary>
        private static string[] JoinQuoted(string[] parts, char delimiter)
        {
            List<string> joined = new List<string>();
            for (int p = 0; p < parts.Length; p++)
            {
                string cell = parts[p];
                if (cell.StartsWith("\"") && !cell.EndsWith("\""))
                {
                    while (!cell.EndsWith("\"") && p < parts.Length - 1)
                    {
                        p++;
                        cell = string.Format("{0}{1}{2}", cell, delimiter, parts[p]);
                    }
                }
                joined.Add(cell);
            }
            return joined.ToArray();
        }
    }
}
