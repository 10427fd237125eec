/*
 * Issues and renews login tokens over versioned API routes. The three anonymous request endpoints
 * decrypt an encrypted login request with the shared helper, deserialize it, hand it to the
 * authentication service and return the service's payload. Renew reads the UserDetailToken cookie
 * and checks it with the same validation parameters as the JWT bearer scheme. ParseJwtToJson then
 * flattens its claims to JSON, which is mapped onto TokenData, and a freshly generated token is
 * written back into the same cookie.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Middleware;
using Serilog;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using static LordeFen.Web.Middleware.TokenGeneration;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The action name is part of the route, so renewal is reached at a path such as
    /// api/v1.0/Token/Renew.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class TokenController : ControllerBase
    {
        /// <summary>
        /// Claim keys from ParseJwtToJson are matched to these properties by name,
        /// case-insensitively, by Json.NET, and claims without a matching property are dropped. The
        /// claim values are strings, so the long fields depend on Json.NET converting numeric
        /// strings.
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
        public class UserDetail
        {
            public string cookiesValue { get; set; }
        }
        private readonly ITokenAuthenticationService _authService;
        public IOptions<TokenManagement> _tokenManagement;
        private readonly IConfiguration configuration;
        private readonly TokenValidationParameters tokenValidationParameters;

        public TokenController(ITokenAuthenticationService authService, IOptions<TokenManagement> tokenManagement, IConfiguration iConfig, IOptionsMonitor<JwtBearerOptions> jwtBearerOptions)
        {
            _authService = authService;
            _tokenManagement = tokenManagement;
            this.configuration = iConfig;
            // The bearer scheme's named options are captured once, so Renew accepts only cookies
            // that the API's own bearer check would accept (same key, issuer and lifetime rules).
            tokenValidationParameters = jwtBearerOptions.Get(JwtBearerDefaults.AuthenticationScheme).TokenValidationParameters;
        }

        [AllowAnonymous]
        [HttpPost]

        public async Task<ActionResult> RequestToken()
        {
            TokenRequest request;
            string json;
            using (StreamReader reader = new StreamReader(Request.Body))
            {
                json = await reader.ReadToEndAsync();
                // The body must be a quoted JSON string: the outer string literal is unwrapped to
                // the ciphertext first, then decrypted, then parsed as the request.
                json = JsonConvert.DeserializeObject<string>(json.ToString());
                json = Core.Common.Common.DecryptAPIString_unicode(json);
                request = JsonConvert.DeserializeObject<TokenRequest>(json.ToString());
            }
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Item1 is the success flag and Item2 the payload sent back. The session flag from
            // startup configuration is passed through unchanged.
            var result = await _authService.IsAuthenticated(request, Startup.AllowMoreSessions);

            if (result.Item1)
            {
                return Ok(result.Item2);
            }
            else
            {
                return BadRequest("Invalid Request");
            }
        }

        [AllowAnonymous]
        [HttpGet]

        public async Task<ActionResult> RequestToken(string token)
        {
            // The GET overload takes the ciphertext straight from the token query value, so there
            // is no outer JSON unquoting step as in the POST.
            string Strjson = Core.Common.Common.DecryptAPIString_unicode(token);

            TokenRequest request = JsonConvert.DeserializeObject<TokenRequest>(Strjson);

            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var result = await _authService.IsAuthenticated(request, Startup.AllowMoreSessions);

            if (result.Item1)
            {
                return Ok(result.Item2);
            }
            else
            {
                return BadRequest("Invalid Request");
            }
        }

        [AllowAnonymous]
        [HttpPost]
        public async Task<ActionResult> RequestTokenSso()
        {
            try
            {
                TokenRequestSso request;
                string json;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    json = await reader.ReadToEndAsync();
                    json = JsonConvert.DeserializeObject<string>(json.ToString());
                    json = Core.Common.Common.DecryptAPIString_unicode(json);
                    request = JsonConvert.DeserializeObject<TokenRequestSso>(json.ToString());
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Only Item2 is returned. Any exception while reading, decrypting or
                // authenticating becomes the generic 400 below.
                var result = await _authService.IsAuthenticatedSso(request);

                return Ok(result.Item2);

            }
            catch (Exception)
            {
                return BadRequest("Invalid Request");
            }
        }

        [AllowAnonymous]
        [HttpPost]
        public async Task<ActionResult> Renew()
        {
            try
            {
              
                // A missing cookie yields null, so the ToString call below throws and the request
                // ends as a 400.
                string cookiesValue = Request.Cookies["UserDetailToken"];

                TokenGeneration tokenGeneration = new TokenGeneration(_tokenManagement);
                var result = ParseJwtToJson(cookiesValue.ToString(), tokenValidationParameters);
                var tokenData = JsonConvert.DeserializeObject<TokenData>(result);

                // The role claim is carried encrypted and is decrypted before being handed to
                // token generation. The other claims are reused exactly as read.
                string refreshedToken = tokenGeneration.GetLoginToken(tokenData.UserId, tokenData.UserName, tokenData.StoreLocationId, tokenData.OrgId, Core.Common.Common.DecryptAPIString_unicode(tokenData.RoleId));

                // A missing setting converts to false, so a plain cookie is set. A value that is
                // not a boolean string throws and ends as a 400.
                if (Convert.ToBoolean(configuration["appSettings:IsAlwaysSecure"]))
                {
                    Response.Cookies.Append("UserDetailToken", refreshedToken.ToString(), new CookieOptions { Secure = true });
                }
                else
                {
                    Response.Cookies.Append("UserDetailToken", refreshedToken.ToString());
                }

                // The new token travels only in the cookie; the body 1 just signals success.
                return Ok(1);
            }
            catch (Exception)
            {
                return BadRequest("Invalid Request");
            }
        }

        public static string ParseJwtToJson(string jwtToken, TokenValidationParameters validationParameters)
        {
            // Check if the token is null or empty
            if (string.IsNullOrEmpty(jwtToken))
            {
                throw new ArgumentNullException(nameof(jwtToken), "JWT token cannot be null or empty.");
            }

            // CanReadToken only checks the compact JWT format. Signature and lifetime failures
            // surface as exceptions from ValidateToken.
            var handler = new JwtSecurityTokenHandler();

            // Check if the token can be read
            if (!handler.CanReadToken(jwtToken))
            {
                throw new ArgumentException("Invalid JWT token", nameof(jwtToken));
            }

            // The signature, issuer and lifetime are checked as the API's bearer check does
            handler.ValidateToken(jwtToken, validationParameters, out SecurityToken validatedToken);
            // The cast assumes the handler produced a JwtSecurityToken, which holds for tokens it
            // read itself.
            var jwtSecurityToken = (JwtSecurityToken)validatedToken;
            var claims = jwtSecurityToken.Claims.ToList();

            // ToDictionary throws on duplicate claim types: a token carrying two role claims, for
            // example, fails here instead of producing JSON.
            var claimsDictionary = claims.ToDictionary(claim => claim.Type, claim => claim.Value);
            var json = JsonConvert.SerializeObject(claimsDictionary, Formatting.Indented);

            return json;
        }
    }
}
