using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationSetupClinicalHealthtrackerGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationSetupClinicalHealthtrackerGetFormTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Body Part's "Page" button (data-method="get") sends the rendered page index and the typed search code and
        /// title (under the Code and Name keys that OnGetChangesLogs takes) as the query of a GET, and the handler
        /// hands them to its data class' search, BodyPartMasterCommon.SearchData, whose SQL call fails here.
        /// </summary>
        [Fact]
        public async Task Body_part_page_button_sends_the_search_to_its_data_class()
        {
            var client = Client();
            const string url = "/Pages/ExaminationSetup/BodyPartMaster/Index?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("SearchCode", "BP1").Fill("SearchTitle", "Knee").Fill("PageIndex", "2").Body();
            var errors = ErrorSink.Capture();

            Assert.Equal("get", page.Control("ChangesLogs")?.GetAttributeValue("data-method", null));
            var response = await page.Send(client, url, "ChangesLogs", page.BodyFor("ChangesLogs", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("BP1", (string)body["Code"]);
            Assert.True(errors.Reached("BodyPartMasterCommon.SearchData"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Employee History's code field looks the employee up on change (OnGetEmployeeDetails, data-method="get"):
        /// the typed code goes as the EmployeeCode query value to EmployeeSearchDB.GetEmployeeDetails, whose SQL call
        /// fails here, and the answer still has the shape the Employee Id, Name and Department fields read.
        /// </summary>
        [Fact]
        public async Task Employee_history_code_look_up_reaches_the_employee_search()
        {
            var client = Client();
            const string url = "/Pages/clinicalinformation/MRO/EmployeeHistory/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("EmployeeCode", "E100").Body();
            var errors = ErrorSink.Capture();

            Assert.Equal("get", page.Control("EmployeeDetails")?.GetAttributeValue("data-method", null));
            var response = await page.Send(client, url, "EmployeeDetails", page.BodyFor("EmployeeDetails", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = Newtonsoft.Json.Linq.JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.True(new[] { "EmployeeId", "EmployeeName", "DepartmentName" }.All(f => answer.GetValue(f, StringComparison.OrdinalIgnoreCase) != null), answer.ToString());
            Assert.True(errors.Reached("EmployeeSearchDB.GetEmployeeDetails"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// The diagnosis tracker's examination types are loaded when the screen opens (OnPostBindDropDowns,
        /// data-method="form"): the form post with its antiforgery token is accepted and reaches the handler's
        /// examination-type procedure, whose SQL call fails here and answers "".
        /// </summary>
        [Fact]
        public async Task Diagnosis_tracker_examination_types_load_through_a_form_post()
        {
            var client = Client();
            const string url = "/Pages/Healthtracker/DiagnosisTracker/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            Assert.Equal("form", page.Control("BindDropDowns")?.GetAttributeValue("data-method", null));
            var response = await page.Send(client, url, "BindDropDowns", page.BodyFor("BindDropDowns", page.Body()));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("OnPostBindDropDowns") && s.Contains("clConn.getDataSetAsync"));
        }
    }
}
