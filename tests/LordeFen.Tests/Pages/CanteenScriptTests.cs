using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CanteenScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CanteenScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The pantry master's Save sends the fields InsertPentryData reads (Id, Code, Title, IsObsolete) and the
        /// save reaches its procedure: with no SQL Server here it answers Status 0 with SqlClient's message (a
        /// missing key would answer the binder's null-reference message instead).
        /// </summary>
        [Fact]
        public async Task Pantry_master_save_sends_its_fields_to_the_save_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Canteen/PentryMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            foreach (var (key, value) in new[] { ("Code", "P1"), ("Title", "First floor pantry") })
            {
                Assert.NotNull(body.Property(key));
                body[key] = value;
            }

            var response = await page.Post(client, url, page.Control("InsertPentryData").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = JObject.Parse(JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.Equal("0", answer["Status"]!.ToString());
            Assert.Contains("SQL Server", answer["Message"]!.ToString());
        }
    }
}
