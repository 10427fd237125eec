using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using LordeFen.Web.Controllers;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class ExaminationControllersTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public ExaminationControllersTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        private Func<string, string, Task<Dictionary<string, object>>> SignedInApi()
        {
            string role = IdHelper.GetIntIdForOrg(1, 2).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", role);
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });
            var client = store.Client(factory);
            return async (path, json) =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/" + path)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)), Encoding.UTF8, "application/json")
                };
                foreach (var (name, value) in new[] { ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("LocationId", "1"),
                    ("RoleId", Common.EncryptAPIData_unicode(role)), ("Authorization", "Bearer " + token) })
                    request.Headers.Add(name, value);
                var response = await client.SendAsync(request);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                return new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);
            };
        }

        [Fact]
        public async Task Examination_posts_reach_their_data_access_and_report_what_it_answered()
        {
            var post = SignedInApi();
            var errors = ErrorSink.Capture();

            // A department-head list for several employees reads the user id from its own field.
            var heads = await post("Examination/PeriodicFreezeEmployeeDepartmentHeadList", "{\"EmployeeIds\":\"11,12\",\"UserId\":2,\"Message\":\"m\"}");
            Assert.Equal(1L, heads["StatusCode"]);
            Assert.True(errors.Reached("ExaminationDB.PeriodicFreezeEmployeeDepartmentHeadList"));

            // A past-history list with its numeric history id reaches the store.
            await post("Examination/CreatePastHistoryDetaile", "{\"PastHistoryList\":[{}],\"HistoryId\":3}");
            Assert.True(errors.Reached("ExaminationDB.CreatePastHistoryDetaile"));

            // A pre-employment code lookup that finds no record does not report success.
            var lookup = await post("Examination/GetPreEmployeementExaminationlistUsingCode", "{\"ParticipantCode\":\"E1\"}");
            Assert.Equal(0L, lookup["StatusCode"]);

            // The configuration endpoint hands back the upload configuration it read.
            var configuration = await post("ExaminationVitalAll/GetConfiguration", "{}");
            Assert.Equal("\"Local Drive\"", Common.DecryptAPIString_unicode((string)configuration["Data"]));

            // A template result that the database did not save is not reported as saved.
            var saved = await post("GeneralExaminationUpdate/LoadSaveGeneralTemplateResult", "{\"strXML\":\"<Examinations />\"}");
            Assert.Equal(0L, saved["StatusCode"]);
        }

        [Fact]
        public void Test_result_markup_gets_spaces_between_attributes_without_changing_their_values()
        {
            var addSpaces = typeof(ExaminationTestAllController).GetMethod("AddMissingSpacesBetweenAttributes", BindingFlags.NonPublic | BindingFlags.Static);

            string xml = (string)addSpaces.Invoke(null, new object[] { "<Test Id=\"1\"Result=\"12\" Remark=\"normal\"/>" });

            var test = XElement.Parse(xml);
            Assert.Equal("1", test.Attribute("Id").Value);
            Assert.Equal("12", test.Attribute("Result").Value);
            Assert.Equal("normal", test.Attribute("Remark").Value);
        }
    }
}
