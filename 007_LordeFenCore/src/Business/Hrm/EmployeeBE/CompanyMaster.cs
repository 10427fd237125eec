/*
 * Holds one company record: code, title, the group it belongs to, an obsolete flag, audit users
 * and times, and a text field of email ids.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class CompanyMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// CompanyGroupId and the CompanyGroup text are set separately, and this class does not
        /// check that they match.
        /// </summary>
        public int CompanyGroupId { get; set; }
        public bool IsObsolete { get; set; }
        public string CompanyGroup { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string Emailids { get; set; }
    }
}
