using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ClinicalInformationScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ClinicalInformationScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The examination custom search, posted from its rendered filters as the script sends them for "Find",
        /// reads every filter it needs (the multiple-choice lists among them) and reaches its procedure call.
        /// </summary>
        [Fact]
        public async Task Examination_custom_search_find_sends_the_filters_to_the_search_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/clinicalinformation/MRO/ExaminationCustomSearch/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["EmpCode"] = body["EmployeeCode"] = "E100";
            body["FromDate"] = "2026-01-01";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("Search").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("OnPostSearch") && s.Contains("clConn.getDataSetAsync"));
        }
    }
}
