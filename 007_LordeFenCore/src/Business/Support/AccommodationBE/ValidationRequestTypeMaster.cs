/*
 * Holds one validation request type and its responsible employees, in the same shape as the
 * accommodation type classes. ValReqResponsible lists ValidationRequestTypeResponsible rows linked
 * back by TypeId, each naming an employee and a department by id, code or name.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class ValidationRequestTypeMaster
    {
        public ValidationRequestTypeMaster() { }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public Boolean IsObsolete { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Has no initializer, so this list is null until it is set.
        /// </summary>
        public List<ValidationRequestTypeResponsible> ValReqResponsible { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }

    public class ValidationRequestTypeResponsible
    {
        public ValidationRequestTypeResponsible() { }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public Int64 EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// Each responsible row carries its own IsObsolete flag and audit fields, separate from
        /// those of the type.
        /// </summary>
        public Boolean IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
