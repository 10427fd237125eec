/*
 * Plain data holder for employee lookups. The same shape is filled as search criteria (code,
 * organisation, location) and is also returned as the result rows of the employee search. It
 * carries identity, contact, organisational placement, audit and demographic fields. Nearly every
 * member is nullable, so a criteria object can leave unused filters unset.
 */
using System;

namespace LordeFen.Core.Application.SearchBE
{
    public class EmployeeSearch
    {
        public int Id { get; set; }
        /// <summary>
        /// EmployeeByCode copies a result row's Id into this field, so a caller reading it gets the
        /// row key rather than the row's own EmployeeId value.
        /// </summary>
        public long EmployeeId { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public string? EmployeeEmailAddress { get; set; }
        public long? EmployeeContactNo { get; set; }
        public int? DepartmentId { get; set; }
        public int? OrgId { get; set; }
        public int? StoreLocationId { get; set; }
        public int? EmployeeCompanyId { get; set; }
        public int? EmployeeLocationId { get; set; }
        public int? UserId { get; set; }
        public string? DepartmentName { get; set; }
        public int? CreatedUserId { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public int? ModifiedUserId { get; set; }
        public DateTime? ModifiedDateTime { get; set; }
        public int? AuditCompnayId { get; set; }
        public int? AuditLocationId { get; set; }
        public int? CompanyId { get; set; }
        public int? LocationId { get; set; }
        public int? InjuryId { get; set; }
        public int? Age { get; set; }
        public string? Gender { get; set; }
    }
}
