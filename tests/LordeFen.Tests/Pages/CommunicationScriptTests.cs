/*
 * Opens Forms Master signed in, takes the body the page's script builds, puts a folder id under
 * FolderParentId and posts it to the handler that the GetFolderDetails control names in
 * data-handler. The test passes on an OK status and a captured event naming
 * CommonFormsMaster.GetFormsDetails; if that event is missing, the joined exception messages
 * explain the miss.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommunicationScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommunicationScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Forms Master's "Open Folder" sends the parent folder id under FolderParentId, as GetFolderDetails reads it, and
        /// reaches the folder list query in CommonFormsMaster.GetFormsDetails.
        /// </summary>
        [Fact]
        public async Task Forms_master_open_folder_sends_the_parent_folder_to_the_folder_list()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Communication/FormsMaster/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            // Checking the key first keeps the test tied to what the page really sends, since the
            // assignment below would otherwise create a key the page never posts.
            Assert.True(body.ContainsKey("FolderParentId"));
            body["FolderParentId"] = "7";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("GetFolderDetails").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("CommonFormsMaster.GetFormsDetails"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
