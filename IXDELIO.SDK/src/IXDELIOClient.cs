/*
 * Calls the IXDELIO content, data and validation services over HTTP, each at its own base address
 * from IXDELIOClientOptions. Every public call builds a URL with Url, sends it through SendAsync
 * and unpacks the answer with ReadAsync or EnsureSuccessAsync. SendAsync attaches the token that
 * GetAccessToken caches in the instance and retries once on 401 with a renewed token. Initialize
 * copies option values into SDKGlobals and fills SDKGlobals.Data once, from the options or from
 * the service's info route. Product and metadata answers are normalized by CheckProducts and
 * CheckMetadata before callers see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Galritra.Logging;
using Galritra.ServiceProvider;
using IXDELIO.Models;
using IXDELIO.SDK.Authorization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXDELIO.SDK
{
    /// <summary>
    /// Calls the IXDELIO content service over HTTP with the access token of the signed-in user.
    /// Bodies are JSON; a missing item gives the empty value the callers test for, transport and
    /// service errors give <see cref="IXDELIOClientException" />, invalid answers
    /// <see cref="IXDELIOClientDataException" />.
    /// </summary>
    internal sealed class IXDELIOClient : IUOLClient
    {
        /// <summary>
        /// One HttpClient is shared by all instances. A request running longer than five minutes
        /// ends in a TaskCanceledException, which SendAsync turns into IXDELIOClientException.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };

        private readonly IAuthorizationService authorizationService;
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly IXDELIOClientOptions options;
        private readonly string userAgent;

        /// <summary>
        /// The last token handed out by the authorization service. It is reused until the service
        /// refuses it, so a sign-in dialog is not shown for every call.
        /// </summary>
        private string accessToken;

        /// <summary>
        /// A null options value falls back to new defaults. The user agent is "name/version" with
        /// every space, including any in the version, replaced by an underscore. For example, name
        /// "My App" and version "2.1" give "My_App/2.1".
        /// </summary>
        public IXDELIOClient(IMonitoredExecutionContext monitoredExecutionContext, IAuthorizationService authorizationService, IOptions<IXDELIOClientOptions> options, IApplicationContext applicationContext)
        {
            using (monitoredExecutionContext.MonitorConstructor<IXDELIOClient>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.authorizationService = authorizationService;
                this.options = options.Value ?? new IXDELIOClientOptions();
                userAgent = $"{applicationContext?.Name ?? "IXDELIO.SDK"}/{applicationContext?.Version ?? "1.0"}".Replace(' ', '_');
            }
        }

        #region Initialize and service information

        /// <summary>
        /// Only non-empty option values overwrite SDKGlobals, so empty options keep whatever the
        /// globals already hold. The password is copied whenever a user name is set, even when it
        /// is empty.
        /// </summary>
        public void Initialize()
        {
            using (var block = monitoredExecutionContext.MonitorMethod<IXDELIOClient>(nameof(Initialize)).WithTiming())
            {
                if (!string.IsNullOrEmpty(options.ClientId))
                {
                    SDKGlobals.ClientId = options.ClientId;
                }

                if (!string.IsNullOrEmpty(options.ClientSecret))
                {
                    SDKGlobals.ClientSecret = options.ClientSecret;
                }

                if (!string.IsNullOrEmpty(options.AuthenticationRedirectUrl))
                {
                    SDKGlobals.AuthenticationRedirectUrl = new Uri(options.AuthenticationRedirectUrl);
                }

                if (!string.IsNullOrEmpty(options.Username))
                {
                    SDKGlobals.Username = options.Username;
                    SDKGlobals.Password = options.Password;
                }

                // SDKGlobals.Data is filled once per process; later calls leave it untouched.
                if (SDKGlobals.Data == null)
                {
                    Dictionary<string, string> data;
                    // When both addresses are configured, no request is sent. Otherwise the
                    // service's info answer is fetched, and any configured address overrides the
                    // matching entry.
                    if (!string.IsNullOrEmpty(options.AuthorizationServerUrl) && !string.IsNullOrEmpty(options.SearchUrl))
                    {
                        data = new Dictionary<string, string>();
                    }
                    else
                    {
                        // Task.Run moves the call to the thread pool. Its continuations then never
                        // need the calling thread, which GetResult blocks.
                        data = Task.Run(GetIXDELIOInfoAsync).GetAwaiter().GetResult();
                    }

                    if (!string.IsNullOrEmpty(options.AuthorizationServerUrl))
                    {
                        data[nameof(UrlType.AuthorizationServerUrl)] = options.AuthorizationServerUrl;
                    }

                    if (!string.IsNullOrEmpty(options.SearchUrl))
                    {
                        data[nameof(UrlType.SearchUrl)] = options.SearchUrl;
                    }

                    block.WithParameter("data", data);
                    SDKGlobals.Data = data;
                }
            }
        }

        /// <summary>
        /// Sent without a token, because its answer can supply the authorization server address
        /// that signing in needs.
        /// </summary>
        public async Task<Dictionary<string, string>> GetIXDELIOInfoAsync()
        {
            using (var response = await SendAsync(HttpMethod.Get, Url(options.ContentServiceUrl, "info"), null, false).ConfigureAwait(false))
            {
                return await ReadAsync<Dictionary<string, string>>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Any failure, including a failed sign-in or an unreachable service, is logged and gives
        /// false. A missing or null "Authorized" field also gives false.
        /// </summary>
        public bool IsContentManagementAuthorized()
        {
            using (var block = monitoredExecutionContext.MonitorMethod<IXDELIOClient>(nameof(IsContentManagementAuthorized)))
            {
                try
                {
                    return Task.Run(async () =>
                    {
                        using (var response = await SendAsync(HttpMethod.Get, Url(options.ContentServiceUrl, "content/authorized"), null).ConfigureAwait(false))
                        {
                            var answer = await ReadAsync<JObject>(response).ConfigureAwait(false);
                            return answer?.Value<bool?>("Authorized") ?? false;
                        }
                    }).GetAwaiter().GetResult();
                }
                catch (Exception ex)
                {
                    block.LogException(ex);
                    return false;
                }
            }
        }

        #endregion

        #region Metadata and content

        /// <summary>
        /// The criteria are posted as a JSON array. A null answer becomes an empty list, and
        /// CheckMetadata rejects the whole answer if any entry lacks ETIM codes.
        /// </summary>
        public async Task<IEnumerable<CADMetadata>> GetMetadataAsync(IEnumerable<CADMetadataCriteria> metadataCriteria)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "metadata"), metadataCriteria).ConfigureAwait(false))
            {
                return CheckMetadata(await ReadAsync<List<CADMetadata>>(response).ConfigureAwait(false));
            }
        }

        public async Task<IEnumerable<CADMetadata>> GetMetadataCurrentAsync(IEnumerable<CADMetadataCriteria> metadataCriteria)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "metadata/current"), metadataCriteria).ConfigureAwait(false))
            {
                return CheckMetadata(await ReadAsync<List<CADMetadata>>(response).ConfigureAwait(false));
            }
        }

        /// <summary>
        /// Null application fields and a null afterChangeDate are left out by Url. For example,
        /// application "Revit" version "2022" with defaults gives
        /// "metadata?application=Revit&amp;applicationVersion=2022&amp;includeMinorVersion=false&amp;languageCode=nl".
        /// </summary>
        public async Task<IEnumerable<CADMetadata>> GetMetadataByDateAsync(CADApplication application, bool includeMinorVersion = false, string afterChangeDate = null, string languageCode = "nl")
        {
            var url = Url(options.ContentServiceUrl, "metadata", ("application", application?.Name), ("applicationVersion", application?.Version),
                          ("includeMinorVersion", includeMinorVersion ? "true" : "false"), ("afterChangeDate", afterChangeDate), ("languageCode", languageCode ?? "nl"));
            using (var response = await SendAsync(HttpMethod.Get, url, null).ConfigureAwait(false))
            {
                return CheckMetadata(await ReadAsync<List<CADMetadata>>(response).ConfigureAwait(false));
            }
        }

        /// <summary>
        /// A 404 gives CADContent(false), meaning no content. Otherwise the answer is an envelope
        /// holding a file name, Base64 file content and an optional version object. The returned
        /// MemoryStream starts at position 0.
        /// </summary>
        public async Task<CADContent> DownloadCadContentAsync(CADApplication application, ETIM etim, string type, string languageCode = "nl", int majorVersion = -1, int minorVersion = 0)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "content/download"), ContentKey(application, etim, type, languageCode, majorVersion, minorVersion, null)).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return new CADContent(false);
                }

                var envelope = await ReadAsync<JObject>(response).ConfigureAwait(false);
                var filename = envelope?.Value<string>("Filename");
                var content = envelope?.Value<string>("Content");
                // A null envelope also ends here, because its file name is then null.
                if (string.IsNullOrEmpty(filename) || content == null)
                {
                    throw new IXDELIOClientDataException("The content service returned content without a file name or file.");
                }

                byte[] bytes;
                try
                {
                    bytes = Convert.FromBase64String(content);
                }
                catch (FormatException ex)
                {
                    throw new IXDELIOClientDataException("The content service returned a file that could not be decoded.", ex);
                }

                // ContentVersion is used only when it is a JSON object; a missing, null or
                // non-object value gives a null version.
                var contentVersion = envelope["ContentVersion"]?.Type == JTokenType.Object ? envelope["ContentVersion"].ToObject<CADContentVersion>() : null;
                return new CADContent(filename, contentVersion, new MemoryStream(bytes));
            }
        }

        /// <summary>
        /// The key is sent with -1 for both version numbers. A 404 gives an empty result, and
        /// Versions is never null in what is returned.
        /// </summary>
        public async Task<CADContentVersions> GetCadContentVersionsAsync(CADApplication application, ETIM etim, string type, string languageCode = "nl")
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "content/versions"), ContentKey(application, etim, type, languageCode, -1, -1, null)).ConfigureAwait(false))
            {
                var versions = response.StatusCode == HttpStatusCode.NotFound ? new CADContentVersions() : await ReadAsync<CADContentVersions>(response).ConfigureAwait(false);
                versions.Versions = versions.Versions ?? new List<CADContentVersion>();
                return versions;
            }
        }

        public async Task<Guid> PublishContentAsync(Stream stream, IEnumerable<CADMetadata> fileMetadata)
        {
            // The caller disposes the stream as soon as the call returns, so it is read up front.
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                bytes = buffer.ToArray();
            }

            // Base64 grows the file by a third; for example, 3 bytes become 4 characters. Null
            // metadata is sent as an empty list.
            var body = new { Metadata = fileMetadata?.ToList() ?? new List<CADMetadata>(), Content = Convert.ToBase64String(bytes) };
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "content"), body).ConfigureAwait(false))
            {
                return ReadGuid(await ReadAsync<JObject>(response).ConfigureAwait(false));
            }
        }

        public async Task ReleaseContentAsync(CADApplication application, ETIM etim, string comments, string type, string languageCode = "nl")
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ContentServiceUrl, "content/release"), ContentKey(application, etim, type, languageCode, -1, -1, comments)).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 has its own message here; any other failure is reported by
                    // EnsureSuccessAsync.
                    throw new IXDELIOClientException("There is no published version of this content to release.");
                }

                await EnsureSuccessAsync(response).ConfigureAwait(false);
            }
        }

        #endregion

        #region Product data and filters

        /// <summary>
        /// A 404 gives null. A product that is read gets non-null property lists and values through
        /// CheckProducts, which skips a null product.
        /// </summary>
        public async Task<CADProduct> GetEtimStructureAsync(string etimClassCode, string etimModelClassCode, string languageCode = "nl")
        {
            var url = Url(options.DataServiceUrl, "etim/structure", ("classCode", etimClassCode), ("modelClassCode", etimModelClassCode), ("languageCode", languageCode ?? "nl"));
            using (var response = await SendAsync(HttpMethod.Get, url, null).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }

                var product = await ReadAsync<CADProduct>(response).ConfigureAwait(false);
                CheckProducts(new[] { product });
                return product;
            }
        }

        public async Task<IList<CADProduct>> GetProductValuesAsync(ProductIdFilter productIdFilter)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.DataServiceUrl, "products/values"), productIdFilter).ConfigureAwait(false))
            {
                // A null answer becomes an empty list, so callers can always iterate.
                var products = await ReadAsync<List<CADProduct>>(response).ConfigureAwait(false) ?? new List<CADProduct>();
                CheckProducts(products);
                return products;
            }
        }

        public async Task<Dictionary<Guid, string>> GetStandardsAsync()
        {
            using (var response = await SendAsync(HttpMethod.Get, Url(options.DataServiceUrl, "standards"), null).ConfigureAwait(false))
            {
                return await ReadAsync<Dictionary<Guid, string>>(response).ConfigureAwait(false) ?? new Dictionary<Guid, string>();
            }
        }

        /// <summary>
        /// Only the status is checked; the answer body is ignored.
        /// </summary>
        public async Task SetBIMReadyInformationAsync(Dictionary<string, bool> bimReadyInformation)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.DataServiceUrl, "products/bimready"), bimReadyInformation).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A 400 is returned as text starting with "ERROR: " instead of being thrown. For example,
        /// {"Error":"Name taken"} gives "ERROR: Name taken". A body that does not parse as a JSON
        /// object, or an empty one, is used as it stands.
        /// </summary>
        public async Task<string> UploadCADFilterResultAsync(CADFilterResult cadFilterResult)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.DataServiceUrl, "filters"), cadFilterResult).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var error = await ReadBodyAsync(response).ConfigureAwait(false);
                    string message;
                    try
                    {
                        message = JObject.Parse(error).Value<string>("Error") ?? error;
                    }
                    catch (JsonException)
                    {
                        message = error;
                    }

                    return "ERROR: " + message;
                }

                var answer = await ReadAsync<JObject>(response).ConfigureAwait(false);
                // On success the filter's "Id" is returned; a missing id throws.
                return answer?.Value<string>("Id") ?? throw new IXDELIOClientDataException("The content service did not return the id of the filter.");
            }
        }

        /// <summary>
        /// The type defaults to "interface". The disabled fields are joined with commas and
        /// escaped, so ["a","b"] is sent as "disableFields=a%2Cb".
        /// </summary>
        public async Task<CADFilterResult> DownloadFilterDetailsAsync(string filterId, string type, ICollection<string> disableFields)
        {
            var url = Url(options.DataServiceUrl, "filters", ("id", filterId ?? string.Empty), ("type", type ?? "interface"),
                          ("disableFields", disableFields == null ? null : string.Join(",", disableFields)));
            using (var response = await SendAsync(HttpMethod.Get, url, null).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // An unknown filter gives an empty result rather than an error.
                    return new CADFilterResult { CADProducts = new List<CADProduct>() };
                }

                var filterResult = await ReadAsync<CADFilterResult>(response).ConfigureAwait(false) ?? new CADFilterResult();
                filterResult.CADProducts = filterResult.CADProducts ?? new List<CADProduct>();
                CheckProducts(filterResult.CADProducts);
                return filterResult;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// The returned "Id" serves as the request's ticket.
        /// </summary>
        public async Task<string> AddValidationRequestAsync(CADValidationRequest cadValidationRequest)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ValidationFunctionUrl, "validations"), cadValidationRequest).ConfigureAwait(false))
            {
                var answer = await ReadAsync<JObject>(response).ConfigureAwait(false);
                return answer?.Value<string>("Id") ?? throw new IXDELIOClientDataException("The content service did not return the ticket of the validation request.");
            }
        }

        /// <summary>
        /// The project name is passed as null, which Url leaves out of the query.
        /// </summary>
        public Task<IEnumerable<CADValidationRequest>> GetValidationRequestsAsync(string projectId, string ticketNumber = null)
        {
            return GetValidationRequestsByIdAndNameAsync(projectId, null, ticketNumber);
        }

        public async Task<IEnumerable<CADValidationRequest>> GetValidationRequestsByIdAndNameAsync(string projectId, string projectName, string ticketNumber = null)
        {
            var url = Url(options.ValidationFunctionUrl, "validations", ("projectId", projectId), ("projectName", projectName), ("ticketNumber", ticketNumber));
            using (var response = await SendAsync(HttpMethod.Get, url, null).ConfigureAwait(false))
            {
                return await ReadAsync<List<CADValidationRequest>>(response).ConfigureAwait(false) ?? new List<CADValidationRequest>();
            }
        }

        public Task<bool> DeleteValidationRequestAsync(string projectId, string ticketNumber)
        {
            return DeleteValidationRequestByIdAndNameAsync(projectId, null, ticketNumber);
        }

        /// <summary>
        /// A 404 gives false, as does an answer whose "Deleted" field is missing or null.
        /// </summary>
        public async Task<bool> DeleteValidationRequestByIdAndNameAsync(string projectId, string projectName, string ticketNumber)
        {
            var url = Url(options.ValidationFunctionUrl, "validations", ("projectId", projectId), ("projectName", projectName), ("ticketNumber", ticketNumber));
            using (var response = await SendAsync(HttpMethod.Delete, url, null).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }

                var answer = await ReadAsync<JObject>(response).ConfigureAwait(false);
                return answer?.Value<bool?>("Deleted") ?? false;
            }
        }

        /// <summary>
        /// The project and ticket travel in the query; the POST has no body.
        /// </summary>
        public async Task StartValidationAsync(string projectId, string ticketNumber)
        {
            var url = Url(options.ValidationFunctionUrl, "validations/start", ("projectId", projectId), ("ticketNumber", ticketNumber));
            using (var response = await SendAsync(HttpMethod.Post, url, null).ConfigureAwait(false))
            {
                await EnsureSuccessAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The JSON text is sent unchanged as HttpContent. For such a body SendAsync does not retry
        /// after a 401, so an expired token ends in an exception.
        /// </summary>
        public async Task<Guid> UploadValidationFileAsync(string jsonContent)
        {
            using (var response = await SendAsync(HttpMethod.Post, Url(options.ValidationFunctionUrl, "validations/blobs"), new StringContent(jsonContent ?? string.Empty, Encoding.UTF8, "application/json")).ConfigureAwait(false))
            {
                return ReadGuid(await ReadAsync<JObject>(response).ConfigureAwait(false));
            }
        }

        public async Task<string> GetValidationBlobAsStringAsync(string blobId)
        {
            // The id is escaped into a single path segment; for example, "a/b" becomes "a%2Fb".
            using (var response = await SendAsync(HttpMethod.Get, Url(options.ValidationFunctionUrl, "validations/blobs/" + Uri.EscapeDataString(blobId ?? string.Empty)), null).ConfigureAwait(false))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }

                await EnsureSuccessAsync(response).ConfigureAwait(false);
                // Any other success returns the raw text, without JSON parsing.
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A missing blob gives default(T), which is null for reference types. Text that is not
        /// valid JSON for T throws IXDELIOClientDataException.
        /// </summary>
        public async Task<T> GetValidationBlobAsObjectAsync<T>(string blobId)
        {
            var text = await GetValidationBlobAsStringAsync(blobId).ConfigureAwait(false);
            if (text == null)
            {
                return default(T);
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException ex)
            {
                throw new IXDELIOClientDataException("The validation file could not be read.", ex);
            }
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Builds the shared request body for download, versions and release. A null language code
        /// becomes "nl".
        /// </summary>
        private static object ContentKey(CADApplication application, ETIM etim, string type, string languageCode, int majorVersion, int minorVersion, string comments)
        {
            return new
            {
                Application = application,
                Etim = etim,
                Type = type,
                LanguageCode = languageCode ?? "nl",
                MajorVersion = majorVersion,
                MinorVersion = minorVersion,
                Comments = comments
            };
        }

        /// <summary>
        /// Throws when no base address is configured. Trailing slashes are trimmed from the base,
        /// so exactly one slash joins it to the path. Parameters with a null value are dropped,
        /// while empty strings stay. For example, ("id","a b") with ("type",null) gives
        /// "?id=a%20b".
        /// </summary>
        private static string Url(string baseUrl, string path, params (string Name, string Value)[] query)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new IXDELIOClientException("No address of the IXDELIO service is configured.");
            }

            var url = baseUrl.TrimEnd('/') + "/" + path;
            var parameters = query.Where(parameter => parameter.Value != null)
                                  .Select(parameter => parameter.Name + "=" + Uri.EscapeDataString(parameter.Value))
                                  .ToList();
            return parameters.Count == 0 ? url : url + "?" + string.Join("&", parameters);
        }

        /// <summary>
        /// Sends one request. An authorized request that the service refuses with 401 is sent once
        /// more with a fresh token.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, object body, bool authorize = true)
        {
            // There are at most two attempts. Only attempt 0 can loop, and attempt 1 always
            // returns its response.
            for (var attempt = 0; ; attempt++)
            {
                // A new request is built for each attempt, because HttpClient refuses to send the
                // same HttpRequestMessage twice.
                var request = new HttpRequestMessage(method, url);
                request.Headers.UserAgent.ParseAdd(userAgent);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Ready-made HttpContent is sent as it is; any other non-null body is serialized
                // to JSON.
                if (body is HttpContent content)
                {
                    request.Content = content;
                }
                else if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                if (authorize)
                {
                    // The second attempt forces a new token instead of the cached one.
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", GetAccessToken(attempt > 0));
                }

                HttpResponseMessage response;
                using (var block = monitoredExecutionContext.MonitorMethod<IXDELIOClient>(method + " " + url).WithTiming())
                {
                    try
                    {
                        response = await HttpClient.SendAsync(request).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is WebException)
                    {
                        block.LogException(ex);
                        throw new IXDELIOClientException($"The IXDELIO service at {url} could not be reached: {ex.Message}", ex);
                    }
                }

                // A 401 is retried only for an authorized first attempt without HttpContent.
                // Otherwise it is returned, and EnsureSuccessAsync then throws
                // IXDELIOClientException.
                if (authorize && attempt == 0 && response.StatusCode == HttpStatusCode.Unauthorized && body is HttpContent == false)
                {
                    response.Dispose();
                    accessToken = null;
                    continue;
                }

                return response;
            }
        }

        /// <summary>
        /// Returns the cached token unless a renewal is forced or none is cached. A null token from
        /// the authorization service throws "Not signed in", and a service failure is wrapped with
        /// the inner message.
        /// </summary>
        private string GetAccessToken(bool renew)
        {
            if (renew || string.IsNullOrEmpty(accessToken))
            {
                string token;
                try
                {
                    token = authorizationService.GetAccessToken();
                }
                catch (AuthorizationServiceException ex)
                {
                    throw new IXDELIOClientException("Signing in to IXDELIO failed: " + (ex.InnerException ?? ex).Message, ex);
                }

                accessToken = token ?? throw new IXDELIOClientException("Not signed in to IXDELIO.");
            }

            return accessToken;
        }

        private static async Task<string> ReadBodyAsync(HttpResponseMessage response)
        {
            // A response without content reads as an empty string.
            return response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// A 422 throws IXDELIOClientDataException, and any other failure throws
        /// IXDELIOClientException. Both messages include the status code, reason, request method,
        /// URI and body.
        /// </summary>
        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var text = await ReadBodyAsync(response).ConfigureAwait(false);
            var message = $"The IXDELIO service answered {(int)response.StatusCode} {response.ReasonPhrase} to {response.RequestMessage?.Method} {response.RequestMessage?.RequestUri}: {text}";
            if ((int)response.StatusCode == 422)
            {
                throw new IXDELIOClientDataException(message);
            }

            throw new IXDELIOClientException(message);
        }

        /// <summary>
        /// The status is checked before the body is read. An empty or "null" body gives default(T),
        /// which is why callers fall back with ??.
        /// </summary>
        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            await EnsureSuccessAsync(response).ConfigureAwait(false);
            var text = await ReadBodyAsync(response).ConfigureAwait(false);
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException ex)
            {
                throw new IXDELIOClientDataException($"The answer of the IXDELIO service to {response.RequestMessage?.RequestUri} could not be read.", ex);
            }
        }

        private static Guid ReadGuid(JObject answer)
        {
            // A missing "Id", a null answer or text that is not a GUID all throw.
            if (Guid.TryParse(answer?.Value<string>("Id"), out var id))
            {
                return id;
            }

            throw new IXDELIOClientDataException("The IXDELIO service did not return a valid id.");
        }

        /// <summary>
        /// Metadata is matched on its ETIM codes by the callers, so an entry without them is
        /// incomplete content.
        /// </summary>
        private static IEnumerable<CADMetadata> CheckMetadata(List<CADMetadata> metadata)
        {
            metadata = metadata ?? new List<CADMetadata>();
            // A single null entry, or one without both codes, rejects the whole answer.
            if (metadata.Any(item => item?.Etim?.ClassCode == null || item.Etim.ModelCode == null))
            {
                throw new IXDELIOClientDataException("The IXDELIO service returned metadata without ETIM class or model code.");
            }

            return metadata;
        }

        /// <summary>
        /// Callers read every property's value without a check, so a property sent without a value
        /// gets an empty one; a product without properties gets an empty list.
        /// </summary>
        private static void CheckProducts(IEnumerable<CADProduct> products)
        {
            // Products are changed in place, and null products are skipped.
            foreach (var product in products.Where(product => product != null))
            {
                product.Properties = product.Properties ?? new List<CADProperty>();
                foreach (var property in product.Properties)
                {
                    property.Value = property.Value ?? new CADPropertyValue();
                    property.UserDefinedValue = property.UserDefinedValue ?? new CADPropertyValue();
                }
            }
        }

        #endregion
    }
}
