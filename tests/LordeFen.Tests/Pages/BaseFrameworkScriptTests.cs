using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// User Favourite's "Save" sends the user, role and screen that SaveRecord reads (a missing screen fails
        /// before the save), so the favourite reaches SecurityDB's insert.
        /// </summary>
        [Fact]
        public async Task User_favourite_save_sends_the_user_and_screen_to_the_favourite_insert()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BaseFramework/Security/UserFavoriteMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            foreach (var (key, value) in new[] { ("UserId", "7"), ("RoleId", ""), ("ScreenId", "12") })
            {
                Assert.True(body.ContainsKey(key), key);
                body[key] = value;
            }
            var errors = ErrorSink.Capture();

            await page.Post(client, url, page.Control("SaveRecord").GetAttributeValue("data-handler", ""), body);

            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("SecurityDB.MultipleUserFavoraiteScreenCreate") && s.Contains("OnPostSaveRecord"));
        }

        /// <summary>
        /// User Log's "Archive" sends the From and To dates as its date inputs give them (yyyy-MM-dd), which reach
        /// the archive procedure; with the From date cleared nothing is archived.
        /// </summary>
        [Fact]
        public async Task User_log_archive_takes_the_screens_dates_and_not_an_empty_one()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BaseFramework/Security/UserLog/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["FromDate"] = "2024-03-01";
            body["ToDate"] = "2024-03-31";
            bool Archived(ErrorSink sink) => sink.Events.Any(e => e.Exception?.StackTrace is string s && s.Contains("ExecuteNonQuerySQL") && s.Contains("OnPostArchieveUserLogDatas"));

            var errors = ErrorSink.Capture();
            await page.Post(client, url, "ArchieveUserLogDatas", body);
            Assert.True(Archived(errors), string.Join(" | ", errors.Events.Select(e => e.MessageTemplate.Text)));

            body["FromDate"] = "";
            errors = ErrorSink.Capture();
            await page.Post(client, url, "ArchieveUserLogDatas", body);
            Assert.False(Archived(errors));
        }
    }
}
