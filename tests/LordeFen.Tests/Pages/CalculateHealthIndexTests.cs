using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CalculateHealthIndexTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CalculateHealthIndexTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Calculate Health Index's List with the date inputs left empty asks the grid procedure for the page (no SQL
        /// Server answers here) instead of failing on the missing dates.
        /// </summary>
        [Fact]
        public async Task List_with_empty_dates_reaches_the_grid_procedure()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/MIS/CalculateHealthIndex/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["RoundId"] = "3";
            body["RoundGroupId"] = "4";
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "ListData", page.BodyFor("ListData", body));

            Assert.Equal("", (string)body["FromDate"]);
            Assert.True(errors.Events.Any(e => e.Exception is Microsoft.Data.SqlClient.SqlException && e.Exception.StackTrace?.Contains("OnPostListData") == true),
                string.Join(" | ", errors.Events.Select(e => e.Exception?.GetType().Name + ": " + e.Exception?.Message)));
        }
    }
}
