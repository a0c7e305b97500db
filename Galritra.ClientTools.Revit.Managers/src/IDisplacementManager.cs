/*
 * Declares one operation that displaces a Revit element per an InstancePlacement, returning a
 * bool.
 */
using Autodesk.Revit.DB;
using Galritra.ClientTools.Revit.Models;

namespace Galritra.ClientTools.Revit.Managers
{
    public interface IDisplacementManager
    {
        bool Displace(Element element, InstancePlacement instancePlacement);
    }
}
