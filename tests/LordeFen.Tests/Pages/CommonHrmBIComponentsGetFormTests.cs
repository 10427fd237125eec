using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommonHrmBIComponentsGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommonHrmBIComponentsGetFormTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// The online popup's test case Save (data-method="form") posts the typed id and description as form fields
        /// with the page's token; OnPostTestCaseSaveOrUpdate binds them and hands them to OnlinePopupDB's save
        /// procedure, whose failure (no SQL Server here) answers "".
        /// </summary>
        [Fact]
        public async Task Online_popup_test_case_save_posts_the_case_to_its_data_class()
        {
            var client = Client();
            const string url = "/Pages/Common/Master/OnlinePopup";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("form", page.Control("TestCaseSaveOrUpdate")?.GetAttributeValue("data-method", null));
            var body = page.Fill("TestCaseDescription", "Opens with the user's location").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "TestCaseSaveOrUpdate", page.BodyFor("TestCaseSaveOrUpdate", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("", JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.True(errors.Reached("OnlinePopupDB.getTestCaseSaveOrUpdate"));
        }

        /// <summary>
        /// The pre-joinee list's search (data-method="form") posts the filters with the grid's paging fields, so
        /// that OnPostChangeddlSearchEmployeeMaster binds its DataTables model (no null sort list) and reaches the
        /// pre-joinee procedure in GetEmployeeMasterSearchData; the answer echoes the posted draw with no rows.
        /// </summary>
        [Fact]
        public async Task Pre_joinee_search_posts_the_filters_and_paging_to_the_listing()
        {
            var client = Client();
            const string url = "/Pages/Hrm/Employee/PreJoineeList/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["StatusId"] = "1";
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "ChangeddlSearchEmployeeMaster", page.BodyFor("ChangeddlSearchEmployeeMaster", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal(1, (int)answer["draw"]!);
            Assert.Empty((JArray)answer["data"]!);
            Assert.True(errors.Reached("GetEmployeeMasterSearchData"));
        }

        /// <summary>
        /// The question main group's Code field checks the typed code with a GET (data-method="get"):
        /// OnGetQuestionMainGroupNameCheckinList reads it and asks QuestionDB for the organisation's main groups,
        /// whose failure leaves no match and the answer "0".
        /// </summary>
        [Fact]
        public async Task Question_main_group_code_check_asks_the_question_data_class()
        {
            var client = Client();
            const string url = "/Pages/BI/QuestionMainGroupMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("get", page.Control("QuestionMainGroupNameCheckinList")?.GetAttributeValue("data-method", null));
            var body = page.Fill("Code", "QMG1").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "QuestionMainGroupNameCheckinList", page.BodyFor("QuestionMainGroupNameCheckinList", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("0", JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.True(errors.Reached("QuestionDB.GetQuestionMainGroupMasterList"));
        }

        /// <summary>
        /// The predefined SMS screen's Function Id fills its Department Group select: the typed function goes under
        /// its data-key "funcid" as the query of OnGetFuncId, which reaches the department group SQL in
        /// GetDepartmentGroupList and answers an empty list.
        /// </summary>
        [Fact]
        public async Task Sms_predefine_function_asks_for_its_department_groups()
        {
            var client = Client();
            const string url = "/Pages/Components/Alert/SMSPredefine/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("DepartmentGroupId", page.Control("FuncId")?.GetAttributeValue("data-target", null));
            var body = page.Fill("FunctionId", "3").Body();
            Assert.Equal("3", (string)body["funcid"]!);
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "FuncId", page.BodyFor("FuncId", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Empty(JArray.Parse(await response.Content.ReadAsStringAsync()));
            Assert.True(errors.Reached("GetDepartmentGroupList"));
        }
    }
}
