using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class MISTextTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public MISTextTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Calculate Health Index's "Change Round Group Status" posts the status text (str) and the examination type as
        /// its JSON body; the handler reads both and reaches the status-change
        /// procedure's SQL call.
        /// </summary>
        [Fact]
        public async Task Round_group_status_change_posts_the_status_text_to_its_procedure()
        {
            var client = Client();
            const string url = "/Pages/MIS/CalculateHealthIndex/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["str"] = "<Setups><Setup SetupId=\"12\" isPublish=\"1\" /></Setups>";
            body["ddlExaminationTypeId"] = "1";
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "GetSetupGroupStatusList", page.BodyFor("GetSetupGroupStatusList", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("OnPostGetSetupGroupStatusListAsync") && errors.Events.Any(e => e.Exception is Microsoft.Data.SqlClient.SqlException),
                string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }

        /// <summary>
        /// Examination All's "Encode Examination" posts the typed examination id and the chosen type under Value, as
        /// the handler reads them, and reaches the examination detail's data class.
        /// </summary>
        [Fact]
        public async Task Encode_examination_posts_the_ids_under_value_to_the_examination_detail()
        {
            var client = Client();
            const string url = "/Pages/MIS/ExaminationAll/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("ExaminationId", "77").Body();
            body["Value"]["MainTypeId"] = "1";
            var errors = ErrorSink.Capture();
            HttpResponseMessage response = null;

            var thrown = await Record.ExceptionAsync(async () => response = await page.Send(client, url, "EncodeExaminationJson", page.BodyFor("EncodeExaminationJson", body)));

            string trace = (thrown?.ToString() ?? "") + string.Join(" | ", errors.Events.Select(e => e.Exception?.ToString())) + (response == null ? "" : await response.Content.ReadAsStringAsync());
            Assert.Contains("SQL Server", trace);
            Assert.Contains("GetExaminationDetaile", trace);
        }

        /// <summary>
        /// Program Attendance's Upload File saves the sheet under wwwroot/Content/&lt;org&gt;/ProgramAttendance, where
        /// Import File reads it back (not in a folder beside wwwroot whose name holds backslashes).
        /// </summary>
        [Fact]
        public async Task Program_attendance_upload_lands_under_the_organisation_content_folder()
        {
            var client = Client();
            const string url = "/Pages/Wellness/ProgramAttendance/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            string name = "attendance-" + Guid.NewGuid().ToString("N") + ".xlsx";
            string saved = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content", "1", "ProgramAttendance", name);
            var form = new MultipartFormDataContent
            {
                { new StringContent(page.Token), "__RequestVerificationToken" },
                { new ByteArrayContent(new byte[] { 1, 2, 3 }), "postedFile", name }
            };
            try
            {
                var response = await client.PostAsync(url + "?handler=UploadFile", form);

                Assert.Contains("File Uploaded", await response.Content.ReadAsStringAsync());
                Assert.True(File.Exists(saved));
            }
            finally
            {
                File.Delete(saved);
            }
        }
    }
}
