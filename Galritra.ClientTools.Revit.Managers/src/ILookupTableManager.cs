/*
 * Declares lookup-table access for a Revit family. Initialize takes a document and family id, and
 * the other members read named tables from a file path into DataTables or write to one.
 */
using Autodesk.Revit.DB;

using System.Data;


namespace Galritra.ClientTools.Revit.Managers
{
    public interface ILookupTableManager
    {
        void Initialize(Document document, ElementId familyId);


        DataTable GetLookupTable(string name, string filePath, bool headerOnly = false);


        DataTable GetLookupTableCustomReader(string name, string filePath, bool headerOnly = false);


        bool WriteLookupTable(string filePath, bool throwErrors = false);
    }
}
