using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationSetupScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationSetupScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The test specification's Save, posted from the rendered create screen as the script sends it, gives SaveData
        /// the title and test it reads and reaches TestSpecificationCommon.SaveOrUpdate (no SQL Server here).
        /// </summary>
        [Fact]
        public async Task Test_specification_save_reaches_its_data_access()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/ExaminationSetup/TestSpecification/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["Title"] = "Fasting";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveData").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("TestSpecificationCommon.SaveOrUpdate"));
        }

        /// <summary>
        /// The employee status Save sends the searched rows (the data-rows grid the search answer fills) and the
        /// form's examination type and round as [rows, [form]], so SaveDatas reaches ExaminationSetupDB.ModifyEmployeeExaminationStatus.
        /// </summary>
        [Fact]
        public async Task Employee_status_save_sends_the_searched_rows_to_its_data_access()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/ExaminationSetup/EmployeeStatus/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body.Property("ddlExaminationType")!.Value = "1";
            body.Property("ddlRound")!.Value = "7";
            ((JArray)body["TableDetails"]!).Add(new JObject { ["ExaminationId"] = "101", ["EmployeeName"] = "A", ["InProgress"] = false, ["Approved"] = true, ["Completed"] = false, ["Pending"] = false, ["close"] = false });
            var errors = ErrorSink.Capture();

            string handler = page.Control("SaveDatas").GetAttributeValue("data-handler", "");
            var response = await page.Post(client, url, handler, page.BodyFor(handler, body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("ExaminationSetupDB.ModifyEmployeeExaminationStatus"));
        }
    }
}
