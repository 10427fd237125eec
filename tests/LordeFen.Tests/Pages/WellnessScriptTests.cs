using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class WellnessScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public WellnessScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The program's "Save Parameters", posted from the rendered parameter grid as the script sends it, is read as
        /// a ProgramParameterEntry with its parameter list and reaches ProgramMasterDA's save
        /// (AddORUpdateProgramParameters runs its procedure through ProgramMasterDA.Scalar, which logs the SQL Server error).
        /// </summary>
        [Fact]
        public async Task Program_save_parameters_sends_the_parameter_grid_to_the_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Wellness/Program/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            var parameter = (JObject)body["ProgramParameters"]![0]!;
            parameter["ParameterTypeId"] = "1";
            parameter["ParameterSourceId"] = "12";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveProgramParameters").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("ProgramMasterDA.Scalar"));
        }
    }
}
