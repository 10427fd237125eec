/*
 * Holds application settings read by property name. Switches such as AllowMoreSessions, SAML,
 * Encrypted and Urlvalidation are strings rather than booleans, so callers compare text and a
 * missing key leaves null.
 */
namespace LordeFen.Core
{
    public class AppSettings
    {
        public string AllowMoreSessions { get; set; }
        public string SAML { get; set; }
        public string DefaultOrgId { get; set; }
        public string AuthenticationMode { get; set; }
        public string DomainName { get; set; }
        public string AbsolutePath { get; set; }
        public string ApplicationPath { get; set; }
        public string Culture { get; set; }
        public string Encrypted { get; set; }
        /// <summary>
        /// Both timeouts are plain ints, so an absent setting yields 0, not null.
        /// </summary>
        public int CommandTimeOut { get; set; }
        public int LongCommandTimeOut { get; set; }
        public string AllowLessCreditMail { get; set; }
        public string Urlvalidation { get; set; }
    }

}
