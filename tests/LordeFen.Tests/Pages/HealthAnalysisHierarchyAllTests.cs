using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class HealthAnalysisHierarchyAllTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public HealthAnalysisHierarchyAllTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// With HIPAA compliance on, a user who may open Health Analysis Hierarchy but holds no right to patient data,
        /// choosing an employee, gets no employee health list (403) instead of the rows.
        /// </summary>
        [Fact]
        public async Task Employee_health_without_the_patient_data_right_is_refused()
        {
            var store = SignedInSessionStore.WithReadRightOnly(
                ((int)MISScreenId.MIS.HealthAnalysisHierarchy, (int)MISScreenId.MIS.HealthAnalysisHierarchy),
                ((int)MISScreenId.MIS.ImportHealthIndexParameter, (int)TaskId.MIS.ImportHealthIndexParameter));
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Common.IsActiveHIPPACompliance"] = "true" });
            var client = store.Client(factory);
            // The screen's own GET needs the database for its indicator labels, so the form's token comes from another screen.
            var page = new ScriptCall(await (await client.GetAsync("/Pages/MIS/ImportHealthIndexParameters/Index")).Content.ReadAsStringAsync());

            var response = await page.Post(client, "/Pages/MIS/HealthAnalysisHierarchyAll/Index", "BindEmployeeHealth", new JObject { ["EmployeeId"] = "7" });

            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }
    }
}
