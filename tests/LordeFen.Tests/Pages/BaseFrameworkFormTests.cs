using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class BaseFrameworkFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public BaseFrameworkFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The security configuration screen, opened by the setup user, posts its filled form with
        /// the Save Licenced User button; the handler takes that branch and saves through SecurityDB.
        /// </summary>
        [Fact]
        public async Task Security_configuration_form_saves_the_licenced_user()
        {
            var store = new SignedInSessionStore(new LoggedInUser { UserId = 1, OrgId = 1, SessionId = "test" });
            store.Session.SetString("DisplayTitle", "Org");
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Security/SecurityConfiguration";

            string html = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
            var form = SignedInSessionStore.FormFields(html);
            form["LicencedUser"] = "25";
            form["LicencedLocation"] = "3";
            form["LicencedEmployee"] = "100";
            form["LicencedUsername"] = "admin";
            var button = Regex.Match(html, "<button [^>]*name=\"(SaveLicencedUser)\" value=\"([^\"]*)\"");
            form[button.Groups[1].Value] = button.Groups[2].Value;
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.True(button.Success);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.True(errors.Reached("SecurityDB.ResetSystemConfiguration"));
        }
    }
}
