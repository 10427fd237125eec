/*
 * Gathers the fields that occupational examination screens and queries exchange into one class:
 * filter ids for location, setup, department, company and employee grouping, paging and date
 * ranges, per-status counts, navigation ids, participant and doctor details, nested lists of the
 * same type, and vital measurements. The class has no methods, so no member is computed from
 * another, and each value is whatever the filler set. Numeric and boolean members start at zero
 * and false, strings and lists start null, and the nullable members also start null.
 */
using static LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE
{
    public class Examination
    {
        /// <summary>
        /// The type name is written in full because inside this class the bare name Examination
        /// means this class, not the nested ClinicalInformationScreenId.Examination. Unlike every
        /// other member, this one is a field rather than a property.
        /// </summary>
        public LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination CurrentScreenId;

        public Int32 OrgId { get; set; }

        public Int32 ParticipantSourceTypeId { get; set; }

        public Int32 DesignationId { get; set; }

        public int GenderId { get; set; }

        public int LocationId { get; set; }

        public int StoreLocationId { get; set; }

        public int ProcessId { get; set; }

        public int SetupId { get; set; }

        public int SetupGroupId { get; set; }

        public int DepartmentId { get; set; }

        public int SubtypeId { get; set; }

        public int MainTypeId { get; set; }

        public int Age { get; set; }

        /// <summary>
        /// Height is nullable, so a missing value can be told apart from zero, unlike most int
        /// members here.
        /// </summary>
        public int? Height { get; set; }

        public int UnfitId { get; set; }

        public int StatusId { get; set; }

        public int FitUnfitId { get; set; }

        public int DignosisId { get; set; }

        public int EmployeeCount { get; set; }

        public int EmployeeDone { get; set; }

        public int EmployeeNotDone { get; set; }

        public int TestStatusId { get; set; }

        public int ParameterId { get; set; }

        public int TypeId { get; set; }

        public int DiagnosisRemarkId { get; set; }

        public int DiseaseId { get; set; }

        public int HabitId { get; set; }

        /// <summary>
        /// These per-status counts and the Total fields further down are independent settable
        /// values, and the class never derives one set from the other.
        /// </summary>
        public int InProgressCount { get; set; }

        public int DraftCount { get; set; }

        public int ApprovedCount { get; set; }

        public int CompleteCount { get; set; }

        public int ParkedCount { get; set; }

        public int ClosedCount { get; set; }

        public int NotStartedCount { get; set; }

        public int ReportId { get; set; }

        public int TotalCount { get; set; }

        public int HealthIndicatorId { get; set; }

        public int TestParameterId { get; set; }

        public int TestId { get; set; }

        public int ParameterTypeId { get; set; }

        public int Tag { get; set; }

        public int FunctionId { get; set; }

        public int DepartmentGroupId { get; set; }

        public int GradeId { get; set; }

        public int JobTitleId { get; set; }

        public int EmployeeTypeId { get; set; }

        public int CompanyId { get; set; }

        public int ContractorId { get; set; }
        /// <summary>
        /// AgeFrom and AgeTo are plain ints with no check here that AgeFrom is not above AgeTo.
        /// </summary>
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }

        public int AppointmentId { get; set; }

        public int EmployeeCompanyId { get; set; }

        public int TargetGroupId { get; set; }

        public int CriteriaGroupId { get; set; }

        public int EmployeeStoreLocationId { get; set; }

        public int EmployeeStatusId { get; set; }

        public int EmployeeTypeGroupId { get; set; }

        public int EmployeeSubTypeId { get; set; }

        public int EmployeeGroupId { get; set; }

        public int TotalPeriodic { get; set; }

        public int TotalInProgress { get; set; }

        public int TotalCompleted { get; set; }

        public int TotalClosed { get; set; }

        public int TotalNotStarted { get; set; }

        public int SectorId { get; set; }

        public int VerticalId { get; set; }

        #region CompanyGroup
        public int CompanyGroupId { get; set; }
        #endregion

        public int MedicalAgencyId { get; set; }

        public string MainTypeName { get; set; }

        public string ParticipantCode { get; set; }

        public string ParticipantName { get; set; }

        public string ParticipantType { get; set; }

        public string SourceType { get; set; }

        public string DoctorName { get; set; }

        public string Designation { get; set; }

        public string Department { get; set; }

        public string Setup { get; set; }

        public string FirstName { get; set; }

        public string UnfitType { get; set; }

        /// <summary>
        /// MobileNumber and MobileNo are separate properties, so setting one leaves the other null.
        /// </summary>
        public string MobileNumber { get; set; }

        public string PostSicknessStatus { get; set; }

        public string Relation { get; set; }

        public string StoreLocation { get; set; }

        public string Location { get; set; }

        public string CauseName { get; set; }

        public string MobileNo { get; set; }

        public string CompanyEmail { get; set; }

        public string EmployeeEmail { get; set; }

        public string Status { get; set; }

        public string Diagnosis { get; set; }

        public string Recommendation { get; set; }

        public string PageName { get; set; }

        public string Test { get; set; }

        public string ParameterName { get; set; }

        public string Setup2 { get; set; }

        public string EmployeeCode { get; set; }

        public string Reason { get; set; }

        public string FitUnFitStatus { get; set; }

        public long CurrentId { get; set; }

        public long NextId { get; set; }

        public long PreviousId { get; set; }

        public long ExaminationId { get; set; }

        public long UserId { get; set; }

        public long UUserId { get; set; }

        public long RequestId { get; set; }

        public long EmployeeId { get; set; }

        public long ParticipantSourceId { get; set; }

        /// <summary>
        /// sourceTypeId is a long and is distinct from the Int32 ParticipantSourceTypeId; the two
        /// are not tied together.
        /// </summary>
        public long sourceTypeId { get; set; }

        public long DoctorEmployeeId { get; set; }

        public long Id { get; set; }

        public long CreatedUserId { get; set; }

        public long UpdatedUserId { get; set; }

        #region Extra

        public String OutSideMedicineId { get; set; }
        public String OutSideMedicine { get; set; }
        public String OutSideTest { get; set; }


        public long ReferenceEmployeeId { get; set; }

        public long DependentId { get; set; }

        public long SetupEmployeeId { get; set; }

        public bool IsFreez { get; set; }

        public bool IsWildcardSearch { get; set; }

        public bool IsFromView { get; set; }

        public bool IsDone { get; set; }

        public bool IsMro { get; set; }

        public bool IsWaive { get; set; }

        public string CreatedUserName { get; set; }
        public decimal Parameter1 { get; set; }
        public decimal Parameter2 { get; set; }
        public decimal Percentage { get; set; }
        
        #endregion

        public string NursingRemark { get; set; }

        public string EmployeeTypeName { get; set; }

        public string AppointmentDate { get; set; }

        public int? CauseId { get; set; }

        public string BloodGroup { get; set; }


        public string NotDoneRemark { get; set; }
        public string CompanyName { get; set; }
        public string SetupGroup { get; set; }

        public Boolean NewDiabatic { get; set; }
        public Boolean NewHyperTension { get; set; }

        public String ExaminationNumber { get; set; }

        
        public String ExaminationType { get; set; }


        public long RecordSourceId { get; set; }


        public bool IsDoneAudio { get; set; }
        public bool IsDonePulmo { get; set; }

        public bool SearchRadioButton { get; set; }

        public bool HistoryRadioButton { get; set; }

        public string ParameterCode { get; set; }

        /// <summary>
        /// DateOfBirth cannot be null, so an unset value is DateTime.MinValue. IsBirthDateUnknown
        /// is a separate flag that is not derived from it.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public DateTime ExaminationDate { get; set; }

        public bool IsBirthDateUnknown { get; set; }

        #region aspnet
        public DateTime CurrentDate { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime PreviousDate { get; set; }

        public int? RoundNumber { get; set; }

        public bool IsUnderObservation { get; set; }

        /// <summary>
        /// This text form sits beside the DateTime ExaminationDate, and the two are not
        /// synchronised.
        /// </summary>
        public String ExaminationDateStr { get; set; }

        public int PageNumber { get; set; }

        public long FromValue { get; set; }

        public long ToValue { get; set; }

        /// <summary>
        /// FromDate and ToDate differ from Fromdate and Todate further down only in letter case and
        /// in nullability. C# treats them as four separate properties, so setting one pair leaves
        /// the other pair at its default, MinValue here and null there.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// Both parent links are nullable, so null can mark an examination that has no parent.
        /// </summary>
        public long? ParentExaminationId { get; set; }

        public long? PostSicknessExaminationId { get; set; }

        public int Duration { get; set; }

        public int Flag { get; set; }

        public int DoctorFlag { get; set; }

        /// <summary>
        /// IsPublish is an int despite its Is prefix, so it can carry values other than 0 and 1.
        /// </summary>
        public int IsPublish { get; set; }

        #endregion
        public DateTime RequestedDate { get; set; }
        /// <summary>
        /// These two area lists have no initialisers, so they are null until assigned.
        /// </summary>
        public List<ExaminationArea> ParticipantAreaList { get; set; }
        public List<ExaminationArea> ParticipantServiceAreaList { get; set; }
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public DateTime LastExaminationDate { get; set; }
        /// <summary>
        /// These five lists hold Examination objects inside an Examination, so one instance can
        /// carry child rows of each kind. Like the other lists, they start null.
        /// </summary>
        public List<Examination> DiagnosisDataList { get; set; }
        public List<Examination> DiseaseHabitDataList { get; set; }
        public List<Examination> AudiometryDataList { get; set; }
        public List<Examination> PulmonaryDataList { get; set; }
        public List<Examination> BMIDataList { get; set; }
        public Int64 VisitingAppointmentId { get; set; }

        public DateTime? Fromdate { get; set; }
        public DateTime? Todate { get; set; }

        /// <summary>
        /// An enum property starts at its zero value, so an unset AbnormalIntensity holds the
        /// member equal to 0, or an unnamed 0 if no member has that value.
        /// </summary>
        public AbnormalLevelEnum AbnormalIntensity { get; set; }

        /// <summary>
        /// The measurements from here down are nullable decimals and ints, so a missing reading
        /// stays null instead of reading as zero.
        /// </summary>
        public Decimal? ElbowWidth { get; set; }
        public Decimal? AbdominalGirth { get; set; }
        public Decimal? ChestExpansion { get; set; }
        public Decimal? ChestExpansionExhalation { get; set; }
        public Decimal? ChestExpansionInhalation { get; set; }
        public Decimal? Waist { get; set; }
        public Decimal? Hip { get; set; }
        public Decimal? Temperature { get; set; }
        public Decimal? BodyWeight { get; set; }
        public int? Pulse { get; set; }
        public int? BloodPressureSystolic { get; set; }
        public int? BloodPressureDiastolic { get; set; }
        public int? Respiration { get; set; }
    }
}
