// Stand-in data of the IXDELIO web service, kept in a data folder:
//   catalogue/classes.json    ETIM classes with their modelling class and features (seed)
//   catalogue/products.json   products with their feature values (seed)
//   catalogue/standards.json  standards, id to name (seed)
//   accounts.json             users of the password grant (seed)
//   update/version.txt        the version file of the update check (seed)
//   content/<key>/key.json    published content: one folder per content key (application and
//                             version, ETIM class and model class with versions, type, language)
//                             with its versions; content/<key>/<major>.<minor>.<ext> the files
//   filters/, blobs/, validations.json, registrations.json, bimready.json   written at run time
// A publish adds a minor version per content key (0.1 for a new key); a release adds the next
// major version (x.0) of the latest one and marks it current.
using System.Text.Json.Nodes;

namespace ContentServer
{
    internal sealed class Store
    {
        private readonly object gate = new object();
        private readonly string folder;
        private readonly List<JsonObject> classes;
        private readonly List<JsonObject> products;
        private readonly List<ContentEntry> entries = new List<ContentEntry>();

        public Store(string folder)
        {
            this.folder = folder;
            classes = ReadList(Path.Combine(folder, "catalogue", "classes.json"));
            products = ReadList(Path.Combine(folder, "catalogue", "products.json"));
            var contentFolder = Path.Combine(folder, "content");
            if (Directory.Exists(contentFolder))
            {
                foreach (var keyFile in Directory.GetFiles(contentFolder, "key.json", SearchOption.AllDirectories))
                {
                    entries.Add(ContentEntry.Load(keyFile));
                }
            }
        }

