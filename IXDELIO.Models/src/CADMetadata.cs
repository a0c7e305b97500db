/*
 * Gathers descriptive metadata for a CAD file: the owning application, ETIM codes, names,
 * category, language, tags and a list of per-standard file names. Nested objects keep their own
 * ToString, so the listing here hands those entries to CADApplication, ETIM and
 * CADStandardFileName.
 */
using System;
using System.Collections.Generic;
using Galritra.Logging;

namespace IXDELIO.Models
{
    public class CADMetadata
    {
        public CADApplication Application { get; set; }

        public string BaseFilename { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset ChangeDate reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime ChangeDate { get; set; }

        public ETIM Etim { get; set; }

        public string FileExtension { get; set; }
        
        public IEnumerable<CADStandardFileName> StandardFilenames { get; set; }
        
        public string LanguageCode { get; set; }

        public string ParameterInfo { get; set; }

        public string Tags { get; set; }

        public string Type { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Lists StandardFilenames after ParameterInfo rather than in declaration order. The order
        /// of these calls sets the order of the output.
        /// </summary>
        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Application), Application)
                .AppendProperty(nameof(BaseFilename), BaseFilename)
                .AppendProperty(nameof(Category), Category)
                .AppendProperty(nameof(ChangeDate), ChangeDate)
                .AppendProperty(nameof(Etim), Etim)
                .AppendProperty(nameof(FileExtension), FileExtension)
                .AppendProperty(nameof(LanguageCode), LanguageCode)
                .AppendProperty(nameof(ParameterInfo), ParameterInfo)
                .AppendProperty(nameof(StandardFilenames), StandardFilenames)
                .AppendProperty(nameof(Tags), Tags)
                .AppendProperty(nameof(Type), Type)
                .AppendProperty(nameof(Version), Version)
                .ToString();
        }
    }
}
