using System;
using System.IO;
using System.Text;

using Ionic.Zip;

namespace Galritra.ClientTools
{
    /// <summary>
    ///   <para>Implementation of the <see cref="IZipLib"/> interface that used DotNetZip by Ionic,
    /// available <a href="http://dotnetzip.codeplex.com/">here</a>.
    ///   </para>
    /// 
    /// <para>
    /// The preferred method of working would be to set the ContainerName Property, transactions would then be limited to
    /// that container.  This is a legacy of its earlier usage in previous versions that did not yet have
    /// many of the concrete methods that now exist.  Still with the introduction of HasFile these methods
    /// could likely be removed to avoid possible confusion with what the previously made sense.
    /// </para>
    /// </summary>
    public class ZipLib : IZipLib
    {
        public string Password { get; set; } = string.Empty;
        public string ZipExtension { get; set; } = ".zip";
        public string ErrorMessage { get; private set; } = string.Empty;

        public bool ContainerExists ( string fileName )
        {
            var container = GetContainerFileName ( fileName );
            return !string.IsNullOrEmpty ( container )
                   && File.Exists ( container );
        }

        /// <summary>
        /// This overload also records the found archive in the field, but it does not set
        /// containerNameSet. GetContainerFileName therefore ignores it unless ContainerName is
        /// assigned through the setter.
        /// </summary>
        public bool ContainerExists ( DirectoryInfo dirInfo )
        {
            // The archive is expected inside the folder and named after it, for example
            // "C:\x\client" gives "C:\x\client\client.zip".
            var outFile = Path.Combine ( dirInfo.FullName, $"{ dirInfo.Name }{ZipExtension}" );
            var exists = File.Exists ( outFile );
            if ( exists )
                containerName = outFile;
            return exists;
        }

        /// <summary>
        ///   Extracts a file to memory.  This is only useful for working with small, file based data.
        /// </summary>
        /// <param name="fileName">Name of the file within the container to extract.</param>
        public Stream UnzipFile ( string fileName )
        {
            return UnzipFile ( GetContainerFileName ( fileName ),
                               fileName );
        }

        public Stream UnzipFile ( string zipContainer,
                                  string fileName )
        {
            // The stream is created before the checks, so every early return of null leaves it
            // unused. Callers must handle a null result.
            Stream ms = new MemoryStream ();
            if ( !FileExists ( zipContainer ) )
                return null;

            if ( !ZipFile.IsZipFile ( zipContainer ) )
                return null;

            using ( var zip = ZipFile.Read ( zipContainer, ReadOption ) )
            {
                // An empty password is never applied, so an archive opened without a password
                // stays unencrypted.
                if ( !string.IsNullOrEmpty ( Password ) )
                    zip.Password = Password;

                var entry = zip [ fileName ];
                if ( entry == null )
                    return null;

                entry.Extract ( ms );
                // Rewinds the stream so the caller reads from the start instead of from the end of
                // the written data.
                ms.Position = 0;
            }
            return ms;
        }

        public bool UnZipFiles ( string zipContainer,
                                 string selectionCriteria,
                                 string folderInZip,
                                 string extractionPath )
        {
            var result = false;
            if ( !FileExists ( zipContainer ) )
                return result;

            if ( !ZipFile.IsZipFile ( zipContainer ) )
                return result;

            using ( var zip = ZipFile.Read ( zipContainer, ReadOption ) )
            {
                zip.FlattenFoldersOnExtract = FlattenFoldersOnExtract;
                // Temporary files are placed in the extraction folder.
                zip.TempFileFolder = extractionPath;

                if ( !string.IsNullOrEmpty ( Password ) )
                    zip.Password = Password;

                var selectedEntries = zip.SelectEntries ( selectionCriteria,
                                                          folderInZip );
                foreach ( var selectedEntry in selectedEntries )
                {
                    // Entries that would land outside extractionPath are skipped one by one and
                    // are not treated as a failure. The method still returns true once the archive
                    // has been read.
                    if ( !IsWithinDirectory ( extractionPath, GetExtractName ( selectedEntry ) ) )
                        continue;

                    selectedEntry.Extract ( extractionPath,
                                            ExtractExistingFileAction.OverwriteSilently );
                }

                result = true;
            }
            return result;
        }

        public bool HasFile ( string zipContainer,
                              string fileName )
        {
            var result = false;
            if ( !FileExists ( zipContainer ) )
                return result;

            if ( !ZipFile.IsZipFile ( zipContainer ) )
                return result;

            using ( var zip = ZipFile.Read ( zipContainer, ReadOption ) )
            {
                if ( !string.IsNullOrEmpty ( Password ) )
                    zip.Password = Password;

                if ( zip [ fileName ] == null )
                    return false;

                result = true;
            }
            return result;
        }

