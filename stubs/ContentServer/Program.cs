// Stand-in for the IXDELIO web service and what stands behind it: the content service routes that
// IXDELIOClient calls (under /api), the search pages of the ETIM picker and the edit dialog
// (/search), a plain sign-in (/OAuth/Authorize, /OAuth/Token), the registration route
// (/registration) and the update version file (/update/version.txt).
// Usage: dotnet ContentServer.dll <port> <data folder>. It listens on 127.0.0.1 only. An empty
// data folder is first filled with the seed catalogue shipped beside the program.
using System.Text.Json;
using System.Text.Json.Nodes;
using ContentServer;

if (args.Length < 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("Usage: ContentServer <port> <data folder>");
    return 2;
}

var dataFolder = Path.GetFullPath(args[1]);
Store.Seed(Path.Combine(AppContext.BaseDirectory, "data"), dataFolder);

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSingleton(new Store(dataFolder));
builder.Services.AddSingleton<SignIn>();
var app = builder.Build();

var store = app.Services.GetRequiredService<Store>();
var signIn = app.Services.GetRequiredService<SignIn>();
signIn.LoadAccounts(Path.Combine(dataFolder, "accounts.json"));

// Every content route but the service information needs a token issued by this server.
app.Use(async (context, next) =>
{
    var path = context.Request.Path;
    if (path.StartsWithSegments("/api") && !path.StartsWithSegments("/api/info"))
    {
        var header = context.Request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        if (signIn.UserOf(token) == null)
        {
            context.Response.StatusCode = 401;
            await context.Response.WriteAsync("The access token is missing, unknown or expired.");
            return;
        }
    }

    await next();
});

string Origin(HttpRequest request) => $"{request.Scheme}://{request.Host}";

// Service information (anonymous): where the sign-in, its redirect and the search page are.
app.MapGet("/api/info", (HttpRequest request) => Json.Ok(new JsonObject
{
    ["AuthorizationServerUrl"] = Origin(request),
    ["RedirectUrl"] = Origin(request) + "/signin-callback",
    ["SearchUrl"] = Origin(request) + "/search"
}));

// Sign-in.
app.MapGet("/OAuth/Authorize", (HttpRequest request) => signIn.Authorize(request));
app.MapPost("/OAuth/Token", async (HttpRequest request) => signIn.Token(await request.ReadFormAsync()));
app.MapGet("/signin-callback", () => Html.Page("Signed in", "<p>You are signed in. This window can be closed.</p>"));
app.MapGet("/search/Account/Logout", () => Html.Page("Signed out", "<p>You are signed out.</p>"));

// Search pages of the ETIM picker (interface=96) and the edit dialog (interface=32).
app.MapGet("/search", (HttpRequest request) => SearchPages.Search(request, signIn, store));
app.MapGet("/search/select", (HttpRequest request) => SearchPages.Select(request, signIn, store));
app.MapGet("/search/remove", (HttpRequest request) => SearchPages.Remove(request, signIn, store));

// Metadata and content.
app.MapPost("/api/metadata/current", async (HttpRequest request) => Json.Ok(store.MetadataForCriteria(await Json.ReadArray(request), latestOnly: true)));
app.MapPost("/api/metadata", async (HttpRequest request) => Json.Ok(store.MetadataForCriteria(await Json.ReadArray(request), latestOnly: false)));
app.MapGet("/api/metadata", (HttpRequest request) => Json.Ok(store.MetadataByDate(request.Query)));
app.MapPost("/api/content", async (HttpRequest request) => store.Publish(await Json.ReadObject(request)));
app.MapPost("/api/content/versions", async (HttpRequest request) => Json.Ok(store.Versions(await Json.ReadObject(request))));
app.MapPost("/api/content/release", async (HttpRequest request) => store.Release(await Json.ReadObject(request)));
app.MapPost("/api/content/download", async (HttpRequest request) => store.Download(await Json.ReadObject(request)));
app.MapGet("/api/content/authorized", () => Json.Ok(new JsonObject { ["Authorized"] = true }));

