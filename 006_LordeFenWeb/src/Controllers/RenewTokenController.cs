/*
 * Issues a fresh login token from an existing one. Renew reads a JSON body with a token field, and
 * ParseJwtToJson validates that JWT with the parameters of the app's JWT bearer scheme and
 * flattens its claims into a JSON object. That object is read into TokenData. Its user, store,
 * organisation and role values go to TokenGeneration, and the new token is set as the
 * UserDetailToken cookie and also returned as JSON. Most failures after the body is parsed yield a
 * null JSON result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Middleware;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;


namespace LordeFen.Web.Controllers
{
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public class RenewTokenController : CommonBaseController
    {
        clConn clConnObj;
        CommonFunction commonFunction;
        public IOptions<TokenManagement> _tokenManagement;
        private readonly IConfiguration configuration;
        private readonly TokenValidationParameters tokenValidationParameters;
        public RenewTokenController(IOptions<ConnectionStrings> strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
            IOptions<TokenManagement> tokenManagement, IOptionsMonitor<JwtBearerOptions> jwtBearerOptions) : base(strConnectionString, httpContextAccessor, configuration)
        {
            clConnObj = new clConn(_strConnectionString);
            commonFunction = new CommonFunction(_strConnectionString, _configuration, _httpContextAccessor);
            this.configuration = configuration;
            _tokenManagement = tokenManagement;
            // Read from the named JwtBearer options, so renewal accepts the same tokens the bearer
            // check accepts, including any lifetime rule those parameters enforce.
            tokenValidationParameters = jwtBearerOptions.Get(JwtBearerDefaults.AuthenticationScheme).TokenValidationParameters;
        }


        /// <summary>
        /// Expects a body such as {"token": "..."}; the body is parsed before the try block, so
        /// malformed JSON throws instead of returning a null result.
        /// </summary>
        public JsonResult Renew([FromBody] object token)
        {
            dynamic json = JObject.Parse(token.ToString());
            try
            {
                TokenGeneration tokenGeneration = new TokenGeneration(_tokenManagement);
                string objToken = (ParseJwtToJson(json.token.Value.ToString(), tokenValidationParameters));
                var tokendata = JsonConvert.DeserializeObject<TokenData>(objToken);

                // Only RoleId passes through Common.DecryptAPIString_unicode before reaching the
                // generator; the other claim values go through as read.
                var token_ = tokenGeneration.GetLoginToken(tokendata.UserId, tokendata.UserName, tokendata.StoreLocationId, tokendata.OrgId, Common.DecryptAPIString_unicode(tokendata.RoleId));

                // A missing setting is a null string, which Convert.ToBoolean turns into false, so
                // the cookie is marked Secure only when the setting reads true.
                if (Convert.ToBoolean(configuration["appSettings:IsAlwaysSecure"]))
                {
                    Response.Cookies.Append("UserDetailToken", token_.ToString(), new CookieOptions { Secure = true });
                }
                else
                {
                    Response.Cookies.Append("UserDetailToken", token_.ToString());
                }

                return new JsonResult(new { token=token_.ToString() });
            }
            catch (Exception)
            {
                // Empty-token, validation, claim-conversion and generation errors all end here, so
                // the caller gets only a null body with no reason.
                return new JsonResult(null);
            }
        }

        public static string ParseJwtToJson(string jwtToken, TokenValidationParameters validationParameters)
        {
            if (string.IsNullOrEmpty(jwtToken))
            {
                throw new ArgumentNullException(nameof(jwtToken), "JWT token cannot be null or empty.");
            }

            var tokenHandler = new JwtSecurityTokenHandler();
            // CanReadToken only checks that the string has the shape of a JWT; the signature is
            // checked by ValidateToken below.
            if (!tokenHandler.CanReadToken(jwtToken))
            {
                throw new ArgumentException("Invalid JWT token", nameof(jwtToken));
            }

            // The signature, issuer and lifetime are checked as the API's bearer check does
            tokenHandler.ValidateToken(jwtToken, validationParameters, out SecurityToken validatedToken);
            var token = (JwtSecurityToken)validatedToken;

            // Convert claims to a dictionary
            var claimsList = token.Claims.ToList();
            // ToDictionary throws when a claim type repeats, for example two aud claims, and Renew
            // turns that into a null result.
            var claimsDictionary = claimsList.ToDictionary(claim => claim.Type, claim => claim.Value);

            // Serialize to JSON
            var jsonResult = JsonConvert.SerializeObject(claimsDictionary, Formatting.Indented);

            return jsonResult;
        }

        /// <summary>
        /// Newtonsoft matches property names case-insensitively by default, so lowercase claim
        /// names such as jti or nbf fill these properties, and claims with no matching property are
        /// ignored.
        /// </summary>
        public class TokenData
        {
            public string Jti { get; set; }
            public string UserId { get; set; }
            public string UserName { get; set; }
            public string StoreLocationId { get; set; }
            public string OrgId { get; set; }
            public string RoleId { get; set; }
            public long Nbf { get; set; }
            public long Exp { get; set; }
            public long Iat { get; set; }
            public string Iss { get; set; }
        }
    }
}
