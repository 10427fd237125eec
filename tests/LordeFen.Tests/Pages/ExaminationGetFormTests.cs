using Newtonsoft.Json.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationGetFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationGetFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The OCR screen asks on opening whether its reader's LLM is configured (data-on="load", data-method="form"):
        /// the hidden field's reference id goes as a multipart form field to OnPostLLMConfiguration, which asks
        /// LLMConfigurationDB for the configuration (no SQL Server here, so that look-up fails and answers 0).
        /// </summary>
        [Fact]
        public async Task Ocr_opening_asks_the_llm_configuration_by_form_post()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Examination/OCR/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            var response = await page.Send(client, url, "LLMConfiguration", page.BodyFor("LLMConfiguration", page.Body()));

            Assert.Equal("form", page.Control("LLMConfiguration")?.GetAttributeValue("data-method", null));
            Assert.Equal(0, (int)JObject.Parse(await response.Content.ReadAsStringAsync())["isLLMConfigurationValid"]);
            Assert.True(errors.Reached("LLMConfigurationDB.LLMConfigurationGetByReferenceId"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
