using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The security configuration screen, opened by the setup user, posts its filled form with
        /// the Save Licenced User button; the handler takes that branch and saves through SecurityDB.
        /// </summary>
        [Fact]
        public async Task Security_configuration_form_saves_the_licenced_user()
        {
            var store = new SignedInSessionStore(new LoggedInUser { UserId = 1, OrgId = 1, SessionId = "test" });
            store.Session.SetString("DisplayTitle", "Org");
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Security/SecurityConfiguration";

            string html = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
            var form = SignedInSessionStore.FormFields(html);
            form["LicencedUser"] = "25";
            form["LicencedLocation"] = "3";
            form["LicencedEmployee"] = "100";
            form["LicencedUsername"] = "admin";
            var button = Regex.Match(html, "<button [^>]*name=\"(SaveLicencedUser)\" value=\"([^\"]*)\"");
            form[button.Groups[1].Value] = button.Groups[2].Value;
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.True(button.Success);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.True(errors.Reached("SecurityDB.ResetSystemConfiguration"));
        }

        /// <summary>
        /// Screen Help's update screen, posted by a user who may open it but holds neither its update nor its
        /// delete right, is refused: the help text is neither saved nor deleted.
        /// </summary>
        [Fact]
        public async Task Screen_help_update_without_the_rights_neither_saves_nor_deletes()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 7, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Security_ScreenListData", new List<Screen> { new Screen { ScreenId = (int)BaseframeworkScreenId.Security.ScreenHelp, TaskId = (int)TaskId.Security.ScreenHelp } });
            store.Session.SetObject("Security_TaskPermissionsByUserId", new List<Permissions> { new Permissions { TaskID = (int)TaskId.Security.ScreenHelp, Read = true } });
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Security/ScreenHelp/Update?id=MQ";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["HelpDescription"] = "Opens the list";
            form["DependencyDescription"] = "None";
            var errors = ErrorSink.Capture();

            var save = await client.PostAsync(url, new FormUrlEncodedContent(form));
            var delete = await client.PostAsync(url + "&handler=DeleteScreen", new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.Forbidden, save.StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, delete.StatusCode);
            Assert.False(errors.Reached("CreateOrUpdateScreenHelperMaster") || errors.Reached("DeleteScreen"));
        }

        /// <summary>
        /// PHI Permissions' third option (the users' PHI permission list) leads back to the screen with that option,
        /// which loads the list.
        /// </summary>
        [Fact]
        public async Task Phi_permission_user_list_option_opens_the_list()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BaseFramework/Security/PHIAssignPermission/Index";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["id"] = "3";
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
            await client.GetAsync(response.Headers.Location);

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.True(errors.Reached("GetUserPHIPermissionList"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// Two-factor Enable posted after the session ran out (no signed-in profile) leads to the login screen.
        /// </summary>
        [Fact]
        public async Task Two_factor_enable_after_the_session_ended_leads_to_login()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1, DisplayTitle = "admin" });
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Security/TwoFactorAuthentication/Enable";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["InputCode"] = "123456";
            store.Session.Remove("Security_UserProfile");

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.EndsWith("/Pages/Baseframework/Security/Login", response.Headers.Location.ToString());
        }

        /// <summary>
        /// A user who may only read the configuration presses a row's Update (UpdateConfig) on the
        /// configuration screen: the value is not written, since the user has no edit right.
        /// </summary>
        [Fact]
        public async Task Configuration_update_by_a_read_only_user_writes_nothing()
        {
            var store = new SignedInSessionStore(new LoggedInUser { UserId = 5, OrgId = 1, LocationId = 1, StoreLocationId = 1 });
            store.Session.SetObject("Security_TaskPermissionsByUserId", new List<Permissions>
            {
                new Permissions { TaskID = (int)TaskId.Configuration.Configuration, Read = true }
            });
            // The screen list (SQL Server here) names the screen's task, which the page checks for reading.
            store.Session.SetObject("Security_ScreenListData", new List<Screen>
            {
                new Screen { ScreenId = (int)BaseframeworkScreenId.Configuration.Configuration, TaskId = (int)TaskId.Configuration.Configuration }
            });
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Configuration/Configuration";
            string token = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync()).Token;
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url + "?handler=UpdateConfig", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["levelId"] = "4", ["configId"] = "7", ["ValId"] = "0", ["ItemVal"] = "10", ["isapply"] = "false",
                ["__RequestVerificationToken"] = token
            }));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(errors.Reached("ConfigurationModel.UpdateConfiguration"), string.Join(" | ", errors.Events.Select(e => e.RenderMessage())));
        }

        /// <summary>
        /// Copy To System of both Upload Files To Azure screens copies a document only into a folder under the document folders:
        /// a destination elsewhere on the server gets nothing.
        /// </summary>
        [Theory]
        [InlineData("/Pages/BaseFramework/Security/FileTransferToAzureUpdate")]
        [InlineData("/Pages/BaseFramework/Security/FileTransferToAzure")]
        public async Task Copy_to_system_into_a_folder_outside_the_document_folders_copies_nothing(string url)
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1 }).Client(factory);
            string token = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync()).Token;
            string folder = "Transfer" + Environment.ProcessId, content = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content");
            string destination = Path.Combine(Path.GetTempPath(), folder);
            string made = new[] { content, Path.Combine(content, "1"), Path.Combine(content, "1", folder) }.First(d => !Directory.Exists(d));
            Directory.CreateDirectory(Path.Combine(content, "1", folder));
            File.WriteAllText(Path.Combine(content, "1", folder, "report.pdf"), "%PDF-1.4");
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url + "?handler=CopyToSystem")
                {
                    Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { InputFiles = new[] { new
                    {
                        inputPath = destination, path = "wwwroot/Content/1/" + folder, pathwithfilename = "wwwroot/Content/1/" + folder + "/report.pdf", size = 8
                    } } }), System.Text.Encoding.UTF8, "application/json")
                };
                request.Headers.Add("RequestVerificationToken", token);

                var response = await client.SendAsync(request);

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.False(File.Exists(Path.Combine(destination, "report.pdf")));
            }
            finally
            {
                Directory.Delete(made, true);
                if (Directory.Exists(destination)) Directory.Delete(destination, true);
            }
        }

        /// <summary>
        /// A change log whose save fails (no SQL Server here) is not reported as created: the
        /// screen stays open with the failure.
        /// </summary>
        [Fact]
        public async Task Change_log_whose_save_fails_is_not_reported_created()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1 }).Client(factory);
            const string url = "/Pages/BaseFramework/Security/ChangesLogs/Create";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["Code"] = "CL1";
            form["Title"] = "Release notes";
            form["EmailTemplate"] = "Changed";

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Save Failed", await response.Content.ReadAsStringAsync());
        }
    }
}
