using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationSetupScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationSetupScriptTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The test specification's Save, posted from the rendered create screen as the script sends it, gives SaveData
        /// the title and test it reads and reaches TestSpecificationCommon.SaveOrUpdate (no SQL Server here).
        /// </summary>
        [Fact]
        public async Task Test_specification_save_reaches_its_data_access()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/ExaminationSetup/TestSpecification/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["Title"] = "Fasting";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveData").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("TestSpecificationCommon.SaveOrUpdate"));
        }
    }
}