        /// <summary>
        ///   Extracts a file to the specified directory.
        /// </summary>
        /// <param name="zipContainer">The archive the file should be extracted from.</param>
        /// <param name="fileName">Name of the file within the container to extract.</param>
        /// <param name="targetDirectory">The directory the should be created if it doesn't already exist.</param>
        /// <param name="extractFullPath">If false the path structure within the zip archive is ignored.  Define the extract path
        /// yourself then.</param>
        public bool UnzipFile ( string zipContainer,
                                string fileName,
                                string targetDirectory,
                                bool extractFullPath )
        {
            var result = false;
            if ( !FileExists ( zipContainer ) )
                return result;

            if ( !ZipFile.IsZipFile ( zipContainer ) )
                return result;

            var dirInfo = new DirectoryInfo ( targetDirectory );
            if ( !dirInfo.Exists )
                dirInfo.Create ();

            using ( var zip = ZipFile.Read ( zipContainer, ReadOption ) )
            {
                if ( !string.IsNullOrEmpty ( Password ) )
                    zip.Password = Password;

                zip.FlattenFoldersOnExtract = FlattenFoldersOnExtract;

                var entry = zip [ fileName ];
                if ( entry == null )
                    return result;
                if ( !extractFullPath )
                {
                    // Renaming the entry only changes the in-memory archive. The archive is never
                    // saved here, so the file on disk keeps its stored path.
                    var fileInfo = new FileInfo ( entry.FileName );
                    entry.FileName = fileInfo.Name;
                }

                // The name is checked after any renaming above and in the same form the extraction
                // will use, so the test and the written path agree.
                if ( !IsWithinDirectory ( targetDirectory, GetExtractName ( entry ) ) )
                    return result;

                entry.Extract ( targetDirectory, ExtractExistingFileAction.OverwriteSilently );

                // Success is judged by the file being on disk. If FlattenFoldersOnExtract is set
                // while extractFullPath is true, the file is written under its bare name, so this
                // check looks in a different place and returns false.
                result = File.Exists ( Path.Combine ( targetDirectory, entry.FileName ) );
            }
            return result;
        }

        public bool IsZipContainer ( string fileName )
        {
            return ZipFile.IsZipFile ( fileName );
        }

        /// <summary>
        ///   Creates a file as a stream in an archive.
        /// </summary>
        /// <param name="zipContainerName">The target archive.</param>
        /// <param name="stream">The data to be written.</param>
        /// <param name="fileName">Name of the file within the archive to be ve created.</param>
        /// <param name="subFolder">The path within the archive the file should be located.</param>
        public bool DoZipFile ( string zipContainerName,
                                Stream stream,
                                string fileName,
                                string subFolder )
        {
            var result = false;
            try
            {
                ZipFile zip = null;
                var zipFileInfo = new FileInfo ( zipContainerName );
                if ( !zipFileInfo.Directory.Exists )
                    zipFileInfo.Directory.Create ();

                // New archives are created with EnCoding. Existing ones are read with the same
                // encoding so that entry names match on lookup.
                if ( !FileExists ( zipContainerName ) )
                    zip = new ZipFile ( zipContainerName, EnCoding );
                else
                    zip = ZipFile.Read ( zipContainerName, ReadOption );

                using ( zip )
                {
                    // Only the stream overload sets this alternate encoding. The file overload
                    // keeps the default.
                    zip.AlternateEncoding = Encoding.Unicode;
                    if ( !string.IsNullOrEmpty ( Password ) )
                        zip.Password = Password;

                    // Path.Combine uses the platform separator, so the lookup on Windows uses
                    // backslashes and may not match names stored with forward slashes. An empty
                    // subFolder leaves the file name unchanged.
                    var entryName = Path.Combine ( subFolder, fileName );
                    var entry = zip [ entryName ];
                    if ( entry == null )
                        zip.AddEntry ( entryName, stream );
                    else
                        zip.UpdateEntry ( entryName, stream );

                    zip.Save ();
                    result = true;
                }
            }
            catch ( Exception ex )
            {
                // Any failure is caught and stored here as text rather than thrown. A later
                // success does not clear the previous message.
                ErrorMessage = ex.ToString ();
            }
            return result;
        }

        /// <summary>
        ///   Creates a file in an archive from an existing local file.
        /// </summary>
        /// <param name="zipContainerName">The target archive.</param>
        /// <param name="sourcePath">The source files local directory</param>
        /// <param name="fileName">Name of the file within the container to extract.</param>
        /// <param name="subFolder">The path within the archive the file should be located.</param>
        public bool DoZipFile ( string zipContainerName,
                                string sourcePath,
                                string fileName,
                                string subFolder )
        {
            var result = false;
            // A missing source file returns false without setting ErrorMessage.
            if ( !File.Exists ( Path.Combine ( sourcePath,
                                               fileName ) ) )
                return result;

            try
            {
                ZipFile zip = null;
                var zipFileInfo = new FileInfo ( zipContainerName );
                if ( !zipFileInfo.Directory.Exists )
                    zipFileInfo.Directory.Create ();

                if ( !FileExists ( zipContainerName ) )
                    zip = new ZipFile ( zipContainerName, EnCoding );
                else
                    zip = ZipFile.Read ( zipContainerName, ReadOption );

                using ( zip )
                {
                    if ( !string.IsNullOrEmpty ( Password ) )
                        zip.Password = Password;

                    var entryName = Path.Combine ( subFolder, fileName );
                    var entry = zip [ entryName ];
                    if ( entry == null )
                        zip.AddFile ( Path.Combine ( sourcePath, fileName ),
                                      subFolder );
                    else
                        zip.UpdateFile ( Path.Combine ( sourcePath, fileName ),
                                         subFolder );

                    zip.Save ();
                    result = true;
                }
            }
            catch ( Exception ex )
            {
                ErrorMessage = ex.ToString ();
            }
            return result;
        }

