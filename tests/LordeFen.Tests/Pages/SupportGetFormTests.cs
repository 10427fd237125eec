using LordeFen.Core.Framework.BaseFrameworkBE;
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
    }
}
