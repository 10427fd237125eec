/*
 * Holds one training-type master record with code, title, obsolete flag and creation and update
 * audit fields; OrgId is a short, so it must fit in -32768 to 32767.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class TrainingTypeMaster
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
