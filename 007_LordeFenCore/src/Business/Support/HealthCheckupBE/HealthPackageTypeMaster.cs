/*
 * Master row for a health package type, with code, title, obsolete flag, organisation and
 * create/update audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class HealthPackageTypeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public Int16 OrgId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
