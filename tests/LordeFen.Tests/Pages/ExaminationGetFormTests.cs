using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The Employee Test report's Employee Code field looks the employee up on change (data-method="get"):
        /// the typed code goes as the query of OnGetEmployeeDetails, which hands it to EmployeeSearchDB's
        /// employee search (no SQL Server here), whose answer fills the employee's id and name.
        /// </summary>
        [Fact]
        public async Task Employee_test_report_code_field_looks_the_employee_up_in_the_employee_search()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/ReportCriteria/EmployeeTestReportCriteria/Index?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("EmployeeCode", "E100").Body();
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "EmployeeDetails", page.BodyFor("EmployeeDetails", body));

            Assert.Equal("get", page.Control("EmployeeDetails")?.GetAttributeValue("data-method", null));
            Assert.True(errors.Reached("EmployeeSearchDB.GetEmployeeDetails"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
