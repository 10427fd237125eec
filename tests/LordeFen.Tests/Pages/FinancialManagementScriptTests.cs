using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class FinancialManagementScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public FinancialManagementScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The asset movement's Save sends its movement as the DataList row SaveOrUpdate reads (locations, date,
        /// owner, remark and the asset id the tag field carries); the movement passes validation and reaches
        /// AssetMovementDB.SaveAssetMovement, whose SQL Server error is logged.
        /// </summary>
        [Fact]
        public async Task Asset_movement_save_sends_the_movement_row_to_the_movement_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/FinancialManagement/AssetManagement/AssetMovement/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            var row = (JObject)body["DataList"]![0]!;
            foreach (var (key, value) in new[] { ("FromLocationId", "1"), ("ToLocationId", "2"), ("MovementDate", "2026-03-02"), ("OwnerId", "7"), ("AssetId", "9"), ("Remark", "To the store") })
            {
                Assert.NotNull(row.Property(key));
                row[key] = value;
            }
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveOrUpdate").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("AssetMovementDB.SaveAssetMovement"));
        }
    }
}
