/*
 * Holds one employee row with ids, display text and date-range fields, and derives from
 * DataTableSearchModel, so instances also carry that base type's members. Ids and their text are
 * separate properties, such as EmployeeDesignationId with EmployeeDesignation or CompanyId with
 * Company. Nothing here keeps each pair in agreement.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class PreEmploymentResultData:DataTableSearchModel
    {
        public int OrgId { get; set; }
        public long EmployeeId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int EmployeeJobTitleId { get; set; }
        public string EmployeeJobTitle { get; set; }
        public int EmployeeDesignationId { get; set; }
        public string EmployeeDesignation { get; set; }
        public int EmployeeLocationId { get; set; }
        public string EmployeeLocation { get; set; }
        public int OrganizationDepartmentId { get; set; }
        public string OrganizationDepartment { get; set; }
        public string SurName { get; set; }
        public string Contractor { get; set; }
        public int ContractorId { get; set; }
        public int CompanyId { get; set; }
        public string Company { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// DateOfJoining is a string, while DateOfBirth and the DOJ range bounds are DateTime.
        /// </summary>
        public string DateOfJoining { get; set; }
        public int EmployeeTypeId { get; set; }
        public string EmployeeType { get; set; }
        public DateTime DateOfBirth { get; set; }
        public int GenderId { get; set; }
        /// <summary>
        /// DepartmentId and Department are kept apart from OrganizationDepartmentId and
        /// OrganizationDepartment above.
        /// </summary>
        public int DepartmentId { get; set; }
        public int DocumentTypeId { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// The range bounds are non-nullable, so an unset bound reads as DateTime.MinValue. Nothing
        /// checks that a from date is on or before its to date.
        /// </summary>
        public DateTime DOBFromDate { get; set; }
        public DateTime DOBToDate { get; set; }
        public DateTime DOJFromDate { get; set; }
        public DateTime DOJToDate { get; set; }
        public string Religion { get; set; }
        public string MaritalStatus { get; set; }
        public string Qualification { get; set; }
        public string BloodGroup { get; set; }
        public string MedicalCoverage { get; set; }
        public string Gender { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public int TargetGroupId { get; set; }
        public int companygroupid { get; set; }
        public int verticalid { get; set; }
        public string vertical { get; set; }
        public int businessid { get; set; }
        public string business { get; set; }
        public int LegalEntityId { get; set; }
        /// <summary>
        /// Id is an int separate from the long EmployeeId.
        /// </summary>
        public int Id { get; set; }
        public string LegalEntity { get; set; }
        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
