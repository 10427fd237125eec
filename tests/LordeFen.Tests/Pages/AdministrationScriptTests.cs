using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class AdministrationScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public AdministrationScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Archive Data's "Archive" sends the type, main type, round and dates that ArchieveExaminationDatas parses
        /// (a missing key fails before the query), so the archive reaches its procedure call.
        /// </summary>
        [Fact]
        public async Task Archive_sends_its_type_round_and_dates_to_the_archive_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Administration/ArchieveData/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            foreach (var (key, value) in new[] { ("Type", "1"), ("MainType", "1"), ("Round", "5"), ("FromDate", "2026-01-01"), ("ToDate", "2026-01-31") })
            {
                Assert.True(body.ContainsKey(key), key);
                body[key] = value;
            }
            var errors = ErrorSink.Capture();

            await page.Post(client, url, page.Control("ArchieveExaminationDatas").GetAttributeValue("data-handler", ""), body);

            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("ExecuteLongSQLScalarAsync") && s.Contains("OnPostArchieveExaminationDatas"));
        }

        /// <summary>
        /// A visit's cancel and the general templates' update whose procedure call fails (no database here) do not
        /// answer the success that the screen reports as done.
        /// </summary>
        [Theory]
        [InlineData("/Pages/Administration/OPDCancel/Index", "CancelThisOPD", "ExaminationId=7 Reason=Duplicate", "\"Success\"")]
        [InlineData("/Pages/Administration/ExaminationMaintenance/Index", "UpdateGeneralTemplates", "RoundGroupId=5 Flag=1", "1")]
        public async Task Maintenance_job_whose_procedure_fails_does_not_answer_success(string url, string handler, string fields, string success)
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1, DisplayTitle = "Admin" }).Client(factory);
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            foreach (var field in fields.Split(' '))
                page.Fill(field.Split('=')[0], field.Split('=')[1]);

            var response = await page.Post(client, url, handler, page.BodyFor(handler, page.Body()));

            Assert.NotEqual(success, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// User Privacy Center's Detail, asked by a participant for a request that the participant's own list does not
        /// hold (no database answers that list here), shows nothing: the request's details are never looked up.
        /// </summary>
        [Fact]
        public async Task Privacy_request_detail_outside_the_participants_own_list_is_not_looked_up()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, UserSourceId = 7, UserSourceTypeId = 1, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Security.IsEnableAuditLog"] = "false" });
            var client = store.Client(factory);
            var errors = ErrorSink.Capture();

            var response = await client.GetAsync("/Pages/Administration/UserPrivacyCenter/Index?handler=GetPrivacyRequestDetailById&Id=9&privacyRequestType=0");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(errors.Reached("PrivacyRequestManagementDA.GetPrivacyRequestDetail"));
        }

        /// <summary>
        /// User Privacy Center's Submit posts the new request with the form's antiforgery token, so it reaches the save;
        /// a plain link (a GET of the same handler) saves nothing.
        /// </summary>
        [Fact]
        public async Task Privacy_request_is_saved_by_the_screens_post_and_not_by_a_get()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, UserSourceId = 7, UserSourceTypeId = 1, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Administration/UserPrivacyCenter/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.GetAsync(url + "?handler=SavePrivacyCenterRequest&type=1&DataRequestType=1&requestDescription=Correct+my+date+of+birth");
            bool savedByGet = errors.Reached("PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement");
            page.Fill("type", "1").Fill("DataRequestType", "1");
            var body = page.Body();
            body["requestDescription"] = "Correct my date of birth";
            await page.Send(client, url, "SavePrivacyCenterRequest", body);

            Assert.False(savedByGet);
            Assert.True(errors.Reached("PrivacyRequestManagementDA.AddOrUpdatePrivacyRequestManagement"));
        }
    }
}
