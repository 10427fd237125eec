/*
 * Holds one work-location master record: id, code, title, an obsolete flag, and the user ids and
 * times of creation and last update.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class WorkLocation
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
