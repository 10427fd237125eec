/*
 * Turns an RSA public key given as XML into a token-signing key, owning the RSA object and
 * releasing it on Dispose.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Security.Cryptography;

namespace LordeFen.Web
{
    public class SigningIssuerCertificate : IDisposable
    {
        private readonly RSA rsa;

        public SigningIssuerCertificate()
        {
            rsa = RSA.Create();
        }

        /// <summary>
        /// Loads the key into the single RSA instance and wraps that same instance, so a second
        /// call replaces the key behind keys already returned; malformed XML throws.
        /// </summary>
        public RsaSecurityKey GetIssuerSigningKey(string xmlpublickey)
        {
            string xmlString = xmlpublickey;
            rsa.FromXmlString(xmlString);
            return new RsaSecurityKey(rsa);
        }

        /// <summary>
        /// Disposing also invalidates any returned RsaSecurityKey, since it wraps this RSA.
        /// </summary>
        public void Dispose()
        {
            rsa?.Dispose();
        }
    }
}
