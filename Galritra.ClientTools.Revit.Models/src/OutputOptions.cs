/*
 * Has no members, so it serializes as an empty JSON object.
 */
using Newtonsoft.Json;

namespace Galritra.ClientTools.Revit.Models
{
    public class OutputOptions
    {

    }
}
