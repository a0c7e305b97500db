/*
 * Declares a contract for client-side file, folder, zip, image and network helpers. Paths and
 * directories are checked or created, and files are copied, moved, deleted or located. Content is
 * added to and read back from zip containers by container name, file name and an optional
 * subfolder inside the container. Bitmaps are cropped, resized or loaded from an application
 * folder. The settable ZipPassword property is the only state the contract exposes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace Galritra.ClientTools
{
    public interface IIOHelper
    {
        string ZipPassword { get; set; }
        /// <summary>
        /// Four adders take a file path, an XmlDocument, a stream or a string as the source, and
        /// each returns a bool.
        /// </summary>
        bool AddFileToZip(string zipContainerName, string fullPath, string subFolder);
        bool AddFileToZip(string zipContainerName, XmlDocument xmlDoc, string fileName, string subFolder);
        bool AddStreamToZip(string zipContainerName, Stream stream, string fileName, string subFolder);
        bool AddStringContentToZip(string zipContainerName, string stringValue, string fileName, string subFolder);
        bool CanWrite(DirectoryInfo dirInfo);
        bool CanCreateFolder(DirectoryInfo dirInfo);
        string CheckBackSlash(string path);
        /// <summary>
        /// CheckOrCreatePath accepts a directory, a file or a raw path string.
        /// </summary>
        void CheckOrCreatePath(DirectoryInfo dirInfo);
        void CheckOrCreatePath(FileInfo fileInfo);
        void CheckOrCreatePath(string fullPath);
        bool CloneFolderContent(DirectoryInfo sourceDirInfo, DirectoryInfo targetDirInfo, bool overwriteExisting);
        void CopyFile(string sourceName, string targetName, bool overWrite);
        Bitmap CropImage(Bitmap sourceBitmap);
        bool FileExists(string fileName);
        bool FileExists(string fileName, string fileExt);
        string FileExtension(string fileName);
        string FileNameWithExtension(string fileName, string fileExt);
        string FileTitle(string fileName);
        string FindFileInPath(string rootPath, string fileName, bool doSearchSubs);
        bool GetFileFromZip(string zipContainerName, string fileName, string subFolder, string targetPath,
            bool extractFullPath);
        /// <summary>
        /// The caller passes the candidate folders as an array, and a single path string comes
        /// back.
        /// </summary>
        string GetFirstValidPath(string fileName, string[] filePaths);
        ImageFormat GetImageFormatFromExtension(string imageFileName);
        Stream GetImageFromZip(string baseFolder, string imageName);
        Stream GetStreamFromZip(string zipContainerName, string fileName, string subFolder);
        XmlDocument GetXMLdocFromZip(string zipContainerName, string fileName, string subFolder);
        bool HasInternetConnection();
        Image ImageFromFileName(string appBaseFolder, string imageName);
        bool IsFileInZip(string container, string fileName);
        bool IsLocal(DirectoryInfo dir);
        bool IsZipContainer(string containerName);
        void KillFile(string fileName);
        void MoveFile(string sourceName, string targetName);
        /// <summary>
        /// Percent is a factor that scales both dimensions, so 0.5 turns a 200 by 100 bitmap into 100 by 50.
        /// </summary>
        Bitmap ResizeBitmap(Bitmap bitmapToResize, double percent);
        /// <summary>
        /// This overload takes a target Size instead of the scale factor.
        /// </summary>
        Bitmap ResizeBitmap(Bitmap bitmapToResize, Size size);
        /// <summary>
        /// The stream overload returns a bool and adds selection and flattening options. The
        /// file-based overloads return nothing and take a deleteZip flag instead.
        /// </summary>
        bool Unzip(Stream zipStream, string selectionCriteria, string folderInZip, bool flattenOnExtract, string extractionPath);
        void Unzip(string zipFile, string destination, bool deleteZip);
        /// <summary>
        /// UnzipIterate has the same signature as the file-based Unzip but a separate name.
        /// </summary>
        void UnzipIterate(string zipFile, string destination, bool deleteZip);
    }
}
