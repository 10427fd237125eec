using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ComponentsHrmTextTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ComponentsHrmTextTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// SMSFromExcel invokes SMSConfigurationView with no arguments; its view (Pages/Shared/Components) shows the
        /// model the component built, here the "not configured" credit, since no SMS configuration is read.
        /// </summary>
        [Fact]
        public async Task Sms_from_excel_opens_with_the_sms_configuration_component()
        {
            var response = await Client().GetAsync("/Pages/Components/Alert/SMSFromExcel/Index");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var html = await response.Content.ReadAsStringAsync();
            Assert.Contains("<label>SMS Credit</label> <span>SMS API Not Configured</span>", html);
        }

        /// <summary>
        /// App Registered User's Search (data-method="form", data-text="str") posts the criteria as the JSON text
        /// str, which OnPostChangeddlSearchEmployeeMaster parses member by member, and the paging fields, which bind
        /// its DataTables model: the search reaches GetAppRegisteredUserDetails and the answer echoes the posted draw.
        /// </summary>
        [Fact]
        public async Task App_registered_user_search_sends_its_criteria_text_and_paging()
        {
            var client = Client();
            const string url = "/Pages/Components/Alert/AppRegisteredUser/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("Code", "E100").Fill("FromDate", "2026-01-01").Fill("ToDate", "2026-12-31").Fill("draw", "7").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "ChangeddlSearchEmployeeMaster", page.BodyFor("ChangeddlSearchEmployeeMaster", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal(7, (int)answer["pageNumber"]!);
            Assert.Empty((JArray)answer["appRegisteredUserList"]!);
            Assert.True(errors.Reached("CommonAppRegisteredUser.GetAppRegisteredUserDetails"));
        }
    }
}
