using System.Net;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Pages
{
    /// <summary>
    /// The Utilities import screens' checks answer a failure as a failure, so the screen does not go on
    /// as if the sheet or the codes were valid.
    /// </summary>
    [Collection("Controllers")]
    public class UtilitiesImportTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public UtilitiesImportTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>A signed-in user whose audit log is off (no SQL Server here to write it).</summary>
        private HttpClient SignedIn()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Security.IsEnableAuditLog"] = "false" });
            return store.Client(factory);
        }

        /// <summary>
        /// Affiliated Hospital's "Validate" with a file of a type the import does not take answers that
        /// message, not the empty answer that means a valid sheet.
        /// </summary>
        [Fact]
        public async Task Affiliated_hospital_validate_reports_a_file_of_another_type()
        {
            var client = SignedIn();
            const string url = "/Pages/BaseFramework/Utilities/ImportAffiliatedHospital";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await page.Send(client, url, "ValidateHospitalDetails", page.Body(),
                ("Upload", "hospitals.exe", Encoding.UTF8.GetBytes("not a sheet")));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("File is not valid", JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync()));
        }

        /// <summary>
        /// Import Documents' "Check Employee Codes" whose body lacks the file list fails in the handler; the
        /// answer is an error status, not count 0 that the caller reads as every code valid.
        /// </summary>
        [Fact]
        public async Task Import_documents_code_check_that_fails_answers_an_error_status()
        {
            var client = SignedIn();
            const string url = "/Pages/BaseFramework/Utilities/ImportDocuments";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await page.Post(client, url, "OrgId", page.BodyFor("OrgId", page.Body()));

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// Import Examination's template delete, called by a user who may open the screen but holds only its read
        /// right, deletes nothing: the template's delete procedure is never reached.
        /// </summary>
        [Fact]
        public async Task Examination_template_delete_without_the_right_reaches_no_delete()
        {
            var store = SignedInSessionStore.WithReadRightOnly(((int)BaseframeworkScreenId.Utilities.ImportExaminationAll, (int)TaskId.Utilities.ImportExaminationAll));
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string>
            {
                ["Utility.UploadConfiguration"] = "Local Drive", ["Examination.ImportExaminationMAXLimit"] = "500",
                ["Examination.IsAudiometryResultRemarkManualUpdate"] = "false", ["Examination.IsManuallyUpdatePulmonaryResult"] = "false",
                ["Examination.IsRenalParameterAutoCalculate"] = "false"
            });
            var client = store.Client(factory);
            await client.GetAsync("/Pages/BaseFramework/Utilities/ExaminationImports/Index");
            var errors = ErrorSink.Capture();

            var response = await client.GetAsync("/Pages/BaseFramework/Utilities/ExaminationImports/Index?handler=DocumentDelete&DELId=3");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.False(errors.Reached("OnGetDocumentDelete"));
        }
    }
}
