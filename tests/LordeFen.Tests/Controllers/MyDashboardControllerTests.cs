/*
 * Exercises the dashboard controller in two ways: through the hosted API with a signed-in session,
 * and by building the controller by hand over a made-up HTTP context. The first test posts to
 * three dashboard actions and, since no database answers, uses the captured error events to see
 * which data-access members were reached. The second reads a private field after construction to
 * show the user comes from the token claims and not from the headers.
 */
using System.Reflection;
using System.Security.Claims;
using LordeFen.Core.Common;
using LordeFen.Tests.Web;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class MyDashboardControllerTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public MyDashboardControllerTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task The_dashboards_limit_reminder_and_its_lists_answer_from_the_api()
        {
            var api = SignedInSessionStore.Api(factory, new Dictionary<string, string> { ["Hrm.IsFilterEmployeeSubLocationWise"] = "false" });
            // Prefixes each action with the controller route so the calls below name only the
            // action.
            Task<Dictionary<string, object>> Post(string action, string json) => api("MyDashboard/" + action, json);
            var errors = ErrorSink.Capture();

            // A job title other than the organisation's gets no reminder, and no limit is asked for.
            var limit = await Post("CheckLocationLimit", "{\"JobTitle\":\"100005\"}");
            Assert.Equal(1L, limit["StatusCode"]);
            // Data comes back encrypted; decrypted, it is an empty JSON string, so no reminder
            // text is given.
            Assert.Equal("\"\"", Common.DecryptAPIString_unicode((string)limit["Data"]));
            await Post("GetSublocationWiseOPDListDashboard", "{\"MonthId\":\"3\"}");
            await Post("SearchMissedAppointmentList", "{\"ASId\":\"0\"}");

            // No SQL Server answers here: each list stops at its client in the data-access member it reached.
            Assert.True(errors.Reached("StockAlertDA.GetSublocationWiseOPDListDashboard"));
            Assert.True(errors.Reached("AppointmentSchedulingDB.GetMissedAppointmentDetails"));
            // Reaching the data layer is not enough: neither list may fail earlier on a null value
            // or a missing dictionary key.
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException || e.Exception is KeyNotFoundException);
        }

        [Fact]
        public void The_user_is_that_of_the_token_whatever_the_headers_name()
        {
            // The claims name user 2 while the UserId header below names 7; the assertion expects
            // 2, so the header must lose.
            var http = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("OrgId", "1"), new Claim("UserId", "2") }, "Bearer")) };
            foreach (var (name, value) in new[] { ("OrgId", "1"), ("UserId", "7"), ("UserSourceId", "1"), ("StoreLocationId", "1"),
                ("UserSourceTypeId", "1"), ("LocationId", "1"), ("CurrentScreenId", "1") })
                http.Request.Headers[name] = value;
            var context = new HttpContextAccessor { HttpContext = http };

            var controller = new MyDashboardController(null, new ConfigurationBuilder().Build(), null, context, context, null);

            // Looks the field up by name, so renaming it makes this test throw at the reflection
            // call rather than fail the assertion.
            object Field(string name) => typeof(MyDashboardController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            Assert.Equal(2L, Field("_userId"));
        }
    }
}
