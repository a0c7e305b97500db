using System.IO;
using System.Text;

namespace Galritra.ClientTools
{
    /// <summary>
    /// Wrapper around zip containers whose settings, such as password, encoding and flattening,
    /// apply to every operation that follows.
    /// </summary>
    public interface IZipLib
    {
        /// <summary>
        /// Default container name for the overloads that take no container argument.
        /// </summary>
        string ContainerName { get; set; }

        /// <summary>
        /// Defins the file encoding used. Default value is Encoding.UTF8.
        /// </summary>
        Encoding EnCoding { get; set; }

        /// <summary>
        /// Holds the error message when an error occured!
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Should extracted files be flattened/unfolded?
        /// </summary>
        bool FlattenFoldersOnExtract { get; set; }

        /// <summary>
        /// Stores the password used for zipping and unzipping zipfiles.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// 3 letter zip extension. 
        /// </summary>
        string ZipExtension { get; set; }



        /// <summary>
        /// Checks if a zip container exist
        /// </summary>
        /// <param name="dirInfo">DirectoryInfo object</param>
        /// <returns>True if container exists. False otherwise </returns>
        bool ContainerExists(DirectoryInfo dirInfo);

        /// <summary>
        /// Determines whether a zip container exists
        /// </summary>
        /// <param name="fileName">Path and name of the zip file</param>
        /// <returns>True if exists otherwise false.</returns>
        bool ContainerExists(string fileName);

        /// <summary>
        /// Adds a file to a zip container from a stream.
        /// The subFolder can be used to create a folder structure within the zip container. The structure is:
        /// // to set folders below root.
        /// // to also define a subfolder below e.g. //SecondLevelFolder/ inside the above folder.
        /// The file must be named as it should be extracted again e.g picture.png
        /// </summary>
        /// <param name="zipContainerName">Name of the zip container</param>
        /// <param name="stream">Filestream (just opened!) to the file to add. </param>
        /// <param name="fileName">name of the entry for the file inside the container</param>
        /// <param name="subFolder">If left as empty string no folders inside the container will be created, 
        /// else use the above described structure to create subfolders inside the container</param>
        /// <returns>True, if files was successfully added.</returns>
        bool DoZipFile(string zipContainerName, Stream stream, string fileName, string subFolder);
        /// <summary>
        /// Adds the file at sourcePath under the entry name fileName, and subFolder follows the
        /// same folder rules as the stream overload.
        /// </summary>
        bool DoZipFile(string zipContainerName, string sourcePath, string fileName, string subFolder);

        /// <summary>
        /// Determines whether a file is contained in a zip container.
        /// e.g. string ext = HasFile("AppData/HelpFiles.zip, "ObjectLIst.xml")
        /// </summary>
        /// <param name="zipContainer">container name</param>
        /// <param name="fileName">File to check</param>
        /// <returns>True if file is found otherwise false</returns>
        bool HasFile(string zipContainer, string fileName);


        /// <summary>
        /// File iszip.
        /// </summary>
        /// <param name="fileName">File name.</param>
        bool IsZipContainer(string fileName);

        /// <summary>
        /// Unzips the file.
        /// </summary>
        /// <returns>A stream containing the unzipped content of the zip file. The content type depends on the orginal content zipped.</returns>
        Stream UnzipFile(string fileName);

        /// <summary>
        /// Unzips a single file
        /// </summary>
        /// <param name="zipContainer">Zip container</param>
        /// <param name="fileName">Entry in the container ot be extracted</param>
        /// <returns>A stream containing the unzipped content or null if something went wrong.</returns>
        Stream UnzipFile(string zipContainer, string fileName);

        /// <summary>
        /// Unzips a single file from the container
        /// </summary>
        /// <param name="zipContainer">The container holding the zip entry</param>
        /// <param name="fileName">The file to be extracted</param>
        /// <param name="targetDirectory">The folder to which the file shoild be extracted to</param>
        /// <param name="extractFullPath">
        /// True if the entry includes also folders so the folders need 
        /// also to be created when extracted
        /// </param>
        /// <returns>True if the file was successfully extracted, false otherwise</returns>
        bool UnzipFile(string zipContainer, string fileName, string targetDirectory, bool extractFullPath);


        /// <summary>
        /// Unzips the file.
        /// </summary>
        /// <returns><c>true</c>, if file was unzipped, <c>false</c> otherwise.</returns>
        /// <param name="zipContainer">The container which should contain the zip files</param>
        /// <param name="selectionCriteria">
        /// Criteria for the selection process. 
        ///  The criteria string to use when enumerating entries.
        /// </param>
        /// <param name="folderInZip">The sub folder inside the zip container.</param>
        /// <param name="extractionPath">Extraction path.</param>
        bool UnZipFiles(string zipContainer, string selectionCriteria, string folderInZip, string extractionPath);
    }
}
