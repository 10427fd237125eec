/*
 * Settings for issuing access tokens (issuer, expiry, signing secret) and the two login request
 * bodies: username and password, or single sign-on email with tenant, device token and OS type.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class TokenManagement
    {
        public string Issuer { get; set; }
        public int AccessExpiration { get; set; }
        public string PrivatekeySecret { get; set; }
    }

    public class TokenRequest
    {
        public int orgid { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The same UniqueId field also appears on TwoFactor and TwoFactorOut.
        /// </summary>
        public string UniqueId { get; set; }
    }

    public class TokenRequestSso
    {
        public int orgid { get; set; }
        public string Email { get; set; }
        public string TenantId { get; set; }
        public string DeviceToken { get; set; }
        public int OsTypeId { get; set; }
    }
}
