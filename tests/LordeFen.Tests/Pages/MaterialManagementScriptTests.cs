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
        /// StockItemUpdate's search answers its rows into a grid whose list its Save sends alone (data-body), the
        /// bare list SaveData reads; a checked answered row (the search answer's camel-case names) with a new code
        /// and name reaches the update procedure (clConn.getDataSetAsync), whose SQL Server error is logged.
        /// </summary>
        [Fact]
        public async Task Stock_item_update_save_sends_the_checked_answered_rows_to_the_update_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MaterialManagement/InventoryPlanning/StockItemUpdate/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var save = page.Control("SaveData");
            var grid = save.OwnerDocument.GetElementbyId(page.Control("SearchData").GetAttributeValue("data-target", ""));
            var body = page.Body();
            body[grid.GetAttributeValue("data-rows", "")] = new JArray(new JObject { ["isChecked"] = true, ["stockItemId"] = "5", ["stockItemCode"] = "GZ-5", ["stockItemName"] = "Gauze roll" });
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, save.GetAttributeValue("data-handler", ""), page.BodyFor("SaveData", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is { } s && s.Contains("StockItemUpdate.IndexModel.OnPostSaveData") && s.Contains("clConn.getDataSetAsync"));
        }

        /// <summary>
        /// The first-aid inspection's Save sends [form, form, rows] (data-body ". . FirstAidDetails"), the three
        /// sections the common save reads: a dated header and a checked first-aid row reach the inspection save.
        /// </summary>
        [Fact]
        public async Task First_aid_inspection_save_sends_header_and_checked_rows_to_the_inspection_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MaterialManagement/Procurement/FirstAidInspection/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("InspectionDate", "2026-03-02").Fill("HiddenEmployeeId", "7").Body();
            foreach (string key in new[] { "HiddenFirstAidId", "hdnmedicinestr", "InspectionNo", "txtReference", "txtReferenceName", "Remark", "AdditionalRemark" })
                Assert.NotNull(body.Property(key));
            body["FirstAidDetails"] = new JArray(new JObject { ["firstAidId"] = "3", ["firstAidInspectionDetailId"] = "0", ["SelectCheckBox"] = true, ["IsWellMaintained"] = true, ["Remark"] = "" });
            var errors = ErrorSink.Capture();

            await page.Post(client, url, page.Control("SaveDatas").GetAttributeValue("data-handler", ""), page.BodyFor("SaveDatas", body));

            Assert.True(errors.Reached("FirstAidInspectionDB.CreateFirstAidInspection"));
        }
    }
}
