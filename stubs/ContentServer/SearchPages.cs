// Stand-in search pages of the IXDELIO web service, opened by the ETIM picker (interface=96) and
// the edit dialog (interface=32). The picker page lists the catalogue products that match the
// query and filter; choosing one or all stores them as a filter. The edit page lists the products
// of a filter and lets the user remove some. Both end by sending the browser to the hook URL of
// the caller with the filter's id, as the dialogs expect.
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;

namespace ContentServer
{
    internal static class SearchPages
    {
        private static readonly string[] KeptParameters = { "interface", "interfaceType", "interfaceName", "hookUrl", "accessToken" };

        public static IResult Search(HttpRequest request, SignIn signIn, Store store)
        {
            if (signIn.UserOf(request.Query["accessToken"]) == null)
            {
                return Html.Page("Not signed in", "<p>The access token is missing, unknown or expired.</p>", 401);
            }

            if (request.Query["interface"] == "32")
            {
                var filterId = request.Query["interfaceObjectId"].ToString();
                var filter = store.Filter(filterId);
                if (filter == null)
                {
                    return Html.Page("Selection not found", $"<p>There is no selection {Html.Encode(filterId)}.</p>", 404);
                }

                var body = new StringBuilder("<p>The selection holds these products.</p><ul>");
                foreach (var product in filter["CADProducts"]?.AsArray() ?? new JsonArray())
                {
                    var link = Link(request, "/search/remove", ("filter", filterId), ("productId", Json.Text(product, "ProductId")));
                    body.Append($"<li>{Html.Encode(Json.Text(product, "Name"))} <a href=\"{Html.Encode(link)}\">Remove {Html.Encode(Json.Text(product, "Name"))}</a></li>");
                }

                body.Append($"</ul><p><a href=\"{Html.Encode(Link(request, "/search/select", ("filter", filterId)))}\">Done</a></p>");
                return Html.Page("IXDELIO Navigator - edit selection", body.ToString());
            }

            var query = request.Query["q"].ToString();
            var products = store.FindProducts(query, request.Query["filter"]);
            var list = new StringBuilder($"<p>{products.Count} products found{(string.IsNullOrEmpty(query) ? string.Empty : " for " + Html.Encode(query))}.</p><ul>");
            foreach (var product in products)
            {
                var link = Link(request, "/search/select", ("products", Json.Text(product, "ProductId")), ("q", query));
                list.Append($"<li><a href=\"{Html.Encode(link)}\">{Html.Encode(Json.Text(product, "Name"))}</a> ({Html.Encode(Json.Text(product, "EtimClassCode"))}, {Html.Encode(Json.Text(product, "ModellingClassCode"))})</li>");
            }

            list.Append("</ul>");
            if (products.Count > 1)
            {
                var all = string.Join(",", products.Select(product => Json.Text(product, "ProductId")));
                list.Append($"<p><a href=\"{Html.Encode(Link(request, "/search/select", ("products", all), ("q", query)))}\">Select all {products.Count} products</a></p>");
            }

            return Html.Page("IXDELIO Navigator - products", list.ToString());
        }

        public static IResult Select(HttpRequest request, SignIn signIn, Store store)
        {
            if (signIn.UserOf(request.Query["accessToken"]) == null)
            {
                return Html.Page("Not signed in", "<p>The access token is missing, unknown or expired.</p>", 401);
            }

            var filterId = request.Query["filter"].ToString();
            if (string.IsNullOrEmpty(filterId))
            {
                var ids = request.Query["products"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
                var products = new JsonArray(ids.Select(id => store.Product(id)).Where(product => product != null).ToArray());
                if (products.Count == 0)
                {
                    return Html.Page("Nothing selected", "<p>None of the chosen products exists.</p>", 404);
                }

                filterId = store.SaveFilter(new JsonObject
                {
                    ["CADProducts"] = products,
                    ["LanguageCode"] = "nl",
                    ["SearchCriteria"] = new JsonObject { ["SearchString"] = request.Query["q"].ToString() }
                });
            }
            else if (store.Filter(filterId) == null)
            {
                return Html.Page("Selection not found", $"<p>There is no selection {Html.Encode(filterId)}.</p>", 404);
            }

            return Hook(request, filterId);
        }

        public static IResult Remove(HttpRequest request, SignIn signIn, Store store)
        {
            if (signIn.UserOf(request.Query["accessToken"]) == null)
            {
                return Html.Page("Not signed in", "<p>The access token is missing, unknown or expired.</p>", 401);
            }

            var filter = store.Filter(request.Query["filter"]);
            if (filter == null)
            {
                return Html.Page("Selection not found", "<p>There is no such selection.</p>", 404);
            }

            var productId = request.Query["productId"].ToString();
            var products = filter["CADProducts"]?.AsArray() ?? new JsonArray();
            foreach (var product in products.Where(product => Json.Text(product, "ProductId") == productId).ToList())
            {
                products.Remove(product);
            }

            var newId = store.SaveFilter(filter);
            return Results.Redirect(Link(request, "/search", ("interfaceObjectId", newId)));
        }

        private static IResult Hook(HttpRequest request, string filterId)
        {
            var hookUrl = request.Query["hookUrl"].ToString();
            if (string.IsNullOrEmpty(hookUrl))
            {
                return Html.Page("Selection saved", $"<p>The selection {Html.Encode(filterId)} is saved.</p>");
            }

            var json = new JsonObject { ["Id"] = filterId, ["Type"] = "interface", ["DisableFields"] = new JsonArray() }.ToJsonString();
            return Results.Redirect(hookUrl + (hookUrl.Contains('?') ? "&" : "?") + "json=" + Uri.EscapeDataString(json));
        }

        /// <summary>
        /// A link to a page of this site that carries the caller's interface parameters along.
        /// </summary>
        private static string Link(HttpRequest request, string path, params (string Name, string Value)[] extra)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var name in KeptParameters)
            {
                if (request.Query.TryGetValue(name, out var value))
                {
                    parameters[name] = value.ToString();
                }
            }

            foreach (var (name, value) in extra)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    parameters[name] = value;
                }
            }

            return QueryHelpers.AddQueryString(path, parameters);
        }
    }
}
