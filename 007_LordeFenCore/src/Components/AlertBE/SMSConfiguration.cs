/*
 * Carries one organization's SMS gateway settings: URLs for sending, credit, XML and Unicode
 * requests, plus login, sender id and vendor, all as plain properties with no logic.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class SMSConfiguration
    {
        public int OrgId { get; set; }
        public string SMSURL { get; set; }
        public string SMSCreditURL { get; set; }
        public string LoginId { get; set; }
        public string LoginPassword { get; set; }
        public string LoginSenderId { get; set; }
        public string SMSXMLURL { get; set; }
        public int VendorId { get; set; }
        public int OrgGroupId { get; set; }
        public bool IsAllOrg { get; set; }
        public string SMSUnicodeURL { get; set; }
    }
}
