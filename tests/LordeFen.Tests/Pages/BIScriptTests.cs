using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BIScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BIScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The question answer type's Save, posted from the rendered form with its answer grid as the script sends it,
        /// is read by CreateAnswerType (name, code, group and the answer list) and reaches QuestionDB's insert.
        /// </summary>
        [Fact]
        public async Task Question_answer_type_save_sends_the_type_and_its_answers_to_the_insert()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/BI/QuestionAnswerTypeMaster/Create?hdnNavId=1";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Fill("Codes", "Y").Fill("Names", "Yes").Body();
            body["Name"] = body["_name"] = "Yes/No";
            body["Code"] = body["_code"] = "YN";
            Assert.Equal("Yes", body["_list"]![0]!["name"]);
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveDetails").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("QuestionDB.CreateQuestionAnswerTypeMasterAdd"));
        }
    }
}
