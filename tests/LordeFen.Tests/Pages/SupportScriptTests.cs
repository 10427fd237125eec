using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SupportScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SupportScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Vaccine Type Create's Save sends Code, Title, VaccineMasterId and the dose grid (VaccineTypeMasterDetailList) as
        /// SaveOrUpdate reads them, and reaches VaccineTypeMasterCommon.CreateOrUpdateVaccineTypeMaster.
        /// </summary>
        [Fact]
        public async Task Vaccine_type_create_save_sends_the_type_and_its_dose_rows()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Support/Vaccination/VaccineTypeMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            // Body() returns the script's own body. The keys are checked first, since setting a
            // missing key would add it and hide a rename.
            var body = page.Body();
            Assert.All(new[] { "Code", "Title", "VaccineMasterId", "VaccineTypeMasterDetailList" }, key => Assert.True(body.ContainsKey(key), key));
            body["Code"] = "VT1";
            body["Title"] = "Hepatitis B";
            body["VaccineMasterId"] = "2";
            var errors = ErrorSink.Capture();

            // The handler is whatever the SaveOrUpdate control names in its data-handler
            // attribute.
            var response = await page.Post(client, url, page.Control("SaveOrUpdate").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // On failure, the captured exception messages are shown joined by " | ", to tell where
            // the save stopped.
            Assert.True(errors.Reached("VaccineTypeMasterCommon.CreateOrUpdateVaccineTypeMaster"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }
    }
}
