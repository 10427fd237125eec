/*
 * Replays the LSD data update's Search the way its script sends it. The page gives ScriptCall the
 * body, and the Search control's data-handler attribute gives the handler name. The test then
 * fills in a code and a page number and expects the employee query to be reached.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class HrmScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HrmScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Employee LSD Data Update's Search sends every criterion EmployeeLSDSearchData reads (the page number as the text
        /// the browser gives) and reaches CommonEmployeeLSDDataUpdate.GetEmployeeDetails.
        /// </summary>
        [Fact]
        public async Task Lsd_data_update_search_sends_the_criteria_to_the_employee_query()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Hrm/Employee/EmployeeLSDDataUpdate/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            // Both keys must already be in the body the script builds. That way the test only
            // changes values and never adds a field the script would not send.
            Assert.All(new[] { "Code", "PageNumber" }, key => Assert.True(body.ContainsKey(key), key));
            body["Code"] = "E100";
            body["PageNumber"] = "1";
            var errors = ErrorSink.Capture();

            // The handler name comes from the rendered control rather than a literal, so the post
            // uses whatever name the page gives its Search button.
            var response = await page.Post(client, url, page.Control("EmployeeLSDSearchData").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // On failure, the message lists the captured exceptions' messages, which shows where
            // the search stopped.
            Assert.True(errors.Reached("CommonEmployeeLSDDataUpdate.GetEmployeeDetails"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
