/*
 * Carries the outcome of one CAD host call: the CAD object it touched, a result state and any
 * error messages.
 */
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.SDK
{
    public class CADHostResult
    {
        public object CADObject { get; set; }
        public CADHostResultState State { get; set; }
        public IList<string> Errors { get; set; }

        /// <summary>
        /// Errors is left out of the text, so logged results show only the object and the state.
        /// </summary>
        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(CADObject), CADObject)
                .AppendProperty(nameof(State), State)
                .ToString();
        }
    }
}
