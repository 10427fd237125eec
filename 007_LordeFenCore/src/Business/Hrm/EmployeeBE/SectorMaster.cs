/*
 * Holds one sector master record with Code, Title, an IsObsolete flag and created/updated
 * user-and-time pairs. It has no OrgId and no logic.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class SectorMaster
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
