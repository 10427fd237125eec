/*
 * Opens the list value type Create screen as a signed-in user, fills the form as its script would
 * and posts the Save handler. It first checks that the posted body carries the list value row and
 * the type's own Code and Name. It then checks that a logged exception's stack trace passes
 * through the master save's SQL call.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class RevenueCycleManagementScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public RevenueCycleManagementScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The list value type's Save sends the type's Code and Name and its list values as ListValueMasterList;
        /// the save reaches ListValueTypeMasterDB's SQL call, whose SQL Server error is logged.
        /// </summary>
        [Fact]
        public async Task List_value_type_save_sends_the_type_and_its_values_to_the_master_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/RevenueCycleManagement/OrderEntry/ListValueTypeMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            // Fill sets the two list value fields, and Body builds the JSON the script would send,
            // where they appear as the first row of ListValueMasterList.
            var body = page.Fill("ListValueCode", "A").Fill("ListValueName", "A positive").Body();
            var row = (JObject)body["ListValueMasterList"]![0]!;
            Assert.Equal(("A", "A positive"), ((string)row["Code"], (string)row["Name"]));
            // Each key must already be in the body, so the test only overwrites fields the script
            // sends.
            foreach (var (scope, key, value) in new[] { (body, "Code", "BG"), (body, "Name", "Blood group") })
            {
                Assert.NotNull(scope.Property(key));
                scope[key] = value;
            }
            // Capture starts before the post so the events of this request are collected.
            var errors = ErrorSink.Capture();

            await page.Post(client, url, page.Control("Save").GetAttributeValue("data-handler", ""), body);

            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is { } s && s.Contains("ListValueTypeMasterDB.CreateListValueTypeMasterAdd") && s.Contains("clConn.ExecuteSQLScalar"));
        }
    }
}
