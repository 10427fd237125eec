using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SupportGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SupportGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The bio-medical waste list's "View Report" (data-method="get") sends the rendered criteria as the query of
        /// a GET to OnGetProcessRequest, which starts the report by looking up the report's format group with its own
        /// SQL call in the page model (no SQL Server here, so that lookup fails and is logged from the page).
        /// </summary>
        [Fact]
        public async Task Bio_medical_waste_view_report_reaches_its_format_group_lookup()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Support/Other/BioMedicalWaste/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("get", page.Control("ProcessRequest")?.GetAttributeValue("data-method", null));
            var body = page.Body();
            body["FromDate"] = "2026-11-01";
            body["ToDate"] = "2026-11-30";
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "ProcessRequest", page.BodyFor("ProcessRequest", body));

            Assert.True(errors.Reached("Support.Other.BioMedicalWaste.IndexModel.GetReportDetail"),
                string.Join(" | ", errors.Events.Select(e => e.Exception?.StackTrace ?? e.MessageTemplate.Text)));
        }

        /// <summary>
        /// A signed-in user who may open these Support screens but holds only the read right there, posting a
        /// delete, save or create anyway (with a form's token), is refused before the job reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("Claim/Claim/Update?handler=Delete&hdnNavId=1", "7", "CommonUtilityDB.DeleteRecord")]
        [InlineData("DocumentManagement/DocumentTypeMaster/Update?handler=Delete&hdnNavId=1", "7", "CommonUtilityDB.DeleteRecord")]
        [InlineData("HealthLibrary/TagMaster/Update?hdnNavId=1", "7", "HealthLibraryDB.CommonCreateOrUpdate")]
        [InlineData("HealthLibrary/CategoryMaster/Create?hdnNavId=1", null, "HealthLibraryDB.CommonCreateOrUpdate")]
        [InlineData("Claim/PolicyMaster/Update?hdnNavId=1", "7", "CreateOrUpdatePolicyMaster")]
        public async Task Delete_save_or_create_without_the_right_reaches_no_data_class(string url, string? id, string member)
        {
            var client = SignedInSessionStore.WithReadRightOnly(
                ((int)SupportScreenId.Other.Claim, (int)TaskId.Support.Claim),
                ((int)SupportScreenId.DocumentManagement.DocumentTypeMaster, (int)TaskId.Support.DocumentTypeMaster),
                ((int)SupportScreenId.HealthLibrary.TagMaster, (int)TaskId.HealthLibrary.TagMaster),
                ((int)SupportScreenId.HealthLibrary.CategoryMaster, (int)TaskId.HealthLibrary.CategoryMaster),
                ((int)SupportScreenId.Other.PolicyMaster, (int)TaskId.Support.PolicyMaster)).Client(factory);
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Support/HealthLibrary/CategoryMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync("/Pages/Support/" + url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["Id"] = id == null ? "0" : LordeFen.Core.Common.Common.Encode(id),
                ["ClaimId"] = "7",
                ["Title"] = LordeFen.Core.Common.Common.Encode("Policy"),
                ["Code"] = "T1",
                ["Description"] = "Diet",
                ["MasterCode"] = "C1",
                ["MasterDescription"] = "Nutrition",
                ["PolicyNumber"] = "P1",
                ["CompanyName"] = "Company",
                ["InsuranceCompanyName"] = "Insurer",
                ["PolicyType"] = "1",
                ["NoOfLifeCovered"] = "10",
                ["OriginalPremium"] = "100",
                ["FromDate"] = "2026-01-01",
                ["ToDate"] = "2026-12-31"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// With the organisation's upload setting not set (other settings loaded), the document screens' Configuration
        /// look-up answers its default, "Local Drive", instead of failing.
        /// </summary>
        [Theory]
        [InlineData("DocumentManagement/DocumentList/Index")]
        [InlineData("DocumentManagement/DataUpdateLog/Update")]
        [InlineData("HealthLibrary/HealthDocumentUpload/Update")]
        public async Task Configuration_without_the_upload_setting_answers_local_drive(string page)
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Common.IsActiveHIPPACompliance"] = "false" });

            var response = await store.Client(factory).GetAsync("/Pages/Support/" + page + "?handler=Configuration");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("\"Local Drive\"", await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A user who holds the read right on Health Document Upload alone opens its look-ups: the screen sets its own
        /// task, so the read check is that of this screen and the Configuration look-up answers.
        /// </summary>
        [Fact]
        public async Task Health_document_upload_is_opened_with_its_own_read_right()
        {
            var store = SignedInSessionStore.WithReadRightOnly(((int)SupportScreenId.HealthLibrary.HealthDocumentUpload, (int)TaskId.HealthLibrary.HealthDocumentUpload));
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });

            var response = await store.Client(factory).GetAsync("/Pages/Support/HealthLibrary/HealthDocumentUpload/Update?handler=Configuration");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }
    }
}