        /// <summary>
        /// Fills a data folder without a catalogue with the seed data shipped with the program.
        /// </summary>
        public static void Seed(string seedFolder, string dataFolder)
        {
            if (File.Exists(Path.Combine(dataFolder, "catalogue", "classes.json")) || !Directory.Exists(seedFolder))
            {
                Directory.CreateDirectory(dataFolder);
                return;
            }

            foreach (var file in Directory.GetFiles(seedFolder, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(dataFolder, Path.GetRelativePath(seedFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, false);
            }
        }

        #region Catalogue

        public List<JsonObject> FindProducts(string query, string filter)
        {
            var classFilter = (filter ?? string.Empty).Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return products.Select(product => Product(Json.Text(product, "ProductId")))
                           .Where(product => classFilter.Length == 0 || classFilter.Any(code => code.Equals(Json.Text(product, "EtimClassCode"), StringComparison.OrdinalIgnoreCase) ||
                                                                                                code.Equals(Json.Text(product, "ModellingClassCode"), StringComparison.OrdinalIgnoreCase)))
                           .Where(product => string.IsNullOrWhiteSpace(query) || query.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(word => SearchText(product).Contains(word, StringComparison.OrdinalIgnoreCase)))
                           .ToList();
        }

        /// <summary>
        /// A catalogue product as the client reads it: the class data, and every feature of its
        /// class with the product's value (or an empty value), then the product data.
        /// </summary>
        public JsonObject Product(string productId, bool excludeFeatures = false)
        {
            var seed = products.FirstOrDefault(product => Json.Text(product, "ProductId") == productId);
            if (seed == null)
            {
                return null;
            }

            var product = Structure(Json.Text(seed, "EtimClassCode"), Json.Text(seed, "ModellingClassCode")) ?? new JsonObject();
            var values = seed["Values"]?.AsArray() ?? new JsonArray();
            var properties = new JsonArray();
            if (!excludeFeatures)
            {
                foreach (var property in product["Properties"]?.AsArray() ?? new JsonArray())
                {
                    var copy = (JsonObject)Json.Copy(property);
                    var value = values.FirstOrDefault(item => Json.Text(item, "Code") == Json.Text(property, "Code") && Json.Text(item, "PortCode") == Json.Text(property, "PortCode"));
                    copy["Value"] = Json.Copy(value?["Value"]) ?? new JsonObject();
                    properties.Add(copy);
                }
            }

            foreach (var value in values.Where(item => Json.Text(item, "Code")?.StartsWith("uob_prod_", StringComparison.OrdinalIgnoreCase) == true))
            {
                var code = Json.Text(value, "Code");
                properties.Add(new JsonObject
                {
                    ["Code"] = code,
                    ["PortCode"] = 0,
                    ["Type"] = "A",
                    ["Description"] = code.Substring("uob_prod_".Length),
                    ["IsEtimFeature"] = false,
                    ["IsModellingFeature"] = false,
                    ["Value"] = Json.Copy(value["Value"]) ?? new JsonObject(),
                    ["UserDefinedValue"] = new JsonObject()
                });
            }

            product["Id"] = productId;
            product["ProductId"] = long.Parse(productId);
            product["Name"] = Json.Text(seed, "Name");
            product["Properties"] = properties;
            return product;
        }

        public IResult EtimStructure(string classCode, string modelClassCode)
        {
            var structure = Structure(classCode, modelClassCode);
            return structure == null ? Json.Error(404, $"No ETIM class {classCode} with modelling class {modelClassCode}.") : Json.Ok(structure);
        }

        public JsonArray ProductValues(JsonObject filter)
        {
            var excludeFeatures = Json.Text(filter, "ExcludeFeatures") == "true";
            var ids = filter["ProductIds"]?.AsArray() ?? new JsonArray();
            return new JsonArray(ids.Select(id => Product(id?.ToJsonString(), excludeFeatures)).Where(product => product != null).ToArray());
        }

        public JsonNode Standards() => Json.Parse(ReadText(Path.Combine(folder, "catalogue", "standards.json")) ?? "{}");

        public IResult SetBimReady(JsonObject information)
        {
            lock (gate)
            {
                var file = Path.Combine(folder, "bimready.json");
                var all = Json.Parse(ReadText(file) ?? "{}").AsObject();
                foreach (var (productId, ready) in information)
                {
                    all[productId] = Json.Copy(ready);
                }

                File.WriteAllText(file, all.ToJsonString(Json.Options));
            }

            return Results.NoContent();
        }

        private JsonObject Structure(string classCode, string modelClassCode)
        {
            var etimClass = classes.FirstOrDefault(item => string.Equals(Json.Text(item, "ClassCode"), classCode, StringComparison.OrdinalIgnoreCase) &&
                                                           (string.IsNullOrEmpty(modelClassCode) || string.Equals(Json.Text(item, "ModellingClassCode"), modelClassCode, StringComparison.OrdinalIgnoreCase)));
            if (etimClass == null)
            {
                return null;
            }

            var properties = new JsonArray();
            foreach (var feature in etimClass["Features"]?.AsArray() ?? new JsonArray())
            {
                var property = (JsonObject)Json.Copy(feature);
                property["Value"] = new JsonObject();
                property["UserDefinedValue"] = new JsonObject();
                properties.Add(property);
            }

            return new JsonObject
            {
                ["EtimClassCode"] = Json.Text(etimClass, "ClassCode"),
                ["EtimClassCodeVersion"] = Json.Text(etimClass, "ClassCodeVersion"),
                ["EtimClassDescription"] = Json.Text(etimClass, "Description"),
                ["ModellingClassCode"] = Json.Text(etimClass, "ModellingClassCode"),
                ["ModellingClassCodeVersion"] = Json.Text(etimClass, "ModellingClassCodeVersion"),
                ["ModellingClassDescription"] = Json.Text(etimClass, "ModellingClassDescription"),
                ["Properties"] = properties
            };
        }

        private static string SearchText(JsonObject product)
        {
            var texts = new List<string> { Json.Text(product, "Name"), Json.Text(product, "EtimClassCode"), Json.Text(product, "EtimClassDescription"), Json.Text(product, "ModellingClassCode") };
            texts.AddRange((product["Properties"]?.AsArray() ?? new JsonArray()).Select(property => Json.Text(property, "Value", "Description")));
            return string.Join(" ", texts.Where(text => text != null));
        }

        #endregion

        #region Filters

        public JsonObject Filter(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Any(character => !char.IsLetterOrDigit(character)))
            {
                return null;
            }

            var text = ReadText(Path.Combine(folder, "filters", id + ".json"));
            return text == null ? null : Json.Parse(text).AsObject();
        }

        public string SaveFilter(JsonObject filter)
        {
            var id = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(folder, "filters"));
            File.WriteAllText(Path.Combine(folder, "filters", id + ".json"), filter.ToJsonString(Json.Options));
            return id;
        }

