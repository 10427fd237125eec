/*
 * Checks the web host's routing and API entry point through the in-process host from
 * WebStartFactory. Reflection compares each public action found in the Controllers source files
 * against the endpoints the running host registered, and looks for two actions sharing one route.
 * A fixed list pins the Auth routes. Two posts to the same API action show that a request without
 * a bearer token gets 401, while a token made from the host's own TokenManagement options gets
 * through to the data access layer. Request bodies are JSON encrypted with
 * Common.EncryptAPIData_unicode.
 */
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using LordeFen.Core.Common;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    /// <summary>
    /// Every class tagged with this collection name runs one after another and not alongside other
    /// collections.
    /// </summary>
    [CollectionDefinition("Controllers", DisableParallelization = true)]
    public class ControllersCollection { }

    [Collection("Controllers")]
    public class ControllerEndpointTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ControllerEndpointTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Controller classes of the first commit's Controllers folder, less the files the web csproj keeps out of the build.
        /// </summary>
        private static IEnumerable<Type> ControllersInTheBuild()
        {
            string root = WebStartFactory.ContentRoot;
            var removed = Regex.Matches(File.ReadAllText(Path.Combine(root, "LordeFen.Web.csproj")), "<Compile Remove=\"([^\"]+)\"")
                .SelectMany(m => m.Groups[1].Value.Split(';'))
                .Select(p => new Regex("^" + Regex.Escape(p).Replace(@"\*\*", ".*").Replace(@"\*", "[^/]*") + "$"))
                .ToList();
            var types = typeof(LordeFen.Web.Startup).Assembly.GetTypes();
            foreach (var file in Directory.GetFiles(Path.Combine(root, "Controllers"), "*.cs", SearchOption.AllDirectories))
            {
                // Backslashes become slashes so that the '[^/]*' from a single '*' stops at folder
                // boundaries on every platform.
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                if (removed.Any(r => r.IsMatch(relative))) continue;
                // Only public classes that open a line and have a base list after a colon are
                // picked up; a class declared without ':' is not found here.
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"^\s*public\s+(?:partial\s+)?class\s+(\w+)\s*:", RegexOptions.Multiline))
                {
                    // The name is matched against ControllerBase types in the web assembly; a
                    // non-controller class in the folder yields nothing, and two controllers with
                    // the same simple name make SingleOrDefault throw.
                    var type = types.SingleOrDefault(t => t.Name == m.Groups[1].Value && typeof(ControllerBase).IsAssignableFrom(t));
                    if (type != null) yield return type;
                }
            }
        }

        [Fact]
        public void Every_action_of_the_controllers_in_the_build_answers_at_one_route_of_its_own()
        {
            // The endpoints come from the host that is actually running, so this reflects the
            // routing configuration and not just the attributes. Endpoints without a controller
            // action descriptor are dropped.
            var endpoints = factory.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
                .Select(e => (Endpoint: e, Action: e.Metadata.GetMetadata<ControllerActionDescriptor>()))
                .Where(e => e.Action != null).ToList();
            var mapped = endpoints.Select(e => e.Action.MethodInfo).ToHashSet();

            // Distinct covers a partial controller that is declared in several files. Only methods
            // declared on the controller itself count, and accessors, generic definitions and
            // [NonAction] methods are left out.
            var unmapped = ControllersInTheBuild().Distinct()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                .Where(m => !m.IsSpecialName && !m.IsGenericMethodDefinition && !m.IsDefined(typeof(NonActionAttribute)) && !mapped.Contains(m))
                .Select(m => m.DeclaringType.Name + "." + m.Name).ToList();
            // Conventional routes share one raw template, so the required route values are added
            // to tell their actions apart. The key is lowercased and ends with the HTTP verbs. Two
            // actions that both answer POST at the same lowercased path share a key and are
            // reported.
            var clashes = endpoints
                .GroupBy(e => (e.Endpoint.RoutePattern.RawText + " " + string.Join("/", e.Endpoint.RoutePattern.RequiredValues.Values)).ToLowerInvariant() + " " + string.Join(",", e.Endpoint.Metadata.GetMetadata<IHttpMethodMetadata>()?.HttpMethods ?? new List<string>()))
                .Where(g => g.Count() > 1).Select(g => g.Key).ToList();

            Assert.True(unmapped.Count == 0, "Without an endpoint: " + string.Join(", ", unmapped));
            Assert.True(clashes.Count == 0, "More than one action at: " + string.Join(", ", clashes));
        }

        [Fact]
        public void The_saml_actions_answer_at_Auth_and_their_names()
        {
            // Leading '~' and '/' are trimmed so that both template styles compare as 'Auth/...';
            // the sorted result must be exactly these five paths.
            var paths = factory.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
                .Where(e => e.Metadata.GetMetadata<ControllerActionDescriptor>()?.ControllerName == "Auth")
                .Select(e => e.RoutePattern.RawText.TrimStart('~', '/')).OrderBy(p => p).ToList();

            Assert.Equal(new[] { "Auth/AssertionConsumerService", "Auth/LoggedOut", "Auth/Login", "Auth/Logout", "Auth/SingleLogout" }, paths);
        }

        [Fact]
        public async Task An_api_call_without_a_token_is_refused()
        {
            var client = factory.CreateClient();
            // The AuthenticationKey and OrgId headers are present and the body is encrypted, so a
            // 401 can only come from the missing bearer token.
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/EmployeeSearchView/BindEmployeeDetails") { Content = EncryptedBody("{}") };
            request.Headers.Add("AuthenticationKey", "YOUR_AUTHENTICATION_KEY");
            request.Headers.Add("OrgId", "1");

            var response = await client.SendAsync(request);

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task An_api_call_with_a_token_signed_by_the_configured_key_reaches_its_data_access_class()
        {
            var client = factory.CreateClient();
            // The token is signed with the options resolved from the host's own container, so it
            // carries the key that the host validates against.
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("1", "admin", "1", "1", "2");
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/EmployeeSearchView/BindEmployeeDetails")
            {
                Content = EncryptedBody("{\"EmployeeCode\":\"E1\",\"FirstName\":\"A\",\"LastName\":\"B\",\"EmployeeLocationId\":\"1\"}")
            };
            request.Headers.Add("AuthenticationKey", "YOUR_AUTHENTICATION_KEY");
            request.Headers.Add("OrgId", "1");
            request.Headers.Add("Authorization", "Bearer " + token);
            // Capture starts before the request so that anything the request path records is
            // collected.
            var errors = ErrorSink.Capture();

            var response = await client.SendAsync(request);
            var body = JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync());
            // The keys are copied into a case-insensitive dictionary, so the lookup below works
            // whatever casing the serializer used.
            body = new Dictionary<string, object>(body, StringComparer.OrdinalIgnoreCase);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Without a database the data access call fails, yet the action still answers 200 with
            // this message. The sink confirms the call got as far as EmployeeSearchViewDB.
            Assert.Equal("Please try again", body["StatusMessage"]);
            Assert.True(errors.Reached("EmployeeSearchViewDB.BindEmployeeDetails"));
        }

        /// <summary>A bulk issue return answers once for each item marked for return, and not for the others.</summary>
        [Fact]
        public async Task A_bulk_issue_return_answers_only_for_the_items_marked_for_return()
        {
            // An empty settings dictionary is enough for this action.
            var post = SignedInSessionStore.Api(factory, new Dictionary<string, string>());

            // Two items are sent and only the first has IssueReturn set to true.
            var reply = await post("OtherStockBatch/IssueReturnBulkClicked", "[{\"StockItemId\":7,\"BatchName\":\"B1\",\"Quantity\":1,\"IssueReturn\":true},{\"StockItemId\":8,\"IssueReturn\":false}]");

            // Status codes come back as boxed 64-bit integers, so the expected value is 1L and not
            // 1.
            Assert.Equal(1L, reply["StatusCode"]);
            // Data is an encrypted string. Decrypted, it must be a JSON array with exactly one
            // entry: the item marked for return.
            Assert.Single(JsonConvert.DeserializeObject<List<object>>(Common.DecryptAPIString_unicode((string)reply["Data"])));
        }

        /// <summary>
        /// The encrypted payload is itself serialized to JSON before it is sent, which is the form
        /// the API reads.
        /// </summary>
        private static StringContent EncryptedBody(string json) =>
            new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)), Encoding.UTF8, "application/json");
    }
}
