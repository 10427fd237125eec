/*
 * Holds one nationality master record with Code, Title, IsObsolete and audit pairs. OrgId is
 * declared as short, so it holds values only up to 32767.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class NationalityMaster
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
