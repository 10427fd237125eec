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

        /// <summary>
        /// The program's "Save", posted from the rendered screen as the script sends it, is read as a ProgramMasterEntry:
        /// the fields under programMaster, the location and coach grids as its lists; so the save runs the program's
        /// procedure (its SQL Server error answered as -101), not the -200 of an unread body or an empty list.
        /// </summary>
        [Fact]
        public async Task Program_save_sends_the_program_with_its_location_and_coach_rows()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Wellness/Program/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync())
                .Fill("ProgramTitle", "Walk").Fill("ProgramFromTime", "10:00").Fill("ProgramToTime", "11:00").Fill("programCoaches[0].DoctorEmployeeId", "5");
            var body = page.Body();
            body["programMaster"]!["ProgramTypeId"] = body["programMaster"]!["ProgramCategoryId"] = "1";
            ((JArray)body["programLocations"]!).Add(new JObject { ["LocationId"] = "1" });
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveProgram").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(-101, (int)JObject.Parse(await response.Content.ReadAsStringAsync())["data"]!);
            Assert.True(errors.Reached("ProgramMasterDA.Scalar"));
        }
    }
}
