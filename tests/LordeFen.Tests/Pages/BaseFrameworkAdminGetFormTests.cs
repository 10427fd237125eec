using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkAdminGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkAdminGetFormTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Screen Help's Screen Group select (data-method="get") sends the chosen group as the query of a GET, which
        /// OnGetScreenNameList binds and hands to CommonScreenHelp's screen list query, so the Screen select can fill.
        /// </summary>
        [Fact]
        public async Task Screen_help_group_change_asks_the_screen_list_of_that_group()
        {
            var client = Client();
            const string url = "/Pages/BaseFramework/Security/ScreenHelp/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["ScreenGroupId"] = "4";
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "ScreenNameList", page.BodyFor("ScreenNameList", body));

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            Assert.True(errors.Reached("GetScreenNameList"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// JSON Imported's "Imported JSON" (data-method="form") posts the search form's dates and employee code with
        /// its token, which OnPostGetImportedJSONData reads from Request.Form and hands to the imported JSON list
        /// procedure; its answer keeps the grid's shape (an empty data list) when the list can't be read.
        /// </summary>
        [Fact]
        public async Task Json_imported_search_posts_the_form_to_the_imported_list()
        {
            var client = Client();
            const string url = "/Pages/Administration/JSONImported/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("EmployeeCode", "E100").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "GetImportedJSONData", page.BodyFor("GetImportedJSONData", body));

            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.Empty((JArray)answer["data"]);
            Assert.True(errors.Reached("GetImportedJSONList"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Forms Master loads its folder tree when it opens (data-on="load", data-method="get"): OnGetFormsTree
        /// reaches CommonFormsMaster's tree procedure, whose answer the tree's place shows.
        /// </summary>
        [Fact]
        public async Task Forms_master_opens_with_its_folder_tree()
        {
            var client = Client();
            const string url = "/Pages/Communication/FormsMaster/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("load", page.Control("FormsTree")?.GetAttributeValue("data-on", null));
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "FormsTree", page.BodyFor("FormsTree", page.Body()));

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            Assert.True(errors.Reached("GetFormsTrees"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Doctor Master's "Upload Signature" (data-method="form") posts the chosen file with the form's token to
        /// OnPostUploadExcel, which reads Request.Form.Files and refuses a file of a type it does not take.
        /// </summary>
        [Fact]
        public async Task Doctor_signature_upload_refuses_a_file_of_another_type()
        {
            var client = Client();
            const string url = "/Pages/FrontOffice/ConsultantWorkBench/DoctorMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await page.Send(client, url, "UploadExcel", page.BodyFor("UploadExcel", page.Body()), ("postedFile", "signature.exe", new byte[] { 1, 2, 3 }));

            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal("File is not valid", (string)answer.GetValue("Message", StringComparison.OrdinalIgnoreCase));
        }
    }
}
