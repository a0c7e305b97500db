// Stand-in for the Revit API: family size tables (lookup tables). A family keeps its tables by name; they are
// imported from and exported to CSV text whose first line is the header ("key,name##type##unit,..."); values
// with a separator or quote are quoted.
// A family loaded into a project brings the tables of its family document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        internal Dictionary<string, FamilySizeTable> sizeTables;

        internal Dictionary<string, FamilySizeTable> SizeTables
        {
            get
            {
                if (sizeTables == null)
                {
                    sizeTables = new Dictionary<string, FamilySizeTable>();
                    if (familyDocumentText != null && Internal.DocumentSerializer.FromText(null, familyDocumentText, Name).OwnerFamily?.sizeTables is Dictionary<string, FamilySizeTable> loaded)
                    {
                        foreach (var pair in loaded) sizeTables[pair.Key] = pair.Value;
                    }
                }
                return sizeTables;
            }
        }
    }

    public partial class FamilySizeTableErrorInfo
    {
        public FamilySizeTableErrorInfo() { }
        public FamilySizeTableErrorType FamilySizeTableErrorType { get; internal set; } = FamilySizeTableErrorType.Undefined;
        public string InvalidHeaderText { get; internal set; } = string.Empty;
        public int InvalidColumnIndex { get; internal set; } = -1;
        public int InvalidRowIndex { get; internal set; } = -1;
        public string FilePath { get; internal set; } = string.Empty;
    }

    public partial class FamilySizeTable
    {
        internal List<string> headers = new List<string>();
        internal List<List<string>> rows = new List<List<string>>();

        internal FamilySizeTable() { }

        public int NumberOfColumns => headers.Count;
        public int NumberOfRows => rows.Count;
        /// <summary>
        /// Always true in this stub, unlike Revit, where IsValidObject becomes false once the
        /// object is disposed or no longer represents a valid Revit entity.
        /// </summary>
        public bool IsValidObject => true;

        public string AsValueString(int row, int column)
        {
            if (row < 0 || row >= rows.Count || column < 0 || column >= headers.Count) throw new Exceptions.ArgumentOutOfRangeException(row < 0 || row >= rows.Count ? nameof(row) : nameof(column));
            return rows[row][column];
        }

        public FamilySizeTableColumn GetColumnHeader(int index) => new FamilySizeTableColumn(headers[index]);
    }

    public partial class FamilySizeTableColumn
    {
        private readonly string header;
        internal FamilySizeTableColumn(string header) { this.header = header; }
        public string Name => header.Split(new[] { "##" }, StringSplitOptions.None)[0];
    }

    public partial class FamilySizeTableManager
    {
        private static readonly char[] Separators = { ',', ';', ':', '|' };

        private readonly Document document;
        private readonly Family family;

        private FamilySizeTableManager(Document document, Family family)
        {
            this.document = document;
            this.family = family;
        }

        /// <summary>The size tables of a family of the document; null when the id is no family.</summary>
        public static FamilySizeTableManager GetFamilySizeTableManager(Document document, ElementId familyId) =>
            document?.GetElement(familyId) is Family family ? new FamilySizeTableManager(document, family) : null;

        public int NumberOfSizeTables => family.SizeTables.Count;
        public IList<string> GetAllSizeTableNames() => family.SizeTables.Keys.ToList();
        public bool HasSizeTable(string name) => name != null && family.SizeTables.ContainsKey(name);
        public FamilySizeTable GetSizeTable(string name) => HasSizeTable(name) ? family.SizeTables[name] : null;

        public bool RemoveSizeTable(string name)
        {
            document.EnsureModifiable();
            return family.SizeTables.Remove(name);
        }

        /// <summary>Reads a CSV file into the table named after the file; the header's first separator splits every line.</summary>
        public bool ImportSizeTable(Document document, string filePath, FamilySizeTableErrorInfo errorInfo)
        {
            document.EnsureModifiable();
            errorInfo = errorInfo ?? new FamilySizeTableErrorInfo();
            errorInfo.FilePath = filePath;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(filePath).Where(l => l.Trim().Length > 0).ToArray();
            }
            catch (Exception)
            {
                errorInfo.FamilySizeTableErrorType = FamilySizeTableErrorType.ErrorOpeningFile;
                return false;
            }

            int separatorIndex = lines.Length == 0 ? -1 : lines[0].IndexOfAny(Separators);
            if (separatorIndex < 0)
            {
                errorInfo.FamilySizeTableErrorType = FamilySizeTableErrorType.InvalidSeparator;
                return false;
            }

            char separator = lines[0][separatorIndex];
            List<string> headers = SplitLine(lines[0], separator);
            for (int column = 1; column < headers.Count; column++)
            {
                string[] parts = headers[column].Split(new[] { "##" }, StringSplitOptions.None);
                if (parts.Length != 3 || parts[0].Length == 0 || parts[1].Length == 0)
                {
                    errorInfo.FamilySizeTableErrorType = FamilySizeTableErrorType.InvalidHeaderValue;
                    errorInfo.InvalidHeaderText = headers[column];
                    errorInfo.InvalidColumnIndex = column;
                    return false;
                }
            }

            var table = new FamilySizeTable { headers = headers };
            for (int row = 1; row < lines.Length; row++)
            {
                List<string> cells = SplitLine(lines[row], separator);
                if (cells.Count != headers.Count)
                {
                    errorInfo.FamilySizeTableErrorType = FamilySizeTableErrorType.NumberOfColumnsMismatch;
                    errorInfo.InvalidRowIndex = row;
                    return false;
                }
                table.rows.Add(cells);
            }

            family.SizeTables[Path.GetFileNameWithoutExtension(filePath)] = table;
            errorInfo.FamilySizeTableErrorType = FamilySizeTableErrorType.Success;
            return true;
        }

        /// <summary>Writes the named table as comma separated text; false when there is no such table.</summary>
        public bool ExportSizeTable(string tableName, string filePath)
        {
            FamilySizeTable table = GetSizeTable(tableName);
            if (table == null) return false;
            var lines = new List<string> { string.Join(",", table.headers.Select(Quote)) };
            lines.AddRange(table.rows.Select(r => string.Join(",", r.Select(Quote))));
            File.WriteAllLines(filePath, lines);
            return true;
        }

        /// <summary>A value with a separator or quote is written in quotes, its quotes doubled.</summary>
        private static string Quote(string value) =>
            value.IndexOfAny(new[] { ',', '"' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;

        /// <summary>Splits a line at the separator outside quotes; quoted values lose their quotes.</summary>
        private static List<string> SplitLine(string line, char separator)
        {
            var cells = new List<string>();
            var cell = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                else if (c == '"') quoted = !quoted;
                else if (c == separator && !quoted) { cells.Add(cell.ToString().Trim()); cell.Clear(); }
                else cell.Append(c);
            }
            cells.Add(cell.ToString().Trim());
            return cells;
        }
    }
}