        public IResult AddFilter(JsonObject filter)
        {
            if (filter["CADProducts"] is not JsonArray selected || selected.Count == 0)
            {
                return Json.Error(400, "The selection holds no products.");
            }

            if (selected.Any(product => string.IsNullOrEmpty(Json.Text(product, "EtimClassCode")) || string.IsNullOrEmpty(Json.Text(product, "ModellingClassCode"))))
            {
                return Json.Error(400, "Every product of the selection needs an ETIM class and a modelling class.");
            }

            return Json.Ok(new JsonObject { ["Id"] = SaveFilter(filter) });
        }

        public IResult GetFilter(string id)
        {
            var filter = Filter(id);
            return filter == null ? Json.Error(404, $"There is no selection {id}.") : Json.Ok(filter);
        }

        #endregion

        #region Content

        public IResult Publish(JsonObject publication)
        {
            if (publication["Metadata"] is not JsonArray metadata || metadata.Count == 0)
            {
                return Json.Error(422, "The publication holds no metadata.");
            }

            foreach (var item in metadata)
            {
                foreach (var field in new[] { new[] { "Application", "Name" }, new[] { "Etim", "ClassCode" }, new[] { "Etim", "ModelCode" }, new[] { "Type" }, new[] { "LanguageCode" }, new[] { "FileExtension" } })
                {
                    if (string.IsNullOrWhiteSpace(Json.Text(item, field)))
                    {
                        return Json.Error(422, $"The metadata lacks {string.Join(".", field)}.");
                    }
                }
            }

            byte[] content;
            try
            {
                content = Convert.FromBase64String(Json.Text(publication, "Content") ?? string.Empty);
            }
            catch (FormatException)
            {
                return Json.Error(400, "The content is not base64.");
            }

            lock (gate)
            {
                foreach (JsonObject item in metadata)
                {
                    var key = ContentKey.From(item);
                    var entry = entries.FirstOrDefault(candidate => candidate.Key.SameAs(key));
                    if (entry == null)
                    {
                        entry = new ContentEntry(Path.Combine(folder, "content", Guid.NewGuid().ToString("N")), key);
                        entries.Add(entry);
                    }

                    var latest = entry.Latest;
                    entry.Add(latest == null ? 0 : latest.Major, latest == null ? 1 : latest.Minor + 1, (JsonObject)Json.Copy(item), content, null, false);
                }
            }

            return Json.Ok(new JsonObject { ["Id"] = Guid.NewGuid().ToString() });
        }

        public JsonObject Versions(JsonObject request)
        {
            var key = ContentKey.From(request);
            lock (gate)
            {
                var entry = entries.Where(candidate => candidate.Key.Matches(key, true) && candidate.Latest != null)
                                   .OrderByDescending(candidate => candidate.Latest.ChangeDate)
                                   .FirstOrDefault();
                var versions = new JsonArray();
                JsonNode current = null;
                foreach (var version in entry?.Versions.OrderByDescending(version => version.Major).ThenByDescending(version => version.Minor) ?? Enumerable.Empty<ContentVersion>())
                {
                    versions.Add(entry.VersionNode(version));
                    if (version.Current && current == null)
                    {
                        current = entry.VersionNode(version);
                    }
                }

                return new JsonObject { ["current"] = current, ["versions"] = versions };
            }
        }

