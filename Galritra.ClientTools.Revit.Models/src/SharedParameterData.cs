/*
 * Plain record for a shared parameter definition: its name, description, groups, type, visibility,
 * editability, instance-or-type scope and formula.
 */
using System;

namespace Galritra.ClientTools.Revit.Models
{
    public class SharedParameterData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public string RevitParameterGroup { get; set; }
        public string Type { get; set; }
        public bool AllowUserModify { get; set; }
        public bool Visible { get; set; }
        public bool IsInstanceParameter { get; set; }
        public string Formula { get; set; }
    }
}
