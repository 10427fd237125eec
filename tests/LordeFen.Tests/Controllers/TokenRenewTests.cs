/*
 * Checks that both renew routes, the API one reading the token from a cookie and the web one
 * taking it in a JSON body, renew only tokens signed with the app's own key. LoginToken copies
 * issuer and lifetime from the app's token settings and either keeps its private key or swaps in a
 * new RSA key, so the two tokens differ only in their signer.
 */
using System.Net;
using System.Text;
using System.Security.Cryptography;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class TokenRenewTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public TokenRenewTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>A login token for user 5, signed with the program's key, or with a key of the caller's own.</summary>
        private string LoginToken(bool ownKey)
        {
            TokenManagement program = factory.Services.GetRequiredService<IOptions<TokenManagement>>().Value;
            // ToXmlString(true) exports the new key pair with its private part, as a string for
            // PrivatekeySecret.
            var signer = new TokenManagement { Issuer = program.Issuer, AccessExpiration = program.AccessExpiration, PrivatekeySecret = ownKey ? RSA.Create(2048).ToXmlString(true) : program.PrivatekeySecret };
            return new TokenGeneration(Options.Create(signer)).GetLoginToken("5", "asha", "1", "1", "3");
        }

        [Theory]
        [InlineData(false, HttpStatusCode.OK)]
        [InlineData(true, HttpStatusCode.BadRequest)]
        public async Task The_api_renews_only_a_login_token_that_the_program_signed(bool ownKey, HttpStatusCode status)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/Token/Renew");
            request.Headers.Add("Cookie", "UserDetailToken=" + LoginToken(ownKey));

            // No session or identity headers are sent; the token in the cookie is all the request
            // carries.
            var response = await factory.CreateClient().SendAsync(request);

            Assert.Equal(status, response.StatusCode);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public async Task The_web_renew_answers_a_new_token_only_for_one_that_the_program_signed(bool ownKey, bool renewed)
        {
            var body = new StringContent("{\"token\":\"" + LoginToken(ownKey) + "\"}", Encoding.UTF8, "application/json");

            var response = await factory.CreateClient().PostAsync("/RenewToken/Renew", body);

            // The web route answers OK either way; only a token field in the body tells renewal
            // from refusal.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(renewed, (await response.Content.ReadAsStringAsync()).Contains("\"token\""));
        }
    }
}
