/*
 * Holds one CSR benefiter type record with its code, title, audit fields, obsolete flag and the
 * other-type and sublocation values it is tied to.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class CsrBenefiterTypeMaster
    {
        /// <summary>
        /// OrgId is a short here, so it only holds values from -32768 to 32767, narrower than the
        /// int OrgId used by DepartmentGroup.
        /// </summary>
        public short OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public bool UpdatedUserId { get; set; }
        public bool IsObsolete { get; set; }
        public bool IndividualWithUID { get; set; }
        public string OtherLabel { get; set; }
        public int OtherTypeId { get; set; }
        public int Subloacation { get; set; }
    }
}