        /// <summary>
        ///   Gets or sets the name of the container.  It is better to have defined it in your own logic
        /// if the specific name is known.
        /// </summary>
        /// <value>
        ///   The name of the container.
        /// </value>
        public string ContainerName
        {
            get { return containerName; }

            set
            {
                // Empty names and paths to files that do not exist are silently ignored, so a
                // failed assignment keeps the previous value.
                if ( string.IsNullOrEmpty ( value ) )
                    return;
                if ( !File.Exists ( value ) )
                    return;

                containerName = value;
                containerNameSet = true;
            }
        }

        /// <summary>
        ///   When true, flattens file paths when extracting from the archive
        /// </summary>
        /// <value>
        ///   <c>true</c> if [flatten folders on extract]; otherwise, <c>false</c>.
        /// </value>
        public bool FlattenFoldersOnExtract { get; set; }

        private bool containerNameSet;
        private string containerName = string.Empty;

        private bool FileExists ( string fileName )
        {
            return !string.IsNullOrEmpty ( fileName ) && File.Exists ( fileName );
        }

        private string GetExtractName ( ZipEntry entry )
        {
            return FlattenFoldersOnExtract
                       ? Path.GetFileName ( entry.FileName )
                       : entry.FileName;
        }

        /// <summary>
        /// Guards extraction against entries whose names climb out of the base directory, such as
        /// "..\..\x.dll" or a rooted path. Both sides go through Path.GetFullPath, so "." and ".."
        /// segments are resolved before the prefix test. An empty base means the current directory.
        /// </summary>
        private static bool IsWithinDirectory ( string baseDirectory,
                                                string entryName )
        {
            var basePath = Path.GetFullPath ( string.IsNullOrEmpty ( baseDirectory ) ? "." : baseDirectory );
            // The trailing separator is needed for the prefix test. Without it, a base of
            // "C:\data" would accept "C:\data2\x" because that string also starts with "C:\data".
            if ( !basePath.EndsWith ( Path.DirectorySeparatorChar.ToString () ) )
                basePath += Path.DirectorySeparatorChar;

            var fullPath = Path.GetFullPath ( Path.Combine ( basePath, entryName ?? string.Empty ) );
            // The comparison ignores case, so "C:\Data\" and "c:\data\" count as the same base.
            return fullPath.StartsWith ( basePath, StringComparison.OrdinalIgnoreCase );
        }

        /// <summary>
        /// Resolution order is ContainerName first, if it was set and the file still exists.
        /// Otherwise a path that already exists as a file yields empty. Otherwise the archive is
        /// named after the file's parent folder, for example "C:\data\client\a.xml" gives
        /// "C:\data\client\client.zip".
        /// </summary>
        private string GetContainerFileName ( string fileName )
        {
            var containerName = string.Empty;
            // Reads the property rather than the field, so it depends on the setter having
            // accepted a value, which only happens for an existing file.
            if ( containerNameSet && FileExists ( ContainerName ) )
                containerName = ContainerName;
            else
            {
                if ( string.IsNullOrEmpty ( fileName ) )
                    return containerName;

                if ( File.Exists ( fileName ) )
                    return containerName;

                var fileInfo = new FileInfo ( fileName );
                var dirInfo = new DirectoryInfo ( fileInfo.DirectoryName );
                containerName = Path.Combine ( fileInfo.DirectoryName, $"{dirInfo.Name}{ZipExtension}" );
            }
            return containerName;
        }


        /// <summary>
        /// This is a code page name, which .NET Core only resolves after a code pages encoding
        /// provider has been registered. Otherwise constructing ZipLib throws.
        /// </summary>
        public Encoding EnCoding { get; set; } = Encoding.GetEncoding ( "IBM00858" );

        public ZipLib ()
        {
        }

        public ZipLib ( string zipPassword )
        {
            Password = zipPassword;
        }

        /// <summary>
        /// A new options object is built on every read, so changes to EnCoding apply to the next
        /// call.
        /// </summary>
        private ReadOptions ReadOption => new ReadOptions { Encoding = EnCoding };
    }
}
