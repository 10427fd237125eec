using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ImportHealthIndexParametersTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ImportHealthIndexParametersTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Import Health Index Parameters' Save, posted by a user who may open the screen but has no right to update
        /// there (the screen shows him no Save), answers 0 and stores nothing.
        /// </summary>
        [Fact]
        public async Task Save_without_the_update_right_stores_nothing()
        {
            var client = SignedInSessionStore.WithReadRightOnly(((int)MISScreenId.MIS.ImportHealthIndexParameter, (int)TaskId.MIS.ImportHealthIndexParameter)).Client(factory);
            const string url = "/Pages/MIS/ImportHealthIndexParameters/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["IndexParaemters"] = "<HealthIndexParameters><Parameter Code=\"BMI\" /></HealthIndexParameters>";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, "SaveHealthIndexParametersN", body);

            Assert.Equal("0", await response.Content.ReadAsStringAsync());
            Assert.False(errors.Reached("SaveHealthIndexParametersN"));
        }
    }
}
