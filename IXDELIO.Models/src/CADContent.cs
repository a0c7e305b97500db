/*
 * Wraps a named CAD file stream, optionally tagged with a CADContentVersion, or holds a bare
 * marker saying whether content exists. Every property is get-only, so all state is fixed at
 * construction.
 */
using System.IO;
using Galritra.Logging;
using Newtonsoft.Json;

namespace IXDELIO.Models
{
    public class CADContent
    {
        public CADContent(string filename, Stream content)
        {
            Filename = filename;
            CadByteStream = content;
            Exists = true;
        }

        public CADContent(string filename, CADContentVersion contentVersion, Stream content)
        {
            Filename = filename;
            ContentVersion = contentVersion;
            CadByteStream = content;
            Exists = true;
        }

        /// <summary>
        /// Leaves Filename, ContentVersion and CadByteStream null, so callers must check Exists or
        /// the stream before reading. Passing true still yields an instance with no stream.
        /// </summary>
        public CADContent(bool exists)
        {
            Exists = exists;
        }

        public Stream CadByteStream { get; }
        
        public bool Exists { get; }

        public string Filename { get; }

        public CADContentVersion ContentVersion { get; }

        public override string ToString()
        {
            return new ObjectStringBuilder()
                .AppendProperty(nameof(Exists), Exists)
                .AppendProperty(nameof(Filename), Filename)
                .AppendProperty(nameof(ContentVersion), ContentVersion)
                .ToString();
        }
    }
}
