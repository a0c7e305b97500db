/*
 * Reads and writes the lookup (size) tables of a Revit family document and hands them out as
 * DataTables. Initialize must run first: it stores the document and its FamilySizeTableManager,
 * which every other method uses. Both readers export the named table to a CSV file at the given
 * path and then build the DataTable from that file, either through the CSV service or by parsing
 * the header themselves and taking the cells from the size table. The writer imports a CSV file as
 * a table named after the file. Each public call runs inside a monitored scope that records its
 * parameters and timing and logs exceptions.
 */
using Autodesk.Revit.DB;
using Galritra.Logging;
using System;
using System.Data;
using System.IO;
using Microsoft.Extensions.Options;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Holds per-family state, so one instance serves the single family chosen by the last
    /// Initialize call.
    /// </summary>
    internal class LookupTableManager : ILookupTableManager
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly ICSVManager csvManager;

        /// <summary>
        /// Null until Initialize runs; the other methods dereference it without a check.
        /// </summary>
        private FamilySizeTableManager familySizeTableManager;
        private Document document;

        public LookupTableManager(IMonitoredExecutionContext monitoredExecutionContext, ICSVManager csvManager)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.csvManager = csvManager;
        }

        public void Initialize(Document document, ElementId familyId)
        {
            this.document = document;
            // Replaces any earlier document and family, so a second Initialize redirects all later
            // calls.
            this.familySizeTableManager = FamilySizeTableManager.GetFamilySizeTableManager(document, familyId);
        }

        public DataTable GetLookupTable(string name, string filePath, bool headerOnly = false)
        {
            using (var monitoredExecution = monitoredExecutionContext.MonitorMethod<LookupTableManager>(nameof(GetLookupTable))
                .WithParameter(nameof(name), name)
                .WithParameter(nameof(filePath), filePath)
                .WithParameter(nameof(headerOnly), headerOnly)
                .WithTiming())
            {
                try
                {
                    DataTable dataTable = new DataTable();
                    // Writes the named table to filePath, overwriting that file; the table is read
                    // back from disk only when the export reports success.
                    var status = familySizeTableManager.ExportSizeTable(name, filePath);
                    if (status)
                    {
                        dataTable = csvManager.ReadCsv(filePath);
                        if (headerOnly)
                        {
                            // Clearing the rows keeps the column schema, so headerOnly still
                            // yields the column names.
                            dataTable.Rows.Clear();
                        }
                    }

                    // When the export fails the caller gets an empty table with no columns, not an
                    // exception.
                    return dataTable;
                }
                catch (Exception exception)
                {
                    monitoredExecution.LogException(exception);
                    throw;
                }
            }
        }

        public DataTable GetLookupTableCustomReader(string name, string filePath, bool headerOnly = false)
        {
            using (var monitoredExecution = monitoredExecutionContext.MonitorMethod<LookupTableManager>(nameof(GetLookupTableCustomReader))
                .WithParameter(nameof(name), name)
                .WithParameter(nameof(filePath), filePath)
                .WithParameter(nameof(headerOnly), headerOnly)
                .WithTiming())
            {
                try
                {
                    DataTable dataTable = new DataTable();
                    var status = familySizeTableManager.ExportSizeTable(name, filePath);
                    if (status)
                    {
                        using (StreamReader reader = new StreamReader(filePath))
                        {
                            // The first character of the file is taken as the column separator, so
                            // a header line ",Size,Length" splits into "", "Size" and "Length".
                            // DataTable names the empty one with a default name.
                            var splitCharacter = (char)reader.Peek();
                            var headerText = reader.ReadLine();
                            foreach (string header in headerText.Split(splitCharacter))
                            {
                                // Two identical header texts make Columns.Add throw, which reaches
                                // the catch below.
                                dataTable.Columns.Add(header);
                            }

                            if (headerOnly == false)
                            {
                                // Cell values come from the Revit table itself rather than from
                                // the exported file, so the file supplies only the headers.
                                FamilySizeTable sizeTable = familySizeTableManager.GetSizeTable(name);
                                for (int rowId = 0; rowId < sizeTable.NumberOfRows; rowId++)
                                {
                                    DataRow row = dataTable.NewRow();

                                    for (int colId = 0; colId < sizeTable.NumberOfColumns; colId++)
                                    {
                                        // Relies on the header giving at least as many columns as
                                        // the table has; fewer columns make this indexer throw.
                                        row[colId] = sizeTable.AsValueString(rowId, colId);
                                    }

                                    dataTable.Rows.Add(row);
                                }
                            }
                        }
                    }

                    return dataTable;
                }
                catch (Exception exception)
                {
                    monitoredExecution.LogException(exception);
                    throw;
                }
            }
        }

        public bool WriteLookupTable(string filePath, bool throwErrors = false)
        {
            using (var monitoredExecution = monitoredExecutionContext.MonitorMethod<LookupTableManager>(nameof(WriteLookupTable))
                .WithParameter(nameof(filePath), filePath)
                .WithParameter(nameof(throwErrors), throwErrors)
                .WithTiming())
            {
                bool transactionStarted = false;
                // The transaction is created even when it is never started; the using block
                // disposes it either way.
                using (Transaction transaction = new Transaction(document, "ImportTable"))
                {
                    try
                    {
                        // An open transaction started by the caller is reused; this method then
                        // neither commits nor rolls back, and that choice stays with the caller.
                        if (document.IsModifiable == false)
                        {
                            transactionStarted = transaction.Start() == TransactionStatus.Started;
                        }

                        // The table name is the file name without its extension, so
                        // "C:\tables\Pipes.csv" imports as "Pipes".
                        string filename = Path.GetFileNameWithoutExtension(filePath);
                        if (familySizeTableManager.HasSizeTable(filename))
                        {
                            // Removing an existing table first makes the import a replacement
                            // instead of a clash.
                            familySizeTableManager.RemoveSizeTable(filename);
                        }

                        FamilySizeTableErrorInfo errorInfo = new FamilySizeTableErrorInfo();
                        bool status = familySizeTableManager.ImportSizeTable(document, filePath, errorInfo);

                        if (status)
                        {
                            if (transactionStarted)
                            {
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            if (throwErrors)
                            {
                                // Each known error type becomes a message naming the bad header,
                                // column or row from errorInfo. These exceptions are caught by the
                                // catch below, which logs them and rolls back before rethrowing.
                                switch (errorInfo.FamilySizeTableErrorType)
                                {
                                    case FamilySizeTableErrorType.InvalidSeparator:
                                        throw new Exception("The CSV file header separator is invalid. Valid header separators are comma(,), semicolon(;), colon(:), and pipe (|).");
                                    case FamilySizeTableErrorType.InvalidHeaderValue:
                                        throw new Exception("Failed to parse the column header of the FamilySizeTable CSV file.", new Exception($"The header {errorInfo.InvalidHeaderText} in column {errorInfo.InvalidColumnIndex} is invalid."));
                                    case FamilySizeTableErrorType.NumberOfColumnsMismatch:
                                        throw new Exception("The number of columns in the header row of the FamilySizeTable CSV file is different than the number of columns of data.", new Exception($"The number of fields in row {errorInfo.InvalidRowIndex} doesn't match the headers."));
                                    default:
                                        throw new Exception("Error while executing function ImportSizeTable: " + errorInfo.FamilySizeTableErrorType.ToString());
                                }
                            }
                            else
                            {
                                monitoredExecution.LogError("Error while executing function ImportSizeTable: " + errorInfo.FamilySizeTableErrorType.ToString());
                                // Rolls back only a transaction this method started, and only
                                // while it is still open.
                                if (transactionStarted && transaction != null) 
                                { 
                                    if (transaction.HasStarted() && !transaction.HasEnded()) 
                                    {
                                        transaction.RollBack(); 
                                    } 
                                }
                            }
                        }

                        // True only when the import succeeded; with throwErrors off, a failed
                        // import gives false after the rollback.
                        return status;
                    }
                    catch (Exception exception)
                    {
                        // Every exception lands here, including the import errors raised above, so
                        // each one is logged once before it is rethrown or turned into false.
                        monitoredExecution.LogException(exception);
                        if (transactionStarted && transaction != null) 
                        { 
                            if (transaction.HasStarted() && !transaction.HasEnded())
                            {
                                transaction.RollBack(); 
                            } 
                        }

                        if (throwErrors)
                        {
                            throw;
                        }

                        // With throwErrors off, the exception is already logged and the caller
                        // sees only false.
                        return false;
                    }
                }
            }
        }
    }
}
