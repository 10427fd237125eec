/*
 * Plain data carriers for clinical examination screens, stock lookups and service replies. They
 * have no behaviour beyond constructors that create some of their lists. ExaminationEntities is
 * one wide object whose regions group search criteria, counters, a single examination record,
 * print fields and paging values. Nothing in the class ties these groups together, and any member
 * a caller does not set keeps its default value. The reply classes pair a StatusCode with a
 * message and a payload, each in its own member names. FullView nests further FullView rows
 * through its own list. The using static line brings the nested members of
 * ClinicalInformationScreenId into scope by simple name.
 */
using static LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class ExaminationEntities
    {
        /// <summary>
        /// This is a public field, not a property, and its type is written with its full name.
        /// Nothing in this class assigns it, so it holds its type's default value until a caller
        /// sets it.
        /// </summary>
        public LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination CurrentScreenId;

        /// <summary>
        /// Only examinations is created here. DiagnosisDataList, ParticipantAreaList and the other
        /// list properties start as null, so code that adds to them must create them first.
        /// </summary>
        public ExaminationEntities()
        {
            examinations = new List<Examination>();
        }
        public List<Examination> examinations { get; set; }

        #region search criteria
        /// <summary>
        /// Search criteria are plain ints, so an unset criterion and an explicit 0 both read as 0.
        /// Any "no filter" meaning for 0 belongs to the code that consumes these values.
        /// </summary>
        public int PaticipantTypeId { get; set; }
        public int OrgId { get; set; }

        public int ParticipantSourceTypeId { get; set; }
        public int DesignationId { get; set; }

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
        /// Height is nullable, unlike the criteria around it, so null can be told apart from a
        /// stored 0.
        /// </summary>
        public int? Height { get; set; }

        public int UnfitId { get; set; }
        public int StatusId { get; set; }

        public int FitUnfitId { get; set; }
        public int DignosisId { get; set; }
        /// <summary>
        /// These three are stored independently. The class does not derive EmployeeNotDone from
        /// EmployeeCount minus EmployeeDone, so whoever fills them keeps them consistent.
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
        /// Each status count is its own field. TotalCount below is not computed from them, so a
        /// reader cannot assume the counts add up to it.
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
        /// The class does not check that AgeFrom &lt;= AgeTo. Both default to 0 when not set.
        /// </summary>
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }

        public int AppointmentId { get; set; }

        public int EmployeeCompanyId { get; set; }
        public int TargetGroupId { get; set; }

        public int CriteriaGroupId { get; set; }

        #endregion
        #region count search crietria


        public int EmployeeStoreLocationId { get; set; }
        public int EmployeeStatusId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int EmployeeSubTypeId { get; set; }
        public int EmployeeGroupId { get; set; }
        /// <summary>
        /// These totals are separate from the *Count properties above. No member here copies one
        /// set into the other.
        /// </summary>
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

        public int Flag { get; set; }
        public int DoctorFlag { get; set; }

        /// <summary>
        /// IsPublish is an int, not a bool, so any int value can be stored, not only 0 and 1.
        /// </summary>
        public int IsPublish { get; set; }


        #endregion

        /// <summary>
        /// Vitals are nullable, so a reading that was not supplied stays null instead of becoming
        /// 0. For example, Pulse null differs from Pulse 0.
        /// </summary>
        public int? Pulse { get; set; }
        public int? BloodPressureSystolic { get; set; }
        public int? BloodPressureDiastolic { get; set; }
        public int? Respiration { get; set; }
        public int? CauseId { get; set; }

        #region Employee Examinations

        public int? RoundNumber { get; set; }
        public long VisitingAppointmentId { get; set; }
        public long Id { get; set; }
        public long ParticipantSourceId { get; set; }
        /// <summary>
        /// sourceTypeId is a long, while ParticipantSourceTypeId above is an int. They are distinct
        /// members, and setting one does not set the other.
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

        /// <summary>
        /// For Reference (who refers)
        /// </summary>
        public long ReferenceEmployeeId { get; set; }
        public long DependentId { get; set; }
        public long SetupEmployeeId { get; set; }
        public long RecordSourceId { get; set; }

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

        /// <summary>
        /// DateTime members here are not nullable, so an unset date reads as DateTime.MinValue
        /// rather than null. IsBirthDateUnknown is a separate flag and does not change DateOfBirth.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public DateTime ExaminationDate { get; set; }
        public string UnfitType { get; set; }
        public string MobileNumber { get; set; }

        public string PostSicknessStatus { get; set; }

        /// <summary>
        /// These two are nullable longs, so null marks an absent link. ExaminationId, by contrast,
        /// falls back to 0.
        /// </summary>
        public long? ParentExaminationId { get; set; }
        public long? PostSicknessExaminationId { get; set; }
        public string Relation { get; set; }
        public string StoreLocation { get; set; }
        public string Location { get; set; }
        public string CauseName { get; set; }
        /// <summary>
        /// MobileNo is a separate property from MobileNumber above, and the class keeps no link
        /// between them.
        /// </summary>
        public string MobileNo { get; set; }
        public string CompanyEmail { get; set; }
        public string EmployeeEmail { get; set; }

        #endregion

        public string Status { get; set; }
        public DateTime CurrentDate { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime PreviousDate { get; set; }

        public string Diagnosis { get; set; }
        public string Recommendation { get; set; }

        public bool IsBirthDateUnknown { get; set; }

        public bool IsUnderObservation { get; set; }
        #region Bind Grie
        /// <summary>
        /// No ordering between FromDate and ToDate is checked here. Both default to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public string PageName { get; set; }
        public DateTime RequestedDate { get; set; }
        public string Test { get; set; }
        #endregion
        public string ParameterName { get; set; }
        #region Audiometry

        public string Setup2 { get; set; }
        public string EmployeeCode { get; set; }
        public DateTime LastExaminationDate { get; set; }
        #endregion

        public string Reason { get; set; }
        public string FitUnFitStatus { get; set; }

        /// <summary>
        /// This id is held as a string rather than a number, so no numeric range applies, and any
        /// parsing is up to the reader.
        /// </summary>
        public string OutSideMedicineId { get; set; }

        public string OutSideMedicine { get; set; }
        public string OutSideTest { get; set; }

        public string CreatedUserName { get; set; }
        public string NursingRemark { get; set; }

        public string EmployeeTypeName { get; set; }

        /// <summary>
        /// AppointmentDate is text, unlike the DateTime members, so its format is whatever the
        /// writer used.
        /// </summary>
        public string AppointmentDate { get; set; }

        public string BloodGroup { get; set; }

        /// <summary>
        /// Enum properties start at the enum's zero value when not set.
        /// </summary>
        public ParticipantAreaEnum ParticipantArea { get; set; }
        public AbnormalLevelEnum AbnormalIntensity { get; set; }
        public string NotDoneRemark { get; set; }

        public string CompanyName { get; set; }

        public string SetupGroup { get; set; }

        #region search criteria for past examination
        public bool SearchRadioButton { get; set; }
        public bool HistoryRadioButton { get; set; }
        #endregion

        #region Examination Print

        public bool IsFreez { get; set; }
        public string ExaminationNumber { get; set; }
        public string ExaminationType { get; set; }
        public bool IsWildcardSearch { get; set; }

        public bool IsFromView { get; set; }

        /// <summary>
        /// Neither area list is created by the constructor, so both are null until assigned.
        /// </summary>
        public List<ExaminationArea> ParticipantAreaList { get; set; }

        public List<ExaminationArea> ParticipantServiceAreaList { get; set; }

        public string ParameterCode { get; set; }

        /// <summary>
        /// ExaminationDateStr is separate from ExaminationDate, and setting one does not update the
        /// other.
        /// </summary>
        public string ExaminationDateStr { get; set; }
        #endregion

        #region Participant Diagnosis
        /// <summary>
        /// These diagnosis-section lists reuse the Examination element type and all start as null.
        /// </summary>
        public List<Examination> DiagnosisDataList { get; set; }
        public List<Examination> DiseaseHabitDataList { get; set; }
        public List<Examination> AudiometryDataList { get; set; }
        public List<Examination> PulmonaryDataList { get; set; }
        public List<Examination> BMIDataList { get; set; }
        public bool IsDone { get; set; }

        #endregion

        #region  Participant Pulmonary Tests
        public bool IsMro { get; set; }
        public bool IsWaive { get; set; }
        public decimal? ElbowWidth { get; set; }
        public decimal? AbdominalGirth { get; set; }
        public decimal? ChestExpansion { get; set; }
        public decimal? ChestExpansionExhalation { get; set; }
        public decimal? ChestExpansionInhalation { get; set; }
        /// <summary>
        /// Parameter1, Parameter2 and Percentage are non-nullable and default to 0, while the
        /// measurements above them are nullable.
        /// </summary>
        public decimal Parameter1 { get; set; }
        public decimal Parameter2 { get; set; }
        public decimal Percentage { get; set; }


        #endregion

        #region Height,Weigth,WaistHip,BMI
        /// <summary>
        /// These are nullable decimals, so a measurement that was not taken stays null instead of
        /// 0.
        /// </summary>
        public decimal? Temperature { get; set; }
        public decimal? BodyWeight { get; set; }
        public decimal? Waist { get; set; }
        public decimal? Hip { get; set; }
        #endregion

        #region Used Common Purpose

        public int PageNumber { get; set; }
        public long FromValue { get; set; }
        public long ToValue { get; set; }

        #endregion

        #region DiseaseHabit
        public bool NewDiabatic { get; set; }
        public bool NewHyperTension { get; set; }
        #endregion

        #region for From View

        public bool IsDoneAudio { get; set; }

        public bool IsDonePulmo { get; set; }

        #endregion

        #region Default
        /// <summary>
        /// long and Int64 are the same type. ROWNUMBER is an int here but an Int64 in
        /// FreezeEmployeeList.StockStatusQueryString, so copying from there needs an explicit cast.
        /// </summary>
        public long RecordCount { get; set; }
        public Int64 CountOverTotalRecord { get; set; }
        public int ROWNUMBER { get; set; }
        public int DisplayRecord { get; set; }
        #endregion

    }
    /// <summary>
    /// StatusCode and StatusMessage travel with the list. The constructor sets the list to an empty
    /// one, so it can be enumerated without a null check unless someone assigns null.
    /// </summary>
    public class ExaminationEntitiesList
    {

        public ExaminationEntitiesList()
        {
            ExaminationEntitiesListListOut = new List<ExaminationEntities>();
        }

        #region mandatory properties

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        #endregion

        #region out properties
        public List<ExaminationEntities> ExaminationEntitiesListListOut { get; set; }
        #endregion
    }

    public partial class CommonDataOut
    {

        #region mandatory properties

        /// <summary>
        /// The status pair matches ExaminationEntitiesList, while the payload here is a single
        /// string in Data.
        /// </summary>
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        #endregion

        #region out properties
        public string Data { get; set; }
        #endregion

    }
   
    /// <summary>
    /// Unlike the other reply types, this one has no StatusCode. Status and Result are both
    /// strings, and Id is a 32-bit int.
    /// </summary>
    public class CommonDataOutV3
    {
        public Int32 Id { get; set; }
        public string Status { get; set; }
        public string Result { get; set; }
    }

    /// <summary>
    /// The property names are lower-camel as they stand, so a case-sensitive serializer matches
    /// them only to keys spelled exactly otp and playbackInfo.
    /// </summary>
    public class CommonHttpResponse
    {
        public string otp { get; set; }
        public string playbackInfo { get; set; }
    }

    /// <summary>
    /// This type uses Message rather than StatusMessage and an int Result, so it does not share
    /// member names with CommonDataOut.
    /// </summary>
    public class CommonDataOutV1
    {

        #region mandatory properties

        public int StatusCode { get; set; }
        public string Message { get; set; }

        #endregion

        #region out properties
        public int Result { get; set; }
        #endregion
    }

    /// <summary>
    /// The message goes in StatusText. FileName and FilePath are separate strings, and nothing here
    /// combines them.
    /// </summary>
    public class CommonDataOutFile
    {

        #region mandatory properties

        public int StatusCode { get; set; }
        public string StatusText { get; set; }

        #endregion

        #region out properties
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int UploadFunctionalityId { get; set; }
        #endregion
    }

    #region Stock Enquiry

    /// <summary>
    /// ExpiryDate is nullable, so a line without an expiry stays null rather than
    /// DateTime.MinValue. SQuantity is a decimal, so fractional quantities are kept.
    /// </summary>
    public class StockEnquiryDetailEntity
    {
        public int DepartmentId { get; set; }
        public string DepartmentName { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string BatchNumber { get; set; }
        public string UOM { get; set; }
        public string StockItemCode { get; set; }
        public string StockItemName { get; set; }
        public decimal SQuantity { get; set; }
    }

    /// <summary>
    /// The constructor creates an empty StockEnquiryDetailOut, so readers get an empty list rather
    /// than null when nothing was added.
    /// </summary>
    public class StockEnquiryDetailList
    {
        public StockEnquiryDetailList()
        {
            StockEnquiryDetailOut = new List<StockEnquiryDetailEntity>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StockEnquiryDetailEntity> StockEnquiryDetailOut { get; set; }
    }
    #endregion


    #region Full View
    /// <summary>
    /// FullViewList holds further FullView rows, forming a nested structure. No constructor creates
    /// it, so it is null until set.
    /// </summary>
    public class FullView
    {
        public long SourceId { get; set; }
        public long SourceTypeId { get; set; }
        public int OrgId { get; set; }
        public int AreaId { get; set; }
        public int GenderId { get; set; }
        public int Age { get; set; }
        public long ParticipantSourceId { get; set; }
        public long ParticipantSourceTypeId { get; set; }

        /// <summary>
        /// The four Colum values and the four ColumName strings pair by their number. The class
        /// does not enforce that pairing.
        /// </summary>
        public string Colum1 { get; set; }
        public string Colum2 { get; set; }
        public string Colum3 { get; set; }
        public string Colum4 { get; set; }

        public string Colum1Name { get; set; }
        public string Colum2Name { get; set; }
        public string Colum3Name { get; set; }
        public string Colum4Name { get; set; }
        public bool IsNormal { get; set; }
        public List<FullView> FullViewList { get; set; }



    }
    #endregion
}
