/*
 * Every field, dates included, is a plain string with no parsing or checks, so an empty or badly
 * formatted value passes through unchanged.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    /// <summary>
    /// An employee as read from the SAP HR service, in the texts of the employee import sheet.
    /// </summary>
    public class EmployeeDataNormeFen
    {
        public string PersonalNumber { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FirstName { get; set; }
        public string Business { get; set; }
        public string SubBusiness { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// DateOfBirth, DateOfJoining and, further down, DateOfLeaving are text, so their format is
        /// whatever the source sends.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string DateOfJoining { get; set; }
        public string WorkerType { get; set; }
        public string Grade { get; set; }
        public string Location { get; set; }
        public string Department { get; set; }
        public string BloodGroup { get; set; }
        /// <summary>
        /// ReportingManager is a string, not a numeric employee id.
        /// </summary>
        public string ReportingManager { get; set; }
        public string MaritalStatus { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Address parts are three free lines plus state, city and country names, not the ids that
        /// the location and contact records use.
        /// </summary>
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Contact details are the corporate mobile number and email only.
        /// </summary>
        public string CorporateMobileNumber { get; set; }
        public string CorporateEmailId { get; set; }
        public string DateOfLeaving { get; set; }
        public string Designation { get; set; }
        public string Band { get; set; }
        public string EmployementStatus { get; set; }
    }
}
