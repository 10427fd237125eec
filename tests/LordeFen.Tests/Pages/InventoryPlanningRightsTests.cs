using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class InventoryPlanningRightsTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public InventoryPlanningRightsTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient ReadOnlyClient() => SignedInSessionStore.WithReadRightOnly(
            ((int)MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, (int)TaskId.InventoryManagement.ItemSubGroupMaster),
            ((int)MaterialManagementScreenId.InventoryPlanning.StockItemMaster, (int)TaskId.InventoryManagement.StockItemMaster),
            ((int)MaterialManagementScreenId.InventoryPlanning.TagMaster, (int)TaskId.InventoryManagement.TagMaster),
            ((int)MaterialManagementScreenId.InventoryPlanning.LocationBulkUpdate, (int)TaskId.InventoryManagement.LocationBulkUpdate),
            ((int)MaterialManagementScreenId.InventoryPlanning.SubLocationBulkUpdate, (int)TaskId.InventoryManagement.SubLocationBulkUpdate),
            ((int)MaterialManagementScreenId.InventoryPlanning.StockItemDetailUpdate, (int)TaskId.InventoryManagement.StockItemDetailUpdate)).Client(factory);

        /// <summary>
        /// A signed-in user who may open these stock screens but lacks the right to create or delete there, posting
        /// that create or delete anyway (with the form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("ItemSubGroupMaster/Create?hdnNavId=1", "CreateOrUpdateItemSubGroupMaster")]
        [InlineData("ItemSubGroupMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("StockItemMaster/Update?handler=Delete&StockID=7&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("TagMaster/Update?handler=Delete&hdnNavId=1", "CommonTagMaster.DeleteTagMaster")]
        public async Task Create_or_delete_without_the_right_reaches_no_data_class(string url, string member)
        {
            var client = ReadOnlyClient();
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/MaterialManagement/InventoryPlanning/ItemSubGroupMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync("/Pages/MaterialManagement/InventoryPlanning/" + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Code"] = "SG1",
                ["Title"] = "Syringes",
                ["ItemMainGroupId"] = "1",
                ["ItemSubGropuId"] = "7",
                ["TagMasterId"] = "7"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// The location and sub location bulk updates' Save and the stock item detail update's Update, posted by a user
        /// without the right to edit there, write no row: the job stops before its update procedure.
        /// </summary>
        [Theory]
        [InlineData("LocationMasterBulkUpdate", "SaveDatas", "LocationMasterBulkUpdate.IndexModel.OnPostSaveDatas")]
        [InlineData("SubLocationMasterBulkUpdate", "SaveDatas", "SubLocationMasterBulkUpdate.IndexModel.OnPostSaveDatas")]
        [InlineData("StockItemDetailUpdate", "SaveGridData", "StockItemDetailUpdate.IndexModel.OnPostSaveGridData")]
        public async Task Bulk_update_save_without_the_right_writes_nothing(string screen, string handler, string member)
        {
            var client = ReadOnlyClient();
            string url = "/Pages/MaterialManagement/InventoryPlanning/" + screen + "/Index";
            // The token is the session's; the stock item detail update's own page reads its lists from SQL as it opens.
            var page = new ScriptCall(await (await client.GetAsync("/Pages/MaterialManagement/InventoryPlanning/LocationMasterBulkUpdate/Index")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await page.Post(client, url, handler, JArray.Parse("[{\"Id\":\"7\",\"IsActiveHealth\":\"true\",\"IsObsolete\":\"false\"}]"));

            Assert.False(errors.Reached(member));
        }
    }
}
