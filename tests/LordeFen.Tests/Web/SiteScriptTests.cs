using System.Diagnostics;
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;
using Xunit;
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Tests.Web
{
    [Collection("Controllers")]
    public class SiteScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SiteScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The login's password, encrypted by the shared script (run by node, whose Web Crypto is the browser's),
        /// is what Common.DecryptStringAES gives back as typed.
        /// </summary>
        [Fact]
        public void Script_encryption_is_what_the_login_decrypts()
        {
            const string typed = "Pässwörd #1 with a long tail";
            string script = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "js", "site.js");
            var node = Process.Start(new ProcessStartInfo("node", new[] { "-e", "require(process.argv[1]); encryptString(process.argv[2]).then(s => process.stdout.write(s))", script, typed })
            {
                RedirectStandardOutput = true
            })!;
            string cipher = node.StandardOutput.ReadToEnd();
            node.WaitForExit();

            Assert.Equal(typed, Common.DecryptStringAES(cipher));
        }

        /// <summary>
        /// The diagnosis report's criteria, posted from its rendered fields as the script sends them for "View
        /// Report", are read by ProcessRequest (no error from GetParameters) and reach the report hand-off's SQL
        /// call in CommonFunction.GetReportDetail, whose failure (no SQL Server here) answers "".
        /// </summary>
        [Fact]
        public async Task Diagnosis_report_view_report_sends_the_criteria_to_the_report_hand_off()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/ReportCriteria/DiagnosisReportCriteria/Index?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["EmployeeCode"] = "E100";
            body["ToDate"] = "2026-12-01";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("ProcessRequest").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("", JToken.Parse(await response.Content.ReadAsStringAsync()).ToString());
            Assert.False(errors.Reached("GetParameters"));
            var texts = errors.Events.Select(e => e.MessageTemplate.Text).ToList();
            int handOff = texts.IndexOf("---------Report.Log------");
            Assert.True(handOff >= 0 && texts.Skip(handOff).Any(t => t.Contains("SQL Server")), string.Join(" | ", texts));
        }

        /// <summary>
        /// Pulmonary's "View Report" (data-method="get") sends the rendered criteria as the query of a GET, which
        /// OnGetProcessRequest binds (no error from GetParameters) and hands to CommonFunction.GetReportDetail's SQL call.
        /// </summary>
        [Fact]
        public async Task Pulmonary_view_report_sends_the_criteria_as_a_query_to_the_report_hand_off()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/ReportCriteria/PulmonaryReportCriteria/Index?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("EmployeeCode", "E100").Fill("SubLocationId", "3").Body();
            body["Report"] = "10033";
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "ProcessRequest", page.BodyFor("ProcessRequest", body));

            Assert.False(errors.Reached("GetParameters"));
            var texts = errors.Events.Select(e => e.MessageTemplate.Text).ToList();
            int handOff = texts.IndexOf("---------Report.Log------");
            Assert.True(handOff >= 0 && texts.Skip(handOff).Any(t => t.Contains("SQL Server")), string.Join(" | ", texts));
        }

        /// <summary>
        /// Import Asset's "Upload" (data-method="form") posts the chosen sheet with the form's token; a sheet with no
        /// rows under its header is refused with the handler's own message (the organisation's Excel engine setting,
        /// which the login loads from SQL Server, set to the ExcelDataReader engine).
        /// </summary>
        [Fact]
        public async Task Import_asset_upload_of_an_empty_sheet_answers_sheet_is_empty()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Common.ExcelImportEngineOleDb"] = "EXTERNAL" });
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Utilities/ImportAsset/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            using var book = new ClosedXML.Excel.XLWorkbook();
            book.AddWorksheet("Sheet1").Cell(1, 1).Value = "AssetCode";
            using var sheet = new MemoryStream();
            book.SaveAs(sheet);

            var response = await page.Send(client, url, "UploadExcel", page.Body(), ("Upload", "assets.xlsx", sheet.ToArray()));

            var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
            Assert.Equal("Sheet is Empty, Please Import Valid File", (string)answer["data"]);
        }
    }
}