        public IResult Release(JsonObject request)
        {
            var key = ContentKey.From(request);
            var comments = Json.Text(request, "Comments");
            lock (gate)
            {
                var released = entries.Where(candidate => candidate.Key.Matches(key, true) && candidate.Latest != null).ToList();
                if (released.Count == 0)
                {
                    return Json.Error(404, "There is no published version of this content to release.");
                }

                foreach (var entry in released)
                {
                    var latest = entry.Latest;
                    entry.Add(entry.Versions.Max(version => version.Major) + 1, 0, (JsonObject)Json.Copy(latest.Metadata), File.ReadAllBytes(entry.FileOf(latest)), comments, true);
                }
            }

            return Results.NoContent();
        }

        public IResult Download(JsonObject request)
        {
            var key = ContentKey.From(request);
            var major = Json.Number(request, "MajorVersion", -1);
            var minor = Json.Number(request, "MinorVersion", 0);
            lock (gate)
            {
                var found = entries.Where(entry => entry.Key.Matches(key, true))
                                   .SelectMany(entry => entry.Versions.Where(version => Allowed(version, major, minor)).Select(version => (entry, version)))
                                   .OrderByDescending(pair => pair.version.Major).ThenByDescending(pair => pair.version.Minor).ThenByDescending(pair => pair.version.ChangeDate)
                                   .FirstOrDefault();
                if (found.entry == null)
                {
                    return Json.Error(404, "No content matches the request.");
                }

                var metadata = found.version.Metadata;
                var extension = Json.Text(metadata, "FileExtension");
                var baseName = Json.Text(metadata, "BaseFilename");
                if (string.IsNullOrWhiteSpace(baseName))
                {
                    baseName = $"{Json.Text(metadata, "Etim", "ClassCode")}_{Json.Text(metadata, "Etim", "ModelCode")}";
                }

                var fileName = baseName.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase) ? baseName : baseName + "." + extension;
                return Json.Ok(new JsonObject
                {
                    ["Filename"] = fileName,
                    ["ContentVersion"] = found.entry.VersionNode(found.version),
                    ["Content"] = Convert.ToBase64String(File.ReadAllBytes(found.entry.FileOf(found.version)))
                });
            }
        }

        /// <summary>
        /// Metadata for each criterion: every content key that matches its application and ETIM
        /// codes in its language, with the newest allowed version only, or all allowed versions.
        /// </summary>
        public JsonArray MetadataForCriteria(JsonArray criteria, bool latestOnly)
        {
            var result = new JsonArray();
            lock (gate)
            {
                var seen = new HashSet<(ContentEntry, ContentVersion)>();
                foreach (var criterion in criteria)
                {
                    var identifier = criterion?["Identifier"];
                    var options = criterion?["Options"];
                    var key = new ContentKey(Json.Text(identifier, "Application", "Name"), Json.Text(identifier, "Application", "Version"),
                                             Json.Text(identifier, "ETIM", "ClassCode"), Json.Text(identifier, "ETIM", "ClassCodeVersion"),
                                             Json.Text(identifier, "ETIM", "ModelCode"), Json.Text(identifier, "ETIM", "ModelCodeVersion"),
                                             null, Json.Text(options, "LanguageCode") ?? "nl");
                    var major = Json.Number(options, "MajorVersion", -1);
                    var minor = Json.Number(options, "MinorVersion", 0);
                    foreach (var entry in entries.Where(entry => entry.Key.Matches(key, false)))
                    {
                        var allowed = entry.Versions.Where(version => Allowed(version, major, minor)).OrderByDescending(version => version.Major).ThenByDescending(version => version.Minor).ToList();
                        foreach (var version in latestOnly ? allowed.Take(1) : allowed)
                        {
                            if (seen.Add((entry, version)))
                            {
                                result.Add(Json.Copy(version.Metadata));
                            }
                        }
                    }
                }
            }

            return result;
        }

