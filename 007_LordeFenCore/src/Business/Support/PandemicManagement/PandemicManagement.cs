/*
 * Defines the models of a pandemic case as it moves through four steps: patient, case detail,
 * quarantine and contacts. Each step model extends PandemicCaseBaseModel, which supplies CaseId,
 * OrgId and UserId, and adds its own CaseNumber and MoveNext. Search, dropdown and register
 * parameters sit beside them, and PandemicCaseFullViewData groups one info object per step. Many
 * of the view and info classes declare no members.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.PandemicManagement
{
    public class RegisterPandemicCaseParam
    {
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolate { get; set; }
    }

    public class CommonDropdownParam
    {
        /// <summary>
        /// OrgId is a short here, unlike the int OrgId of the case models, so assigning one of
        /// those needs an explicit cast, and values above 32767 do not fit.
        /// </summary>
        public short OrgId { get; set; }
        public int PandemicId { get; set; }
        public int TestId { get; set; }
    }

    /// <summary>
    /// Result field of a pandemic test.
    /// </summary>
    public class PandemicTestResultField
    {
    }

    /// <summary>
    /// What every step of a pandemic case sends: the case, its organisation and the user.
    /// </summary>
    public class PandemicCaseBaseModel
    {
        public long CaseId { get; set; }
        public int OrgId { get; set; }
        public long UserId { get; set; }
    }

    public class PandemicCasePatientModel : PandemicCaseBaseModel
    {
        public string CaseNumber { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public DateTime ReportingDate { get; set; }
        public long ReportedById { get; set; }
        public long ReportingManagerId { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// MoveNext is false unless set; each step model declares its own copy rather than
        /// inheriting one from the base.
        /// </summary>
        public bool MoveNext { get; set; }
    }

    public class PandemicCaseDetailModel : PandemicCaseBaseModel
    {
        public string CaseNumber { get; set; }
        public int DiseaseTypeId { get; set; }
        /// <summary>
        /// These dates are nullable, so any of them can stay empty; TestTypeId and SeverityId are
        /// plain ints and read 0 when unset.
        /// </summary>
        public DateTime? SymptomStartDate { get; set; }
        public DateTime? DiagnosisDate { get; set; }
        public string TestResult { get; set; }
        public int TestTypeId { get; set; }
        public DateTime? ReportDate { get; set; }
        public int SeverityId { get; set; }
        /// <summary>
        /// IsHospitalized and DoctorId are nullable as well, so null stays distinct from false or
        /// 0.
        /// </summary>
        public bool? IsHospitalized { get; set; }
        public long? DoctorId { get; set; }
        public string MedicalRemark { get; set; }
        public bool MoveNext { get; set; }
    }

    public class PandemicCaseQuarantineModel : PandemicCaseBaseModel
    {
        public string CaseNumber { get; set; }
        /// <summary>
        /// A nullable bool, so it can be unset as well as true or false; the three dates below are
        /// separate fields, and nothing here checks their order.
        /// </summary>
        public bool? IsQuarantineRequired { get; set; }
        public int QuarantineTypeId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? ExpectedReleaseDate { get; set; }
        public long? MonitoringOfficerId { get; set; }
        public string QuarantineLocation { get; set; }
        public bool MoveNext { get; set; }
    }

    public class PandemicCaseContactSaveModel : PandemicCaseBaseModel
    {
        public string CaseNumber { get; set; }
        public bool MoveNext { get; set; }
        /// <summary>
        /// ContactList has no initializer, so it is null until set, and code that loops over it
        /// must check first.
        /// </summary>
        public List<PandemicCaseContactModel> ContactList { get; set; }
    }

    /// <summary>
    /// One contact of a case, a row of sPandemic.tPandemicContactTabletype.
    /// </summary>
    public class PandemicCaseContactModel
    {
        /// <summary>
        /// ContactTypeId is a byte, so it can hold only 0 to 255.
        /// </summary>
        public byte ContactTypeId { get; set; }
        public string ContactName { get; set; }
        public string ContactNo { get; set; }
    }

    public class PandemicCasePaginationSearch
    {
        public int OrgId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// These dates are not nullable, so when left unset they read DateTime.MinValue, which
        /// Common.ConvertDateToStringNull turns into NULL if they pass through it.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// A row of the pandemic case list.
    /// </summary>
    public class PandemicCasePaginationModel
    {
    }

    public class PandemicCaseSearchCommon
    {
        public long CaseId { get; set; }
        public int OrgId { get; set; }
    }

    /// <summary>
    /// Declares no members, so it serializes to an empty object.
    /// </summary>
    public class PandemicCasePatientViewModel
    {
    }

    public class PandemicCaseDetailViewModel
    {
    }

    public class PandemicCaseQuarantineViewModel
    {
    }

    public class PandemicCaseContactViewModel
    {
    }

    /// <summary>
    /// Every step of one case, one member per result table of its procedure.
    /// </summary>
    public class PandemicCaseFullViewData
    {
        /// <summary>
        /// Each part starts null and is filled only when set, so a reader must check it before use.
        /// </summary>
        public PandemicPatientInfo PatientInfo { get; set; }
        public PandemicCaseDetailInfo CaseDetailInfo { get; set; }
        public PandemicQuarantineInfo QuarantineInfo { get; set; }
        public PandemicContactInfo ContactInfo { get; set; }
    }

    public class PandemicPatientInfo
    {
    }

    public class PandemicCaseDetailInfo
    {
    }

    public class PandemicQuarantineInfo
    {
    }

    public class PandemicContactInfo
    {
    }

    /// <summary>
    /// The employee or dependent chosen on the case screen.
    /// </summary>
    public class EmployeeDetailsData
    {
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Both flags are false by default; DependentDropDownIdSelected reads 0 when not set.
        /// </summary>
        public bool isParticipantTypeChecked { get; set; }
        public bool isDeputationChecked { get; set; }
        public string DependentDropDownTextSelected { get; set; }
        public long DependentDropDownIdSelected { get; set; }
    }
}
