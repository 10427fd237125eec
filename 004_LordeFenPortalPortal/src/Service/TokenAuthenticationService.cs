/*
 * Checks a user's password or single sign-on identity through the user management service and, on
 * success, issues RSA-SHA256 signed JWTs. IsAuthenticated hashes the password, asks the service to
 * validate it and can limit the user to one session by comparing the request's unique id with a
 * cached value. IsAuthenticatedSso matches the request tenant against configuration, validates the
 * email and registers the device token before it issues a token. Both paths build the token
 * through GetLoginTokenDescriptor, which takes its expiry, issuer and signing key from
 * TokenManagement.
 */
using LazyCache;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    public static class TypeConverterExtension
    {
        /// <summary>
        /// Decodes Base64 text to bytes. Convert.FromBase64String throws FormatException on
        /// malformed input and ArgumentNullException on null.
        /// </summary>
        public static byte[] ToByteArray(this string value)
        {
            return Convert.FromBase64String(value);
        }
    }
    public class TokenAuthenticationService : ITokenAuthenticationService
    {
        private readonly IUserManagementService _userManagementService;
        /// <summary>
        /// One RSA instance for the lifetime of this object. GetAudienceSigningKey imports the
        /// private key into it on every call, so each signing key it returns wraps this same
        /// instance.
        /// </summary>
        private readonly RSA rsa = RSA.Create();
        private readonly TokenManagement _tokenManagement;
        public IConfiguration _Configuration;
        public TokenAuthenticationService(IUserManagementService service, IOptions<TokenManagement> tokenManagement,
            IOptions<ConnectionStrings> _strConnectionString, IConfiguration Configuration)
        {
            _userManagementService = service;
            _tokenManagement = tokenManagement.Value;
            _Configuration = Configuration;
        }

        /// <summary>
        /// Determine if user has a valid username/password pair for this application
        /// </summary>
        /// <param name="request">The login request</param>
        /// <param name="allowMoreSessions">Whether more than one session is allowed</param>
        public async Task<Tuple<bool, string>> IsAuthenticated(TokenRequest request, bool allowMoreSessions)
        {
            IAppCache cache = new CachingService();

            string token = string.Empty;
            string txnEntry = string.Empty;
            string dbsGuid = string.Empty;

            // The password is hashed before the call, so the service compares hashes. txnEntry and
            // dbsGuid go in as empty strings. Item2 is the user id, used both in the session cache
            // key and in the token. Item4 becomes the RoleId claim.
            Tuple<bool, string, string, string> authResult = await _userManagementService.IsValidUser(request.orgid,
                                                                                request.Username,
                                                                                Common.EncryptToHashString(request.Password, _Configuration),
                                                                                txnEntry,
                                                                                dbsGuid,
                                                                                false,
                                                                                ""
                                                                                );
            if (authResult.Item1 == false)
            {
                return new Tuple<bool, string>(false, token);
            }
            // The single-session check runs only when more sessions are disallowed and the request
            // carries a non-empty UniqueId. For example, orgid 5 and user id "42" give the key
            // "5_42_UniqueKey".
            if (!allowMoreSessions && request.UniqueId is not null and not "")
            {
                string key = $"{request.orgid}_{authResult.Item2}_UniqueKey";
                // The value is read from a CachingService created inside this method. Only an
                // entry equal to the request's UniqueId lets the login through. A different value
                // or no entry at all rejects it with an empty token.
                string? previousKey = cache.Get<string>(key);
                if (previousKey is not null) //If cache has a key then check token matches the unique key.
                {
                    if (previousKey != request.UniqueId)
                    {
                        return new Tuple<bool, string>(false, token);
                    }
                }
                else
                {
                    return new Tuple<bool, string>(false, token); //If no cache entry then another login has occurred.
                }
            }

            // The username goes in as the display title, so the PascalCase claim set is used
            // unless the username is empty. StoreLocationId is always empty here.
            return new Tuple<bool, string>(true, GetLoginToken(authResult.Item2, request.Username, "", request.orgid.ToString(), authResult.Item4));
        }

        public async Task<Tuple<bool, LoginUserSsoOut>> IsAuthenticatedSso(TokenRequestSso request)
        {
            string token = string.Empty;
            string txnEntry = string.Empty;
            string dbsGuid = string.Empty;
            LoginUserSsoOut loginUserOutObj = new LoginUserSsoOut();

            // The request's tenant must equal the configured AzureAd:TenantId. Otherwise the
            // method skips user validation and returns "Wrong tenant" with status -1.
            string AdTenavtId = _Configuration["AzureAd:TenantId"] ?? "";
            if (request.TenantId == AdTenavtId)
            {
                Tuple<bool, string, string, string, string> tupIsSsovalidUser = await _userManagementService.IsValidUserSso(request.orgid, request.Email);
                if (tupIsSsovalidUser.Item1 == false)
                {
                    // On a failed validation, the service's own message (Item3) is passed back to
                    // the caller.
                    loginUserOutObj.StatusMessage = tupIsSsovalidUser.Item3;
                    loginUserOutObj.StatusCode = -1;
                    return new Tuple<bool, LoginUserSsoOut>(false, loginUserOutObj);
                }
                loginUserOutObj.StatusMessage = tupIsSsovalidUser.Item3;
                loginUserOutObj.StatusCode = 200;
                // Item5 becomes SourceId and Item2 becomes UserId. Convert.ToInt64 turns null into
                // 0 and throws FormatException on non-numeric text. LoginUserSsoOut must carry
                // both values before the device token call below.
                loginUserOutObj.SourceId = Convert.ToInt64(tupIsSsovalidUser.Item5);
                loginUserOutObj.UserId = Convert.ToInt64(tupIsSsovalidUser.Item2);

                int clndtkn = await _userManagementService.DeviceTokenAdd(loginUserOutObj, request.orgid, request.DeviceToken, request.OsTypeId);

                // Only a return value of exactly 1 counts as a successful device registration. Any
                // other value replaces the earlier status message with "Invalid User" and -1.
                if (clndtkn == 1)
                {
                    token = GetLoginToken(tupIsSsovalidUser.Item2, request.Email, "", request.orgid.ToString(), tupIsSsovalidUser.Item4);
                    loginUserOutObj.Token = token;
                    return new Tuple<bool, LoginUserSsoOut>(true, loginUserOutObj);
                }
                loginUserOutObj.StatusMessage = "Invalid User";
                loginUserOutObj.StatusCode = -1;
                return new Tuple<bool, LoginUserSsoOut>(false, loginUserOutObj);
            }

            loginUserOutObj.StatusMessage = "Wrong tenant";
            loginUserOutObj.StatusCode = -1;
            return new Tuple<bool, LoginUserSsoOut>(false, loginUserOutObj);
        }

        /// <summary>
        /// FromXmlString expects the key in RSA XML format, and the XML must hold the private
        /// parameters so that RS256 signing can work.
        /// </summary>
        public SigningCredentials GetAudienceSigningKey()
        {
            string privateKeyStr = _tokenManagement.PrivatekeySecret;
            rsa.FromXmlString(privateKeyStr);
            var signingKey = new RsaSecurityKey(rsa);
            return new SigningCredentials(signingKey, SecurityAlgorithms.RsaSha256);
        }

        private SecurityTokenDescriptor GetTokenDescriptor()
        {
            return new SecurityTokenDescriptor
            {
                Expires = DateTime.UtcNow.AddMinutes(_tokenManagement.AccessExpiration),
                SigningCredentials = GetAudienceSigningKey(),
                Issuer = _tokenManagement.Issuer
            };
        }
        /// <summary>
        /// Produces a token that has only expiry, issuer and whatever the handler adds by default.
        /// It carries no user claims.
        /// </summary>
        public string GetToken()
        {
            var tokenDescriptor = GetTokenDescriptor();
            var tokenHandler = new JwtSecurityTokenHandler();
            var securityToken = tokenHandler.CreateToken(tokenDescriptor);
            var token = tokenHandler.WriteToken(securityToken);
            return token;
        }

        /// <summary>
        /// CreateToken signs the descriptor, and WriteToken serialises it to the compact
        /// header.payload.signature string.
        /// </summary>
        public string GetLoginToken(string UserId, string DisplayTitle, string StoreLocationId, string OrgId, string RoleId)
        {
            var tokenDescriptor = GetLoginTokenDescriptor(UserId, DisplayTitle, StoreLocationId, OrgId, RoleId);
            var tokenHandler = new JwtSecurityTokenHandler();
            var securityToken = tokenHandler.CreateToken(tokenDescriptor);
            var token = tokenHandler.WriteToken(securityToken);
            return token;
        }

        private SecurityTokenDescriptor GetLoginTokenDescriptor(string UserId, string DisplayTitle, string StoreLocationId, string OrgId, string RoleId)
        {
            Dictionary<string, object> claims = new();
            // The casing of the claim names depends on DisplayTitle. A non-empty title gives
            // PascalCase names plus UserName. An empty title gives camelCase names and no name
            // claim. Consumers must read whichever set was issued.
            if (!string.IsNullOrEmpty(DisplayTitle))
            {
                claims = new()
                {
                    {"jti", Guid.NewGuid().ToString()},
                    { "UserId", UserId },
                    { "UserName", DisplayTitle },
                    { "StoreLocationId", StoreLocationId },
                    { "OrgId", OrgId },
                    { "RoleId", Common.EncryptAPIData_unicode(RoleId)}

                };
            }
            else
            {
                claims = new()
                {
                    {"jti", Guid.NewGuid().ToString()},
                    { "userId", UserId },
                    { "storeLocationId", StoreLocationId },
                    { "orgId", OrgId },
                    { "roleId", Common.EncryptAPIData_unicode(RoleId) }
                };
            }

            // Expiry is counted from UtcNow. For example, an AccessExpiration of 30 makes the
            // token expire 30 minutes after it is issued.
            SecurityTokenDescriptor tokenDescriptor = new SecurityTokenDescriptor
            {
                Expires = DateTime.UtcNow.AddMinutes(_tokenManagement.AccessExpiration),
                SigningCredentials = GetAudienceSigningKey(),
                Claims = claims,
                Issuer = _tokenManagement.Issuer
            };
            return tokenDescriptor;
        }
    }
}