        public JsonArray MetadataByDate(IQueryCollection query)
        {
            var key = new ContentKey(query["application"], query["applicationVersion"], null, null, null, null, null, query["languageCode"].ToString() is { Length: > 0 } language ? language : "nl");
            var minor = query["includeMinorVersion"] == "true" ? -1 : 0;
            var after = DateTime.TryParse(query["afterChangeDate"], null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var date) ? date : DateTime.MinValue;
            var result = new JsonArray();
            lock (gate)
            {
                foreach (var entry in entries.Where(entry => entry.Key.Matches(key, false)))
                {
                    var version = entry.Versions.Where(candidate => Allowed(candidate, -1, minor)).OrderByDescending(candidate => candidate.Major).ThenByDescending(candidate => candidate.Minor).FirstOrDefault();
                    if (version != null && version.ChangeDate > after)
                    {
                        result.Add(Json.Copy(version.Metadata));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Major -1 allows any major version; minor -1 any minor version, otherwise only that minor
        /// version (0 = released versions only).
        /// </summary>
        private static bool Allowed(ContentVersion version, int major, int minor) =>
            (major < 0 || version.Major == major) && (minor < 0 || version.Minor == minor);

        #endregion

        #region Validation, registration, update

        public IResult AddValidation(JsonObject request)
        {
            if (string.IsNullOrWhiteSpace(Json.Text(request, "ProjectId")))
            {
                return Json.Error(422, "A validation request needs a project id.");
            }

            var ticket = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
            request["TicketNumber"] = ticket;
            request["RequestDate"] = DateTime.UtcNow.ToString("o");
            request["Status"] = 0;
            request.Remove("AccessToken");
            lock (gate)
            {
                var all = Validations();
                all.Add(request);
                SaveValidations(all);
            }

            return Json.Ok(new JsonObject { ["Id"] = ticket });
        }

        public JsonArray FindValidations(IQueryCollection query)
        {
            lock (gate)
            {
                return new JsonArray(Validations().Where(request => ValidationMatches(request, query)).Select(Json.Copy).ToArray());
            }
        }

        public bool DeleteValidations(IQueryCollection query)
        {
            lock (gate)
            {
                var all = Validations();
                var matching = all.Where(request => ValidationMatches(request, query)).ToList();
                foreach (var request in matching)
                {
                    all.Remove(request);
                }

                SaveValidations(all);
                return matching.Count > 0;
            }
        }

        /// <summary>
        /// Queues the requests: they go to InProgress. This stand-in has no validation engine, so
        /// they stay there.
        /// </summary>
        public IResult StartValidation(IQueryCollection query)
        {
            lock (gate)
            {
                var all = Validations();
                var matching = all.Where(request => ValidationMatches(request, query)).ToList();
                if (matching.Count == 0)
                {
                    return Json.Error(404, "No validation request matches.");
                }

                foreach (var request in matching)
                {
                    request["Status"] = 1;
                }

                SaveValidations(all);
                return Results.Accepted();
            }
        }

        public IResult AddBlob(string text)
        {
            try
            {
                Json.Parse(text);
            }
            catch (System.Text.Json.JsonException)
            {
                return Json.Error(422, "The file is not JSON.");
            }

            var id = Guid.NewGuid();
            Directory.CreateDirectory(Path.Combine(folder, "blobs"));
            File.WriteAllText(Path.Combine(folder, "blobs", id + ".json"), text);
            return Json.Ok(new JsonObject { ["Id"] = id.ToString() });
        }

        public IResult GetBlob(string id)
        {
            var text = Guid.TryParse(id, out var guid) ? ReadText(Path.Combine(folder, "blobs", guid + ".json")) : null;
            return text == null ? Json.Error(404, $"There is no file {id}.") : Results.Text(text, "application/json");
        }

        public IResult Register(JsonObject registration)
        {
            if (string.IsNullOrWhiteSpace(Json.Text(registration, "Email")) || string.IsNullOrWhiteSpace(Json.Text(registration, "Name")))
            {
                return Json.Error(400, "A registration needs a name and an e-mail address.");
            }

            registration["ReceivedAt"] = DateTime.UtcNow.ToString("o");
            lock (gate)
            {
                var file = Path.Combine(folder, "registrations.json");
                var all = Json.Parse(ReadText(file) ?? "[]").AsArray();
                all.Add(registration);
                File.WriteAllText(file, all.ToJsonString(Json.Options));
            }

            return Results.NoContent();
        }

        public IResult UpdateVersion()
        {
            var text = ReadText(Path.Combine(folder, "update", "version.txt"));
            return text == null ? Results.NotFound() : Results.Text(text.Trim(), "text/plain");
        }

        private static bool ValidationMatches(JsonNode request, IQueryCollection query)
        {
            foreach (var (parameter, field) in new[] { ("projectId", "ProjectId"), ("projectName", "ProjectName"), ("ticketNumber", "TicketNumber") })
            {
                var wanted = query[parameter].ToString();
                if (!string.IsNullOrEmpty(wanted) && !string.Equals(wanted, Json.Text(request, field), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        private JsonArray Validations() => Json.Parse(ReadText(Path.Combine(folder, "validations.json")) ?? "[]").AsArray();

        private void SaveValidations(JsonArray all) => File.WriteAllText(Path.Combine(folder, "validations.json"), all.ToJsonString(Json.Options));

        #endregion

        private static string ReadText(string file) => File.Exists(file) ? File.ReadAllText(file) : null;

        private static List<JsonObject> ReadList(string file) =>
            (Json.Parse(ReadText(file) ?? "[]")?.AsArray() ?? new JsonArray()).OfType<JsonObject>().ToList();
    }

    /// <summary>
    /// What content is published for. Stored values may list several values separated by '|'
    /// (e.g. application versions "2022|2023"); a requested value matches when it is one of them.
    /// </summary>
    internal sealed record ContentKey(string Application, string ApplicationVersion, string ClassCode, string ClassCodeVersion, string ModelCode, string ModelCodeVersion, string Type, string LanguageCode)
    {
        public static ContentKey From(JsonNode node) =>
            new ContentKey(Json.Text(node, "Application", "Name"), Json.Text(node, "Application", "Version"),
                           Json.Text(node, "Etim", "ClassCode"), Json.Text(node, "Etim", "ClassCodeVersion"),
                           Json.Text(node, "Etim", "ModelCode"), Json.Text(node, "Etim", "ModelCodeVersion"),
                           Json.Text(node, "Type"), Json.Text(node, "LanguageCode") ?? "nl");

        public JsonObject ToNode() => new JsonObject
        {
            ["Application"] = new JsonObject { ["Name"] = Application, ["Version"] = ApplicationVersion },
            ["Etim"] = new JsonObject { ["ClassCode"] = ClassCode, ["ClassCodeVersion"] = ClassCodeVersion, ["ModelCode"] = ModelCode, ["ModelCodeVersion"] = ModelCodeVersion },
            ["Type"] = Type,
            ["LanguageCode"] = LanguageCode
        };

        public bool SameAs(ContentKey other) =>
            Same(Application, other.Application) && Same(ApplicationVersion, other.ApplicationVersion) && Same(ClassCode, other.ClassCode) &&
            Same(ClassCodeVersion, other.ClassCodeVersion) && Same(ModelCode, other.ModelCode) && Same(ModelCodeVersion, other.ModelCodeVersion) &&
            Same(Type, other.Type) && Same(LanguageCode, other.LanguageCode);

        /// <summary>
        /// Whether this stored key serves the request; empty requested values match anything, and
        /// the type counts only when asked for.
        /// </summary>
        public bool Matches(ContentKey request, bool withType) =>
            Holds(Application, request.Application) && Holds(ApplicationVersion, request.ApplicationVersion) && Holds(ClassCode, request.ClassCode) &&
            Holds(ClassCodeVersion, request.ClassCodeVersion) && Holds(ModelCode, request.ModelCode) && Holds(ModelCodeVersion, request.ModelCodeVersion) &&
            Holds(LanguageCode, request.LanguageCode) && (!withType || Holds(Type, request.Type));

        public static string Last(string listed) => (listed ?? string.Empty).Split('|').Last().Trim();

        private static bool Same(string left, string right) => string.Equals(left ?? string.Empty, right ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        private static bool Holds(string stored, string requested) =>
            string.IsNullOrEmpty(requested) || Same(stored, requested) ||
            (stored ?? string.Empty).Split('|').Any(value => Same(value.Trim(), requested.Trim()));
    }

    internal sealed class ContentVersion
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public bool Current { get; set; }

        public string Comments { get; set; }

        public DateTime ChangeDate { get; set; }

        public string File { get; set; }

        public JsonObject Metadata { get; set; }
    }

    /// <summary>
    /// One content key with its versions, kept in its own folder as key.json and one file per
    /// version.
    /// </summary>
    internal sealed class ContentEntry
    {
        private readonly string folder;

        public ContentEntry(string folder, ContentKey key)
        {
            this.folder = folder;
            Key = key;
        }

        public ContentKey Key { get; }

        public List<ContentVersion> Versions { get; } = new List<ContentVersion>();

        public ContentVersion Latest => Versions.OrderByDescending(version => version.Major).ThenByDescending(version => version.Minor).FirstOrDefault();

        public static ContentEntry Load(string keyFile)
        {
            var node = Json.Parse(System.IO.File.ReadAllText(keyFile));
            var entry = new ContentEntry(Path.GetDirectoryName(keyFile), ContentKey.From(node["Key"]));
            foreach (var version in node["Versions"]?.AsArray() ?? new JsonArray())
            {
                entry.Versions.Add(new ContentVersion
                {
                    Major = Json.Number(version, "Major", 0),
                    Minor = Json.Number(version, "Minor", 0),
                    Current = Json.Text(version, "Current") == "true",
                    Comments = Json.Text(version, "Comments"),
                    ChangeDate = DateTime.TryParse(Json.Text(version, "ChangeDate"), null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var date) ? date : DateTime.MinValue,
                    File = Json.Text(version, "File"),
                    Metadata = version["Metadata"] as JsonObject ?? new JsonObject()
                });
            }

            return entry;
        }

        public string FileOf(ContentVersion version) => Path.Combine(folder, version.File);

        public void Add(int major, int minor, JsonObject metadata, byte[] content, string comments, bool current)
        {
            var extension = new string((Json.Text(metadata, "FileExtension") ?? "bin").Where(char.IsLetterOrDigit).ToArray());
            var now = DateTime.UtcNow;
            metadata["Version"] = $"{major}.{minor}";
            metadata["ChangeDate"] = now.ToString("o");
            var version = new ContentVersion { Major = major, Minor = minor, Current = current, Comments = comments, ChangeDate = now, File = $"{major}.{minor}.{extension}", Metadata = metadata };
            if (current)
            {
                Versions.ForEach(other => other.Current = false);
            }

            Versions.Add(version);
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllBytes(FileOf(version), content);
            Save();
        }

        /// <summary>
        /// A version as the client reads it (CADContentVersion, lowercase names).
        /// </summary>
        public JsonObject VersionNode(ContentVersion version) => new JsonObject
        {
            ["cadversion"] = ContentKey.Last(Key.ApplicationVersion),
            ["etimclassversion"] = int.TryParse(ContentKey.Last(Key.ClassCodeVersion), out var classVersion) ? classVersion : 1,
            ["modelclassversion"] = int.TryParse(ContentKey.Last(Key.ModelCodeVersion), out var modelVersion) ? modelVersion : 1,
            ["languagecode"] = Key.LanguageCode,
            ["major"] = version.Major,
            ["minor"] = version.Minor
        };

        private void Save()
        {
            var versions = new JsonArray();
            foreach (var version in Versions)
            {
                versions.Add(new JsonObject
                {
                    ["Major"] = version.Major,
                    ["Minor"] = version.Minor,
                    ["Current"] = version.Current,
                    ["Comments"] = version.Comments,
                    ["ChangeDate"] = version.ChangeDate.ToString("o"),
                    ["File"] = version.File,
                    ["Metadata"] = Json.Copy(version.Metadata)
                });
            }

            System.IO.File.WriteAllText(Path.Combine(folder, "key.json"), new JsonObject { ["Key"] = Key.ToNode(), ["Versions"] = versions }.ToJsonString(Json.Options));
        }
    }
}
