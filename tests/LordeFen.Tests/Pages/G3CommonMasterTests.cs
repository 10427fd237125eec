using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class G3CommonMasterTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public G3CommonMasterTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// A first aid box whose save the database does not take (no SQL Server answers here) stays on the
        /// form with "Save Failed", instead of being sent on as "Created Successfully".
        /// </summary>
        [Fact]
        public async Task First_aid_create_that_the_database_does_not_take_shows_save_failed()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Common/Master/FirstAidMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            var response = await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = page.Token,
                ["Code"] = "FA1",
                ["Name"] = "Workshop box",
                ["DepartmentId"] = "1"
            }));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Save Failed", await response.Content.ReadAsStringAsync());
        }
    }
}
