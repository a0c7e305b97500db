using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;

namespace Galritra.ClientTools
{
    public class IOHelper : IIOHelper
    {
        /// <summary>
        /// Zip entry names read from streams are decoded with this code page; changing it changes
        /// how non-ASCII names in existing archives are read.
        /// </summary>
        private static readonly Encoding ZipEncoding = Encoding.GetEncoding("IBM00858");

        public string ZipPassword { get; set; } = string.Empty;

        public IOHelper()
        {
        }

        /// <summary>
        /// Returns true if the provided argument holds what looks like a full path to an exisiting file.
        /// </summary>
        /// <param name="fileName">The the full name for the file that you want to test for existance.</param>
        /// <returns>true if the provided argument holds what looks like a full path to an exisiting file.</returns>
        public bool FileExists(string fileName)
        {
            return (!string.IsNullOrEmpty(fileName)) && System.IO.File.Exists(fileName);
        }

        /// <summary>
        /// Returns true if the provided argument holds what looks like a full path to an exisiting file.
        /// </summary>
        /// <param name="fileName">The the full name for the file that you want to test for existance.</param>
        /// <param name="fileExt">The extension of the file</param>
        /// <returns>true if the provided argument holds what looks like a full path to an exisiting file.</returns>
        public bool FileExists(string fileName, string fileExt)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            string tempName = fileName;
            // The extension is appended only when the name does not already end in it, compared
            // ignoring case; "report" with ".xml" tests "report.xml".
            if (!string.IsNullOrEmpty(fileExt) && (!FileExtension(fileName).Equals(fileExt, StringComparison.InvariantCultureIgnoreCase)))
            {
                tempName += fileExt;
            }
            return System.IO.File.Exists(tempName);
        }

