using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class EmployeeReportCriteriaTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public EmployeeReportCriteriaTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The employee report criteria's code look-up, sent when the code field is emptied (no code), answers an
        /// employee with an empty code, as it does for an unknown code, instead of failing.
        /// </summary>
        [Fact]
        public async Task Employee_lookup_without_a_code_answers_an_empty_employee()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

            var response = await client.GetAsync("/Pages/Hrm/Employee/ReportCriteria/CommonReportCriteria/Index?handler=EmployeeDetails");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("", (string)JObject.Parse(await response.Content.ReadAsStringAsync()).GetValue("EmployeeCode", StringComparison.OrdinalIgnoreCase));
        }
    }
}
