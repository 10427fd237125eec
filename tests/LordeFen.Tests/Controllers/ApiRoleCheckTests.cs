/*
 * Sends a signed-in API call to StockItem's GetMaxCode with the role encrypted in the RoleId
 * header. It checks that the API's role list lets role 2 through to the action, and that role 7 is
 * refused with 405 and an Access denied body. The bearer token and the RoleId header carry the
 * same org-scoped id, so both name the one role.
 */
using System.Net;
using System.Text;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class ApiRoleCheckTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ApiRoleCheckTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Both roles are mapped to organisation 1's ids before use. For example, role 2 becomes
        /// IdHelper.GetIntIdForOrg(1, 2), sent as text.
        /// </summary>
        [Theory]
        [InlineData(2, HttpStatusCode.OK)]
        [InlineData(7, HttpStatusCode.MethodNotAllowed)]
        public async Task A_signed_in_role_in_the_api_list_reaches_the_action_and_another_is_refused(int role, HttpStatusCode status)
        {
            // The login hands GetLoginToken the org-scoped AccessTypeId; the page hands the client that id encrypted as RoleId.
            string accessTypeId = IdHelper.GetIntIdForOrg(1, role).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("1", "admin", "1", "1", accessTypeId);
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/StockItem/GetMaxCode")
            {
                Content = new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode("{}")), Encoding.UTF8, "application/json")
            };
            request.Headers.Add("AuthenticationKey", "YOUR_AUTHENTICATION_KEY");
            request.Headers.Add("OrgId", "1");
            request.Headers.Add("RoleId", Common.EncryptAPIData_unicode(accessTypeId));
            request.Headers.Add("Authorization", "Bearer " + token);
            // The web client calls the API in the session of its sign-in, which holds the user's profile.
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1 }).Client(factory);
            // Capturing starts before the send, so errors raised while the request is handled are
            // collected.
            var errors = ErrorSink.Capture();
            var response = await client.SendAsync(request);

            Assert.Equal(status, response.StatusCode);
            // Reaching the action shows up as a captured error whose stack trace runs from
            // StockItemController.GetMaxCode into clConn.ExecuteSQLScalarAsync. A refused role
            // must leave no such error.
            Assert.Equal(status == HttpStatusCode.OK, errors.Events.Any(e => e.Exception?.StackTrace?.Contains("StockItemController.GetMaxCode") == true
                && e.Exception.StackTrace.Contains("clConn.ExecuteSQLScalarAsync")));
            // Only a refused call is checked for the Access denied text; an accepted one is judged
            // by status and captured errors alone.
            if (status != HttpStatusCode.OK)
                Assert.Contains("Access denied", await response.Content.ReadAsStringAsync());
        }
    }
}
