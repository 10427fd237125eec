/*
 * Tests that a signed-in user holding only read rights on the wellness masters and the incident
 * log is refused by each save or delete handler before that handler's data member runs.
 * ReadRightOnly builds the session once per test; each test loads the wellness Program Type Create
 * page to get its form token, starts an error capture, sends one request, and asserts that the
 * captured events never name the expected member. One theory sends form posts or document GETs;
 * the other sends JSON bodies the way the screens' script does.
 */
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class IncidentLogAndWellnessSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public IncidentLogAndWellnessSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Signed in with only the read right on the wellness masters and the incident log, and as a lead
        /// investigator of incident 5 who holds only the read right on its disciplines.
        /// </summary>
        private static SignedInSessionStore ReadRightOnly()
        {
            // Each pair is a screen id and its task id; the last pair covers the incident log.
            var store = SignedInSessionStore.WithReadRightOnly(
                ((int)WellnessScreenId.Program.ProgramTypeMaster, (int)TaskId.Wellness.ProgramTypeMaster),
                ((int)WellnessScreenId.Program.ProgramSubTypeMaster, (int)TaskId.Wellness.ProgramSubTypeMaster),
                ((int)WellnessScreenId.Program.ProgramMaster, (int)TaskId.Wellness.ProgramMaster),
                ((int)WellnessScreenId.Program.SessionType, (int)TaskId.Wellness.SessionType),
                ((int)WellnessScreenId.Program.SessionSybType, (int)TaskId.Wellness.SessionSybType),
                ((int)SafetyScreenId.Incident.IncidentLog, (int)TaskId.Incident.IncidentLog));
            // Incident 5 here matches the IncidentIdr value built into each URL below.
            store.Session.SetObject("Initial_IncidentLog_Id", 5);
            store.Session.SetObject("Initial_IncidentLog_AccessType", (int)InvestigatorType.LeadInvestigator);
            // Read is the only permission set on the discipline, so any save or delete there has
            // to be refused.
            store.Session.SetObject("Security_InitialIncidentSafetyPermissions", new InitialIncidentSafetyPermission { EventId = 30, JobId = 1, Read = true });
            return store;
        }

        /// <summary>
        /// Encodes an id with the app's own Common.Encode, so encoded query values and
        /// ProgramMasterId match what the screens expect.
        /// </summary>
        private static string Id(string id) => LordeFen.Core.Common.Common.Encode(id);

        /// <summary>
        /// A user who holds only the read right and posts (or, for a document, requests) a save or delete anyway,
        /// with the form's token, is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("POST", "Wellness/ProgramSubTypeMaster/Update?handler=Delete&hdnNavId=1", "ProgramSubTypeMasterDA.IsProgramSubTypeMasterUsed")]
        [InlineData("POST", "Wellness/ProgramSubTypeMaster/Update?hdnNavId=1", "ProgramSubTypeMasterDA.AddOrUpdateProgramSubTypeMaster")]
        [InlineData("POST", "Wellness/ProgramTypeMaster/Create?hdnNavId=1", "ProgramTypeMasterDA.AddOrUpdateProgramTypeMaster")]
        [InlineData("POST", "Wellness/WellnessSessionSybType/Create?hdnNavId=1", "WellnessSessionSybTypeDA.AddOrUpdateWellnessSessionSybType")]
        [InlineData("POST", "Wellness/WellnessSessionSybType/Update?handler=Delete&hdnNavId=1", "WellnessSessionSybTypeDA.IsWellnessSessionSybTypeUsed")]
        [InlineData("POST", "Wellness/WellnessSessionType/Create?hdnNavId=1", "WellnessSessionTypeDA.AddOrUpdateWellnessSessionType")]
        [InlineData("POST", "Wellness/Program/Update?handler=DeleteProgramParameter&hdnNavId=1", "ProgramMasterDA.Scalar")]
        [InlineData("POST", "Safety/InitialIncidentReport/ContainmentAction/Index?handler=Delete", "ContainmentActionDB.ContainmentActionDelete")]
        [InlineData("POST", "Safety/InitialIncidentReport/CorrectiveActionValidation/Update?handler=Delete", "CommonUtilityDB.DeleteRecord")]
        [InlineData("POST", "Safety/InitialIncidentReport/IncidentCorrectiveAction/Update?handler=Delete", "CommonUtilityDB.DeleteRecord")]
        [InlineData("POST", "Safety/InitialIncidentReport/RootCauseValidation/Update?handler=Delete", "RootCauseValidationDB.RootCauseValidationDelete")]
        [InlineData("GET", "Safety/InitialIncidentReport/IncidentLog/Update?handler=DeleteDocument&docId=7&type=2", "InitialIncidentLogDB.DeleteIncidentDocument")]
        [InlineData("GET", "Safety/InitialIncidentReport/InitialProblemDescription/Update?handler=DocumentDelete&DELId=7", "UpdateModel.OnGetDocumentDelete")]
        [InlineData("GET", "Safety/InitialIncidentReport/PreventOccurrence/Update?handler=DocumentDelete&DELId=7", "UpdateModel.OnGetDocumentDelete")]
        public async Task Save_or_delete_without_the_right_reaches_no_data_class(string method, string url, string member)
        {
            var client = ReadRightOnly().Client(factory);
            // The form token comes from the Program Type Create page and is reused for every
            // screen under test, including the incident ones.
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Wellness/ProgramTypeMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            // The capture starts after the token page has loaded, so the assertion below looks
            // only at events from the request under test.
            var errors = ErrorSink.Capture();
            // Every URL in the data already has a query, so the extra keys are appended with '&'.
            // One query carries every id any of these screens reads. For example,
            // "Wellness/ProgramTypeMaster/Create?hdnNavId=1" becomes
            // "/Pages/Wellness/ProgramTypeMaster/Create?hdnNavId=1&Id=…&IncidentIdr=…&ProgramSubType=…&WellnessSessionSybType=…"
            // with the encoded values.
            url = "/Pages/" + url + "&Id=" + Id("7") + "&IncidentIdr=" + Id("5") + "&ProgramSubType=" + Id("7") + "&WellnessSessionSybType=" + Id("7");

            // Document deletes are GET handlers, so they are requested rather than posted and
            // carry no form.
            if (method == "GET")
                await client.GetAsync(url);
            else
                await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                    ["Title"] = "Yoga",
                    ["Code"] = "Y1",
                    ["ProgramTypeMasterId"] = "1",
                    ["WellnessSessionTypeId"] = "1",
                    ["ProgramMasterId"] = Id("7"),
                    ["CorrectiveActionValidationId"] = "7",
                    ["IncidentCorrectiveId"] = "7"
                }));

            // If the member never appears among the captured events, the request was stopped
            // before it reached that data call.
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// The incident report's JSON save and delete handlers, posted by that user as the screens' script posts
        /// them, are refused before the save or delete runs.
        /// </summary>
        [Theory]
        [InlineData("CorrectiveActionValidation/Index", "DeleteData", "{\"CorrectiveValidationId\":7}", "CommonUtilityDB.DeleteRecord")]
        [InlineData("IncidentCorrectiveAction/Index", "DeleteIncidentCorrectiveAction", "{\"Id\":7}", "CommonUtilityDB.DeleteRecord")]
        [InlineData("PreventOccurrence/Create", "SaveDetails", "[[{\"HiddenId\":0,\"FormIDForSave\":1}],[],[]]", "CommonPreventOccurrence.SaveDetails")]
        [InlineData("RootCauseInvestigation/Create", "SaveDetails", "[[{\"ProbableCause\":\"Wet floor\"}],[{\"HdnId\":0}]]", "CommonRootCauseInvestigation.OnPostSaveDetails")]
        public async Task Json_save_or_delete_without_the_right_reaches_no_data_class(string screen, string handler, string body, string member)
        {
            var client = ReadRightOnly().Client(factory);
            // Only the form token is needed from this page, so the wellness screen again stands in
            // for the incident screens.
            var page = new ScriptCall(await (await client.GetAsync("/Pages/Wellness/ProgramTypeMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            // The body is parsed as a JToken rather than a JObject because the PreventOccurrence
            // and RootCauseInvestigation saves send an array of row arrays.
            await page.Post(client, "/Pages/Safety/InitialIncidentReport/" + screen, handler, JToken.Parse(body));

            Assert.False(errors.Reached(member));
        }
    }
}
