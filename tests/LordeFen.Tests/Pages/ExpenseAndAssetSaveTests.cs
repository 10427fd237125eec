using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExpenseAndAssetSaveTests : IClassFixture<WebStartFactory>
    {
        private const string Root = "/Pages/FinancialManagement/";
        private readonly WebStartFactory factory;

        public ExpenseAndAssetSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>A user who may open the expense and asset screens but holds only their read right.</summary>
        private HttpClient ReadRightOnly() => SignedInSessionStore.WithReadRightOnly(
            ((int)FinancialManagementScreenId.Accounting.Expense, (int)TaskId.Accounting.Expense),
            ((int)FinancialManagementScreenId.AssetManagement.AssetRestoration, (int)TaskId.AssetManagement.AssetRestoration),
            ((int)FinancialManagementScreenId.AssetManagement.AssetAudit, (int)TaskId.AssetManagement.AssetAudit),
            ((int)FinancialManagementScreenId.AssetManagement.AssetIncharge, (int)TaskId.AssetManagement.AssetIncharge),
            ((int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, (int)TaskId.AssetManagement.AssetMaintainance),
            ((int)FinancialManagementScreenId.AssetManagement.AssetSetup, (int)TaskId.AssetManagement.AssetSetup)).Client(factory);

        /// <summary>
        /// An expense update or delete, or an asset restoration, posted (with the form's token) by a user without the
        /// right to edit, delete or create there is refused before it reaches its save.
        /// </summary>
        [Theory]
        [InlineData("Accounting/Expense/Update", "ExpenseDB.UpdateExpense")]
        [InlineData("Accounting/Expense/Update?handler=Delete", "CommonUtilityDB")]
        [InlineData("AssetManagement/AssetRestorationance/Create?hdnNavId=1", "AssetMaintenanceDB.SaveAssetRestorationData")]
        public async Task Save_or_delete_posted_without_the_right_reaches_no_save(string url, string member)
        {
            var client = ReadRightOnly();
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(Root + "Accounting/Expense/Update?Id=3")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync(Root + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Id"] = "3",
                ["ExpenseDate"] = "2024-01-02",
                ["Amount"] = "5",
                ["RestorationDate"] = "2024-01-02",
                ["RestorationCost"] = "5",
                ["AssetTagId"] = "9"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// An asset audit save or an asset incharge removal that the script sends for a user without the right to
        /// create or edit there is refused before it reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("AssetAudit/Create", "SaveRecord", "{'LocationId':'1','AuditedBy':'2','DataList':[{'AssetCode':'A1','AssetName':'Pump','AssetId':9,'StatusId':1,'AssetCheck':'true'}]}", "AssetAuditDB.SaveAssetAuditData")]
        [InlineData("AssetIncharge/Create", "DeleteRecord", "{'userid':7,'assetid':9}", "DeleteAssetIncharge")]
        public async Task Asset_save_or_removal_sent_without_the_right_reaches_no_data_class(string page, string handler, string body, string member)
        {
            var client = ReadRightOnly();
            string url = Root + "AssetManagement/" + page + "?hdnNavId=1";
            var call = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await call.Post(client, url, handler, JObject.Parse(body));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// Deleting an expense or asset maintenance document, without the delete right, reaches no data call.
        /// </summary>
        [Theory]
        [InlineData("Accounting/Expense/Update", "clConn.ExecuteNonQuerySQL")]
        [InlineData("AssetManagement/AssetMaintanance/Update", "clConn.getDataSetAsync")]
        public async Task Document_delete_without_the_delete_right_reaches_no_data_call(string page, string member)
        {
            var client = ReadRightOnly();
            var errors = ErrorSink.Capture();

            await client.GetAsync(Root + page + "?handler=DocumentDelete&DELId=1&WABId=2");

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// Asset Setup's row Delete, sent by a user without the edit right the screen asks for its Delete button, is
        /// answered "Error" before the row is looked up or deleted (a data call that fails here answers "").
        /// </summary>
        [Fact]
        public async Task Asset_setup_row_delete_without_the_edit_right_is_refused()
        {
            var client = ReadRightOnly();
            const string url = Root + "AssetManagement/AssetSetup/Index";
            var call = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await call.Post(client, url, "DeleteRowData", new JObject { ["DeletedId"] = 4 });

            Assert.Equal("\"Error\"", await response.Content.ReadAsStringAsync());
        }
    }
}
