/*
 * A flat employee profile made entirely of nullable strings: address lines, personal data,
 * organisational placement, contact details and employment type fields. Dates of birth, joining
 * and leaving are held as text, so no date parsing or validation happens in this type. Several
 * members overlap in meaning, such as Company and CompanyName or Location and Location_City, and
 * nothing here relates them to each other.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeDetailsNew
    {
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? Address3 { get; set; }
        public string? BloodGroup { get; set; }
        public string? Business { get; set; }
        public string? City { get; set; }
        public string? CompanyName { get; set; }
        public string? Company { get; set; }
        /// <summary>
        /// Member names such as Function_, Strategic_BU and Department_1_1_1 are used as they
        /// stand; any code that binds values by member name has to match this exact spelling.
        /// </summary>
        public string? Function_ { get; set; }
        public string? DepartmentGroup { get; set; }
        public string? SubLocation { get; set; }
        public string? CompanyGroup { get; set; }
        public string? CorporateEmailId { get; set; }
        public string? CorporateMobileNumber { get; set; }
        public string? Country { get; set; }
        /// <summary>
        /// Plain strings, so their format is whatever the source provides.
        /// </summary>
        public string? DateOfBirth { get; set; }
        public string? DateOfJoining { get; set; }
        public string? DateOfLeaving { get; set; }
        public string? Department { get; set; }
        public string? Designation { get; set; }
        public string? EmployementStatus { get; set; }
        public string? FirstName { get; set; }
        public string? Gender { get; set; }
        public string? Grade { get; set; }
        public string? LastName { get; set; }
        public string? Location { get; set; }
        public string? MaritalStatus { get; set; }
        public string? MiddleName { get; set; }
        public string? PersonalNumber { get; set; }
        public string? ReportingManager { get; set; }
        public string? State { get; set; }
        public string? SubBusiness { get; set; }
        public string? Strategic_BU { get; set; }
        public string? Business_Unit { get; set; }
        public string? Sub_Line_of_Business { get; set; }
        public string? Location_City { get; set; }
        public string? Department_1_0 { get; set; }
        public string? Department_1_1 { get; set; }
        public string? Department_1_1_1 { get; set; }
        public string? Line_of_Business { get; set; }
        public string? ProcessType { get; set; }
        public string? EmployeeGroup { get; set; }
        public string? EmployeeType { get; set; }
        public string? EmployeeSubType { get; set; }
    }

}
