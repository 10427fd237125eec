/*
 * Drives two alert screens through their own page scripts. Each test loads the page signed in,
 * reads the body the script would build, edits the fields the handler reads and posts to the
 * handler named in a control's data-handler attribute. A captured event naming the data-class
 * method shows that the post got that far, and the captured exception messages explain a miss.
 * Common is aliased so that Encode comes from the core Common class.
 */
using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ComponentsScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ComponentsScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Other Group Update's Save sends the opened group's id under OtherGroup_Id with the edited code, title and
        /// obsolete flag, as SaveOrUpdate reads them, and reaches OtherGroupMasterDB.CreateOtherGroupMaster.
        /// </summary>
        [Fact]
        public async Task Other_group_update_save_sends_the_group_to_its_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            // The update page is opened with the group id encoded by Common.Encode, so the test
            // encodes 5 the same way and then expects the page to hand it back as the plain "5" in
            // OtherGroup_Id.
            string url = "/Pages/Components/Alert/OtherGroup/Update?othergroup_Id=" + Common.Encode("5");
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            Assert.Equal("5", (string)body["OtherGroup_Id"]);
            // Every key is checked before it is overwritten, so a field the page stops sending
            // fails here instead of being quietly added by the test.
            Assert.All(new[] { "Code", "Title", "IsObsolete" }, key => Assert.True(body.ContainsKey(key), key));
            body["Code"] = "G1";
            body["Title"] = "Night shift";
            body["IsObsolete"] = "false";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveOrUpdate").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("OtherGroupMasterDB.CreateOtherGroupMaster"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }

        /// <summary>
        /// Event Template's Save sends [template rows, [form]] (data-body "Templates .") with the alert mode under
        /// ddlAlertModeId, as SaveDatas reads data[0] and data[1][0].ddlAlertModeId, and reaches TemplateDB.CreateEventTemplate.
        /// </summary>
        [Fact]
        public async Task Event_template_save_sends_its_rows_and_the_alert_mode()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Components/Alert/EventTemplate";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            Assert.True(body.ContainsKey("ddlAlertModeId"));
            body["ddlAlertModeId"] = "2";
            // The handler name is read once and used twice: as the post target, and to let BodyFor
            // build the body that this handler's script sends, which is not the flat form body.
            string handler = page.Control("SaveDatas").GetAttributeValue("data-handler", "");
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, handler, page.BodyFor(handler, body));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("TemplateDB.CreateEventTemplate"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
