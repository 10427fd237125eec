/*
 * Holds issuer, audience and secure key values for authentication options.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class AuthOptions
    {
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public string SecureKey { get; set; }
    }
}
