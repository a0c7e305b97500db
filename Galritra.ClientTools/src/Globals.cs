using Galritra.ClientTools.Models;
using System.Collections.Generic;

namespace Galritra.ClientTools
{
    /// <summary>
    /// Global shared resources
    /// </summary>
    public static class Globals
    {
        // explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static Globals()
        {
            // The property has a public setter, so callers may replace or null the dictionary
            // after this initial assignment.
            if (Applications == null)
            {
                Applications = new Dictionary<string, ApplicationSettings>();
            }
        }

        /// <summary>
        /// Track multiple galritra sub-applications
        /// </summary>
        public static Dictionary<string, ApplicationSettings> Applications { get; set; }
    }
}
