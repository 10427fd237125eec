/*
 * Holds one vertical master record with code, title, obsolete flag and audit fields. It keeps both
 * the numeric SectorId and the Sector text, and nothing here keeps them in step.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class VerticalMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int SectorId { get; set; }
        public bool IsObsolete { get; set; }
        public string Sector { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
