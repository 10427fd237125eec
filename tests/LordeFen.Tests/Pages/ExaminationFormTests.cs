using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class ExaminationFormTests : IClassFixture<WebStartFactory>
    {
        private const string Screen = "/Pages/ExaminationSetup/VisitTypeMaster/Create";
        private readonly WebStartFactory factory;

        public ExaminationFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The visit type screen's own form, posted as rendered: without a title it asks for one,
        /// with code and title it reaches the save of CommonVisitTypeMaster (no SQL Server here).
        /// </summary>
        [Fact]
        public async Task Visit_type_form_asks_for_the_title_and_with_code_and_title_reaches_its_data_access_class()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory, followRedirects: true);
            var errors = ErrorSink.Capture();

            var empty = await PostRenderedForm(client, ("VisitType.Code", "VT1"));
            bool savedEmpty = errors.Reached("CommonVisitTypeMaster.SaveVisitTypeMasterDetails");
            var filled = await PostRenderedForm(client, ("VisitType.Code", "VT1"), ("VisitType.Title", "Walk in"));

            Assert.Contains("Please Enter Title", empty);
            Assert.False(savedEmpty);
            Assert.DoesNotContain("Please Enter", filled);
            Assert.Contains(errors.Events, e => e.Exception is Microsoft.Data.SqlClient.SqlException && e.Exception.StackTrace.Contains("CommonVisitTypeMaster.SaveVisitTypeMasterDetails"));
        }

        /// <summary>GETs the screen, fills the named inputs of its rendered form and posts it back.</summary>
        private static async Task<string> PostRenderedForm(HttpClient client, params (string Name, string Value)[] values)
        {
            var response = await client.GetAsync(Screen);
            var fields = SignedInSessionStore.FormFields(await response.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            foreach (var (name, value) in values)
            {
                Assert.Contains(name, fields.Keys);
                fields[name] = value;
            }
            return await (await client.PostAsync(Screen, new FormUrlEncodedContent(fields))).Content.ReadAsStringAsync();
        }
    }
}
