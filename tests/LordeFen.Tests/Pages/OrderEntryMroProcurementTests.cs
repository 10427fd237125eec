/*
 * Tests the order-entry, procurement and MRO screens. Most tests sign in through
 * SignedInSessionStore and get an HttpClient on the WebStartFactory test host. Each then opens a
 * page for its antiforgery token, starts ErrorSink capture and posts a handler. The result is
 * judged by the reply's status or by whether the captured errors name a given member. The
 * search-export test differs: it calls the pages' static export methods directly on an in-memory
 * DataSet, with no client.
 */
using System.Data;
using System.Net;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;
using CustomSearch = LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch.IndexModel;
using MROSearch = LordeFen.Web.Pages.Pages.clinicalinformation.MRO.MROSearch.IndexModel;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class OrderEntryMroProcurementTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public OrderEntryMroProcurementTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Each read-right test takes its antiforgery token from this one page, even when it posts
        /// to a different screen.
        /// </summary>
        private const string TokenPage = "/Pages/RevenueCycleManagement/OrderEntry/TestParametersUpdate/Index";

        /// <summary>
        /// Each tuple pairs a screen id with a task id. Both theories below build their client from
        /// this same set, so a new screen under test needs its pair added here.
        /// </summary>
        private HttpClient ReadOnlyClient() => SignedInSessionStore.WithReadRightOnly(
            ((int)MaterialManagementScreenId.Procurement.VendorMaster, (int)TaskId.Procurement.VendorMaster),
            ((int)MaterialManagementScreenId.Procurement.VendorCategoryMaster, (int)TaskId.Procurement.VendorCategoryMaster),
            ((int)MaterialManagementScreenId.Procurement.FirstAidInspection, (int)TaskId.Procurement.FirstAidInspection),
            ((int)ClinicalInformationScreenId.Diagnostic.TestMaster, (int)TaskId.OrderEntry.TestMaster),
            ((int)ClinicalInformationScreenId.Diagnostic.TestMasterUpdate, (int)TaskId.OrderEntry.OrderEntry),
            ((int)ClinicalInformationScreenId.Diagnostic.TestParameter, (int)TaskId.OrderEntry.OrderEntry),
            ((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster),
            ((int)ClinicalInformationScreenId.Diagnostic.ListValueTypeMaster, (int)TaskId.OrderEntry.ListValueTypeMaster),
            ((int)RevenueCycleManagementScreenId.OrderEntry.ServiceCategoryMaster, (int)TaskId.OrderEntry.ServiceCategoryMaster)).Client(factory);

        /// <summary>
        /// A signed-in user who may open these procurement and order-entry screens but holds only the read right there,
        /// posting an update or a delete anyway (with the form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("MaterialManagement/Procurement/VendorMaster/Update?hdnNavId=1", "InsertOrUpdateVendroMaster")]
        [InlineData("MaterialManagement/Procurement/VendorMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("MaterialManagement/Procurement/VendorCategoryMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("MaterialManagement/Procurement/FirstAidInspection/Update?handler=Delete", "CommonUtilityDB.DeleteRecord")]
        [InlineData("RevenueCycleManagement/OrderEntry/TestMaster/Update?hdnNavId=1", "TestMasterDB.CreateTestMaster")]
        [InlineData("RevenueCycleManagement/OrderEntry/TestMasterUpdate/Index?hdnNavId=1", "TestMasterDB.SaveTestMasterDatas")]
        [InlineData("RevenueCycleManagement/OrderEntry/ServiceCategoryMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("RevenueCycleManagement/OrderEntry/TestParameterMasterOther/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("RevenueCycleManagement/OrderEntry/ListValueTypeMaster/Update?handler=Delete&hdnNavId=1", "CommonUtilityDB.DeleteRecord")]
        public async Task Update_or_delete_without_the_right_reaches_no_data_class(string url, string member)
        {
            var client = ReadOnlyClient();
            // FormFields is read only for the hidden __RequestVerificationToken; no other field
            // from this page is posted.
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(TokenPage)).Content.ReadAsStringAsync());
            // Capture starts only after the token page has been fetched, so the assertion below
            // concerns the post.
            var errors = ErrorSink.Capture();

            // One body serves every InlineData row. It carries the fields of all these screens
            // together, so each handler finds the keys it binds and ignores the rest. Id and Title
            // pass through Common.Encode, while the other values are sent as plain text.
            await client.PostAsync("/Pages/" + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Id"] = LordeFen.Core.Common.Common.Encode("7"),
                ["Code"] = "V1",
                ["CodeUpdate"] = "T1",
                ["Title"] = LordeFen.Core.Common.Common.Encode("Vendor one"),
                ["CategoryId"] = "1",
                ["CreditLimit"] = "0",
                ["VendorMasterId"] = "7",
                ["VendorCategoryId"] = "7",
                ["TestMasterId"] = "7",
                ["ServiceSubGroupId"] = "1",
                ["MainGroupId"] = "1",
                ["OrderIndex"] = "1",
                ["serviceCategoryMasterId"] = "7",
                ["ServiceItemTypeId"] = "1",
                ["HiddenId"] = "6000",
                ["ListValueTypeMasterId"] = "7",
                ["Save"] = "Save",
                ["TestMasterList[0].Id"] = "7",
                ["TestMasterList[0].Code"] = "T1"
            }));

            // The post's reply is never checked. A refusal is shown only by the named member being
            // absent from the captured errors, since no database answers here.
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// The same users' JSON saves (Test Parameters Update's grid, First Aid Inspection's and List Value Type's Save)
        /// are refused before the save runs.
        /// </summary>
        [Theory]
        [InlineData("RevenueCycleManagement/OrderEntry/TestParametersUpdate/Index", "SaveDatas", "[[{\"Id\":7,\"HdnFlag\":1,\"Code\":\"P1\",\"Title\":\"Glucose\",\"Range\":\"70-110\",\"UOM\":\"mg/dL\"}]]", "TestParameterDB.SaveTestParameterDatas")]
        [InlineData("MaterialManagement/Procurement/FirstAidInspection/Update", "SaveDatas", "[{\"InspectionNo\":\"I1\"},{},[]]", "FirstAidInspectionCommon.OnPostSaveDatas")]
        [InlineData("RevenueCycleManagement/OrderEntry/ListValueTypeMaster/Update", "Save", "{\"Id\":7,\"Code\":\"L1\",\"Name\":\"Colour\",\"IsObsolete\":false,\"ListValueMasterList\":[]}", "CreateAndUpdateListValueTypeMaster")]
        public async Task Json_save_without_the_right_reaches_no_data_class(string url, string handler, string body, string member)
        {
            var client = ReadOnlyClient();
            // The ScriptCall is built from the token page's HTML, and Post uses it to send the
            // JSON to another screen's handler.
            var page = new ScriptCall(await (await client.GetAsync(TokenPage)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            // JToken.Parse takes each body's own shape. The rows show an array holding one row
            // list, a three-element [header, form, rows] array, and a single object.
            await page.Post(client, "/Pages/" + url, handler, JToken.Parse(body));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// An import whose save fails (no database answers here) says so: the reply is an error status, not the empty
        /// success reply.
        /// </summary>
        [Theory]
        [InlineData("ImportHabitHygine", "ImportHabitHygine", "{\"HabitStr\":\"<Habits />\"}")]
        [InlineData("ImportClinicalTests", "SaveParameters", "{\"tid\":\"1\",\"pid\":\"2,3\"}")]
        public async Task Failed_import_save_is_not_answered_as_success(string screen, string handler, string body)
        {
            // This user is a full sign-in with a SessionId rather than a read-only one, so the
            // save itself runs and fails.
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);
            string url = "/Pages/RevenueCycleManagement/OrderEntry/" + screen + "/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await page.Post(client, url, handler, JToken.Parse(body));

            // A failed save must surface as 500 InternalServerError. A 200 here would mean the
            // failure was answered as the empty success reply.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// Clearing the employee code calls the employee details look-up with no code: it answers an empty employee
        /// instead of failing.
        /// </summary>
        [Theory]
        [InlineData("MaterialManagement/Procurement/ReportCriteria/OtherStockConsumptionReportCriteria/Index")]
        [InlineData("clinicalinformation/MRO/EmployeeHistory/Index")]
        public async Task Employee_details_without_a_code_answer_an_empty_employee(string url)
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);

            // EmployeeCode= is sent with an empty value, as clearing the field would send it.
            var response = await client.GetAsync("/Pages/" + url + "?handler=EmployeeDetails&EmployeeCode=");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The key is matched ignoring case, so either employeeId or EmployeeId in the JSON
            // satisfies the check. An empty employee has EmployeeId 0.
            Assert.Equal(0, (long)JObject.Parse(await response.Content.ReadAsStringAsync()).GetValue("EmployeeId", StringComparison.OrdinalIgnoreCase)!);
        }

        /// <summary>
        /// The examination custom search's and the MRO search's exports keep a row whose number column is empty, and a
        /// text that starts with two formula characters loses both.
        /// </summary>
        [Theory]
        [InlineData("ExaminationCustomSearch")]
        [InlineData("MROSearch")]
        public void Search_export_keeps_a_row_with_an_empty_number_and_strips_every_leading_formula_character(string screen)
        {
            // Any screen name other than MROSearch picks the examination custom search's export.
            Func<DataSet, byte[]> export = screen == "MROSearch" ? MROSearch.GetByteData_FromDataSet_ForExport : CustomSearch.GetByteData_FromDataSet_ForExport;
            var table = new DataTable();
            table.Columns.Add("Remark", typeof(string));
            table.Columns.Add("Age", typeof(int));
            // "==1" starts with two formula characters. DBNull in the int column is the empty
            // number the row must survive.
            table.Rows.Add("==1", DBNull.Value);
            var ds = new DataSet();
            ds.Tables.Add(table);

            // The export's bytes are read back as UTF-16, which Encoding.Unicode decodes.
            string text = Encoding.Unicode.GetString(export(ds));

            // Every cell, header included, is followed by a tab, and each line ends in \r\n. "==1"
            // loses both equals signs to become 1, and the null Age leaves an empty cell.
            Assert.Equal("Remark\tAge\t\r\n1\t\t\r\n", text);
        }

        /// <summary>
        /// Document Search's row Delete and its delete action, sent by a user who may open the screen but lacks its
        /// delete-document right, delete nothing: neither reaches its delete procedure.
        /// </summary>
        [Fact]
        public async Task Document_search_delete_without_the_right_reaches_no_delete()
        {
            // This user holds the DocumentSearch pair only, with no delete-document right.
            var store = SignedInSessionStore.WithReadRightOnly(((int)ClinicalInformationScreenId.MRO.DocumentSearch, (int)TaskId.MRO.DocumentSearch));
            // The upload configuration is put into the session before the client is made from the
            // store.
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });
            var client = store.Client(factory);
            const string url = "/Pages/clinicalinformation/MRO/DocumentSearch/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            // The row delete goes as JSON through ScriptCall. The action below is posted as a
            // plain form with the page's token, and its JSON goes in the Obj field.
            var row = await page.Post(client, url, "DocsDelete", JToken.Parse("{\"DocumentId\":3,\"RelativeId\":4,\"Path\":\"a.pdf\"}"));
            var action = await client.PostAsync(url + "?handler=Action", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Obj"] = "{\"id\":3}", ["__RequestVerificationToken"] = page.Token
            }));

            // Both replies are expected to be 200. A refusal here is not an error status, so only
            // the absence of OnPostDocsDelete and OnPostAction in the captured errors shows that
            // nothing was deleted.
            Assert.Equal(HttpStatusCode.OK, row.StatusCode);
            Assert.Equal(HttpStatusCode.OK, action.StatusCode);
            Assert.False(errors.Reached("OnPostDocsDelete") || errors.Reached("OnPostAction"));
        }
    }
}
