/*
 * Carries one imported employee row with almost every field kept as a raw string, including
 * DateOfBirth, DateOfJoining, DateOfLeaving and ContractValidUpto. A few numeric ids sit beside
 * their text counterparts: OrgId, MaritalStatusId, ColorVisionId, WorkLocationId,
 * ReportingManagerId, LocationId and LegalEntityId. The type has no logic, so any parsing, lookup
 * or filling of those ids is done by callers. An id that was never filled reads as 0.
 */
using System;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class ImportEmployees
    {
        public int OrgId { get; set; }
        public int MaritalStatusId { get; set; }
        public int ColorVisionId { get; set; } 
        public int WorkLocationId { get; set; } //Work Location

        public long CreatedUserId { get; set; }

        /// <summary>
        /// ImportReferenceId is a plain long with no link to any other member here.
        /// </summary>
        public long ImportReferenceId { get; set; }

        /// <summary>
        /// Separate from ReportingManagerCode, so assigning the code leaves this id at 0 until
        /// something sets it.
        /// </summary>
        public long ReportingManagerId { get; set; }


        #region  COMMON
        public string ReportingManagerCode { get; set; }
        public string EmpCode { get; set; }
        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Date fields are strings, so their format is not fixed or checked by this type.
        /// </summary>
        public string DateOfBirth { get; set; }

        public string DateOfJoining { get; set; }

        public string Gender { get; set; }

        public string EmpTypeGroup { get; set; } //Employee Type

        public string EmpType { get; set; }

        public string EmpSubType { get; set; }

        public string Location { get; set; }

        public string Company { get; set; }

        public string Department { get; set; }

        public string Grade { get; set; }

        public string Nationality { get; set; }

        public string Designation { get; set; }

        public string TargetGroup { get; set; }

        public string ProcessType { get; set; }

        public string EmpGroup { get; set; } //BC Type

        public string EmpGroupCode { get; set; }

        public string MaritalStatus { get; set; }

        public string BloodGroup { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string MobileNo { get; set; }

        public string Email { get; set; }

        public string CompanyPhone { get; set; }
        public string Extension { get; set; }

        public string Status { get; set; }
        public string DateOfLeaving { get; set; }

        public string Reason { get; set; }

        public string ReasonOfLeaving { get; set; }

        public string Contractor { get; set; } //Contractor

        public string ContractValidUpto { get; set; }

        /// <summary>
        /// Validate is a string rather than a bool, so any text can be stored in it.
        /// </summary>
        public string Validate { get; set; }
        /// <summary>
        /// Independent of the Location text and of WorkLocationId.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Text form beside the numeric ColorVisionId, and the two are not kept in step.
        /// </summary>
        public string Colorvision { get; set; }

        /// <summary>
        /// First-aid, disability and shift answers are free text rather than bools or dates.
        /// </summary>
        public string FirstAidTraning { get; set; }

        public string FirstAidDate { get; set; }

        public string Disablity { get; set; }

        public string DisabilityRemark { get; set; }

        public string DisabilityCeritified { get; set; }

        public string DisabilityCertifiedRemark { get; set; }

        public string WorkinginShift { get; set; }

        public string IdentificationMark1 { get; set; }

        #endregion

        public string LegalEntity { get; set; }
        /// <summary>
        /// LegalEntityId is not derived from the LegalEntity text.
        /// </summary>
        public int LegalEntityId { get; set; }
        public string UID { get; set; }

        public string EmployeePrefix { get; set; }
    }
}
