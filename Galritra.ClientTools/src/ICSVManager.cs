/*
 * Declares one operation: reading a delimited file into a DataTable.
 */
namespace Galritra.ClientTools
{
  using System.Data;

  public interface ICSVManager
  {
    DataTable ReadCsv(string filePath, char delimiter = ',');
  }
}
