/*
 * Checks rights and save failures on Examination Setup screens through the hosted web app. A
 * read-only client takes the antiforgery token from one rendered screen, then posts form or JSON
 * saves, deletes and score updates to several screens. ErrorSink must show that none of them
 * reached the named data-access member. A fully signed-in client posts create forms with no
 * database behind them, and the same page must then show the failure text instead of the success
 * text.
 */
using System.Net;
using System.Runtime.CompilerServices;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    /// <summary>
    /// Classes sharing the Controllers collection are run by xUnit one at a time rather than in
    /// parallel with each other.
    /// </summary>
    [Collection("Controllers")]
    public class ExaminationSetupSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationSetupSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>One program (and client) per fixture for all the cases below, rather than one per case.</summary>
        private static readonly ConditionalWeakTable<WebStartFactory, HttpClient> readOnlyClients = new(), signedInClients = new();

        /// <summary>A user who may open these Examination Setup screens but holds only the read right there.</summary>
        private HttpClient ReadOnlyClient() => readOnlyClients.GetValue(factory, f => SignedInSessionStore.WithReadRightOnly(
            ((int)ClinicalInformationScreenId.ExaminationSetup.CSRSetup, (int)TaskId.ExaminationSetup.CSRSetup),
            ((int)ClinicalInformationScreenId.ExaminationSetup.OPDFitnessStatusMaster, (int)TaskId.ExaminationSetup.OPDFitnessStatusMaster),
            ((int)ClinicalInformationScreenId.ExaminationSetup.VisitPurposeMaster, (int)TaskId.ExaminationSetup.VisitPurposeMaster),
            ((int)ClinicalInformationScreenId.ExaminationSetup.VisitTypeMaster, (int)TaskId.ExaminationSetup.VisitTypeMaster),
            ((int)ClinicalInformationScreenId.ExaminationSetup.DiseaseHabitSetup, (int)TaskId.ExaminationSetup.DiseaseHabitSetup),
            ((int)ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, (int)TaskId.ExaminationSetup.CounsellingRemarkMaster),
            ((int)ClinicalInformationScreenId.ExaminationSetup.TestSpecification, (int)TaskId.ExaminationSetup.TestSpecification),
            ((int)TaskId.ExaminationSetup.SetupGroupStatus, (int)TaskId.ExaminationSetup.SetupGroupStatus)).Client(f));

        /// <summary>
        /// A signed-in user without the right to create, edit or delete on these screens, posting that form anyway (with
        /// the form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("CSRSetup/Create?hdnNavId=1", "Title=Round A&SubTypeId=1&ParticipantTypeId=1&GenderId=1&FromDate=2024-01-01&ToDate=2024-12-31&AgeFrom=18&AgeTo=60&Remark=Yearly&RoundNumber=1", "CSRSetupCommon.CreateOrUpdate")]
        [InlineData("CSRSetup/Update", "SetupId=3&Title=Round A&SubTypeId=1&ParticipantTypeId=1&GenderId=1&FromDate=2024-01-01&ToDate=2024-12-31&AgeFrom=18&AgeTo=60&Remark=Yearly&RoundNumber=1&IsObsolete=false", "CSRSetupCommon.CreateOrUpdate")]
        [InlineData("CSRSetup/Update?handler=Delete", "SetupId=3", "CommonUtilityDB.DeleteRecord")]
        [InlineData("OPDFitnessStatusMaster/Update", "OPDFitnessStatus.Id=3&OPDFitnessStatus.Code=F1&OPDFitnessStatus.Title=Fit", "SaveOPDFitnessStatusMasterDetails")]
        [InlineData("OPDFitnessStatusMaster/Update?handler=Delete", "OPDFitnessStatus.Id=3&OPDFitnessStatus.Code=F1&OPDFitnessStatus.Title=Fit", "CommonUtilityDB.DeleteRecord")]
        [InlineData("VisitPurposeMaster/Update", "VisitPurpose.Id=3&VisitPurpose.Code=V1&VisitPurpose.Title=Checkup", "SaveVisitPurposeDetails")]
        [InlineData("VisitPurposeMaster/Update?handler=Delete", "VisitPurpose.Id=3&VisitPurpose.Code=V1&VisitPurpose.Title=Checkup", "CommonUtilityDB.DeleteRecord")]
        [InlineData("VisitTypeMaster/Update", "VisitType.Id=3&VisitType.Code=VT1&VisitType.Title=Walk in", "SaveVisitTypeMasterDetails")]
        [InlineData("VisitTypeMaster/Update?handler=Delete", "VisitType.Id=3&VisitType.Code=VT1&VisitType.Title=Walk in", "CommonUtilityDB.DeleteRecord")]
        [InlineData("DiseaseHabitSetup/Index", "Save=Save&SourceTypeId=1&habitDiseases[0].Id=0&habitDiseases[0].SourceId=5&habitDiseases[0].DiagnosisRemark=Smoker", "DiseaseHabitSetup.IndexModel.OnPost")]
        public async Task Form_save_or_delete_without_the_right_reaches_no_data_class(string page, string fields, string member)
        {
            var client = ReadOnlyClient();
            // The token comes from DiseaseHabitSetup's rendered form and is reused for every
            // target screen; ASP.NET Core antiforgery tokens are bound to the user and cookie, not
            // to the page.
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/ExaminationSetup/DiseaseHabitSetup/Index")).Content.ReadAsStringAsync());
            // ParseQuery splits the row like a query string, so "SetupId=3" becomes SetupId → "3";
            // repeated keys would be joined with commas by ToString.
            var body = QueryHelpers.ParseQuery(fields).ToDictionary(f => f.Key, f => f.Value.ToString());
            body["__RequestVerificationToken"] = form["__RequestVerificationToken"];
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync("/Pages/ExaminationSetup/" + page, new FormUrlEncodedContent(body));

            // A failed antiforgery check answers 400, so any other status shows the token passed;
            // the absence of the member call then comes from the rights check.
            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            // The member is matched against the recorded events, for example
            // "CommonUtilityDB.DeleteRecord" for every delete row.
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// The same user calling these screens' JSON save, delete or score update (the buttons the screens hide from
        /// him) is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("CounsellingRemarkMaster/Create", "SaveData", "{\"Title\":\"Diet\",\"Code\":\"D1\",\"EmailTemplate\":\"\"}", "CommonCounsellingRemarkMaster.SaveOrUpdate")]
        [InlineData("TestSpecification/Create", "SaveData", "{\"Title\":\"Fasting\",\"TestId\":\"1\"}", "TestSpecificationCommon.SaveOrUpdate")]
        [InlineData("TestSpecification/Update", "Delete", "{\"Id\":\"3\"}", "UpdateModel.OnPostDelete")]
        [InlineData("SetupGroupStatus/Index", "UpdateMHIScore", "{\"Items\":[{\"MaINTypeId\":1,\"SetupGroupId\":1,\"SetupId\":1,\"StoreLocationId\":1}]}", "OnPostUpdateMHIScore")]
        public async Task Json_save_or_delete_without_the_right_reaches_no_data_class(string page, string handler, string json, string member)
        {
            var client = ReadOnlyClient();
            // As in the form test above, the page is read from DiseaseHabitSetup rather than from
            // the screen being posted to.
            var screen = new ScriptCall(await (await client.GetAsync("/Pages/ExaminationSetup/DiseaseHabitSetup/Index")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            // The handler argument names the page handler; for example, the SetupGroupStatus row
            // sends an object holding an Items array with a single entry.
            var response = await screen.Post(client, "/Pages/ExaminationSetup/" + page, handler, JToken.Parse(json));

            // The same 400 check applies here, so a refusal cannot be mistaken for a token
            // failure.
            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// A new record that the database does not take (no SQL Server answers here) stays on the form with the
        /// failure, instead of being sent on as "Created Successfully".
        /// </summary>
        [Theory]
        [InlineData("VisitTypeMaster/Create", "VisitType", "Unable to save the record")]
        [InlineData("OPDFitnessStatusMaster/Create", "OPDFitnessStatus", "Unable to save the record")]
        [InlineData("VisitPurposeMaster/Create", "VisitPurpose", "Error in Saving Data")]
        public async Task Create_that_the_database_does_not_take_shows_the_failure(string page, string record, string message)
        {
            // This full-rights client is cached per fixture in its own table, separate from the
            // read-only one.
            var client = signedInClients.GetValue(factory, f => new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(f));
            string url = "/Pages/ExaminationSetup/" + page;
            // The form is posted as rendered, so its token and hidden fields go with it, and only
            // Code and Title are filled, for example VisitType.Code=C1.
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form[record + ".Code"] = "C1";
            form[record + ".Title"] = "Annual";

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            string html = await response.Content.ReadAsStringAsync();
            // The message must appear on the returned page, while "Created Successfully" must not.
            Assert.Contains(message, html);
            Assert.DoesNotContain("Created Successfully", html);
        }
    }
}
