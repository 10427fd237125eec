using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BIScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BIScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The question answer type's Save, posted from the rendered form with its answer grid as the script sends it,
        /// is read by CreateAnswerType (name, code, group and the answer list) and reaches QuestionDB's insert.
        /// </summary>
        [Fact]
        public async Task Question_answer_type_save_sends_the_type_and_its_answers_to_the_insert()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BI/QuestionAnswerTypeMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("Codes", "Y").Fill("Names", "Yes").Body();
            body["Name"] = body["_name"] = "Yes/No";
            body["Code"] = body["_code"] = "YN";
            Assert.Equal("Yes", body["_list"]![0]!["name"]);
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveDetails").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("QuestionDB.CreateQuestionAnswerTypeMasterAdd"));
        }

        /// <summary>
        /// A signed-in user who may open the BI screens but lacks their rights to save or delete, posting that save or
        /// delete anyway (with the form's token, here from the audit screen), is refused before the job reaches its
        /// data class.
        /// </summary>
        [Theory]
        [InlineData("/Pages/BI/Audit/Create?hdnNavId=1", "", "AuditDA.CreateAudit")]
        [InlineData("/Pages/BI/Audit/Update?auditid=1&number=A1", "Delete", "DeleteHelper")]
        [InlineData("/Pages/BI/Document/Index?auditId=1&number=A1", "Delete", "CommonUtilityDB.DeleteRecord")]
        [InlineData("/Pages/BI/QuestionMainGroupMaster/Update?Id=1", "Delete", "CommonUtilityDB.DeleteRecord")]
        public async Task Save_or_delete_without_the_right_reaches_no_data_class(string url, string handler, string member)
        {
            var tasks = new[] { TaskId.BI.Audit, TaskId.BI.Document, TaskId.BI.QuestionmainGroupMaster };
            var store = SignedInSessionStore.WithReadRightOnly(tasks.Select(t => ((int)t, (int)t)).ToArray());
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Security.IsEnableAuditLog"] = "false" });
            var client = store.Client(factory);
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/BI/Audit/Update?auditid=1&number=A1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync(handler == "" ? url : url + "&handler=" + handler, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Id"] = "1",
                ["SubLocationList[0].SubLocationId"] = "1",
                ["SubLocationList[0].isCheck"] = "true"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// A document's Delete, which the script posts as a form with the form's token, reaches the document's delete
        /// for a user with the delete right; a plain GET of that handler (a link followed from another site) does not.
        /// </summary>
        [Fact]
        public async Task Document_delete_is_a_post_with_the_token_and_a_get_deletes_nothing()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });
            var client = store.Client(factory);
            const string url = "/Pages/BI/Document/Index?auditId=1&number=A1";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/BI/Audit/Update?auditid=1&number=A1")).Content.ReadAsStringAsync());

            var errors = ErrorSink.Capture();
            await client.GetAsync(url + "&handler=DeleteDocument&docId=7");
            Assert.False(errors.Reached("AuditDA.DeleteAuditDocument"));

            errors = ErrorSink.Capture();
            await client.PostAsync(url + "&handler=DeleteDocument", new MultipartFormDataContent { { new StringContent("7"), "docId" }, { new StringContent(form["__RequestVerificationToken"]), "__RequestVerificationToken" } });
            Assert.True(errors.Reached("AuditDA.DeleteAuditDocument"));
        }

        /// <summary>
        /// The audit's update reads its start and end dates as the screen shows them, day first, so an audit from the
        /// 13th to the 25th goes on to the audit's save.
        /// </summary>
        [Fact]
        public async Task Audit_update_reads_day_first_dates_and_goes_on_to_the_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BI/Audit/Update?auditid=1&number=A1";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["StartDate"] = "13/01/2026";
            form["EndDate"] = "25/01/2026";
            form["SubLocationList[0].SubLocationId"] = "1";
            form["SubLocationList[0].isCheck"] = "true";
            var errors = ErrorSink.Capture();

            await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.True(errors.Reached("AuditDA.CreateAudit"));
        }
    }
}
