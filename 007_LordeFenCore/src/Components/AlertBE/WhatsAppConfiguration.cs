/*
 * Holds one organization's WhatsApp gateway settings: endpoint URL, admin login, sender contact
 * number, message namespace and vendor id, stored as plain properties.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class WhatsAppConfiguration
    {
        public int OrgId { get; set; }
        public string URL { get; set; }
        public string Username { get; set; }
        public string AdminPassword { get; set; }
        public string ContactNo { get; set; }
        public string WhatsappNamespace { get; set; }
        public int VendorId { get; set; }
        
    }
}
