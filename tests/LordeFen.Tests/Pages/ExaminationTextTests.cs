using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationTextTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationTextTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Diagnosis Analysis's row button "Employees" (DiagnosisAnalysisList, data-method="get", data-text="_str")
        /// sends the screen's criteria as one JSON text: the handler reads every member it names from it (a
        /// missing one throws before any SQL) and hands them to its procedure, whose SQL call fails here.
        /// </summary>
        [Fact]
        public async Task Diagnosis_analysis_list_reaches_its_procedure_with_the_criteria_from_the_text()
        {
            var client = Client();
            const string url = "/Pages/Healthtracker/DiagnosisAnalysis/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("EmpCode", "E100").Fill("ColumnName", "Diabetes").Fill("MasterId", "4").Body();
            var errors = ErrorSink.Capture();

            Assert.Equal("_str", page.Control("DiagnosisAnalysisList")?.GetAttributeValue("data-text", null));
            var response = await page.Send(client, url, "DiagnosisAnalysisList", page.BodyFor("DiagnosisAnalysisList", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("E100", (string)body["EmployeeCode"]);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("OnGetDiagnosisAnalysisList") && s.Contains("clConn.getDataSetAsync"));
        }

        /// <summary>
        /// The AI insight history (OnGetOpenDiagnosisAnalysislPartialView) answers the DiagnosisAnalysisSuggestionPartialView
        /// component with the model its handler built: the earlier insights for the chosen filter, none here since
        /// their look-up fails without SQL Server.
        /// </summary>
        [Fact]
        public async Task Ai_insight_history_answers_the_suggestion_component()
        {
            var client = Client();
            const string url = "/Pages/Healthtracker/DiagnosisAnalysis/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "OpenDiagnosisAnalysislPartialView", page.BodyFor("OpenDiagnosisAnalysislPartialView", page.Body()));
            string html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("AI Insight History", html);
            Assert.Contains("No earlier AI insight", html);
            Assert.True(errors.Reached("ExaminationAIDB.DiagnosisAnalysisFilterCompare"), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));
        }

        /// <summary>
        /// The MIS examination dashboard's "Diagnosis Tracker Report" (OnPostDiagnosisTrackerReport, data-method="form",
        /// data-text="_str") posts the criteria as one JSON text form field; the handler parses it and saves the chosen
        /// columns (the saved ones, under ColumnIds) through ExaminationDB.UpdateMISExaminationCustomColumns.
        /// </summary>
        [Fact]
        public async Task Diagnosis_tracker_report_saves_the_columns_from_the_text()
        {
            var client = Client();
            const string url = "/Pages/Examination/MisExaminationDashboard/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("SaveColumnIds", "3,5").Body();
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "DiagnosisTrackerReport", page.BodyFor("DiagnosisTrackerReport", body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("3,5", (string)body["ColumnIds"]);
            Assert.True(errors.Reached("UpdateMISExaminationCustomColumns"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
