using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class StoresFinanceGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public StoresFinanceGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// The other-stock consumption report's item look-up: a code typed in Item Code is sent by the field's
        /// change as the query of a GET to OnGetItemCode, with the Item Name field as ItemTitle, and reaches
        /// StockTransferRequestDB.FetchStockTransferRequestDetailItemData, whose SQL Server error is logged.
        /// </summary>
        [Fact]
        public async Task Other_stock_consumption_item_code_looks_the_item_up_in_the_store()
        {
            var client = Client();
            const string url = "/Pages/MaterialManagement/Procurement/ReportCriteria/OtherStockConsumptionReportCriteria/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("ItemCode", "ITM-7").Body();
            Assert.NotNull(body.Property("ItemTitle"));
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "ItemCode", page.BodyFor("ItemCode", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("StockTransferRequestDB.FetchStockTransferRequestDetailItemData"));
        }

        /// <summary>
        /// The test parameter's main group cascade: choosing a Test Main Group sends it, under the handler's
        /// mainGroupId, as the query of a GET to OnGetSubGroup, which loads that group's sub groups through
        /// CommonTestParameterMasterOther.LoadSubgroupDropDown (its SQL Server error logged).
        /// </summary>
        [Fact]
        public async Task Test_parameter_main_group_loads_its_sub_groups()
        {
            var client = Client();
            const string url = "/Pages/RevenueCycleManagement/OrderEntry/TestParameterMasterOther/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            Assert.NotNull(body.Property("mainGroupId"));
            body["TestMainGroupId"] = body["mainGroupId"] = "3";
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "SubGroup", page.BodyFor("SubGroup", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("CommonTestParameterMasterOther.LoadSubgroupDropDown"));
        }

        /// <summary>
        /// The asset issue's employee look-up: an employee code typed in the reference field is sent, as
        /// EmployeeCode, in the query of a GET to OnGetEmployeeDetails, which searches the employees through
        /// CommonAssetIssueReturn.EmployeeDetails (its SQL Server error logged).
        /// </summary>
        [Fact]
        public async Task Asset_issue_employee_code_looks_the_employee_up()
        {
            var client = Client();
            const string url = "/Pages/FinancialManagement/AssetManagement/AssetIssueReturn/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("txtReference", "E100").Body();
            Assert.Equal("E100", (string)body["EmployeeCode"]);
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "EmployeeDetails", page.BodyFor("EmployeeDetails", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("CommonAssetIssueReturn.EmployeeDetails"));
        }
    }
}