        /// <summary>
        /// Searchs for the file provided as argument in the path provided and, optionally, in all its subfolders.
        /// </summary>
        /// <param name="rootPath">The path where the search is to start.</param>
        /// <param name="fileName">The name of the file to search.</param>
        /// <param name="doSearchSubs">
        /// Specifies if the search of the file should be done only in the provided path (parameter value equal to false) or if it should include the subfolder tree
        /// found in the folder
        /// </param>
        /// <returns>
        /// The full name of the first file found or string.Empty if the file is not found.
        /// </returns>
        public string FindFileInPath(string rootPath, string fileName, bool doSearchSubs)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(rootPath) || string.IsNullOrEmpty(fileName))
                return result;
            DirectoryInfo dirInfo = new DirectoryInfo(rootPath);
            SearchOption so = doSearchSubs == true ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            try
            {
                FileInfo[] fileInfos = dirInfo.GetFiles(fileName, so);
                if (fileInfos != null && (fileInfos.Length != 0))
                    return fileInfos[0].FullName;
            }
            catch (UnauthorizedAccessException)
            {
                // A denied subfolder aborts the whole recursive search, so it is retried at the
                // top level only; a denial there returns an empty string.
                if (doSearchSubs == true)
                {
                    return FindFileInPath(rootPath, fileName, false);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true if the directory is local
        /// </summary>
        /// <param name="dir"></param>
        /// <returns>returns true if the directory is local</returns>
        public bool IsLocal(DirectoryInfo dir)
        {
            bool result = false;
            //Get the list of drives in an array
            var drivelist = DriveInfo.GetDrives();

            //Loop through each drive and determine if it is local (not a network drive)
            foreach (DriveInfo d in drivelist)
            {
                // Matches on the root string exactly, so a UNC path with no drive letter finds no
                // drive and counts as not local.
                if (dir.Root.FullName.Equals(d.Name))
                {
                    return (d.DriveType != DriveType.Network);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the provided path if it doesn't yet exist
        /// </summary>
        /// <param name="fullPath">Path to check or create</param>
        public void CheckOrCreatePath(string fullPath)
        {
            System.IO.FileInfo fi = new FileInfo(fullPath);
            CheckOrCreatePath(fi);
        }

        /// <summary>
        /// Creates the provided path if it doesn't yet exist
        /// </summary>
        /// <param name="fileInfo">The FileInfo containing the path</param>
        public void CheckOrCreatePath(FileInfo fileInfo)
        {
            System.IO.DirectoryInfo dir = new DirectoryInfo(fileInfo.DirectoryName);
            CheckOrCreatePath(dir);
        }

        /// <summary>
        /// Creates the provided path if it doesn't yet exist
        /// </summary>
        /// <param name="dirInfo">The DirectoryInfo containing the path</param>
        public void CheckOrCreatePath(DirectoryInfo dirInfo)
        {
            if (!dirInfo.Exists)
            {
                // Missing ancestors are created first, recursing toward the root, so the parent
                // exists before it is checked for permission.
                if (!dirInfo.Parent.Exists)
                {
                    CheckOrCreatePath(dirInfo.Parent);
                }
                // If the parent cannot take a new folder, nothing is created and no error is
                // raised; callers must check existence themselves.
                if (Permission.CanCreateFolder(dirInfo.Parent))
                {
                    if (IsLocal(dirInfo.Parent))
                    {
                        try
                        {
                            // local folders need a specific type of create, for example with more security
                            dirInfo.Create(Permission.GetWriteAccessSecurity(dirInfo.Parent));
                        }
                        catch (System.IO.IOException)
                        {
                            // will save to simple User first, if there is a folder security problem
                            dirInfo.Create();
                        }
                    }
                    else
                    {
                        dirInfo.Create();
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the specified directory is a writeable
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <returns></returns>
        public bool CanWrite(DirectoryInfo dirInfo)
        {
            return Permission.CanWrite(dirInfo);
        }

        /// <summary>
        /// Checks if the folder in the specified path can be created
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <returns></returns>
        public bool CanCreateFolder(DirectoryInfo dirInfo)
        {
            return Permission.CanCreateFolder(dirInfo);
        }

        /// <summary>
        /// Returns the name of the file including the extension
        /// </summary>
        /// <param name="fileName">file name with or without extension</param>
        /// <param name="fileExt">extension to use if file name doesn't alreay have one</param>
        /// <returns>the full file name including extension</returns>
        public string FileNameWithExtension(string fileName, string fileExt)
        {
            return FileNameWithExtension(fileName, fileExt, false);
        }

        /// <summary>
        /// Returns the filename without its extension
        /// </summary>
        /// <param name="fileName">name of the file that we want to get the title from</param>
        /// <returns>the title of the file, without any extensions (example "PrintReport.rep" will return "PrintReport")</returns>
        public string FileTitle(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;
            System.IO.FileInfo fi = new FileInfo(fileName);
            //strip off the extension
            string ext = fi.Extension;
            string retPath = fileName;
            if (!string.IsNullOrEmpty(ext))
                retPath = retPath.Substring(0, retPath.Length - ext.Length);
            return retPath;
        }

        /// <summary>
        /// Checks for a backslash at the end of the directory name and adds a backslash if there is none
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string CheckBackSlash(string path)
        {
            if (!string.IsNullOrEmpty(path))
                return path + (path.EndsWith("\\") ? string.Empty : "\\");
            return path;
        }

        /// <summary>
        /// Returns the extension of the file
        /// </summary>
        /// <param name="fileName">file name for which we want to get the extension</param>
        /// <returns>Returns the extension of the file</returns>
        public string FileExtension(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            return fi.Extension;
        }

        /// <summary>
        /// Gets the first location at which a file name can be located (validated by its existance)
        /// </summary>
        /// <param name="fileName">File among the many choices that exists and whose name is fileName</param>
        /// <param name="filePaths">List of paths where the file might be located</param>
        /// <returns></returns>
        public string GetFirstValidPath(string fileName, string[] filePaths)
        {
            foreach (string path in filePaths)
            {
                if (System.IO.File.Exists(Path.Combine(path, fileName)))
                    return path;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the image file format for an image file (used to specidy the save file format).
        /// </summary>
        /// <param name="imageFileName">The name of the image file including extension.</param>
        /// <returns>The image format.</returns>
        public ImageFormat GetImageFormatFromExtension(string imageFileName)
        {
            FileInfo info = new FileInfo(imageFileName);
            string extension = info.Extension;
            switch (extension.ToLower())
            {
                case ".png":
                    return ImageFormat.Png;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                case ".gif":
                    return ImageFormat.Gif;
                default:
                    // Unknown or missing extensions fall back to PNG so a save always gets a
                    // format.
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// Deletes a file
        /// </summary>
        /// <param name="fileName">Name of the file to delete</param>
        public void KillFile(string fileName)
        {
            try
            {
                FileInfo fi = new FileInfo(fileName);
                if (fi.Exists)
                    fi.Delete();
            }
            catch (Exception exc)
            {
                // The new exception carries the original text but loses its type, so callers can
                // only catch Exception.
                throw new Exception(exc.ToString());
            }
        }

        /// <summary>
        /// Moves a file
        /// </summary>
        /// <param name="sourceName">Original file name</param>
        /// <param name="targetName">New file name that the file will have</param>
        public void MoveFile(string sourceName, string targetName)
        {
            File.Move(sourceName, targetName);
        }

        /// <summary>
        /// Copies a file
        /// </summary>
        /// <param name="sourceName">Original file name</param>
        /// <param name="targetName">New file name that the file will have</param>
        /// <param name="overWrite">Flag specifying if any existing file on the target location should be overwritten</param>
        public void CopyFile(string sourceName, string targetName, bool overWrite)
        {
            File.Copy(sourceName, targetName, overWrite);
        }

        /// <summary>
        /// Copies the folder contentes into the specified directory.
        /// Copies recursively all files and folders.
        /// </summary>
        /// <param name="sourceDirInfo"></param>
        /// <param name="targetDirInfo"></param>
        /// <param name="overwriteExisting"></param>
        /// <returns></returns>
        public bool CloneFolderContent(DirectoryInfo sourceDirInfo, DirectoryInfo targetDirInfo, bool overwriteExisting)
        {
            bool result = false;
            if (!sourceDirInfo.Exists)
                return result;
            // check if directory must be created first
            if (!targetDirInfo.Exists)
                CheckOrCreatePath(targetDirInfo);

            foreach (var file in sourceDirInfo.GetFiles())
            {
                var dest = Path.Combine(targetDirInfo.FullName, file.Name);
                // When not overwriting, existing targets are skipped up front so CopyTo does not
                // throw on them.
                if (overwriteExisting || !File.Exists(dest))
                {
                    file.CopyTo(dest, overwriteExisting);
                }
            }

            // Copy each subdirectory using recursion.
            foreach (var subDir in sourceDirInfo.GetDirectories())
            {
                DirectoryInfo nextDirInfo = new DirectoryInfo(Path.Combine(targetDirInfo.FullName, subDir.Name));
                CloneFolderContent(subDir, nextDirInfo, overwriteExisting);
            }
            // True means the source existed and the walk finished; any copy failure throws instead
            // of returning false.
            result = true;
            return result;
        }

        /// <summary>
        /// Returns the image from a file name; this has been added to detect the image inside a ZIP file as a priority in the chain of attempts to find the image
        /// </summary>
        /// <param name="appBaseFolder">Folder where the image or its zip container is looked for</param>
        /// <param name="imageName">Name of the Image file</param>
        /// <returns>The image</returns>
        public Image ImageFromFileName(string appBaseFolder, string imageName)
        {
            Image returnValue = null;
            if (string.IsNullOrEmpty(imageName))
                return returnValue;
            try
            {
                // A zip container is tried first; the plain file, then the base folder, then its
                // images subfolder are tried only when no zip stream is found.
                Stream stream = GetImageFromZip(appBaseFolder, imageName);
                if (stream == null)
                {
                    if (!File.Exists(imageName))
                    {
                        if (File.Exists(Path.Combine(appBaseFolder, imageName)))
                            imageName = Path.Combine(appBaseFolder, imageName);
                        else
                            imageName = Path.Combine(appBaseFolder, "images\\" + imageName);
                    }

                    if (File.Exists(imageName))
                    {
                        stream = new FileStream(imageName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                }
                if (stream != null)
                {
                    using (Image loaded = Image.FromStream(stream, true))
                    {
                        returnValue = new Bitmap(loaded);
                    }
                    // The image is copied into a new bitmap, so the stream can be closed right
                    // after loading.
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Crops a bitmap if the bitmap background have one color uniformly and largely distributed.
        /// </summary>
        /// <param name="sourceBitmap">The bitmap to manipulate.</param>
        /// <returns>The cropped bitmap.</returns>
        public Bitmap CropImage(Bitmap sourceBitmap)
        {
            int k;
            int i;
            // The top-left pixel is taken as the background colour.
            Color backgroundColor = sourceBitmap.GetPixel(0, 0);
            Color pixelColor;
            pixelColor = default(Color);
            int width = sourceBitmap.Width;
            int height = sourceBitmap.Height;
            int left = width;
            int right = -1;
            int bottom = -1;
            int top = height;
            k = 0;
            do
            {
                i = 0;
                do
                {
                    pixelColor = sourceBitmap.GetPixel(i, k);
                    // A pixel counts as content when any one channel differs from the
                    // background.
                    if (((pixelColor.R != backgroundColor.R) || (pixelColor.G != backgroundColor.G)) || (pixelColor.B != backgroundColor.B))
                    {
                        if (left > i)
                        {
                            left = i;
                        }
                        if (right < i)
                        {
                            right = i;
                        }
                        if (top > k)
                        {
                            top = k;
                            // Breaks out of the row once the first content row is found, so later
                            // pixels of that row are left to the third pass.
                            break;
                        }
                    }
                    i++;
                }
                while (i < width);
                // Rows are sampled every second line to halve the work; content on a single
                // skipped row can be missed.
                k += 2;
            }
            while (k < height);
            // The second pass walks up from the bottom until it meets the top found above, setting
            // bottom from the lowest content row.
            k = height - 1;
            do
            {
                i = 0;
                do
                {
                    pixelColor = sourceBitmap.GetPixel(i, k);
                    if (((pixelColor.R != backgroundColor.R) || (pixelColor.G != backgroundColor.G)) || (pixelColor.B != backgroundColor.B))
                    {
                        if (left > i)
                        {
                            left = i;
                        }
                        if (right < i)
                        {
                            right = i;
                        }
                        if (bottom < k)
                        {
                            bottom = k;
                            break;
                        }
                    }
                    i++;
                }
                while (i < width);
                k -= 2;
            }
            while (k > top);
            // The third pass rescans rows between top and bottom to widen left and right.
            k = System.Math.Min(top, height - 1);
            do
            {
                i = 0;
                do
                {
                    pixelColor = sourceBitmap.GetPixel(i, k);
                    if (((pixelColor.R != backgroundColor.R) || (pixelColor.G != backgroundColor.G)) || (pixelColor.B != backgroundColor.B))
                    {
                        if (left > i)
                        {
                            left = i;
                        }
                        if (right < i)
                        {
                            right = i;
                        }
                    }
                    i++;
                    if ((i > left) && (i < right))
                    {
                        // Pixels between the current left and right are already inside the box, so
                        // the scan jumps to just past right.
                        i = right + 1;
                    }
                }
                while (i < width);
                k += 2;
            }
            while (k < bottom);
            // Pads the box by 4 pixels, clamped to the image; e.g. content at 10..50 in a 100 wide
            // image gives a crop of 6..54, width 48.
            if (right < 0)
            {
                return sourceBitmap.Clone(new Rectangle(0, 0, width, height), sourceBitmap.PixelFormat);
            }
            int margin = 4;
            left = System.Math.Max(0, left - margin);
            right = System.Math.Min(width, right + margin);
            top = System.Math.Max(0, top - margin);
            bottom = System.Math.Min(height, bottom + margin);
            // A content pixel was found, so the padded box has a positive width and height.
            Rectangle rectangle = new Rectangle(left, top, right - left, bottom - top);
            return sourceBitmap.Clone(rectangle, sourceBitmap.PixelFormat);
        }

        /// <summary>
        /// Resizes a bitmap.
        /// Preserves the image aspect ratio, the resized image fits within the target size.
        /// </summary>
        /// <param name="bitmapToResize">The bitmap to resize.</param>
        /// <param name="size">The size the resized bitmap must fit in.</param>
        /// <returns>The resized bitmap.</returns>
        public Bitmap ResizeBitmap(Bitmap bitmapToResize, Size size)
        {
            int srcWidth = bitmapToResize.Width;
            int srcHeight = bitmapToResize.Height;

            float percentage = 0;
            float percentWidth = 0;
            float percentHeight = 0;

            percentWidth = (float)size.Width / (float)srcWidth;
            percentHeight = (float)size.Height / (float)srcHeight;

            // Taking the smaller ratio makes both sides fit: 400x200 into 100x100 gives min(0.25,
            // 0.5) = 0.25, so 100x50.
            percentage = percentHeight < percentWidth ? percentHeight : percentWidth;

            return ResizeBitmap(bitmapToResize, percentage);
        }

        /// <summary>
        /// Resizes a bitmap.
        /// Scales width and height by the same factor.
        /// </summary>
        /// <param name="bitmapToResize">The bitmap to resize.</param>
        /// <param name="percent">The scale factor of the resized bitmap.</param>
        /// <returns>The resized bitmap.</returns>
        public Bitmap ResizeBitmap(Bitmap bitmapToResize, double percent)
        {
            int srcWidth = bitmapToResize.Width;
            int srcHeight = bitmapToResize.Height;
            // Sizes are truncated, so a tiny factor can yield 0 and the Bitmap constructor throws.
            int targetWidth = (int)(srcWidth * percent);
            int targetHeight = (int)(srcHeight * percent);

            Bitmap result = new Bitmap(targetWidth, targetHeight);
            Graphics g = Graphics.FromImage(result);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(bitmapToResize, 0, 0, targetWidth, targetHeight);
            g.Dispose();

            return result;
        }


        /// <summary>
        /// Gets an image from a zip container, this method has been changed to allow for subfolders within the images folders, see ImageFromFileName
        /// </summary>
        /// <param name="baseFolder">Folder where the function looks for a zip container with the same name</param>
        /// <param name="imageName">Name of the Image file within the container</param>
        /// <returns>The image that is being sought</returns>
        public Stream GetImageFromZip(string baseFolder, string imageName)
        {
            Stream imageStream = null;

            var zipLibrary = new ZipLib(ZipPassword);
            string zipFolder = string.Empty;
            string shortImageName = imageName;
            // A name like "icons\\a.png" is read as entry "a.png" inside container "icons" plus
            // the zip extension under the base folder.
            if (imageName.Contains("\\"))
            {
                zipFolder = imageName.Substring(0, imageName.IndexOf("\\"));
                zipLibrary.ContainerName = Path.Combine(baseFolder, zipFolder + zipLibrary.ZipExtension);
                // Path.Combine never returns empty here, so this alternative container path is not
                // reached.
                if (string.IsNullOrEmpty(zipLibrary.ContainerName))
                    zipLibrary.ContainerName = Path.Combine(baseFolder, zipFolder + "\\" + zipFolder + zipLibrary.ZipExtension);
                shortImageName = imageName.Substring(zipFolder.Length + 1, imageName.Length - zipFolder.Length - 1);
            }
            // The container test is passed the combined image path rather than ContainerName, so
            // it governs which branch reads the image.
            if (zipLibrary.ContainerExists(Path.Combine(baseFolder, imageName)))
            {
                if (string.IsNullOrEmpty(zipLibrary.ContainerName))
                {
                    imageStream = zipLibrary.UnzipFile(Path.Combine(baseFolder, imageName));
                }
                else
                {
                    imageStream = zipLibrary.UnzipFile(zipLibrary.ContainerName, shortImageName);
                }
            }
            else if (zipLibrary.ContainerExists(imageName))
            {
                imageStream = zipLibrary.UnzipFile(imageName);
            }
            else
            {
                if (!string.IsNullOrEmpty(baseFolder) && zipLibrary.ContainerExists(Path.Combine(baseFolder, "images\\" + imageName)))
                    imageStream = zipLibrary.UnzipFile(Path.Combine(baseFolder, "images\\" + imageName));
            }
            return imageStream;
        }

        /// <summary>
        /// Returns true if the file specified is in the zipped container
        /// </summary>
        /// <param name="container">Zipped file to open</param>
        /// <param name="fileName">name of file within the zipped file</param>
        /// <returns></returns>
        public bool IsFileInZip(string container, string fileName)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            return zipLibrary.HasFile(container, fileName);
        }

        /// <summary>
        /// Add file passed as an XmlDocument to zipped file.  Doesn't overwrite files with same name, new files are only added
        /// if container doesn't already have a file of that name
        /// </summary>
        /// <param name="zipContainerName">path to the zipped file</param>
        /// <param name="xmlDoc">XmlDocument to add to zip</param>
        /// <param name="fileName">name that the file will have within the zip (and not an accquired one from search)</param>
        /// <param name="subFolder">target path of the folder (from inside the zip) where the document must be located</param>
        /// <returns>true only if the file was zipped into the container</returns>
        public bool AddFileToZip(string zipContainerName, XmlDocument xmlDoc, string fileName, string subFolder)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }

            // The memory stream is rewound after saving so the zip reads the document from its
            // start.
            Stream fileStream = new MemoryStream();
            xmlDoc.Save(fileStream);
            fileStream.Position = 0;

            return zipLibrary.DoZipFile(zipContainerName, fileStream, fileName, subFolder);
        }

        /// <summary>
        /// Add string content to the file passed in to the zip file.  Doesn't overwrite files with same name, new files are only added
        /// if container doesn't already have a file of that name
        /// </summary>
        /// <param name="zipContainerName">path to the zipped file</param>
        /// <param name="stringValue">Content to add to zip</param>
        /// <param name="fileName">name that the file will have within the zip (and not an accquired one from search)</param>
        /// <param name="subFolder">target path of the folder (from inside the zip) where the document must be located</param>
        /// <returns>true only if the file was added to the zipped container</returns>
        public bool AddStringContentToZip(string zipContainerName, string stringValue, string fileName, string subFolder)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }
            MemoryStream stringStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stringValue));
            stringStream.Seek(0, SeekOrigin.Begin);
            bool result = zipLibrary.DoZipFile(zipContainerName, stringStream, fileName, subFolder);
            stringStream.Close();
            return result;
        }

        /// <summary>
        /// Add a stream to the zip container file.  Doesn't overwrite files with same name, new files are only added
        /// if container doesn't already have a file of that name
        /// </summary>
        /// <param name="zipContainerName">path to the zipped file</param>
        /// <param name="stream">Stream to add to zipped container</param>
        /// <param name="fileName">name that the file will have within the zip (and not an accquired one from search)</param>
        /// <param name="subFolder">target path of the folder (from inside the zip) where the document must be located</param>
        /// <returns>true only if the zip file as created and we're able to add the stream to it</returns>
        public bool AddStreamToZip(string zipContainerName, Stream stream, string fileName, string subFolder)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                // The caller's stream is rewound before zipping; it must be seekable.
                zipContainerName += zipLibrary.ZipExtension;
            }
            stream.Seek(0, SeekOrigin.Begin);
            return zipLibrary.DoZipFile(zipContainerName, stream, fileName, subFolder);
        }

        /// <summary>
        /// Add file to the zip file (one input is a stream) Doesn't overwrite files with same name, new files are only added
        /// if container doesn't already have a file of that name
        /// </summary>
        /// <param name="zipContainerName">path to the zipped file</param>
        /// <param name="fullPath">full path to file to add</param>
        /// <param name="subFolder">target path of the folder (from inside the zip) where the document must be located</param>
        /// <returns>true only if the zip creation was successful and the file was added to the zipped container</returns>
        public bool AddFileToZip(string zipContainerName, string fullPath, string subFolder)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }
            FileInfo srcfileInfo = new FileInfo(fullPath);
            if (!srcfileInfo.Exists)
            {
                return false;
            }

            // The opened file stream is handed to the zip call and not disposed here.
            var fileStream = srcfileInfo.OpenRead();
            return zipLibrary.DoZipFile(zipContainerName, fileStream, srcfileInfo.Name, subFolder);
        }

        /// <summary>
        /// Gets a file contents from a specific folder (sub path) within a zip container
        /// and store the contents as a file in a target path (on disk) if the source does exist
        /// </summary>
        /// <param name="zipContainerName">Zipped file to find file within</param>
        /// <param name="fileName">File within the zipped file to extract to target location</param>
        /// <param name="subFolder">folder within the zipped file to extract file from</param>
        /// <param name="targetPath">the complete location and file name of the target destination, a path and a file name</param>
        /// <param name="extractFullPath">check to extract the file into the exact folder from inside the zip file (including all its subfolders)</param>
        /// <returns>returns true only if the file was extracted into a target path</returns>
        public bool GetFileFromZip(string zipContainerName, string fileName, string subFolder, string targetPath, bool extractFullPath)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }
            // The target folder is created up front so extraction has somewhere to write.
            DirectoryInfo diOut = new DirectoryInfo(targetPath);
            if (!diOut.Exists)
            {
                diOut.Create();
            }
            string target = Path.Combine(subFolder, fileName);
            return zipLibrary.UnzipFile(zipContainerName, target, targetPath, extractFullPath);
        }

        /// <summary>
        /// Returns the XML file from within a zipped file
        /// </summary>
        /// <param name="zipContainerName">Name of the zipped container file</param>
        /// <param name="fileName">Name of the XML file within the zipped file</param>
        /// <param name="subFolder">folder within the zipped file to extract file from</param>
        /// <returns>The XML document that we want to extract</returns>
        public XmlDocument GetXMLdocFromZip(string zipContainerName, string fileName, string subFolder)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external entities or DTDs while
            // loading.
            xmlDoc.XmlResolver = null;
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }
            var stream = zipLibrary.UnzipFile(zipContainerName, Path.Combine(subFolder, fileName));
            // A missing entry yields null rather than an empty document.
            if (stream == null)
                return null;
            try
            {
                xmlDoc.Load(stream);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
            return xmlDoc;
        }

        /// <summary>
        /// Returns the stream from within a zipped file
        /// </summary>
        /// <param name="zipContainerName">Name of the zipped container file</param>
        /// <param name="fileName">Name of file within the zipped file that we want to extract as stream</param>
        /// <param name="subFolder">folder within the zipped file to extract file from</param>
        /// <returns>The stream of the file that we want to extract</returns>
        public Stream GetStreamFromZip(string zipContainerName, string fileName, string subFolder)
        {
            var zipLibrary = new ZipLib(ZipPassword);
            FileInfo fi = new FileInfo(zipContainerName);
            if (!string.IsNullOrEmpty(fi.Extension))
            {
                zipLibrary.ZipExtension = fi.Extension;
            }
            else
            {
                zipContainerName += zipLibrary.ZipExtension;
            }
            return zipLibrary.UnzipFile(zipContainerName, Path.Combine(subFolder, fileName));
        }

        /// <summary>
        /// Checks for zip container existence (with or without zip extension)
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public bool IsZipContainer(string containerName)
        {
            // No password is passed, so only the container's existence or format is checked.
            ZipLib zipLibrary = new ZipLib();
            return zipLibrary.IsZipContainer(containerName);
        }

        /// <summary>
        /// Extracts a zip file
        /// </summary>
        /// <param name="zipFile">file to extract</param>
        /// <param name="destination">destination where extracted files should be placed</param>
        /// <param name="deleteZip">flag determines if the zip file should be deleted</param>
        public void Unzip(string zipFile, string destination, bool deleteZip)
        {
            ICollection<ZipEntry> list = new List<ZipEntry>();
            using (ZipFile objZip = new ZipFile(zipFile))
            {
                list = objZip.Entries;
                // Every entry's resolved path is checked before anything is written, so one
                // entry that escapes the destination stops the whole extraction.
                EnsureEntriesInsideFolder(list, destination, false);
                objZip.ExtractAll(destination, ExtractExistingFileAction.OverwriteSilently);
            }
            //pause temporarily so that files have release before we delete them
            if (deleteZip)
            {
                foreach (ZipEntry entry in list)
                {
                    if (!entry.IsDirectory)
                    {
                        string file = entry.FileName;
                        if (!File.Exists(Path.Combine(destination, file)))
                        {
                            // Waits half a second per entry whose file is not yet visible,
                            // giving handles time to close before the zip is deleted.
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                }
                // Any failure, including the path check above, reaches the caller and the zip is
                // kept.
                File.Delete(zipFile);
            }
        }

        /// <summary>
        /// Extracts selected files of a zip stream
        /// </summary>
        /// <param name="zipStream">Stream holding the zip to unzip</param>
        /// <param name="selectionCriteria">typical filter eg "*.znx" will extract all files with the znx extension</param>
        /// <param name="folderInZip">folder within the zip that we want to extract.  Supports wildcards, so all files in all subfolders have * eg "*/*"
        /// if you specify just a filename and no folder then that file (or files) will be found in any folders and extracted.</param>
        /// <param name="flattenOnExtract">Default is false, but if true then strips the path information and places all files extracted into the extractionpath
        /// </param>
        /// <param name="extractionPath"></param>
        /// <returns></returns>
        public bool Unzip(Stream zipStream, string selectionCriteria, string folderInZip, bool flattenOnExtract, string extractionPath)
        {
            bool result = false;

            // Null or empty streams return false without touching the zip reader.
            if (zipStream == null || zipStream.Length.Equals(0))
            {
                return result;
            }
            zipStream.Seek(0, SeekOrigin.Begin);

            using (ZipFile zip = ZipFile.Read(zipStream, new ReadOptions { Encoding = ZipEncoding }))
            {
                zip.FlattenFoldersOnExtract = flattenOnExtract;
                zip.TempFileFolder = extractionPath;
                if (!string.IsNullOrEmpty(ZipPassword))
                {
                    zip.Password = ZipPassword;
                }
                // The selected entries are checked with the same flattening as the extraction, so
                // the checked paths match the written ones.
                EnsureEntriesInsideFolder(zip.SelectEntries(selectionCriteria, folderInZip), extractionPath, flattenOnExtract);
                zip.ExtractSelectedEntries(selectionCriteria, folderInZip, extractionPath, ExtractExistingFileAction.OverwriteSilently);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// An alternative UUnzip method.  Extracts folders and then extracts files within the folders. Was introduced because
        /// the version above (using the inbuilt Zip.ExtractAll method) threw a thread error when reading large files from network locations.
        /// </summary>
        /// <param name="zipFile"></param>
        /// <param name="destination"></param>
        /// <param name="deleteZip"></param>
        public void UnzipIterate(string zipFile, string destination, bool deleteZip)
        {
            using (ZipFile zip = new ZipFile(zipFile))
            {
                // All entries are checked before any is extracted, so an escaping entry leaves
                // nothing partly written.
                EnsureEntriesInsideFolder(zip.Entries, destination, false);
                foreach (ZipEntry entry in zip.Entries)
                {
                    entry.Extract(destination, ExtractExistingFileAction.OverwriteSilently);
                    //pause temporarily so that files have release before we delete them
                    if (!entry.IsDirectory && !File.Exists(Path.Combine(destination, entry.FileName)))
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                }
            }
            //clean up
            if (deleteZip)
            {
                File.Delete(zipFile);
            }
        }

        /// <summary>
        /// Checks if there is an internet connection and can talk to a particular website (have tidied up the connection test).
        /// </summary>
        /// <returns>true if there is internet connection</returns>
        public bool HasInternetConnection()
        {
            String hostname = "www.toolvendor.example";
            try
            {
                // Without any network interface up, the name lookup and HTTP attempt are skipped.
                if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }
                System.Net.Dns.GetHostEntry(hostname);
                return true; // we are able to get entry, the Internet is accessible
            }
            catch
            {
                // DNS can fail behind some proxies, so an HTTP request to the same host is tried
                // before reporting no connection.
                try
                {
                    using (var client = new System.Net.WebClient())
                    using (var stream = client.OpenRead("http://" + hostname))
                    {
                        return true; // we are able to open the site, the Internet is accessible
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        private static void EnsureEntriesInsideFolder(IEnumerable<ZipEntry> entries, string destination, bool flatten)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(destination) ? "." : destination);
            // The trailing separator stops a sibling such as "out2" from passing the prefix test
            // for "out".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in entries)
            {
                string name = entry.FileName.Replace('/', Path.DirectorySeparatorChar);
                if (flatten)
                    name = Path.GetFileName(name);
                // GetFullPath resolves ".." segments, so an entry like "../x" lands outside and
                // fails the prefix check.
                string target = Path.GetFullPath(Path.Combine(basePath, name));
                if (!target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Zip entry '" + entry.FileName + "' lies outside the extraction folder.");
            }
        }

        private string FileNameWithExtension(string fileName, string fileExt, bool mustMatch)
        {
            FileInfo fi = new FileInfo(fileName);
            if (string.IsNullOrEmpty(fi.Extension))
                return fileName + (fileName.EndsWith(fileExt, StringComparison.InvariantCultureIgnoreCase) ? string.Empty : fileExt);
            if (mustMatch)
                return Path.ChangeExtension(fileName, fileExt);
            return fileName;
        }
    }
}
