/*
 * Drives Doctor Master Create the way its script does. The page is fetched, ScriptCall builds the
 * script's body and takes the handler name from the Remove Location control's data-handler
 * attribute, and the body is posted back to the same URL. The location chosen is the signed-in
 * user's own store location, so the JSON answer should mark it as not removable.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class FrontOfficeScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public FrontOfficeScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Doctor Master Create's "Remove Location" sends the chosen StoreLocationId that RemoveStoreLocations reads:
        /// the user's own store location is answered as not removable (Result "0").
        /// </summary>
        [Fact]
        public async Task Doctor_master_remove_location_refuses_the_users_own_store_location()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/FrontOffice/ConsultantWorkBench/DoctorMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            Assert.True(body.ContainsKey("StoreLocationId"));
            // 1 is the StoreLocationId of the signed-in user built above, and that match is the
            // case expected to come back as Result "0".
            body["StoreLocationId"] = "1";

            var response = await page.Post(client, url, page.Control("RemoveStoreLocations").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            // The answer echoes the chosen location as LocationId next to the Result, so both are
            // checked.
            Assert.Equal("1", (string)answer["LocationId"]);
            Assert.Equal("0", (string)answer["Result"]);
        }
    }
}
