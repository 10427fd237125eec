/*
 * A single wide data object for the examination screens. It carries filter values, participant and
 * employee details, workflow counts, vital signs, body measurements, dates and several lists of
 * Examination rows. Members that are not set keep their type defaults: zero, false, null or
 * DateTime.MinValue. ExaminationEntitiesList wraps a list of these objects with a StatusCode and
 * StatusMessage for replies.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class ExaminationEntities
    {
        /// <summary>
        /// A public field rather than a property, so binders or serializers that only handle
        /// properties will not see it; when unset it holds its type's default.
        /// </summary>
        public ClinicalInformationScreenId.Examination CurrentScreenId;

        /// <summary>
        /// Only examinations is created here; every other list member starts null.
        /// </summary>
        public ExaminationEntities()
        {
            examinations = new List<Examination>();
        }

        public List<Examination> examinations { get; set; }

        public int PaticipantTypeId { get; set; }
        public int OrgId { get; set; }
        public int ParticipantSourceTypeId {  get; set; }
        public int DesignationId {  get; set; }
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
		/// Height is nullable, so a height that is not measured stays null rather than reading as
		/// 0.
		/// </summary>
		public int? Height { get; set; }
		public int UnfitId { get; set; }
		public int StatusId { get; set; }
		public int FitUnfitId { get; set; }
		public int DignosisId { get; set; }
		/// <summary>
		/// EmployeeCount, EmployeeDone and EmployeeNotDone are independent integers; nothing here
		/// checks that done plus not done equals the count.
		/// </summary>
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
		/// Status counts are plain ints; no relation between them, or to TotalCount, is computed or
		/// enforced here.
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
        /// AgeFrom and AgeTo are not checked against each other here; a reversed range is kept as
        /// given.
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
		public int CompanyGroupId { get; set; }
		public int MedicalAgencyId { get; set; }
		public int Duration { get; set; }
		/// <summary>
		/// Flag, DoctorFlag and IsPublish are ints, not bools, so they can hold values other than 0
		/// and 1.
		/// </summary>
		public int Flag { get; set; }
		public int DoctorFlag { get; set; }
		public int IsPublish { get; set; }
        /// <summary>
        /// Vital signs are nullable ints, so a reading that is not recorded stays null rather than
        /// 0.
        /// </summary>
        public int? Pulse { get; set; }
        public int? BloodPressureSystolic { get; set; }
        public int? BloodPressureDiastolic { get; set; }
        public int? Respiration { get; set; }
        public int? CauseId { get; set; }
        public int? RoundNumber { get; set; }

		/// <summary>
		/// Ids from here on are long, while most ids above are int.
		/// </summary>
		public long VisitingAppointmentId { get; set; }
		public long Id { get; set; }
		public long ParticipantSourceId { get; set; }	
		/// <summary>
		/// sourceTypeId is a long and separate from ParticipantSourceTypeId, which is an int.
		/// </summary>
		public long sourceTypeId { get; set; }        
        public long DoctorEmployeeId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        public long CurrentId { get; set; }
        public long NextId { get; set; }
        public long PreviousId { get; set; }        
        public long ExaminationId { get; set; }
        public long UserId { get; set; }
        public long UUserId { get; set; }
        public long RequestId { get; set; }
        public long EmployeeId { get; set; }
        public long ReferenceEmployeeId { get; set; }
        public long DependentId { get; set; }
        public long SetupEmployeeId { get; set; }
        public long RecordSourceId { get; set; }
        /// <summary>
        /// Nullable parent and post-sickness examination ids; null means no linked examination is
        /// set.
        /// </summary>
        public long? ParentExaminationId {  get; set; }
        public long? PostSicknessExaminationId { get; set; }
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
        public string MobileNumber { get; set; }
        public string PostSicknessStatus { get; set; }
        public string Relation { get; set; }
        public string StoreLocation { get; set; }
        public string Location { get; set; }
        public string CauseName { get; set; }
        /// <summary>
        /// MobileNo and MobileNumber are two separate members; setting one does not fill the other.
        /// </summary>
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
		/// <summary>
		/// FitUnFitStatus is text and separate from the numeric FitUnfitId.
		/// </summary>
		public string FitUnFitStatus { get; set; }
		public string OutSideMedicineId { get; set; }
		public string OutSideMedicine { get; set; }
		public string OutSideTest { get; set; }
		public string CreatedUserName { get; set; }
		public string NursingRemark { get; set; }
		public string EmployeeTypeName { get; set; }
		/// <summary>
		/// AppointmentDate is text, unlike the DateTime members below, so no date parsing happens
		/// here.
		/// </summary>
		public string AppointmentDate { get; set; }
		public string BloodGroup { get; set; }
		public string NotDoneRemark { get; set; }
        public string CompanyName { get; set; }
		public string SetupGroup { get; set; }
		public string ExaminationNumber { get; set; }
		public string ExaminationType { get; set; }
		public string ParameterCode { get; set; }
        /// <summary>
        /// ExaminationDateStr is a text value kept apart from the ExaminationDate DateTime; the two
        /// are not kept in step here.
        /// </summary>
        public string ExaminationDateStr { get; set; }

        /// <summary>
        /// These flags default to false when a request omits them.
        /// </summary>
        public bool IsBirthDateUnknown { get; set; }
        public bool IsUnderObservation { get; set; }
        public bool SearchRadioButton { get; set; }
        public bool HistoryRadioButton { get; set; }
        public bool IsFreez { get; set; }
        public bool IsWildcardSearch { get; set; }
        public bool IsFromView { get; set; }
        public bool IsDone { get; set; }
        public bool IsMro { get; set; }
        public bool IsWaive { get; set; }
        public bool NewDiabatic { get; set; }
		public bool NewHyperTension { get; set; }
		public bool IsDoneAudio { get; set; }
		public bool IsDonePulmo { get; set; }

        /// <summary>
        /// These DateTime members are not nullable; an omitted value becomes DateTime.MinValue, so
        /// a check for a missing date must test for that value.
        /// </summary>
        public DateTime DateOfBirth{ get; set; }        
        public DateTime ExaminationDate { get; set; }
		public DateTime CurrentDate { get; set; }
		public DateTime UpdatedDateTime { get; set; }
		public DateTime CreatedDateTime { get; set; }
		public DateTime PreviousDate { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public DateTime RequestedDate { get; set; }
		public DateTime LastExaminationDate { get; set; }
        /// <summary>
        /// Enum members default to the enum's zero value when unset.
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
        /// <summary>
        /// None of these lists is initialized, so each is null until assigned.
        /// </summary>
        public List<ExaminationArea> ParticipantAreaList { get; set; }
		public List<ExaminationArea> ParticipantServiceAreaList { get; set; }
		public List<Examination> DiagnosisDataList { get; set; }
		public List<Examination> DiseaseHabitDataList { get; set; }
		public List<Examination> AudiometryDataList { get; set; }
		public List<Examination> PulmonaryDataList { get; set; }
		public List<Examination> BMIDataList { get; set; }

        /// <summary>
        /// Measurements are nullable decimals, so missing readings stay null.
        /// </summary>
        public decimal? ElbowWidth { get; set; }
        public decimal? AbdominalGirth { get; set; }
		public decimal? ChestExpansion { get; set; }
        public decimal? ChestExpansionExhalation { get; set; }
        public decimal? ChestExpansionInhalation { get; set; }
        public decimal? Waist { get; set; }
		public decimal? Hip { get; set; }
        /// <summary>
        /// Parameter1, Parameter2 and Percentage are not nullable and default to 0; no relation
        /// between them is computed here.
        /// </summary>
        public decimal Parameter1 { get; set; }
        public decimal Parameter2 { get; set; }
        public decimal Percentage { get; set; }
        /// <summary>
        /// Temperature and BodyWeight are nullable, like the other measurements.
        /// </summary>
        public decimal? Temperature { get; set; }
        public decimal? BodyWeight { get; set; }
    }


    /// <summary>
    /// Reply wrapper: a status code and message plus a list of examination objects.
    /// </summary>
    public class ExaminationEntitiesList
    {
		/// <summary>
		/// Starts the list empty rather than null.
		/// </summary>
		public ExaminationEntitiesList()
		{
			ExaminationEntitiesListListOut = new List<ExaminationEntities>();
		}
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<ExaminationEntities> ExaminationEntitiesListListOut { get; set; }
	}
}