// Product data, filters and standards.
app.MapGet("/api/etim/structure", (HttpRequest request) => store.EtimStructure(request.Query["classCode"], request.Query["modelClassCode"]));
app.MapPost("/api/products/values", async (HttpRequest request) => Json.Ok(store.ProductValues(await Json.ReadObject(request))));
app.MapPost("/api/products/bimready", async (HttpRequest request) => store.SetBimReady(await Json.ReadObject(request)));
app.MapGet("/api/standards", () => Json.Ok(store.Standards()));
app.MapPost("/api/filters", async (HttpRequest request) => store.AddFilter(await Json.ReadObject(request)));
app.MapGet("/api/filters", (HttpRequest request) => store.GetFilter(request.Query["id"]));

// Validation requests and their files.
app.MapPost("/api/validations", async (HttpRequest request) => store.AddValidation(await Json.ReadObject(request)));
app.MapGet("/api/validations", (HttpRequest request) => Json.Ok(store.FindValidations(request.Query)));
app.MapDelete("/api/validations", (HttpRequest request) => Json.Ok(new JsonObject { ["Deleted"] = store.DeleteValidations(request.Query) }));
app.MapPost("/api/validations/start", (HttpRequest request) => store.StartValidation(request.Query));
app.MapPost("/api/validations/blobs", async (HttpRequest request) => store.AddBlob(await new StreamReader(request.Body).ReadToEndAsync()));
app.MapGet("/api/validations/blobs/{id}", (string id) => store.GetBlob(id));

// Registration and the update version file.
app.MapPost("/registration", async (HttpRequest request) => store.Register(await Json.ReadObject(request)));
app.MapGet("/update/version.txt", () => store.UpdateVersion());

Console.WriteLine($"Content server listening on http://127.0.0.1:{port} with data in {dataFolder}");
app.Run();
return 0;

namespace ContentServer
{
    /// <summary>
    /// JSON in and out: names as the .NET client writes them (PascalCase), read without regard to
    /// case.
    /// </summary>
    internal static class Json
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNamingPolicy = null, WriteIndented = true };
        public static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static IResult Ok(JsonNode node) => Results.Text(node?.ToJsonString(Options) ?? "null", "application/json");

        public static IResult Error(int status, string message) =>
            Results.Text(new JsonObject { ["Error"] = message }.ToJsonString(Options), "application/json", statusCode: status);

        public static async Task<JsonObject> ReadObject(HttpRequest request)
        {
            try
            {
                return await JsonNode.ParseAsync(request.Body, NodeOptions) as JsonObject ?? new JsonObject(NodeOptions);
            }
            catch (JsonException)
            {
                return new JsonObject(NodeOptions);
            }
        }

        public static async Task<JsonArray> ReadArray(HttpRequest request)
        {
            try
            {
                return await JsonNode.ParseAsync(request.Body, NodeOptions) as JsonArray ?? new JsonArray(NodeOptions);
            }
            catch (JsonException)
            {
                return new JsonArray(NodeOptions);
            }
        }

        public static JsonNode Parse(string text) => JsonNode.Parse(text, NodeOptions);

        public static JsonNode Copy(JsonNode node) => node == null ? null : Parse(node.ToJsonString());

        public static string Text(JsonNode node, params string[] path)
        {
            foreach (var name in path)
            {
                node = node is JsonObject obj && obj.TryGetPropertyValue(name, out var child) ? child : null;
            }

            return node is JsonValue value && value.TryGetValue<string>(out var text) ? text : node is JsonValue other ? other.ToJsonString() : null;
        }

        public static int Number(JsonNode node, string name, int fallback)
        {
            var text = Text(node, name);
            return int.TryParse(text, out var number) ? number : fallback;
        }
    }

    internal static class Html
    {
        public static IResult Page(string title, string body, int status = 200)
        {
            var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{Encode(title)}</title></head><body><h1>{Encode(title)}</h1>{body}</body></html>";
            return Results.Content(html, "text/html; charset=utf-8", System.Text.Encoding.UTF8, status);
        }

        public static string Encode(string text) => System.Net.WebUtility.HtmlEncode(text ?? string.Empty);
    }
}
