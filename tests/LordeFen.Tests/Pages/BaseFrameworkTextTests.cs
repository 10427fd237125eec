using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkTextTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkTextTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Audit Trail's Search (data-method="form", data-text="str") posts the criteria as the one JSON text that
        /// OnPostGetAuditLogData parses (a missing member throws before the search) and the DataTables paging from the
        /// view's hidden fields (without order, columns or search the handler fails before its data class), so the
        /// search reaches CommonAuditLogMaster's log list.
        /// </summary>
        [Fact]
        public async Task Audit_trail_search_reaches_the_log_list_with_the_text_and_the_paging()
        {
            var client = Client();
            const string url = "/Pages/BaseFramework/AuditTrial/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("SearchDisplayTitle", "admin").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "GetAuditLogData", page.BodyFor("GetAuditLogData", body));

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            Assert.True(errors.Reached("CommonAuditLogMaster.GetAuditLogList"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Choosing a role on Assign Permissions calls FetchRecords (data-method="get", data-text="str") with the role,
        /// module, resource type, user and role/user mode that it parses from its text; in role mode it reads the
        /// role's task rights through GetTaskList.
        /// </summary>
        [Fact]
        public async Task Assign_permissions_role_choice_fetches_the_roles_task_rights()
        {
            var client = Client();
            const string url = "/Pages/BaseFramework/Security/AssignPermissions";
            string html = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
            // The role list comes from SQL Server; the user chooses role 7 of it.
            var page = new ScriptCall(Regex.Replace(html, "(<select[^>]*id=\"ddlRole_Assign\"[^>]*>)", "$1<option value=\"7\" selected>Nurse</option>"));
            var text = (JObject)page.BodyFor("FetchRecords", page.Body());
            Assert.Equal("7", (string)text["_roleid"]);
            Assert.Contains((string)text["_rdId"], new[] { "0", "1" }); // role mode
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "FetchRecords", text);

            Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
            Assert.True(errors.Reached("AssignPermissionsModel.GetTaskList"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Doctor Master's signature upload (UploadExcel, data-method="form") saves the picture under
        /// wwwroot/Content/&lt;org&gt;/DoctorSignature, not in a folder named with backslashes beside wwwroot.
        /// </summary>
        [Fact]
        public async Task Doctor_signature_upload_lands_under_the_organisations_content_folder()
        {
            var client = Client();
            const string url = "/Pages/FrontOffice/ConsultantWorkBench/DoctorMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            string root = WebStartFactory.ContentRoot, name = "sign-" + Guid.NewGuid().ToString("N") + ".png";
            string content = Path.Combine(root, "wwwroot", "Content"), folder = Path.Combine(content, "1", "DoctorSignature");
            var created = new[] { content, Path.Combine(content, "1"), folder }.Where(d => !Directory.Exists(d)).Reverse().ToList();
            try
            {
                var response = await page.Send(client, url, "UploadExcel", page.BodyFor("UploadExcel", page.Body()), ("postedFile", name, new byte[] { 137, 80, 78, 71 }));

                Assert.True(response.IsSuccessStatusCode, response.StatusCode.ToString());
                Assert.Equal(new[] { Path.Combine(folder, name) }, Directory.GetFiles(root, name, SearchOption.AllDirectories));
                Assert.DoesNotContain(Directory.GetFileSystemEntries(root), e => Path.GetFileName(e).Contains('\\'));
            }
            finally
            {
                foreach (string file in Directory.GetFiles(root, name, SearchOption.AllDirectories))
                {
                    File.Delete(file);
                    if (Path.GetFileName(Path.GetDirectoryName(file)!).Contains('\\'))
                        created.Add(Path.GetDirectoryName(file)!);
                }
                foreach (string dir in created.Where(d => Directory.Exists(d) && !Directory.EnumerateFileSystemEntries(d).Any()))
                    Directory.Delete(dir);
            }
        }
    }
}
