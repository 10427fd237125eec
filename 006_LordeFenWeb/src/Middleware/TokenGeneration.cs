/*
 * Builds RS256-signed JWT strings from the configured token settings. The constructor creates one
 * RSA instance and reads the settings. Each token build calls GetAudienceSigningKey, which loads
 * the configured private key into that shared RSA object. It then sets the issuer and an expiry of
 * now plus AccessExpiration minutes. GetToken adds no claims of its own, while GetLoginToken adds
 * user claims whose names depend on whether a display title is supplied.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using LordeFen.Portal.Portal.Entity;

namespace LordeFen.Web.Middleware
{  
    public class TokenGeneration
    {
        /// <summary>
        /// One instance is shared by every call, and GetAudienceSigningKey reloads the key into it
        /// each time, so every SigningCredentials returned wraps this same object.
        /// </summary>
        private readonly RSA rsa;
        private readonly TokenManagement _tokenManagement;

        public TokenGeneration(IOptions<TokenManagement> tokenManagement)
        {
            rsa = RSA.Create();
            _tokenManagement = tokenManagement.Value;
        }

        public SigningCredentials GetAudienceSigningKey()
        {
            var secretKey = _tokenManagement.PrivatekeySecret;
            // The XML must carry the private parameters, because these credentials are used to
            // sign rather than only to verify.
            rsa.FromXmlString(secretKey);
            return new SigningCredentials(new RsaSecurityKey(rsa), "RS256");
        }

        private SecurityTokenDescriptor GetTokenDescriptor()
        {
            var descriptor = new SecurityTokenDescriptor
            {
                Expires = DateTime.UtcNow.AddMinutes(_tokenManagement.AccessExpiration),
                SigningCredentials = GetAudienceSigningKey(),
                Issuer = _tokenManagement.Issuer
            };
            return descriptor;
        }

        public string GetToken()
        {
            var descriptor = GetTokenDescriptor();
            var tokenHandler = new JwtSecurityTokenHandler();
            // CreateToken signs with the descriptor's credentials, and WriteToken serializes the
            // result to compact header.payload.signature text.
            var securityToken = tokenHandler.CreateToken(descriptor);
            return tokenHandler.WriteToken(securityToken);
        }

        public string GetLoginToken(string UserId, string DisplayTitle, string StoreLocationId, string OrgId, string RoleId)
        {
            var descriptor = GetLoginTokenDescriptor(UserId, DisplayTitle, StoreLocationId, OrgId, RoleId);
            var tokenHandler = new JwtSecurityTokenHandler();
            var securityToken = tokenHandler.CreateToken(descriptor);

            return tokenHandler.WriteToken(securityToken);
        }

        private SecurityTokenDescriptor GetLoginTokenDescriptor(string UserId, string DisplayTitle, string StoreLocationId, string OrgId, string RoleId)
        {
            Dictionary<string, object> claimDictionary = new();
            // With a display title, the claim names are PascalCase and include UserName; without
            // one, they are camelCase and UserName is left out, so readers must match the casing
            // issued.
            if (!string.IsNullOrEmpty(DisplayTitle))
            {
                claimDictionary = new Dictionary<string, object>
                {
                    { "jti", Guid.NewGuid().ToString() },
                    { "UserId", UserId },
                    { "UserName", DisplayTitle },
                    { "StoreLocationId", StoreLocationId },
                    { "OrgId", OrgId },
                    { "RoleId", Common.EncryptAPIData_unicode(RoleId) }
                };
            }
            else
            {
                claimDictionary = new Dictionary<string, object>
                {
                    { "jti", Guid.NewGuid().ToString() },
                    { "userId", UserId },
                    { "storeLocationId", StoreLocationId },
                    { "orgId", OrgId },
                    { "roleId", Common.EncryptAPIData_unicode(RoleId) }
                };
            }

            var descriptor = new SecurityTokenDescriptor
            {
                Expires = DateTime.UtcNow.AddMinutes(_tokenManagement.AccessExpiration),
                SigningCredentials = GetAudienceSigningKey(),
                Claims = claimDictionary,
                Issuer = _tokenManagement.Issuer
            };
            return descriptor;
        }
    }
}
