/*
 * Wide, logic-free property bag mixing participant and examination details, per-status counters,
 * neighbour ids and per-screen flags. Range-style fields (Fromdate/Todate, AgeFrom/AgeTo,
 * PreviousDate) sit beside value fields. Every property is independent, so a screen that ignores a
 * field just leaves it at its default: 0, null, false or DateTime.MinValue. Among the value-type
 * members, only ParentExaminationId, PostSicknessExaminationId, Height, Fromdate, Todate, CauseId
 * and RoundNumber are nullable. Those are the only ones that can tell "not set" apart from a real
 * zero or MinValue.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Hrm.EmployeeBE
{
    public class HRListing
    {
        public int OrgId { get; set; }

        public long Id { get; set; }

        public long EmployeeId { get; set; }

        /// <summary>
        /// Nullable, so a row with no parent examination reads as null rather than being confused
        /// with id 0.
        /// </summary>
        public long? ParentExaminationId { get; set; }
        public long? PostSicknessExaminationId { get; set; }
        public int ParticipantSourceTypeId { get; set; }
        public long ParticipantSourceId { get; set; }
        public string ParticipantCode { get; set; }
        public string ParticipantName { get; set; }
        public string ParticipantType { get; set; }
        public int DesignationId { get; set; }
        public int GenderId { get; set; }
        /// <summary>
        /// Non-nullable, so an unknown birth date reads as DateTime.MinValue. IsBirthDateUnknown is
        /// a separate flag that is set independently.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string SourceType { get; set; }
        /// <summary>
        /// sourceTypeId is a long kept apart from the int ParticipantSourceTypeId, and nothing
        /// keeps the two in step.
        /// </summary>
        public long sourceTypeId { get; set; }
        public int LocationId { get; set; }
        public int StoreLocationId { get; set; }
        public string DoctorName { get; set; }
        public int ProcessId { get; set; }
        public string Designation { get; set; }
        public int DepartmentId { get; set; }
        public string Department { get; set; }
        public int SetupId { get; set; }
        public string Setup { get; set; }
        public DateTime ExaminationDate { get; set; }
        public long DoctorEmployeeId { get; set; }
        public int SubtypeId { get; set; }
        public int MainTypeId { get; set; }
        public string MainTypeName { get; set; }
        public DateTime CurrentDate { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Age is stored, not computed from DateOfBirth and CurrentDate, so a caller that changes
        /// one must update the other itself.
        /// </summary>
        public int Age { get; set; }
        public int? Height { get; set; }
        /// <summary>
        /// Either bound can be null for an open-ended range, and nothing checks that Fromdate is on
        /// or before Todate.
        /// </summary>
        public DateTime? Fromdate { get; set; }
        public DateTime? Todate { get; set; }
        public int UnfitId { get; set; }
        public string UnfitType { get; set; }
        public string MobileNumber { get; set; }
        public string PostSicknessStatus { get; set; }
        public string Relation { get; set; }
        public string StoreLocation { get; set; }
        public string Location { get; set; }

        public int? CauseId { get; set; }
        /// <summary>
        /// MobileNo and MobileNumber are separate properties, so writing one leaves the other
        /// unchanged.
        /// </summary>
        public string MobileNo { get; set; }
        public string CompanyEmail { get; set; }
        public string EmployeeEmail { get; set; }
        public int? RoundNumber { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }

        #region NewlyAdded
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// CurrentId, NextId and PreviousId are plain longs with no link to Id, and an absent
        /// neighbour reads as 0.
        /// </summary>
        public long CurrentId { get; set; }
        public long NextId { get; set; }
        public long PreviousId { get; set; }
        public bool IsBirthDateUnknown { get; set; }
        public int FitUnfitId { get; set; }
        public int DignosisId { get; set; }
        public string Diagnosis { get; set; }
        public string Recommendation { get; set; }
        public bool IsUnderObservation { get; set; }
        public string PageName { get; set; }
        /// <summary>
        /// These two flags are independent bools, so both can be true at once, and nothing here
        /// makes them exclusive.
        /// </summary>
        public bool SearchRadioButton { get; set; }
        public bool HistoryRadioButton { get; set; }
        #endregion

        public int TestParameterId { get; set; }
        public int TestId { get; set; }
        public string Test { get; set; }
        /// <summary>
        /// Count, done and not-done are stored separately, with no rule that done plus not-done
        /// equals the count. For example, 10, 7 and 2 can all be held together.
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
        /// Each status counter is set on its own. TotalCount below is not derived from them.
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

        public string ParameterName { get; set; }
        public bool IsFreez { get; set; }
        public int ParameterTypeId { get; set; }
        /// <summary>
        /// Percentage is not calculated from Parameter1 and Parameter2 here. All three are simply
        /// whatever decimals the caller assigns.
        /// </summary>
        public decimal Parameter1 { get; set; }
        public decimal Parameter2 { get; set; }
        public decimal Percentage { get; set; }

        // To be used for Sampling
        public string Setup2 { get; set; }

        // To be used for HealthPackage
        public bool IsWildcardSearch { get; set; }
        public int Tag { get; set; }
        /// <summary>
        /// Non-nullable, so an unset previous date reads as DateTime.MinValue.
        /// </summary>
        public DateTime PreviousDate { get; set; }

        // To be used for WellnessParticipation
        public int FunctionId { get; set; }
        public int DepartmentGroupId { get; set; }
        public int GradeId { get; set; }
        public int JobTitleId { get; set; }

        // To be used for HealthJourney
        public int EmployeeTypeId { get; set; }
        public int CompanyId { get; set; }
        public int ContractorId { get; set; }
        /// <summary>
        /// No ordering check between AgeFrom and AgeTo. Because 0 is both the default and a
        /// possible age, an unset bound cannot be told apart from zero.
        /// </summary>
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }
        public string EmployeeCode { get; set; }
        public bool IsFromView { get; set; }
        public bool IsDone { get; set; }
        // To Be Used For MRO List
        public bool IsMro { get; set; }
        public string TemporaryCode { get; set; }

         public string Fitness { get; set; }
        public bool IsTemporaryRegistration { get; set; }
        public int EmployeeStoreLocationId { get; set; }
        public string Reason { get; set; }
        // Result column names that HRListingDB maps onto the Participant*, Department, Designation and Process properties.
        public string EmployeeName { get; set; }
        /// <summary>
        /// StatusName is separate from Status, and the two are not synchronised.
        /// </summary>
        public string StatusName { get; set; }
        public int OrganizationDepartmentId { get; set; }
        public string OrganizationDepartment { get; set; }
        public int EmployeeDesignationId { get; set; }
        public string EmployeeDesignation { get; set; }
        public int ProcessTypeId { get; set; }
    }
}
