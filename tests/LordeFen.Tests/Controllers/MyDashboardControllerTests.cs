using System.Net;
using System.Text;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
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
            string role = IdHelper.GetIntIdForOrg(1, 2).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", role);
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Hrm.IsFilterEmployeeSubLocationWise"] = "false" });
            var client = store.Client(factory);
            async Task<Dictionary<string, object>> Post(string action, string json)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/MyDashboard/" + action)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)), Encoding.UTF8, "application/json")
                };
                foreach (var (name, value) in new[] { ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("LocationId", "1"),
                    ("RoleId", Common.EncryptAPIData_unicode(role)), ("Authorization", "Bearer " + token) })
                    request.Headers.Add(name, value);
                var response = await client.SendAsync(request);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                return new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);
            }
            var errors = ErrorSink.Capture();

            // A job title other than the organisation's gets no reminder, and no limit is asked for.
            var limit = await Post("CheckLocationLimit", "{\"JobTitle\":\"100005\"}");
            Assert.Equal(1L, limit["StatusCode"]);
            Assert.Equal("\"\"", Common.DecryptAPIString_unicode((string)limit["Data"]));
            await Post("GetSublocationWiseOPDListDashboard", "{\"MonthId\":\"3\"}");
            await Post("SearchMissedAppointmentList", "{\"ASId\":\"0\"}");

            // No SQL Server answers here: each list stops at its client in the data-access member it reached.
            Assert.True(errors.Reached("StockAlertDA.GetSublocationWiseOPDListDashboard"));
            Assert.True(errors.Reached("AppointmentSchedulingDB.GetMissedAppointmentDetails"));
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException || e.Exception is KeyNotFoundException);
        }
    }
}
