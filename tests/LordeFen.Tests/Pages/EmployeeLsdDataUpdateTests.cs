using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class EmployeeLsdDataUpdateTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public EmployeeLsdDataUpdateTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Employee LSD Data Update's Save of a listed employee that the database does not take (no SQL Server answers
        /// here) answers status 0 with the save error, instead of status 1 "Record Updated Successfully".
        /// </summary>
        [Fact]
        public async Task Lsd_save_that_the_database_does_not_take_answers_status_0()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Hrm/Employee/EmployeeLSDDataUpdate/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["DataList"] = new JArray(new JObject { ["Id"] = "5", ["Tobaco"] = "false", ["Smokar"] = "true", ["Alcohol"] = "false", ["BMI"] = "24", ["BP"] = "120/80" });

            var response = await page.Post(client, url, "SaveRecord", body);
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(0, (int)answer["status"]);
        }
    }
}
