/*
 * Holds one provider type with its code, title and obsolete flag, scoped by organisation, with
 * created and updated audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderTypeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
