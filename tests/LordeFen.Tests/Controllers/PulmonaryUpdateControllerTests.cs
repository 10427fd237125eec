/*
 * Uploads a spreadsheet built in memory to the pulmonary upload endpoint of the hosted app and
 * checks the status and message the API reports. The test signs a login token with the app's own
 * token settings, seeds the session with an Excel import setting, and sends the file as multipart
 * form data together with the identity headers. The finally block removes what the upload left
 * behind, so repeated runs start from the same folder state.
 */
using ClosedXML.Excel;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class PulmonaryUpdateControllerTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public PulmonaryUpdateControllerTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The pulmonary sheet is taken with exactly its seven columns (the export's EmployeeName among them);
        /// a sheet without one of them is refused with a failure status.
        /// </summary>
        [Theory]
        [InlineData("PFTStatus", 1L, "Success")]
        [InlineData(null, -1L, "Please select proper file")]
        public async Task An_uploaded_pulmonary_sheet_is_taken_only_with_its_columns(string lastColumn, long status, string message)
        {
            // The process id keeps the file name apart from that of other test processes sharing
            // the content root.
            string name = "pulmonary" + Environment.ProcessId + ".xlsx";
            string uploads = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", Common.CommonUploadDirectory());
            // Checked before the upload: only a folder the test itself caused to exist may be
            // deleted whole afterwards.
            bool made = !Directory.Exists(uploads);
            var columns = new List<string> { "EmployeeCode", "EmployeeName", "FVCObserved", "FEV1Observed", "PEFRObserved", "PFTIntensity" };
            // With null the sheet keeps six columns and lacks PFTStatus, which is the case that
            // must be refused with -1.
            if (lastColumn != null)
                columns.Add(lastColumn);
            var workbook = new MemoryStream();
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Sheet1");
                for (int i = 0; i < columns.Count; i++)
                {
                    sheet.Cell(1, i + 1).Value = columns[i];
                    // Row two is one record: the first two columns, code and name, get text and
                    // every measurement column gets 3.
                    sheet.Cell(2, i + 1).Value = i < 2 ? "E1" : "3";
                }
                book.SaveAs(workbook);
            }
            // The same role id goes into the token and, encrypted, into the RoleId header below.
            string role = IdHelper.GetIntIdForOrg(1, 2).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", role);
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Common.ExcelImportEngineOleDb"] = "External" });
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/PulmonaryUpdate/UploadFile")
            {
                Content = new MultipartFormDataContent { { new ByteArrayContent(workbook.ToArray()), "file", name } }
            };
            foreach (var (header, value) in new[] { ("AuthenticationKey", "YOUR_AUTHENTICATION_KEY"), ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("LocationId", "1"),
                ("RoleId", Common.EncryptAPIData_unicode(role)), ("Authorization", "Bearer " + token) })
                request.Headers.Add(header, value);
            try
            {
                var response = await store.Client(factory).SendAsync(request);
                // Keys are matched ignoring case so StatusCode is found however the JSON spells
                // it; Json.NET reads whole numbers into object as long, hence 1L and -1L in the
                // cases.
                var body = new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);

                Assert.Equal(status, body["StatusCode"]);
                Assert.Equal(message, body["StatusMessage"]);
            }
            finally
            {
                string left = Path.Combine(uploads, name);
                // Deletes the whole uploads folder if it did not exist before the test, otherwise
                // only this test's file, leaving other files there untouched.
                if (made && Directory.Exists(uploads)) Directory.Delete(uploads, true); else if (File.Exists(left)) File.Delete(left);
            }
        }
    }
}
