/*
 * Tests the SDK's IUOLClient against the content server fixture. The tests cover publishing,
 * version lists, releasing and downloading content, current-metadata queries and the ETIM
 * structure lookup. A new client is created and initialized for each test. Each content test uses
 * a random class code, so data the shared server keeps from other tests or runs cannot match.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXDELIO.Models;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    [Collection(ContentServerCollection.Name)]
    public class ContentTests
    {
        private readonly ContentServerFixture server;
        private readonly IUOLClient client;

        public ContentTests(ContentServerFixture server)
        {
            this.server = server;
            // The client comes from the SDK context built for the fixture's server, and Initialize
            // runs before any other call.
            client = Sdk.Context(server).GetService<IUOLClient>();
            client.Initialize();
        }

        [Fact]
        public void PublishedContentIsVersionedReleasedAndDownloaded()
        {
            // A six-character random suffix gives a class code unique to this test.
            var etim = new ETIM { ClassCode = "EC" + Guid.NewGuid().ToString("N").Substring(0, 6), ModelCode = "MC000101" };
            var application = new CADApplication { Name = "Revit", Version = "2023" };
            // Both publishes carry the same metadata, so the second becomes a newer draft of the
            // same content; Wait blocks until each publish completes.
            client.PublishContentAsync(Stream("first"), new[] { Metadata(etim, "2022|2023") }).Wait();
            client.PublishContentAsync(Stream("second"), new[] { Metadata(etim, "2022|2023") }).Wait();

            // Queried for application version 2023, one of the versions the content was published
            // for.
            var versions = client.GetCadContentVersionsAsync(application, etim, "Template", null).Result;
            // Before any release there is no current version, and the drafts are listed newest
            // first, ending in major 0 with minors 2 and 1.
            Assert.Null(versions.Current);
            Assert.Equal(new[] { "nl.1.1.2023.0.2", "nl.1.1.2023.0.1" }, versions.Versions.Select(version => version.Version));
            // Minor 0 asks for released content only, and nothing has been released yet.
            Assert.False(client.DownloadCadContentAsync(application, etim, "Template", "nl", -1, 0).Result.Exists);

            // The release names the language in upper case, yet the nl content is released,
            // becoming major 1 minor 0.
            client.ReleaseContentAsync(application, etim, "first release", "Template", "NL").Wait();

            Assert.Equal("nl.1.1.2023.1.0", client.GetCadContentVersionsAsync(application, etim, "Template").Result.Current.Version);
            var released = client.DownloadCadContentAsync(application, etim, "Template", "nl", -1, 0).Result;
            // The file name is the metadata's BaseFilename joined with its FileExtension.
            Assert.Equal("Valve.rfa", released.Filename);
            Assert.Equal(1, released.ContentVersion.MajorVersion);
            // The released content is the last published draft.
            Assert.Equal("second", new StreamReader(released.CadByteStream).ReadToEnd());
            // Only Template content exists, so a Family download finds nothing even with -1 for
            // both versions.
            Assert.False(client.DownloadCadContentAsync(application, etim, "Family", "nl", -1, -1).Result.Exists);
        }

        [Fact]
        public void CurrentMetadataIsTheNewestAllowedVersionPerCriterion()
        {
            var etim = new ETIM { ClassCode = "EC" + Guid.NewGuid().ToString("N").Substring(0, 6), ModelCode = "MC000210" };
            // A pipe-separated class code publishes under each listed code, so a query by the
            // random code alone finds the content.
            var published = new ETIM { ClassCode = "EC000001|" + etim.ClassCode, ModelCode = etim.ModelCode };
            client.PublishContentAsync(Stream("draft"), new[] { Metadata(published, "2023") }).Wait();
            client.ReleaseContentAsync(new CADApplication { Name = "Revit", Version = "2023" }, published, null, "Template").Wait();
            // This draft follows the release and becomes version 1.1.
            client.PublishContentAsync(Stream("draft 2"), new[] { Metadata(published, "2023") }).Wait();

            IEnumerable<CADMetadata> Current(string classCode, int minorVersion) => client.GetMetadataCurrentAsync(new[]
            {
                new CADMetadataCriteria
                {
                    Identifier = new CADMetadataIdentifier { Application = new CADApplication { Name = "Revit", Version = "2023" }, ETIM = new ETIM { ClassCode = classCode, ModelCode = etim.ModelCode } },
                    Options = new CADMetadataIdentifierOptions { MajorVersion = -1, MinorVersion = minorVersion, LanguageCode = "nl" }
                }
            }).Result;

            // Minor 0 gives the released 1.0, while minor -1 admits the later draft 1.1.
            Assert.Equal("1.0", Assert.Single(Current(etim.ClassCode, 0)).Version);
            var withMinors = Assert.Single(Current(etim.ClassCode, -1));
            Assert.Equal("1.1", withMinors.Version);
            Assert.Equal("Valve", withMinors.BaseFilename);
            // An unknown class code gives an empty result, not an error.
            Assert.Empty(Current("EC999999", -1));
        }

        [Fact]
        public void EtimStructureListsTheClassFeaturesOrIsNull()
        {
            var structure = client.GetEtimStructureAsync("EC010101", "MC000101", "en").Result;

            Assert.Equal("Ball valve", structure.EtimClassDescription);
            Assert.Contains(structure.Properties, property => property.Code == "EF002169" && property.Type == "R" && property.UnitAbbreviation == "°C");
            // An unknown class gives null; the language argument is left at its default here.
            Assert.Null(client.GetEtimStructureAsync("EC999999", "MC000101").Result);
        }

        /// <summary>
        /// UTF-8 bytes, so the downloaded text reads back unchanged.
        /// </summary>
        private static MemoryStream Stream(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// The application version holds a pipe-separated list of Revit versions; ParameterInfo is
        /// an empty JSON array.
        /// </summary>
        private static CADMetadata Metadata(ETIM etim, string applicationVersions) => new CADMetadata
        {
            Application = new CADApplication { Name = "Revit", Version = applicationVersions },
            Etim = etim,
            BaseFilename = "Valve",
            FileExtension = "rfa",
            LanguageCode = "nl",
            Type = "Template",
            ParameterInfo = "[]"
        };
    }
}
