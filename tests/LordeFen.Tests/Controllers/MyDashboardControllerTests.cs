using LordeFen.Core.Common;
using LordeFen.Tests.Web;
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
            Task<Dictionary<string, object>> Post(string action, string json) => api("MyDashboard/" + action, json);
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
