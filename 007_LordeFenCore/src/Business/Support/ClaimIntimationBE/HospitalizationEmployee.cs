/*
 * Data holders for hospitalization intimations. The dashboard and review shapes describe one
 * intimation row with employee, status, organisation filter and admission fields.
 * HospitalzationAssignDoctor and HospitalzationSearch hold doctor-assignment and search rows.
 * HospitalRecordRaw, with MediclaimApiResponse around it, holds all-text records plus a success
 * flag, message and trace id. The only behaviour is the RemarkHistory getter on
 * HospitalizationReview, which rebuilds a remark list from the RemarkHistoryJSON string on each
 * read; apart from MediclaimApiResponse wrapping HospitalRecordRaw, moving values between these
 * types is up to other code.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.ClaimIntimationBE
{
    /// <summary>
    /// Shares most member names and types with HospitalizationReview, which adds provider, test
    /// result, counselling, remark history and mail fields. The two are separate classes, so a
    /// value set on one is not seen by the other.
    /// </summary>
    public class HospitalizationIntimationDashboard
    {
        public long Id { get; set; }
        public long IntimationId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int StatusTypeId { get; set; }
        /// <summary>
        /// StatusTypeId and StatusId are ints next to the text Status and StatusName, so a row can
        /// carry a code and its label; nothing here keeps them consistent.
        /// </summary>
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string RejectReason { get; set; }
        public string TicketNumber { get; set; }
        public string MobileNumber { get; set; }
        public string Department { get; set; }
        public string CompanyEmail { get; set; }
        public long RoundGroupId { get; set; }
        public long HealthIndicatorId { get; set; }
        public long DoctorId { get; set; }
        public short OrgId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// strXML is a plain string; nothing in this class parses or checks it.
        /// </summary>
        public string strXML { get; set; }
        
        public int configId { get; set; }
        public string AppointmentNumber { get; set; }
        /// <summary>
        /// AppointmentDate and the other non-nullable DateTime members read DateTime.MinValue
        /// (0001-01-01 00:00:00) when never set, while the DateTime? members further down read
        /// null, so a missing date looks different depending on the member.
        /// </summary>
        public DateTime AppointmentDate { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// The organisation filter ids from SectorId down to StoreLocationIdEntity are strings, not
        /// numbers, so any parsing or splitting of them happens outside this class.
        /// </summary>
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string LocationMainGroupId { get; set; }
        public string LocationSubGroupId { get; set; }
        public string LocationId { get; set; }
        public string FunctionId { get; set; }
        public string DepartmentGroupId { get; set; }
        public string DepartmentId { get; set; }
        public string EmployeeTypeId { get; set; }
        public string TargetGroupId { get; set; }
        public string EmployeeDesignationId { get; set; }
        public string GradeId { get; set; }
        public string SectorIdEntity { get; set; }
        public string VerticalIdEntity { get; set; }
        public string CompanyGroupIdEntity { get; set; }
        public string CompanyIdEntity { get; set; }
        public string GradeIdEntity { get; set; }
        public string FunctionIdEntity { get; set; }
        public string StoreLocationIdEntity { get; set; }
        public string Location { get; set; }
        public string ExaminationStoreLocation { get; set; }
        public string StoreLocationId { get; set; }
        /// <summary>
        /// EmployeeStoreLocationId is an int while StoreLocationId just above is a string, so
        /// comparing the two needs a conversion.
        /// </summary>
        public int EmployeeStoreLocationId { get; set; }
        public string AssignedDoctor { get; set; }
        public string Business { get; set; }     
        public string DocumentReuploadRemark { get; set; }

        public long CounsellingRemarkId { get; set; }
        /// <summary>
        /// CounsellingDate is text, unlike ExaminationDate and the other DateTime? dates, so its
        /// format is whatever the filler wrote.
        /// </summary>
        public string CounsellingDate { get; set; }
        public string CSVNonPathoParameters { get; set; }
        public string AssignByDoctorName { get; set; }
        public DateTime? AssignDate { get; set; }
        public string SetupId { get; set; }
        public string PatientSourceId { get; set; }
        public string ExaminationType { get; set; }
        public string DoctorExtensionNo { get; set; }
        public string Code { get; set; }
        public string CodeLike { get; set; }
        public DateTime? ExaminationDate { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public DateTime? LastActionDate { get; set; }
        public string Grade { get; set; }
        public string BeneficiaryName { get; set; }
        public string Relation { get; set; }
        /// <summary>
        /// Age is a string here but an int? in HospitalzationSearch, so copying between them needs
        /// a parse, for example "42" to 42.
        /// </summary>
        public string Age { get; set; }
        public string HospitalName { get; set; }
        public string NetworkCity { get; set; }
        public string State { get; set; }
        public string StateName { get; set; }
        public string StatusOfIntimation { get; set; }
        public string TypeOfIntimation { get; set; }
        public string FIRNo { get; set; }
        public string StatusName { get; set; }
        public string AssignToDoctorName { get; set; }
        public string DesignationName { get; set; }
        public string NatureOfIllness { get; set; }
        public string EmployeeMobile { get; set; }
        public string BusinessSector { get; set; }
        public string Vertical { get; set; }
        public string CompanyGroup { get; set; }
        public string Company { get; set; }
        public string DepartmentGroup { get; set; }
        public string EmployeeType { get; set; }
        public string GradeTitle { get; set; }
        public string IntimationNumber { get; set; }
        public string ClaimType { get; set; }
        public DateTime? DateOfAdmission { get; set; }
        public DateTime? DateOfIntimation { get; set; }
        public DateTime? DateOfDischarge { get; set; }
        /// <summary>
        /// Remark and Remarks are two independent members; setting one leaves the other unchanged.
        /// </summary>
        public string Remark { get; set; }
        public string Remarks { get; set; }
        public string UserName { get; set; }
        public long DoctorEmployeeId { get; set; }
        public long HospitalizationIntimationDetailId { get; set; }
        /// <summary>
        /// IsActive is a string, not a bool, so callers compare text values.
        /// </summary>
        public string IsActive { get; set; }
        public string AssignBYDoctor { get; set; }
        /// <summary>
        /// Spelled businessId in lower camel case, unlike BusinessId in HospitalzationAssignDoctor
        /// and HospitalzationSearch; any lookup by member name must match this exact spelling.
        /// </summary>
        public long businessId { get; set; }
    }

    /// <summary>
    /// Review shape of an intimation: the dashboard members plus provider, upload flag, test result
    /// text (Sonography, ECG, Echo, TMT), counselling values, remark history, extra contact numbers
    /// and mail fields.
    /// </summary>
    public class HospitalizationReview
    {
        public long Id { get; set; }

        public long IntimationId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int StatusTypeId { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string RejectReason { get; set; }
        public string TicketNumber { get; set; }
        public string MobileNumber { get; set; }
        public string Department { get; set; }
        public string CompanyEmail { get; set; }
        public long RoundGroupId { get; set; }
        public long HealthIndicatorId { get; set; }
        public long DoctorId { get; set; }
        public short OrgId { get; set; }
        public bool IsChecked { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// IsExcelUploaded reads false when never set, like every bool in these classes.
        /// </summary>
        public bool IsExcelUploaded { get; set; }
        public string strXML { get; set; }
        
        public long ProviderId { get; set; }
        public string ProviderName { get; set; }
        public int configId { get; set; }
        public string AppointmentNumber { get; set; }
        public DateTime AppointmentDate { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDate { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string SectorId { get; set; }
        public string VerticalId { get; set; }
        public string CompanyGroupId { get; set; }
        public string CompanyId { get; set; }
        public string LocationMainGroupId { get; set; }
        public string LocationSubGroupId { get; set; }
        public string LocationId { get; set; }
        public string FunctionId { get; set; }
        public string DepartmentGroupId { get; set; }
        public string DepartmentId { get; set; }
        public string EmployeeTypeId { get; set; }
        public string TargetGroupId { get; set; }
        public string EmployeeDesignationId { get; set; }
        public string GradeId { get; set; }
        public string SectorIdEntity { get; set; }
        public string VerticalIdEntity { get; set; }
        public string CompanyGroupIdEntity { get; set; }
        public string CompanyIdEntity { get; set; }
        public string GradeIdEntity { get; set; }
        public string FunctionIdEntity { get; set; }
        public string StoreLocationIdEntity { get; set; }
        public string Location { get; set; }
        public string ExaminationStoreLocation { get; set; }
        public string StoreLocationId { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public string Sonography { get; set; }
        public string AssignedDoctor { get; set; }
        public string ECG { get; set; }
        public string Echo { get; set; }
        public string TMT { get; set; }
        public string AbnormalFindings { get; set; }
        public string Business { get; set; }

        /// <summary>
        /// IsCounselling and IsCounsellingDone are ints, not bools, so any int value fits; nothing
        /// in this class restricts them to 0 or 1.
        /// </summary>
        public int IsCounselling { get; set; }
        public int IsCounsellingDone { get; set; }
        public string CounsellingRemark { get; set; }
        public string DocumentReuploadRemark { get; set; }

        public long CounsellingRemarkId { get; set; }
        public string CounsellingDate { get; set; }
        public string CSVNonPathoParameters { get; set; }
        public string AssignByDoctorName { get; set; }
        public DateTime? AssignDate { get; set; }
        public string SetupId { get; set; }
        public string PatientSourceId { get; set; }
        public string ExaminationType { get; set; }
        public string DoctorExtensionNo { get; set; }
        public string DoctorMobileNumber { get; set; }
        public string Code { get; set; }
        public string CodeLike { get; set; }
        public DateTime? ExaminationDate { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public DateTime? LastActionDate { get; set; }
        public string Grade { get; set; }
        public string BeneficiaryName { get; set; }
        public string Relation { get; set; }
        public string Age { get; set; }
        public string HospitalName { get; set; }
        public string NetworkCity { get; set; }
        public string State { get; set; }
        public string StatusOfIntimation { get; set; }
        public string TypeOfIntimation { get; set; }
        public string FIRNo { get; set; }
        public string StatusName { get; set; }
        public string AssignToDoctorName { get; set; }
        public string DesignationName { get; set; }
        public string NatureOfIllness { get; set; }
        public string EmployeeMobile { get; set; }
        public string BusinessSector { get; set; }
        public string Vertical { get; set; }
        public string CompanyGroup { get; set; }
        public string Company { get; set; }
        public string DepartmentGroup { get; set; }
        public string EmployeeType { get; set; }
        public string GradeTitle { get; set; }
        public string IntimationNumber { get; set; }
        public string ClaimType { get; set; }
        public DateTime? DateOfAdmission { get; set; }
        public DateTime? DateOfIntimation { get; set; }
        public DateTime? DateOfDischarge { get; set; }
        public string Remark { get; set; }
        public string Remarks { get; set; }
        public string UserName { get; set; }
        public long DoctorEmployeeId { get; set; }
        public long HospitalizationIntimationDetailId { get; set; }
        /// <summary>
        /// The only stored form of the remark history; RemarkHistory has no setter, so changing the
        /// history means assigning new JSON text here.
        /// </summary>
        public string RemarkHistoryJSON { get; set; }
        public string IsActive { get; set; }
        public string AssignBYDoctor { get; set; }
        public string ActivityDateTime { get; set; }
        public string ActivityType { get; set; }
        public string SortDate { get; set; }
        public string OracleMobile { get; set; }
        public string ApiMobile { get; set; }
        public string TreatingDoctor { get; set; }
        /// <summary>
        /// Flag is a short that reads 0 when unset; this class defines no values for it.
        /// </summary>
        public short Flag { get; set; }
        public string RepeatCaseTitle { get; set; }
        /// <summary>
        /// Reportingmanagermail, MailSubject, MailTemplate and ccEmail are plain strings; this
        /// class sends nothing and does not check address format.
        /// </summary>
        public string Reportingmanagermail { get; set; }
        public string MailSubject { get; set; }
        public string MailTemplate { get; set; }
        public string ccEmail { get; set; }
        public long businessId { get; set; }
        public bool hospitalAssignButton { get; set; }
        /// <summary>
        /// unattendatedDate is non-nullable, so an unset value reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime unattendatedDate { get; set; }

        /// <summary>
        /// Computed on every get by deserializing RemarkHistoryJSON with Json.NET, so each read
        /// returns a new list. Adding to or editing the returned list never changes
        /// RemarkHistoryJSON, and those changes are gone on the next read.
        /// </summary>
        public List<IntimationRemarkModel> RemarkHistory
        {
            get
            {
                // Both null and "" take the else branch; whitespace-only text such as " " does
                // not, and goes to the deserializer.
                if (!string.IsNullOrEmpty(RemarkHistoryJSON))
                {
                    // "[]" gives an empty list, and an array of objects gives one item per
                    // element. The JSON literal null yields a null list rather than an empty one.
                    // Text that is not valid JSON makes Json.NET throw, so reading this property
                    // can throw.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<IntimationRemarkModel>>(RemarkHistoryJSON);
                }
                else
                {
                    // A fresh empty list per read, so callers can iterate without a null check
                    // when no history is stored.
                    return new List<IntimationRemarkModel>();
                }
            }
        }
    }

    
    /// <summary>
    /// One doctor-assignment row carrying numeric ids (BusinessId, LocationId, StateId and others)
    /// alongside their text forms (BusinessName, Business and so on), plus RowNumber, Status and
    /// Error strings. Nothing here ties each id to its name.
    /// </summary>
    public class HospitalzationAssignDoctor
    {

        public int Id { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string BeneficiaryName { get; set; }
        public string AssignTypeName { get; set; }
        public string AssignSubTypeName { get; set; }
        public string DesignationName { get; set; }
        public string NatureOfIllness { get; set; }
        public string AssignDoctor { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// OrgId is int here but short in HospitalzationSearch and the review classes, so copying
        /// it there needs an explicit cast, and values above 32767 do not fit a short.
        /// </summary>
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime HospitalzationDate { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long AssignSubTypeId { get; set; }
        public long AssignTypeId { get; set; }
        public long DoctorEmployeeId { get; set; }
        public long BusinessId { get; set; }
        public long SubBusinessId { get; set; }
        public long LocationId { get; set; }
        public long SubLocationId { get; set; }
        public long StateId { get; set; }
        public long OrganizationId { get; set; }
        public string BusinessName { get; set; }
        public string SubBusinessName { get; set; }
        public string LocationName { get; set; }
        public string SubLocationName { get; set; }
        public string OrganizationName { get; set; }
        public string StateName { get; set; }
        public long DesignationId { get; set; }
        public string TicketNumber { get; set; }
        /// <summary>
        /// RowNumber reads 0 when unset; no numbering happens in this class.
        /// </summary>
        public int RowNumber { get; set; }   
        public long EmployeeId { get; set; }
        public string AssignType { get; set; }
        public string AssignSubType { get; set; }
        public string Designation { get; set; }
        public string Status { get; set; }
        public string Error { get; set; }
        public string IsActive { get; set; }
        public string AssignBYDoctor { get; set; }
        public string Business { get; set; }
        public string SubBusiness { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string State { get; set; }
        public string Organization { get; set; }
    }
    /// <summary>
    /// Search row for intimations that mixes nullable values (ParticipantSourceId, DateOfAdmission,
    /// FromDate, ToDate, Age, AssignedDoctorId) with non-nullable ones, which read 0, false or
    /// DateTime.MinValue when unset instead of null.
    /// </summary>
    public class HospitalzationSearch
    {
        public int Id { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string BeneficiaryName { get; set; }
        public string NatureOfIllness { get; set; }
        public string AssignDoctor { get; set; }
        public string AssignBYDoctor { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime HospitalzationDate { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long AssignSubTypeId { get; set; }
        public long AssignTypeId { get; set; }
        /// <summary>
        /// ParticipantSourceId is int? here but Int64 in Claim, so a value above 2,147,483,647
        /// cannot be held in this member.
        /// </summary>
        public int? ParticipantSourceId { get; set; }
        public int? ParticipantSourceTypeId { get; set; }
        /// <summary>
        /// DateOfIntimation is a DateTime? while DateOfIntimation1 further down is a string; they
        /// are independent, and either can be set without the other.
        /// </summary>
        public DateTime? DateOfIntimation { get; set; }
        public DateTime? DateOfAdmission { get; set; }
        public DateTime? DateOfDischarge { get; set; }
        public string IntimationNumber { get; set; }
        public string ClaimType { get; set; }
        public string NetworkCity { get; set; }
        public string State { get; set; }
        public string HospitalName { get; set; }
        /// <summary>
        /// Age is int?, so null means no age was given, which is distinct from 0.
        /// </summary>
        public int? Age { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
        public long? AssignedDoctorId { get; set; }
        public string TicketNumber { get; set; }
        public string Remarks { get; set; }
        public string Relation { get; set; }
        public string ProposerName { get; set; }
        public string StatusOfIntimation { get; set; }
        public string TreatingDoctor { get; set; }
        public string ModeOfStatus { get; set; }
        public string TypeOfIntimation { get; set; }
        public string FIRNo { get; set; }
        public DateTime? DateOfFileReceived { get; set; }
        public string TPACardNo { get; set; }
        public string IntimationNo { get; set; }
        public string Grade { get; set; }
        public string GroupCode { get; set; }
        public string AdmissionType { get; set; }
        /// <summary>
        /// EstimatedAmount is a non-nullable decimal, so a missing estimate reads 0 and cannot be
        /// told apart from a real zero.
        /// </summary>
        public decimal EstimatedAmount { get; set; }
        public string NetworkStatus { get; set; }
        /// <summary>
        /// TAT_Godi, TAT_Band_Godi and TAT are strings; no arithmetic on them happens here.
        /// </summary>
        public string TAT_Godi { get; set; }
        public string TAT_Band_Godi { get; set; }
        public string TAT { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? CreatedDateForm { get; set; }
        public string CreatedDate { get; set; }
        public string IsActive { get; set; }
        public string AssignType { get; set; }
        public string Designation { get; set; }
        public long IntimationId { get; set; }
        /// <summary>
        /// A text copy of an intimation date whose format is set by whoever fills it.
        /// </summary>
        public string DateOfIntimation1 { get; set; }
        public string Message { get; set; }
        public string Business { get; set; }
        public string SubBusiness { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string Organization { get; set; }
        public long BusinessId { get; set; }
        public long SubBusinessId { get; set; }
        public long LocationId { get; set; }
        public long SubLocationId { get; set; }
        public long StateId { get; set; }
        public long OrganizationId { get; set; }
        /// <summary>
        /// SerialNumber and SrNo are two separate strings, and neither is generated here.
        /// </summary>
        public string SerialNumber { get; set; }
        public string SrNo { get; set; }

    }
    /// <summary>
    /// One record in which every business field is a string named in upper snake case, dates and
    /// amount included. Turning DT_OF_ADMISSION or EST_AMT into a DateTime or decimal, such as
    /// "1500.75" to 1500.75m, is left to other code and can fail on text that does not parse.
    /// </summary>
    public class HospitalRecordRaw
    {
        public string EMPLOYEE_NO { get; set; }
        public string BENEFICIARY_NAME { get; set; }
        public string AGE { get; set; }
        public string RELATION { get; set; }
        public string NATURE_OF_ILLNESS { get; set; }
        public string PROPOSER_NAME { get; set; }
        public string CONTACT1 { get; set; }
        public string MOBILE_NO { get; set; }
        public string HOSPITAL_NAME { get; set; }
        public string NETWORK_CITY { get; set; }
        public string STATE { get; set; }
        public string TREATING_DOCTOR { get; set; }
        public string DT_OF_ADMISSION { get; set; }
        public string DT_OF_DISCHARGE { get; set; }
        public string STATUS_OF_INTIMATION { get; set; }
        public string TYPE_OF_INTIMATION { get; set; }
        public string FIR_NO { get; set; }
        public string DT_OF_FILE_RECD { get; set; }
        public string CLAIM_TYPE { get; set; }
        public string INTIMATION_NO { get; set; }
        public string DATE_OF_INTIMATION { get; set; }
        public string TPA_CARD_NO { get; set; }
        public string GRADE { get; set; }
        public string GROUP_CODE { get; set; }
        public string MODE_OF_STATUS { get; set; }
        public string TAT { get; set; }
        public string ADMISSION_TYPE { get; set; }
        public string EST_AMT { get; set; }
        public string NETWORK_STATUS { get; set; }
        public string TAT_GODI { get; set; }
        public string TAT_BAND_GODI { get; set; }
        /// <summary>
        /// OrgId is a string here, unlike the numeric OrgId in the other classes.
        /// </summary>
        public string OrgId { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// CreatedDateTime and CreatedDate are independent members, one a DateTime and one a
        /// string; setting one does not fill the other.
        /// </summary>
        public DateTime CreatedDateTime { get; set; }
        public string CreatedDate { get; set; }
        public bool IsObsolete { get; set; }
        public string IsActive { get; set; }
        public string EmployeeCode { get; set; }
        public string AssignType { get; set; }
        public string Designation { get; set; }
        public long IntimationId { get; set; }
        public long IntimationAssignedDoctorId { get; set; }
        /// <summary>
        /// AssignedDoctorId is a string here, IntimationAssignedDoctorId is a long, and
        /// HospitalzationSearch holds AssignedDoctorId as long?, so moving it between these types
        /// needs a parse.
        /// </summary>
        public string AssignedDoctorId { get; set; }
        public string TicketNumber { get; set; }
        public string Message { get; set; }
    }
    /// <summary>
    /// An envelope around a list of HospitalRecordRaw with a success flag, message, trace id, and
    /// an ex member typed object, which can hold a value of any type.
    /// </summary>
    public class MediclaimApiResponse
    {
        /// <summary>
        /// No constructor sets ClaimDetails, so it stays null until assigned, and iterating it
        /// while null throws NullReferenceException.
        /// </summary>
        public List<HospitalRecordRaw> ClaimDetails { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object ex { get; set; }
        public string TransactionTraceId { get; set; }
    }
}
