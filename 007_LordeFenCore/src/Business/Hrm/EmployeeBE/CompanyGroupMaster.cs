/*
 * Holds one company group record with its code, title, vertical, obsolete flag and who created or
 * last updated it and when; it has no behaviour of its own.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class CompanyGroupMaster
    {
        public string Code { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public int Id { get; set; }
        public bool IsObsolete { get; set; }
        public string Title { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        /// <summary>
        /// Vertical holds text and VerticalId a number; nothing in this class keeps the two in
        /// step, so whoever fills one must fill the other.
        /// </summary>
        public string Vertical { get; set; }
        public int VerticalId { get; set; }
    }
}
