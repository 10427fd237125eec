/*
 * Holds a login account tied to a provider: login and display titles, password, email and mobile
 * number. It also holds the provider's id and name, an obsolete flag, a text status and audit
 * fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderMemberMaster
    {
        public long Id { get; set; }
        public string LoginTitle { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string DisplayTitle { get; set; }
        public string MobileNo { get; set; }
        public int ProviderId { get; set; }
        public string ProviderName { get; set; }
        public short OrgId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string Status { get; set; }
    }
}
