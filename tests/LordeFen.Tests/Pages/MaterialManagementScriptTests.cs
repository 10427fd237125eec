using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class MaterialManagementScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public MaterialManagementScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// StockItemUpdate's Save sends its grid alone (data-body), the bare list SaveData reads; a checked row with
        /// a new code and name reaches the update procedure (clConn.getDataSetAsync), whose SQL Server error is logged.
        /// </summary>
        [Fact]
        public async Task Stock_item_update_save_sends_the_checked_grid_rows_to_the_update_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MaterialManagement/InventoryPlanning/StockItemUpdate/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var save = page.Control("SaveData");
            var rows = page.Body()[save.GetAttributeValue("data-body", "")]!;
            var row = (JObject)rows[0]!;
            foreach (var (key, value) in new (string, JToken)[] { ("IsChecked", true), ("StockItemId", "5"), ("StockItemCode", "GZ-5"), ("StockItemName", "Gauze roll") })
            {
                Assert.NotNull(row.Property(key));
                row[key] = value;
            }
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, save.GetAttributeValue("data-handler", ""), rows);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is { } s && s.Contains("StockItemUpdate.IndexModel.OnPostSaveData") && s.Contains("clConn.getDataSetAsync"));
        }
    }
}
