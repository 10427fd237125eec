using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SafetyCanteenGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SafetyCanteenGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// HIRA Create's Classification select fills the Sub Classification select: choosing a classification
        /// sends it under the key ClassificationId as the query of a GET (data-method="get"), which
        /// OnGetHiraSubClassificationList binds and hands to HiraDB.GetHiraSubClassificationList's SQL call.
        /// </summary>
        [Fact]
        public async Task Hira_classification_change_asks_the_sub_classifications_of_the_chosen_classification()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Safety/Hira/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("HiraHazardStatement_SubClassificationIds", page.Control("HiraSubClassificationList")?.GetAttributeValue("data-target", ""));
            var body = page.Body();
            body["ClassificationId"] = "2";
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "HiraSubClassificationList", body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("HiraDB.GetHiraSubClassificationList"), string.Join(" | ", errors.Events.Select(e => e.RenderMessage())));
        }

        /// <summary>
        /// Canteen Employee Assign fills its Canteen select when the screen opens: the loader (data-on="load",
        /// data-method="form") posts the form to OnPostLoadDropDowns, which
        /// reaches the canteen list query of CommonFunction.LoadCanteenDropDowns.
        /// </summary>
        [Fact]
        public async Task Canteen_employee_assign_opening_loads_the_canteen_list()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Canteen/CanteenEmployeeAssign/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("load", page.Control("LoadDropDowns")?.GetAttributeValue("data-on", ""));
            Assert.Equal("CanteenId", page.Control("LoadDropDowns").GetAttributeValue("data-target", ""));
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "LoadDropDowns", page.Body());

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("CommonFunction.LoadCanteenDropDowns"), string.Join(" | ", errors.Events.Select(e => e.RenderMessage())));
        }
    }
}
