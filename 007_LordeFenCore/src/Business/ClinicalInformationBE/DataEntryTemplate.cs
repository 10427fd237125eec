/*
 * Holds, with no logic, a template's id, titles and audit fields, and its examination type both as
 * an id and as text. It then repeats the organisation, location, employee, package and status
 * members that AssignEmployee carries, and adds a few worker identity strings. Every value keeps
 * its type default until set: 0 for numbers, null for strings, false for IsObsolete and
 * DateTime.MinValue for the two dates.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DataEntryTemplate
    {
        /// <summary>
        /// Id and OrgId are int here, whereas AssignEmployee uses short for OrgId, so copying this
        /// OrgId into that class needs a cast.
        /// </summary>
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int MainTypeId { get; set; }
        public string Title { get; set; }
        public string MainType { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string ExaminationType { get; set; }
        public string TemplateCode { get; set; }
        public string TemplateName { get; set; }
        /// <summary>
        /// ExaminationTypeId is an int while Examinationid below is a short; they are separate
        /// members, so setting one leaves the other unchanged.
        /// </summary>
        public int ExaminationTypeId { get; set; }

        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string TargetGroupId { get; set; }
        public string FunctionId { get; set; }
        public string DepartmentGroupId { get; set; }
        public string GradeId { get; set; }
        public string EmployeeTypeId { get; set; }
        public string CompanyId { get; set; }
        public string EmployeeDesignationId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string LocationMainGroupId { get; set; }
        public string LocationSubGroupId { get; set; }
        public string LocationId { get; set; }
        public string StoreLocationId { get; set; }
        public string DepartmentId { get; set; }
        public string EmployeeFullName { get; set; }
        public string MobileNumber { get; set; }
        public string CompanyEmail { get; set; }
        public int SetupGroupId { get; set; }
        public string strXML { get; set; }
        public string EmployeeType { get; set; }
        public string EmployeeLocation { get; set; }
        public string OrganizationDepartment { get; set; }
        public string Company { get; set; }
        public int HealthPackageId { get; set; }
        public short PatientSourceTypeId { get; set; }
        public short Type { get; set; }
        public long PatientSourceId { get; set; }
        public int StatusId { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public short Examinationid { get; set; }
        public string vendorCompanyName { get; set; }
        public string uniqueIDType { get; set; }
        public string workerUniqueID { get; set; }
    }
}
