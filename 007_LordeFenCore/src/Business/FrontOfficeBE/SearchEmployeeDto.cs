/*
 * Shapes for employee data and search results: detail, job and family models grouped by
 * EmployeeDataModel, a search-result row that extends EmployeeDetails, and a generic paged result.
 * The three models and the search row each repeat the same trailing group of fields (employee
 * type, fitness status, participant source type, employee id, name and code, vendor name,
 * ExpiresIn), and each copy is independent of the others.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    /// <summary>
    /// Personal part of an employee record. IsBirthDateUnknown is stored separately from
    /// DateOfBirth, and DateOfBirth cannot be null.
    /// </summary>
    public class EmployeeDetailModel
    {
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool IsObsolete { get; set; }
        public DateTime DateOfBirth { get; set; }
        public bool IsBirthDateUnknown { get; set; }
        public int GenderId { get; set; }
        public int StatusId { get; set; }
        public int WorkLocationId { get; set; }
        public int DepartmentId { get; set; }
        public bool IsTemporaryRegistration { get; set; }
        public string TemporaryCode { get; set; }
        public int BloodGroupId { get; set; }
        public string PersonalEmail { get; set; }
        /// <summary>
        /// MobileNo and MobileNumber are separate properties, and nothing keeps them equal.
        /// </summary>
        public string MobileNo { get; set; }
        public string UUIDNo { get; set; }
        public string MobileNumber { get; set; }
        public string VertigoEmployeeType { get; set; }
        public string FitnessStatus { get; set; }
        public long VertigoParticipantSourceTypeId { get; set; }
        public long VertigoEmployeeId { get; set; }
        public string VertigoEmployeeName { get; set; }
        public string VertigoEmployeeCode { get; set; }
        public string VendorName { get; set; }
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// Job part of the record, mostly ids of lookup entries such as department, company, grade and
    /// type. The EmployeeDesignation text sits beside EmployeeDesignationId with no link between
    /// them.
    /// </summary>
    public class JobDetailModel
    {
        public int OrganizationDepartmentId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int EmployeeCompanyId { get; set; }
        public int ProcessTypeId { get; set; }
        public int TargetGroupId { get; set; }
        public string EmployeeDesignation { get; set; }
        public int EmployeeDesignationId { get; set; }
        public int EmployeeTypeId { get; set; }
        public int ContractorId { get; set; }
        public int EmployeeJobTitleId { get; set; }
        public int SkillId { get; set; }
        public int MedicalCoverageId { get; set; }
        public int EmployeeGroupId { get; set; }
        public int DesignatedPositionId { get; set; }
        public int GradeId { get; set; }
        public DateTime DateOfJoining { get; set; }
        public int EmployeeSubTypeId { get; set; }
        public string EmployeeGroupCode { get; set; }
        public string RawMaterialUsed { get; set; }
        public string VertigoEmployeeType { get; set; }
        public string FitnessStatus { get; set; }
        public long VertigoParticipantSourceTypeId { get; set; }
        public long VertigoEmployeeId { get; set; }
        public string VertigoEmployeeName { get; set; }
        public string VertigoEmployeeCode { get; set; }
        public string VendorName { get; set; }
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// One family member. DateOfBirth is nullable here, unlike in EmployeeDetailModel, so it can be
    /// absent.
    /// </summary>
    public class FamilyDetailModel
    {
        public int RelationshipId { get; set; }
        public string Relationship { get; set; }
        public string Name { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string BloodGroup { get; set; }
        public int BloodGroupId { get; set; }
        public int GenderId { get; set; }
        public string VertigoEmployeeType { get; set; }
        public string FitnessStatus { get; set; }
        public long VertigoParticipantSourceTypeId { get; set; }
        public long VertigoEmployeeId { get; set; }
        public string VertigoEmployeeName { get; set; }
        public string VertigoEmployeeCode { get; set; }
        public string VendorName { get; set; }
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// Groups one employee's detail, job data and a list of family members. The family list stays
    /// null until assigned, so consumers must check it before iterating.
    /// </summary>
    public class EmployeeDataModel
    {
        public EmployeeDetailModel employeeDetail { get; set; }
        public JobDetailModel jobDetail { get; set; }
        public List<FamilyDetailModel> familyDetail { get; set; }
    }

    /// <summary>
    /// Search-result row that adds to everything EmployeeDetails has: display name, department
    /// name, UID and mobile number, Age and Month, location, ODTitle, ECMTitle, PageIndex and
    /// MedicalDate.
    /// </summary>
    public class EmployeeSearchDetail : EmployeeDetails
    {
        public string EmployeeName { get; set; }
        public string DepartmentName { get; set; }
        public string UIDNumber { get; set; }
        public string MobileNumber { get; set; }
        public int Age { get; set; }
        public int Month { get; set; }
        public string Location { get; set; }
        public string ODTitle { get; set; }
        public string ECMTitle { get; set; }
        public int PageIndex { get; set; }
        public DateTime MedicalDate { get; set; }
        public string VertigoEmployeeType { get; set; }
        public string FitnessStatus { get; set; }
        public long VertigoParticipantSourceTypeId { get; set; }
        public long VertigoEmployeeId { get; set; }
        public string VertigoEmployeeName { get; set; }
        public string VertigoEmployeeCode { get; set; }
        public string VendorName { get; set; }
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// One page of results. Total and Data are set independently, so Total can report more items
    /// than Data holds, and nothing here ties Total to Data.Count.
    /// </summary>
    public class PaginationResult<N>
    {
        public int Total { get; set; }
        public List<N> Data { get; set; }
    }
}
