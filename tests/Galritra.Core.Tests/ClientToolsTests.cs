/*
 * Tests the client tool services that AddGalritraClientTools puts in an ApplicationContext: local
 * file storage, the registry manager, the CSV reader, the zip helper and the IO helper. Each test
 * gets its own temporary folder and an application name with a fresh GUID. The options point the
 * services' base path at that folder and their name and vendor at the context's own. Dispose
 * removes the folder and everything the tests wrote into it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Galritra.ClientTools;
using Galritra.ClientTools.Models;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galritra.Core.Tests
{
    public class ClientToolsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test works in a folder of its own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly ApplicationContext context;

        public ClientToolsTests()
        {
            Directory.CreateDirectory(folder);
            // A name no earlier run has used means the registry test starts with no values under
            // the application key, which its first assertion needs.
            context = new ApplicationContext("Tools" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            context.AddGalritraClientTools(options =>
            {
                options.ApplicationName = context.Name;
                options.ApplicationVendor = context.Vendor;
                // Storage and the other services write below this folder, so Dispose can clean up
                // after them.
                options.BasePath = folder;
            });
        }

        /// <summary>
        /// Deleting recursively also removes the files and subfolders the services created.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void LocalFileStorageSavesGetsAndDeletesAnItem()
        {
            var storage = context.GetService<ILocalFileStorage>();
            var item = new StorageItem { Key = Guid.NewGuid(), Content = new MemoryStream(Encoding.UTF8.GetBytes("family content")) };
            // Metadata is set on the existing object, so a new StorageItem must already carry one.
            item.Metadata.Name = "family.rfa";

            storage.SaveItem(item);
            Assert.True(storage.Exists(item.Key));
            Assert.Equal("family.rfa", storage.GetMetadata(item.Key).Name);
            var content = storage.GetItem(item.Key).Content;
            // StreamReader reads from the current position, so the stream is rewound before its
            // text is compared.
            content.Position = 0;
            Assert.Equal("family content", new StreamReader(content).ReadToEnd());

            storage.DeleteItem(item.Key);
            Assert.False(storage.Exists(item.Key));
            // After DeleteItem, Exists is false and GetItem gives null instead of throwing.
            Assert.Null(storage.GetItem(item.Key));
            // A StorageItem with none of its values set is refused with LocalFileStorageException.
            Assert.Throws<LocalFileStorageException>(() => storage.SaveItem(new StorageItem()));
        }

        [Fact]
        public void RegistryManagerSavesAndReadsUnderTheApplicationKey()
        {
            var registry = context.GetService<IRegistryManager>();
            registry.SaveItem(new RegistryItem { Key = "Settings", ValueName = "Language", ValueData = "nl" });
            // Without overwrite, a second save of the same key and value name keeps the first
            // value, so "nl" stays.
            registry.SaveItem(new RegistryItem { Key = "Settings", ValueName = "Language", ValueData = "en" });
            Assert.Equal("nl", registry.GetItem("Settings", "Language").ValueData);

            registry.SaveItem(new RegistryItem { Key = "Settings", ValueName = "Language", ValueData = "en" }, overwrite: true);
            Assert.Equal("en", registry.GetItem("Settings", "Language").ValueData);
            // The third argument comes back as ValueData when the value name is not there.
            Assert.Equal("fallback", registry.GetItem("Settings", "Missing", "fallback").ValueData);

            registry.DeleteItem("Settings", "Language");
            // A deleted value reads back as an item with empty ValueData, not as null.
            Assert.Equal(string.Empty, registry.GetItem("Settings", "Language").ValueData);
        }

        [Fact]
        public void CsvIsReadIntoADataTableKeepingQuotedDelimiters()
        {
            string file = Path.Combine(folder, "sizes.csv");
            // The header has a quoted field holding the delimiter, and the last row has one field
            // fewer than the header.
            File.WriteAllText(file, "Name;\"Width; mm\";Remark\nA;10;\"x; y\"\nB;20\n");

            var table = context.GetService<ICSVManager>().ReadCsv(file, ';');

            // The quoted delimiter does not split the field, and the quotes stay in the column
            // name and in the cell value.
            Assert.Equal(new[] { "Name", "\"Width; mm\"", "Remark" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("\"x; y\"", table.Rows[0]["Remark"]);
            // The missing third field of the short row becomes an empty string.
            Assert.Equal(string.Empty, table.Rows[1]["Remark"]);
        }

        [Fact]
        public void ZipLibZipsAndUnzipsAFile()
        {
            var zip = context.GetService<IZipLib>();
            string source = Path.Combine(folder, "data.txt");
            File.WriteAllText(source, "zipped text");
            string container = Path.Combine(folder, "box.zip");

            // The file "data.txt" from the folder is stored as entry "sub/data.txt"; a source file
            // that does not exist gives false.
            Assert.True(zip.DoZipFile(container, folder, "data.txt", "sub"));
            Assert.False(zip.DoZipFile(container, folder, "absent.txt", "sub"));
            Assert.True(zip.IsZipContainer(container));
            Assert.True(zip.HasFile(container, "sub/data.txt"));
            using (var reader = new StreamReader(zip.UnzipFile(container, "sub/data.txt")))
                Assert.Equal("zipped text", reader.ReadToEnd());
            Assert.False(zip.HasFile(container, "other.txt"));
        }

        [Fact]
        public void IOHelperCreatesMissingFoldersWhereThePermissionAllows()
        {
            var io = context.GetService<IIOHelper>();
            // Three nested levels, none of which exists yet.
            var target = new DirectoryInfo(Path.Combine(folder, "a", "b", "c"));

            io.CheckOrCreatePath(target);

            Assert.True(Directory.Exists(target.FullName));
            Assert.True(io.CanWrite(target));
            Assert.True(io.CanCreateFolder(target));
            // CanWrite is false for a folder that does not exist.
            Assert.False(io.CanWrite(new DirectoryInfo(Path.Combine(folder, "missing"))));
            // The permission checks leave no files or folders behind in the target.
            Assert.Empty(Directory.GetFileSystemEntries(target.FullName));
        }
    }
}
