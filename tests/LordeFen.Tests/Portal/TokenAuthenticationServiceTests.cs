/*
 * Tests TokenAuthenticationService with a stub user check and one RSA key generated for the run. A
 * login token must verify against the public half of that key and carry the user and encrypted
 * role. A token is refused under another key. An unknown user gets no token, and the cached device
 * decides a grant.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using LazyCache;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace LordeFen.Tests.Portal
{
    public class TokenAuthenticationServiceTests
    {
        /// <summary>
        /// The stub approves or rejects every login by Valid, answering user "77" and role "4" when
        /// valid. Its other members throw, so a test that reaches them fails.
        /// </summary>
        private sealed class UserCheck : IUserManagementService
        {
            public bool Valid;
            public Task<Tuple<bool, string, string, string>> IsValidUser(int orgid, string username, string password, string hostAddress, string sessionId, bool IsLDAP, string lanip)
                => Task.FromResult(Tuple.Create(Valid, Valid ? "77" : "", "", Valid ? "4" : ""));
            public Task<Tuple<bool, string, string, string, string>> IsValidUserSso(int orgid, string username) => throw new NotImplementedException();
            public Task<int> DeviceTokenAdd(LoginUserSsoOut LoginUserObj, int OrgId, string DeviceToken, int OSTypeId) => throw new NotImplementedException();
        }

        /// <summary>
        /// The service signs with the private half, passed as XML. Validate checks with the public
        /// half only.
        /// </summary>
        private static readonly RSA Key = RSA.Create(2048);

        private static TokenAuthenticationService Service(bool validUser = true)
        {
            // A 30 here is matched by the 29 to 31 minute window on ValidTo below.
            var tokens = Options.Create(new TokenManagement { Issuer = "lordefen-test", AccessExpiration = 30, PrivatekeySecret = Key.ToXmlString(true) });
            return new TokenAuthenticationService(new UserCheck { Valid = validUser }, tokens, Options.Create(new ConnectionStrings()), new ConfigurationBuilder().Build());
        }

        /// <summary>
        /// ValidateToken throws on a wrong signature, a wrong issuer or an expired lifetime.
        /// Audience is not checked.
        /// </summary>
        private static JwtSecurityToken Validate(string token)
        {
            new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters
            {
                ValidIssuer = "lordefen-test",
                ValidateAudience = false,
                IssuerSigningKey = new RsaSecurityKey(Key.ExportParameters(false))
            }, out SecurityToken validated);
            return (JwtSecurityToken)validated;
        }

        /// <summary>
        /// An empty display title yields a "userId" claim in lower case and no "UserName" claim.
        /// "asha" yields "UserId" and exactly one "UserName" claim.
        /// </summary>
        [Theory]
        [InlineData("asha", "UserId", "UserName")]
        [InlineData("", "userId", null)]
        public void A_login_token_is_signed_with_the_private_key_and_carries_the_user(string displayTitle, string userClaim, string nameClaim)
        {
            JwtSecurityToken jwt = Validate(Service().GetLoginToken("77", displayTitle, "3", "9", "4"));

            Assert.Equal("77", jwt.Claims.Single(c => c.Type == userClaim).Value);
            Assert.Equal(nameClaim == null ? 0 : 1, jwt.Claims.Count(c => c.Type == "UserName"));
            // The role claim's name is matched ignoring case, and its value must decrypt to the
            // "4" passed in.
            string role = jwt.Claims.Single(c => c.Type.Equals("RoleId", StringComparison.OrdinalIgnoreCase)).Value;
            Assert.Equal("4", Common.DecryptAPIString_unicode(role));
            Assert.InRange(jwt.ValidTo, DateTime.UtcNow.AddMinutes(29), DateTime.UtcNow.AddMinutes(31));
        }

        [Fact]
        public void A_token_signed_with_another_key_is_refused()
        {
            string token = Service().GetToken();
            var other = RSA.Create(2048);
            Assert.ThrowsAny<SecurityTokenException>(() => new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters
            {
                ValidIssuer = "lordefen-test",
                ValidateAudience = false,
                IssuerSigningKey = new RsaSecurityKey(other.ExportParameters(false))
            }, out _));
        }

        [Fact]
        public async Task An_unknown_user_gets_no_token()
        {
            // With Valid false, the stub answers an empty user id, and the service must grant
            // nothing and return an empty token.
            var result = await Service(validUser: false).IsAuthenticated(new TokenRequest { orgid = 9, Username = "x", Password = "y" }, true);
            Assert.False(result.Item1);
            Assert.Equal("", result.Item2);
        }

        /// <summary>
        /// With "device-1" cached, a request with no device or with the same device is granted.
        /// "device-2" is refused, and so is a device sent when nothing is cached.
        /// </summary>
        [Theory]
        [InlineData(null, "device-1", true)]
        [InlineData("device-1", "device-1", true)]
        [InlineData("device-2", "device-1", false)]
        [InlineData("device-1", null, false)]
        public async Task With_one_session_allowed_only_the_last_signed_in_device_gets_a_token(string requestDevice, string cachedDevice, bool granted)
        {
            IAppCache cache = new CachingService();
            // The key combines orgid 9 with the user id "77" that the stub answers.
            string key = "9_77_UniqueKey";
            cache.Remove(key);
            if (cachedDevice != null)
            {
                cache.Add(key, cachedDevice);
            }

            var result = await Service().IsAuthenticated(new TokenRequest { orgid = 9, Username = "asha", Password = "pw", UniqueId = requestDevice }, false);

            Assert.Equal(granted, result.Item1);
            if (granted)
            {
                // A granted token must pass Validate and name user 77.
                Assert.Equal("77", Validate(result.Item2).Claims.Single(c => c.Type == "UserId").Value);
            }
            cache.Remove(key);
        }
    }
}
