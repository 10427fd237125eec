using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    /// <summary>
    /// Utilities imports, Canteen masters and Forms Master answer what happened: a save that fails is told as a
    /// failure, a failed export returns to its screen, and a handler answers its own value.
    /// </summary>
    [Collection("Controllers")]
    public class CanteenFormsImportSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CanteenFormsImportSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>A signed-in user with the settings the screens read (audit log off: no SQL Server here to write it).</summary>
        private HttpClient SignedIn()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string>
            {
                ["Security.IsEnableAuditLog"] = "false",
                ["Utility.UploadConfiguration"] = "Local Drive",
            });
            return store.Client(factory);
        }

        /// <summary>
        /// Canteen Master's Save whose insert fails (no SQL Server here) answers Status 0 with the error message,
        /// not the name of a result class.
        /// </summary>
        [Fact]
        public async Task Canteen_master_save_that_fails_answers_status_0_with_its_message()
        {
            var client = SignedIn();
            const string url = "/Pages/Canteen/CanteenMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["Code"] = "C1";
            body["Title"] = "Main canteen";

            var response = await page.Send(client, url, "InsertCanteenData", page.BodyFor("InsertCanteenData", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var answer = JObject.Parse(JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.Equal("0", answer["Status"]!.ToString());
            Assert.Contains("SQL Server", answer["message"]!.ToString());
        }

        /// <summary>
        /// Forms Master's "Create Folder" whose save fails (no SQL Server here) shows that the folder could not be
        /// saved, not that it was created.
        /// </summary>
        [Fact]
        public async Task Forms_master_folder_that_is_not_saved_is_not_told_created()
        {
            var client = SignedIn();
            const string url = "/Pages/Communication/FormsMaster/Index";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["FormDetails.Title"] = "Policies";

            var response = await client.PostAsync(url + "?handler=CreateFolder", new FormUrlEncodedContent(form));

            string html = await response.Content.ReadAsStringAsync();
            Assert.Contains("Folder could not be saved", html);
            Assert.DoesNotContain("Folder Created Successfully", html);
        }

        /// <summary>
        /// First Aid import's "Export Department" with no department list to export (none can be read here) goes
        /// back to the import screen with its message.
        /// </summary>
        [Fact]
        public async Task First_aid_import_department_export_without_a_list_returns_to_its_screen()
        {
            var client = SignedIn();
            const string url = "/Pages/BaseFramework/Utilities/ImportFirstAidMaster/Index";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await client.PostAsync(url + "?handler=ExportDepartment", new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains("/Pages/BaseFramework/Utilities/ImportFirstAidMaster", response.Headers.Location!.OriginalString);
        }

        /// <summary>Canteen Employee Assign answers the signed-in organisation itself, not a serialized result object.</summary>
        [Fact]
        public async Task Canteen_employee_assign_answers_the_organisation_id()
        {
            var client = SignedIn();
            const string url = "/Pages/Canteen/CanteenEmployeeAssign/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await page.Post(client, url, "OrgIdGet", new JObject());

            Assert.Equal("\"1\"", await response.Content.ReadAsStringAsync());
        }
    }
}
