/*
 * Opens the country master's Update page for an encoded name, scrapes the antiforgery token and
 * the Delete button's formaction from its HTML, and posts the form there. The test passes when the
 * page opened, the post redirects back to Update, and the error capture shows the call reached
 * CountryMasterDB.DeleteCountry.
 */
using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class CommonFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public CommonFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The country screen's Delete button, posted as the view renders it, carries the encoded
        /// id that the handler parses, so the delete reaches the country data class.
        /// </summary>
        [Fact]
        public async Task Country_delete_from_its_rendered_form_reaches_the_data_class()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, DisplayTitle = "Admin" }).Client(factory);

            var opened = await client.GetAsync("/Pages/Common/Master/CountryMaster/Update?Name=" + Common.Encode("Atlantis") + "&hdnNavId=1");
            var page = await opened.Content.ReadAsStringAsync();
            // The pattern needs the attributes in the order name, type, value; if the input
            // renders them otherwise, Groups[1] is empty and the post goes without a token.
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            // HtmlDecode turns any &amp; in the rendered attribute back into &, so the query keeps
            // handler=Delete and the encoded name as separate parameters.
            var action = WebUtility.HtmlDecode(Regex.Match(page, "formaction=\"([^\"]*handler=Delete[^\"]*)\"").Groups[1].Value);
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(action, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = token,
                ["hdnNavId"] = "1",
                ["CountryName"] = "Atlantis",
                ["CountryId"] = "0",
                ["Nationality"] = "Atlantean"
            }));

            Assert.Equal(HttpStatusCode.OK, opened.StatusCode);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Contains("/CountryMaster/Update", response.Headers.Location!.ToString());
            Assert.True(errors.Reached("CountryMasterDB.DeleteCountry"));
        }
    }
}
