namespace LordeFen.Core.Business.ClinicalInformationBE
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using System.Text.Json.Serialization;
    using LordeFen.Core.Framework.BaseFrameworkBE;

    /// <summary>
    /// Entity(Business Entity) that Store the value of Examination
    /// </summary>
    public class Examination : DataTableSearchModel
    {
        /// <summary>
        /// STORE THE VALUE OF CurrentScreenId
        /// </summary>
        public ClinicalInformationScreenId.Examination CurrentScreenId;

        /// <summary>
        /// Gets or sets the value of PaticipantTypeId
        /// </summary>
        public int PaticipantTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of PageIndex
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets or sets the value of OrgId
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// Gets or sets the value of IsBusinessWise
        /// </summary>
        public bool IsBusinessWise { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantSourceTypeId
        /// </summary>
        public int ParticipantSourceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of DesignationId
        /// </summary>
        public int DesignationId { get; set; }

        /// <summary>
        /// Gets or sets the value of GenderId
        /// </summary>
        public int GenderId { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationId
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of StoreLocationId
        /// </summary>
        public int StoreLocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of ProcessId
        /// </summary>
        public int ProcessId { get; set; }
        
        /// <summary>
        /// Gets or sets the value of SetupId
        /// </summary>
        public int SetupId { get; set; }
        
        /// <summary>
        /// Gets or sets the value of SetupGroupId
        /// </summary>
        public int SetupGroupId { get; set; }
        
        /// <summary>
        /// Gets or sets the value of DepartmentId
        /// </summary>
        public int DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of SubtypeId
        /// </summary>
        public int SubtypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of MainTypeId
        /// </summary>
        public int MainTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of Age
        /// </summary>
        public int Age { get; set; }

        /// <summary>
        /// Gets or sets the value of Height
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// Gets or sets the value of UnfitId
        /// </summary>
        public int UnfitId { get; set; }

        /// <summary>
        /// Gets or sets the value of StatusId
        /// </summary>
        public int StatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitId
        /// </summary>
        public int FitUnfitId { get; set; }

        /// <summary>
        /// Gets or sets the value of DignosisId
        /// </summary>
        public int DignosisId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeCount
        /// </summary>
        public int EmployeeCount { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeDone
        /// </summary>
        public int EmployeeDone { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeNotDone
        /// </summary>
        public int EmployeeNotDone { get; set; }

        /// <summary>
        /// Gets or sets the value of TestStatusId
        /// </summary>
        public int TestStatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of ParameterId
        /// </summary>
        public int ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the value of TypeId
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of DiagnosisRemarkId
        /// </summary>
        public int DiagnosisRemarkId { get; set; }

        /// <summary>
        /// Gets or sets the value of DiseaseId
        /// </summary>
        public int DiseaseId { get; set; }

        /// <summary>
        /// Gets or sets the value of HabitId
        /// </summary>
        public int HabitId { get; set; }

        /// <summary>
        /// Gets or sets the value of InProgressCount
        /// </summary>
        public int InProgressCount { get; set; }

        /// <summary>
        /// Gets or sets the value of DraftCount
        /// </summary>
        public int DraftCount { get; set; }

        /// <summary>
        /// Gets or sets the value of ApprovedCount
        /// </summary>
        public int ApprovedCount { get; set; }

        /// <summary>
        /// Gets or sets the value of CompleteCount
        /// </summary>
        public int CompleteCount { get; set; }

        /// <summary>
        /// Gets or sets the value of ParkedCount
        /// </summary>
        public int ParkedCount { get; set; }

        /// <summary>
        /// Gets or sets the value of ClosedCount
        /// </summary>
        public int ClosedCount { get; set; }

        /// <summary>
        /// Gets or sets the value of NotStartedCount
        /// </summary>
        public int NotStartedCount { get; set; }

        /// <summary>
        /// Gets or sets the value of ReportId
        /// </summary>
        public int ReportId { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalCount
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets or sets the value of HealthIndicatorId
        /// </summary>
        public int HealthIndicatorId { get; set; }

        /// <summary>
        /// Gets or sets the value of TestParameterId
        /// </summary>
        public int TestParameterId { get; set; }

        /// <summary>
        /// Gets or sets the value of TestId
        /// </summary>
        public int TestId { get; set; }

        /// <summary>
        /// Gets or sets the value of ParameterTypeId
        /// </summary>
        public int ParameterTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of Tag
        /// </summary>
        public int Tag { get; set; }

        /// <summary>
        /// Gets or sets the value of FunctionId
        /// </summary>
        public int FunctionId { get; set; }

        /// <summary>
        /// Gets or sets the value of DepartmentGroupId
        /// </summary>
        public int DepartmentGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of GradeId
        /// </summary>
        public int GradeId { get; set; }

        /// <summary>
        /// Gets or sets the value of JobTitleId
        /// </summary>
        public int JobTitleId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeTypeId
        /// </summary>
        public int EmployeeTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyId
        /// </summary>
        public int CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the value of ContractorId
        /// </summary>
        public int ContractorId { get; set; }

        /// <summary>
        /// Gets or sets the value of AgeFrom
        /// </summary>
        public int AgeFrom { get; set; }

        /// <summary>
        /// Gets or sets the value of AgeTo
        /// </summary>
        public int AgeTo { get; set; }

        /// <summary>
        /// Gets or sets the value of AppointmentId
        /// </summary>
        public long AppointmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeCompanyId
        /// </summary>
        public int EmployeeCompanyId { get; set; }

        /// <summary>
        /// Gets or sets the value of TargetGroupId
        /// </summary>
        public int TargetGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of CriteriaGroupId
        /// </summary>
        public int CriteriaGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeStoreLocationId
        /// </summary>
        public int EmployeeStoreLocationId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeStatusId
        /// </summary>
        public int EmployeeStatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeTypeGroupId
        /// </summary>
        public int EmployeeTypeGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeSubTypeId
        /// </summary>
        public int EmployeeSubTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeGroupId
        /// </summary>
        public int EmployeeGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalPeriodic
        /// </summary>
        public int TotalPeriodic { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalInProgress
        /// </summary>
        public int TotalInProgress { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalCompleted
        /// </summary>
        public int TotalCompleted { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalClosed
        /// </summary>
        public int TotalClosed { get; set; }

        /// <summary>
        /// Gets or sets the value of TotalNotStarted
        /// </summary>
        public int TotalNotStarted { get; set; }

        /// <summary>
        /// Gets or sets the value of SectorId
        /// </summary>
        public int SectorId { get; set; }

        /// <summary>
        /// Gets or sets the value of VerticalId
        /// </summary>
        public int VerticalId { get; set; }

        /// <summary>
        /// Gets or sets the value of VerticalTitle
        /// </summary>
        public string VerticalTitle { get; set; }

        /// <summary>
        /// Gets or sets the value of SectorTitle
        /// </summary>
        public string SectorTitle { get; set; }
        /// <summary>
        /// Gets or sets the value of CompanyGroupId as an int. OPDCustomSearch declares its own
        /// string CompanyGroupId with the same name, which hides this one. The two values are
        /// stored separately. Code that holds an OPDCustomSearch through an Examination reference
        /// reads this int, which stays 0 unless it is set directly, and does not see the string
        /// filter. Changing the type or name here does not change the derived property, and the
        /// reverse is also true.
        /// </summary>
        public int CompanyGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of MedicalAgencyId
        /// </summary>
        public int MedicalAgencyId { get; set; }

        /// <summary>
        /// Gets or sets the value of Duration
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Gets or sets the value of Flag
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// Gets or sets the value of DoctorFlag
        /// </summary>
        public int DoctorFlag { get; set; }

        /// <summary>
        /// Gets or sets the value of IsPublish
        /// </summary>
        public int IsPublish { get; set; }

        /// <summary>
        /// Gets or sets the value of IsMailConfirm
        /// </summary>
        public bool IsMailConfirm { get; set; }

        /// <summary>
        /// Gets or sets the value of pi
        /// </summary>
        public int pi { get; set; }

        /// <summary>
        /// Gets or sets the value of Pulse
        /// </summary>
        public int? Pulse { get; set; }

        /// <summary>
        /// Gets or sets the value of BloodPressureSystolic
        /// </summary>
        public int? BloodPressureSystolic { get; set; }

        /// <summary>
        /// Gets or sets the value of BloodPressureDiastolic
        /// </summary>
        public int? BloodPressureDiastolic { get; set; }

        /// <summary>
        /// Gets or sets the value of Respiration
        /// </summary>
        public int? Respiration { get; set; }

        /// <summary>
        /// Gets or sets the value of CauseId
        /// </summary>
        public int? CauseId { get; set; }

        /// <summary>
        /// Gets or sets the value of RoundNumber
        /// </summary>
        public int? RoundNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of SearchDate
        /// </summary>
        public string SearchDate { get; set; }

        /// <summary>
        /// Gets or sets the value of SearchToDate
        /// </summary>
        public string SearchToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of Doctor
        /// </summary>
        public string Doctor { get; set; }

        /// <summary>
        /// Gets or sets the value of PatientCode
        /// </summary>
        public string PatientCode { get; set; }

        /// <summary>
        /// Gets or sets the value of PatientName
        /// </summary>
        public string PatientName { get; set; }

        /// <summary>
        /// Gets or sets the value of VisitingAppointmentId
        /// </summary>
        public long VisitingAppointmentId { get; set; }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantSourceId
        /// </summary>
        public long ParticipantSourceId { get; set; }

        /// <summary>
        /// Gets or sets the value of sourceTypeId
        /// </summary>
        public long sourceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of DoctorEmployeeId
        /// </summary>
        public long DoctorEmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of CreatedUserId
        /// </summary>
        public long CreatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of UpdatedUserId
        /// </summary>
        public long UpdatedUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of CurrentId
        /// </summary>
        public long CurrentId { get; set; }

        /// <summary>
        /// Gets or sets the value of NextId
        /// </summary>
        public long NextId { get; set; }

        /// <summary>
        /// Gets or sets the value of PreviousId
        /// </summary>
        public long PreviousId { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationId
        /// </summary>
        public long ExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of UserId
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// Gets or sets the value of UUserId
        /// </summary>
        public long UUserId { get; set; }

        /// <summary>
        /// Gets or sets the value of RequestId
        /// </summary>
        public long RequestId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeId
        /// </summary>
        public long EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of ReferenceEmployeeId
        /// </summary>
        public long ReferenceEmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of DependentId
        /// </summary>
        public long DependentId { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupEmployeeId
        /// </summary>
        public long SetupEmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of RecordSourceId
        /// </summary>
        public long RecordSourceId { get; set; }

        /// <summary>
        /// Gets or sets the value of ParentExaminationId
        /// </summary>
        public long? ParentExaminationId { get; set; }
        /// <summary>
        /// Gets or sets the value of PostSicknessExaminationId. It is a nullable long, like
        /// ParentExaminationId, so null means there is no linked examination, which is different
        /// from 0. ExaminationDiagnosis holds the same name as int?, so copying a value across
        /// needs a narrowing cast. An unchecked cast silently wraps values above int.MaxValue, and
        /// a checked cast throws OverflowException. Both sides must be widened together if ids can
        /// grow past the int range.
        /// </summary>
        public long? PostSicknessExaminationId { get; set; }

        /// <summary>
        /// Gets or sets the value of PastHistorySelf
        /// </summary>
        public string PastHistorySelf { get; set; }

        /// <summary>
        /// Gets or sets the value of HistoryMother
        /// </summary>
        public string HistoryMother { get; set; }

        /// <summary>
        /// Gets or sets the value of HistoryFather
        /// </summary>
        public string HistoryFather { get; set; }

        /// <summary>
        /// Gets or sets the value of MainTypeName
        /// </summary>
        public string MainTypeName { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantCode
        /// </summary>
        public string ParticipantCode { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantName
        /// </summary>
        public string ParticipantName { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantType
        /// </summary>
        public string ParticipantType { get; set; }

        /// <summary>
        /// Gets or sets the value of SourceType
        /// </summary>
        public string SourceType { get; set; }

        /// <summary>
        /// Gets or sets the value of DoctorName
        /// </summary>
        public string DoctorName { get; set; }

        /// <summary>
        /// Gets or sets the value of Designation
        /// </summary>
        public string Designation { get; set; }

        /// <summary>
        /// Gets or sets the value of Department
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets the value of Setup
        /// </summary>
        public string Setup { get; set; }

        /// <summary>
        /// Gets or sets the value of FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the value of UnfitType
        /// </summary>
        public string UnfitType { get; set; }

        /// <summary>
        /// Gets or sets the value of MobileNumber
        /// </summary>
        public string MobileNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of PostSicknessStatus
        /// </summary>
        public string PostSicknessStatus { get; set; }
        
        /// <summary>
        /// Gets or sets the value of Relation
        /// </summary>
        public string Relation { get; set; }

        /// <summary>
        /// Gets or sets the value of StoreLocation
        /// </summary>
        public string StoreLocation { get; set; }

        /// <summary>
        /// Gets or sets the value of Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the value of CauseName
        /// </summary>
        public string CauseName { get; set; }

        /// <summary>
        /// Gets or sets the value of MobileNo
        /// </summary>
        public string MobileNo { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyEmail
        /// </summary>
        public string CompanyEmail { get; set; }

        /// <summary>
        /// Gets or sets the value of LegalEntity
        /// </summary>
        public string LegalEntity { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeEmail
        /// </summary>
        public string EmployeeEmail { get; set; }

        /// <summary>
        /// Gets or sets the value of Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the value of FitUnfitStatus
        /// </summary>
        public string FitUnfitStatus { get; set; }

        /// <summary>
        /// Gets or sets the value of Diagnosis
        /// </summary>
        public string Diagnosis { get; set; }

        /// <summary>
        /// Gets or sets the value of fromvalue
        /// </summary>
        public string fromvalue { get; set; }

        /// <summary>
        /// Gets or sets the value of tovalue
        /// </summary>
        public string tovalue { get; set; }

        /// <summary>
        /// Gets or sets the value of Recommendation
        /// </summary>
        public string Recommendation { get; set; }

        /// <summary>
        /// Gets or sets the value of DiagnosisRemarkNew
        /// </summary>
        public string DiagnosisRemarkNew { get; set; }

        /// <summary>
        /// Gets or sets the value of RecommendationEnglishNew
        /// </summary>
        public string RecommendationEnglishNew { get; set; }

        /// <summary>
        /// Gets or sets the value of PageName
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets the value of Test
        /// </summary>
        public string Test { get; set; }

        /// <summary>
        /// Gets or sets the value of ParameterName
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the value of Setup2
        /// </summary>
        public string Setup2 { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeCode
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeName
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// Gets or sets the value of Reason
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the value of OutSideMedicineId
        /// </summary>
        public string OutSideMedicineId { get; set; }

        /// <summary>
        /// Gets or sets the value of OutSideMedicine
        /// </summary>
        public string OutSideMedicine { get; set; }

        /// <summary>
        /// Gets or sets the value of OutSideTest
        /// </summary>
        public string OutSideTest { get; set; }

        /// <summary>
        /// Gets or sets the value of CreatedUserName
        /// </summary>
        public string CreatedUserName { get; set; }

        /// <summary>
        /// Gets or sets the value of NursingRemark
        /// </summary>
        public string NursingRemark { get; set; }

        /// <summary>
        /// Gets or sets the value of EmployeeTypeName
        /// </summary>
        public string EmployeeTypeName { get; set; }

        /// <summary>
        /// Gets or sets the value of AppointmentDate
        /// </summary>
        public string AppointmentDate { get; set; }

        /// <summary>
        /// Gets or sets the value of BloodGroup
        /// </summary>
        public string BloodGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of NotDoneRemark
        /// </summary>
        public string NotDoneRemark { get; set; }

        /// <summary>
        /// Gets or sets the value of CompanyName
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the value of SetupGroup
        /// </summary>
        public string SetupGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationNumber
        /// </summary>
        public string ExaminationNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationType
        /// </summary>
        public string ExaminationType { get; set; }

        /// <summary>
        /// Gets or sets the value of ParameterCode
        /// </summary>
        public string ParameterCode { get; set; }

       /// <summary>
        /// Gets or sets the value of ExaminationDateStr
        /// </summary>
        public string ExaminationDateStr { get; set; }

        /// <summary>
        /// Gets or sets the value of fdate
        /// </summary>
        public string fdate { get; set; }

        /// <summary>
        /// Gets or sets the value of tdate
        /// </summary>
        public string tdate { get; set; }

        /// <summary>
        /// Gets or sets the value of UIDNumber
        /// </summary>
        public string UIDNumber { get; set; }
        /// <summary>
        /// Gets or sets the value of Round
        /// </summary>
        public string Round { get; set; }
        
        /// <summary>
        /// Gets or sets the value of IsBirthDateUnknown
        /// </summary>
        public bool IsBirthDateUnknown { get; set; }

        /// <summary>
        /// Gets or sets the value of IsUnderObservation
        /// </summary>
        public bool IsUnderObservation { get; set; }

        /// <summary>
        /// Gets or sets the value of SearchRadioButton
        /// </summary>
        public bool SearchRadioButton { get; set; }

        /// <summary>
        /// Gets or sets the value of HistoryRadioButton
        /// </summary>
        public bool HistoryRadioButton { get; set; }

        /// <summary>
        /// Gets or sets the value of IsFreez
        /// </summary>
        public bool IsFreez { get; set; }

        /// <summary>
        /// Gets or sets the value of IsWildcardSearch
        /// </summary>
        public bool IsWildcardSearch { get; set; }

        /// <summary>
        /// Gets or sets the value of IsFromView
        /// </summary>
        public bool IsFromView { get; set; }

        /// <summary>
        /// Gets or sets the value of IsDone
        /// </summary>
        public bool IsDone { get; set; }

        /// <summary>
        /// Gets or sets the value of IsMro
        /// </summary>
        public bool IsMro { get; set; }

        /// <summary>
        /// Gets or sets the value of IsWaive
        /// </summary>
        public bool IsWaive { get; set; }

        /// <summary>
        /// Gets or sets the value of NewDiabatic
        /// </summary>
        public bool NewDiabatic { get; set; }

        /// <summary>
        /// Gets or sets the value of NewHyperTension
        /// </summary>
        public bool NewHyperTension { get; set; }

        /// <summary>
        /// Gets or sets the value of IsDoneAudio
        /// </summary>
        public bool IsDoneAudio { get; set; }

        /// <summary>
        /// Gets or sets the value of IsDonePulmo
        /// </summary>
        public bool IsDonePulmo { get; set; }

        /// <summary>
        /// Gets or sets the value of IsChecked
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets the value of DateOfBirth
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationDate
        /// </summary>
        public DateTime ExaminationDate { get; set; }

        /// <summary>
        /// Gets or sets the value of CurrentDate
        /// </summary>
        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// Gets or sets the value of UpdatedDateTime
        /// </summary>
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value of CreatedDateTime
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value of PreviousDate
        /// </summary>
        public DateTime PreviousDate { get; set; }

        /// <summary>
        /// Gets or sets the value of FromDate
        /// </summary>
        [JsonPropertyName("FromDate1")]
        public DateTime FromDate { get; set; }

        /// <summary>
        /// Gets or sets the value of ToDate
        /// </summary>
        [JsonPropertyName("ToDate1")]
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Gets or sets the value of RequestedDate
        /// </summary>
        public DateTime RequestedDate { get; set; }
        
        /// <summary>
        /// Gets or sets the value of LastExaminationDate
        /// </summary>
        public DateTime LastExaminationDate { get; set; }
        /// <summary>
        /// Gets or sets the value of Fromdate
        /// </summary>
        [JsonPropertyName("FromDate2")]
        public DateTime? Fromdate { get; set; }

        /// <summary>
        /// Gets or sets the value of Todate
        /// </summary>
        [JsonPropertyName("ToDate2")]
        public DateTime? Todate { get; set; }

        /// <summary>
        /// Gets or sets the value of ExaminationDateString
        /// </summary>
        public string ExaminationDateString { get; set; }

        /// <summary>
        /// Gets or sets the value of isHeightVisible
        /// </summary>
        public bool isHeightVisible { get; set; }

        /// <summary>
        /// Gets or sets the value of isWeightVisible
        /// </summary>
        public bool isWeightVisible { get; set; }

        /// <summary>
        /// Gets or sets the value of isPulseVisible
        /// </summary>
        public bool isPulseVisible { get; set; }

        /// <summary>
        /// Gets or sets the value of isTemperatureVisible
        /// </summary>
        public bool isTemperatureVisible { get; set; }

        /// <summary>
        /// Gets or sets the value of isBPSysVisible
        /// </summary>
        public bool isBPSysVisible { get; set; }

        /// <summary>
        /// Gets or sets the value of isBPDiaVisible
        /// </summary>
        public bool isBPDiaVisible { get; set; }
        /// <summary>
        /// Gets or sets the value of ParticipantArea
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }

        /// <summary>
        /// Gets or sets the value of AbnormalIntensity
        /// </summary>
        public AbnormalLevelEnum AbnormalIntensity { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantAreaList
        /// </summary>
        public List<ExaminationArea> ParticipantAreaList { get; set; }

        /// <summary>
        /// Gets or sets the value of ParticipantServiceAreaList
        /// </summary>
        public List<ExaminationArea> ParticipantServiceAreaList { get; set; }

        /// <summary>
        /// Gets or sets the value of DiagnosisDataList
        /// </summary>
        public List<Examination> DiagnosisDataList { get; set; }

        /// <summary>
        /// Gets or sets the value of DiseaseHabitDataList
        /// </summary>
        public List<Examination> DiseaseHabitDataList { get; set; }

        /// <summary>
        /// Gets or sets the value of AudiometryDataList
        /// </summary>
        public List<Examination> AudiometryDataList { get; set; }

        /// <summary>
        /// Gets or sets the value of PulmonaryDataList
        /// </summary>
        public List<Examination> PulmonaryDataList { get; set; }
        
        /// <summary>
        /// Gets or sets the value of BMIDataList
        /// </summary>
        public List<Examination> BMIDataList { get; set; }

        /// <summary>
        /// Gets or sets the value of ElbowWidth
        /// </summary>
        public decimal? ElbowWidth { get; set; }

        /// <summary>
        /// Gets or sets the value of AbdominalGirth
        /// </summary>
        public decimal? AbdominalGirth { get; set; }

        /// <summary>
        /// Gets or sets the value of ChestExpansion
        /// </summary>
        public decimal? ChestExpansion { get; set; }

        /// <summary>
        /// Gets or sets the value of ChestExpansionExhalation
        /// </summary>
        public decimal? ChestExpansionExhalation { get; set; }

        /// <summary>
        /// Gets or sets the value of ChestExpansionInhalation
        /// </summary>
        public decimal? ChestExpansionInhalation { get; set; }

        /// <summary>
        /// Gets or sets the value of Waist
        /// </summary>
        public decimal? Waist { get; set; }

        /// <summary>
        /// Gets or sets the value of Hip
        /// </summary>
        public decimal? Hip { get; set; }

        /// <summary>
        /// Gets or sets the value of Parameter1
        /// </summary>
        public decimal Parameter1 { get; set; }

        /// <summary>
        /// Gets or sets the value of Parameter2
        /// </summary>
        public decimal Parameter2 { get; set; }

        /// <summary>
        /// Gets or sets the value of Percentage
        /// </summary>
        public decimal Percentage { get; set; }

        /// <summary>
        /// Gets or sets the value of Temperature
        /// </summary>
        public decimal? Temperature { get; set; }

        /// <summary>
        /// Gets or sets the value of BodyWeight
        /// </summary>
        public decimal? BodyWeight { get; set; }

        /// <summary>
        /// Gets or sets the value of DueDate
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Gets or sets the value of DateOfJoining
        /// </summary>
        public DateTime DateOfJoining { get; set; }

        /// <summary>
        /// Gets or sets the value of PublishVal
        /// </summary>
        public string PublishVal { get; set; }

        /// <summary>
        /// Gets or sets the value of EmpCode
        /// </summary>
        public string EmpCode { get; set; }

        /// <summary>
        /// Gets or sets the value of EmpFirstName
        /// </summary>
        public string EmpFirstName { get; set; }
        /// <summary>
        /// Gets or sets the value of RoundGroupId
        /// </summary>
        public int RoundGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of RoundId
        /// </summary>
        public int RoundId { get; set; }

        /// <summary>
        /// Gets or sets the value of MedicalId
        /// </summary>
        public int MedicalId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmpTypeGroupId
        /// </summary>
        public int EmpTypeGroupId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmpTypeId
        /// </summary>
        public int EmpTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of EmpSubTypeId
        /// </summary>
        public int EmpSubTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationMaingroup
        /// </summary>
        public int LocationMaingroup { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationSubgroup
        /// </summary>
        public int LocationSubgroup { get; set; }

        /// <summary>
        /// Gets or sets the value of LocationsId
        /// </summary>
        public int LocationsId { get; set; }

        /// <summary>
        /// Gets or sets the value of IsSendAlert
        /// </summary>
        public bool IsSendAlert { get; set; }

        /// <summary>
        /// Gets or sets the value of FromExaminationID
        /// </summary>
        public string FromExaminationID { get; set; }

        /// <summary>
        /// Gets or sets the value of ToExaminationID
        /// </summary>
        public string ToExaminationID { get; set; }

        /// <summary>
        /// Gets or sets the value of NDDate
        /// </summary>
        public string NDDate { get; set; }

        /// <summary>
        /// Gets or sets the value of NHDate
        /// </summary>
        public string NHDate { get; set; }

        /// <summary>
        /// Gets or sets the value of DataEntryTemplateId
        /// </summary>
        public long DataEntryTemplateId { get; set; }
        /// <summary>
        /// Gets or sets the value of DisplayRecord
        /// </summary>
        public int DisplayRecord { get; set; }

        /// <summary>
        /// Gets or sets the value of CountOverTotalRecord
        /// </summary>
        public long CountOverTotalRecord { get; set; }

        /// <summary>
        /// Gets or sets the value of ROWNUMBER
        /// </summary>
        public long ROWNUMBER { get; set; }

        /// <summary>
        /// Gets or sets the value of AjaxPostModel
        /// </summary>
        public DataTableAjaxPostModel AjaxPostModel { get; set; }

        /// <summary>
        /// Gets or sets the value of TargetGroup
        /// </summary>
        public string TargetGroup { get; set; }

        /// <summary>
        /// Gets or sets the value of refDoctorId
        /// </summary>
        public long? refDoctorId { get; set; }

        /// <summary>
        /// Gets or sets the value of VertigoParticipantSourceTypeId
        /// </summary>
        public long VertigoParticipantSourceTypeId { get; set; }

        /// <summary>
        /// Gets or sets the value of VertigoEmployeeId
        /// </summary>
        public long VertigoEmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the value of vertigoEmployeeName
        /// </summary>
        public string vertigoEmployeeName { get; set; }

        /// <summary>
        /// Gets or sets the value of vertigoEmployeeCode
        /// </summary>
        public string vertigoEmployeeCode { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnIds
        /// </summary>
        public string ColumnIds { get; set; }

        /// <summary>
        /// Gets or sets the value of ColumnName
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the value of CentralDoctor
        /// </summary>
        public string CentralDoctor { get; set; }

        /// <summary>
        /// Gets or sets the value of CentralDoctorCode
        /// </summary>
        public string CentralDoctorCode { get; set; }

        /// <summary>
        /// Gets or sets the value of SiteDoctorCode
        /// </summary>
        public string SiteDoctorCode { get; set; }

        /// <summary>
        /// Gets or sets the value of CentralSpocCode
        /// </summary>
        public string CentralSpocCode { get; set; }

        /// <summary>
        /// Gets or sets the value of SiteSpocCode
        /// </summary>
        public string SiteSpocCode { get; set; }

        /// <summary>
        /// Gets or sets the value of SiteDoctor
        /// </summary>
        public string SiteDoctor { get; set; }

        /// <summary>
        /// Gets or sets the value of CentralSpoc
        /// </summary>
        public string CentralSpoc { get; set; }

        /// <summary>
        /// Gets or sets the value of SiteSpoc
        /// </summary>
        public string SiteSpoc { get; set; }

        /// <summary>
        /// Gets or sets the value of FitnessStatusId
        /// </summary>
        public int FitnessStatusId { get; set; }

        /// <summary>
        /// Gets or sets the value of FitnessStatusName
        /// </summary>
        public string FitnessStatusName { get; set; }

        /// <summary>
        /// Gets or sets the value of FromAge
        /// </summary>
        public int FromAge { get; set; }

        /// <summary>
        /// Gets or sets the value of ToAge
        /// </summary>
        public int ToAge { get; set; }

        /// <summary>
        /// Gets or sets the value of BirthMonth
        /// </summary>
        public int BirthMonth { get; set; }
        // Result column names that ExaminationDB maps onto the department, designation, status, process and draft count.
        public int OrganizationDepartmentId { get; set; }
        public string OrganizationDepartment { get; set; }
        public int EmployeeDesignationId { get; set; }
        public string EmployeeDesignation { get; set; }
        public string StatusName { get; set; }
        public int ProcessTypeId { get; set; }
        public int DurationInDays { get; set; }
        public bool IsPrescriptionMailConfirm { get; set; }
        public bool IsDocumentMailConfirm { get; set; }
    }
}
