/*
 * Data shapes for incident work: revisits of injured persons, the read-only view of a traffic
 * incident, report preparation with why-why analysis, counter-measures and documents, approval
 * stages, timelines, pending-task cards and field edit history. None of these types has behaviour.
 * View types such as TrafficIncidentInformation, TrafficRestAdvisedByDoctorSummary and
 * CounterMeasureView hold mostly preformatted strings. Editing types such as
 * TrafficReportPreparationDetails, TrafficCounterMeasure and SafetyIncidentLogInfo keep typed ids
 * and DateTime, DateOnly or nullable values. Child records of a report preparation link back
 * through RPId, and several pairs share an identical shape under different names, so moving data
 * between them means copying field by field.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.IncidentBE
{
    /// <summary>
    /// Identifies a log entry and a report and records who updated them and when. Both ids are
    /// non-nullable, so an unset one reads as 0.
    /// </summary>
    public class TrafficFinalSubmitDoctor
    {
        public long LogId { get; set; }
        public long ReportId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
    }
    /// <summary>
    /// Every id is nullable, so a missing employee, report or victim is null rather than 0.
    /// RevisitIsLeftOrg is the only plain int here and defaults to 0.
    /// </summary>
    public class FireRevisitInjuredPerson
    {
        public long? EmployeeId { get; set; }
        public long? ReportId { get; set; }
        public DateTime? RevisitResumeDutyDate { get; set; }
        public int RevisitIsLeftOrg { get; set; }
        public string RevisitFitnessStatement { get; set; }
        public string RevisitComment { get; set; }
        public int? NoOfRestDays { get; set; }
        public int? RevisitStatus { get; set; }
        public int? RevisitFitnessStatus { get; set; }
        public long? VictimDetailId { get; set; }
    }
    /// <summary>
    /// Same fields as FireRevisitInjuredPerson, except that ReportId is non-nullable. It adds
    /// OrganizationLeftDate, IsFatal and FatalRemark.
    /// </summary>
    public class TrafficRevisitInjuredPerson
    {
        public long? EmployeeId { get; set; }
        public long ReportId { get; set; }
        public DateTime? RevisitResumeDutyDate { get; set; }
        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 can be stored. Nothing here ties
        /// it to OrganizationLeftDate.
        /// </summary>
        public int RevisitIsLeftOrg { get; set; }
        public string RevisitFitnessStatement { get; set; }
        public string RevisitComment { get; set; }
        public int? NoOfRestDays { get; set; }
        public int? RevisitStatus { get; set; }
        public int? RevisitFitnessStatus { get; set; }
        public long? VictimDetailId { get; set; }
        public DateTime? OrganizationLeftDate { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemark { get; set; }
    }
    /// <summary>
    /// Aggregate for viewing one traffic incident: one header record plus lists of doctor
    /// summaries, gemba entries, victims, counter-measures and photographs. Each list is null until
    /// assigned.
    /// </summary>
    public class TrafficInspectionViewDetails
    {
        public TrafficIncidentInformation IncidentInfo { get; set; }
        public List<TrafficRestAdvisedByDoctorSummary> restAdvisedByDoctorSummaries { get; set; }
        public List<TrafficGembaDetail> gembaDetails { get; set; }
        public List<TrafficVictimDetails> VictimDetails { get; set; }
        /// <summary>
        /// Two non-SELVEVO victim lists sit side by side. This one holds display strings
        /// (IsRelatedValue, IsFatalValue); the next holds typed bool flags, an Id and a
        /// DisabilityLevelId.
        /// </summary>
        public List<TrafficNonSELVEVOVictimDetails> NonSELVEVOVictimDetails { get; set; }
        public List<TrafficNonSelvevoVictimDetail> trafficNonSelvevoVictimDetail { get; set; }
        public List<CounterMeasureView> CounterMeasures { get; set; }
        /// <summary>
        /// Photographs reuse TrafficInvestigationDocs, so each one also carries an int SourceType
        /// beside its name and URL.
        /// </summary>
        public List<TrafficInvestigationDocs> PhotographIllustration { get; set; }
    }
    public class TrafficIncidentInformation
    {
        public string Type { get; set; }
        public string ReportCode { get; set; }
        public string SiteName { get; set; }
        /// <summary>
        /// Date and day are strings already formatted for display, and nothing here parses them.
        /// </summary>
        public string IncidentDateTime { get; set; }
        public string Day { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string ShiftName { get; set; }
        public string ProcessName { get; set; }

        public string EquipmentName { get; set; }
        public string InjuryPhenomenaBasicDetails { get; set; }
        /// <summary>
        /// Only TripTypeId is nullable. TransportId, VehicleTypeId, VehicleRoleId and
        /// InjuredAssociateId read 0 when no value is supplied.
        /// </summary>
        public int? TripTypeId { get; set; }
        public int TransportId { get; set; }
        public int VehicleTypeId { get; set; }
        public int VehicleRoleId { get; set; }
        public int InjuredAssociateId { get; set; }
        public string LocationOfIncidentHappened { get; set; }
        public string SpecifyOtherModeofTransport { get; set; }
        public int NoofInjuredAssociates { get; set; }
        public int SpecifyNumber { get; set; }
        /// <summary>
        /// RankOfAccident is a long here, an int in TrafficReportPreparationDetails and a long? in
        /// SafetyIncidentLogInfo. Copying it between them needs an explicit cast or a null check,
        /// and narrowing a long to an int can overflow.
        /// </summary>
        public long RankOfAccident { get; set; }
        public string TripType { get; set; }
        public string TripSubType { get; set; }
        /// <summary>
        /// Cause and phenomenon arrive as text here, while TrafficReportPreparationDetails holds
        /// the same-named fields as long ids.
        /// </summary>
        public string InjuryCauseWise { get; set; }
        public string InjuryPhenomenonWise { get; set; }
        public string OtherInjuryPhenomenonWise { get; set; }
        public string WhatHappened { get; set; }
        public string What { get; set; }
        public string Who { get; set; }
        public string How { get; set; }
        public string EvidenceDoc { get; set; }
        public string ManagementApproveDoc { get; set; }
    }
    /// <summary>
    /// Every field is a string, counts, days and age included, so the record can be shown as is but
    /// must be parsed before any arithmetic.
    /// </summary>
    public class TrafficRestAdvisedByDoctorSummary
    {
        public string EmployeeName { get; set; }
        public string NoOfRestDays { get; set; }
        public string DisabilityGrade { get; set; }
        public string InjuryDetails { get; set; }
        public string InjuredBodyParts { get; set; }
        public string MedicalTreatmentDetails { get; set; }
        public string CommentByDoctor { get; set; }
        public string AbsentDays { get; set; }
        public string HealCompletelyDays { get; set; }
        public string OtherCompanyExperience { get; set; }
        public string SELVEVOJoiningDate { get; set; }
        public string SELVEVOExperience { get; set; }
        public string AffectedBodyParts { get; set; }
        public string Age { get; set; }
        public string Gender { get; set; }
    }
    public class TrafficGembaDetail
    {
        /// <summary>
        /// The ? annotations only have meaning where nullable reference checking is enabled. At run
        /// time, any string property in this file can be null.
        /// </summary>
        public string? Comment { get; set; }
        public string? Signature { get; set; }
    }
    /// <summary>
    /// Responsibility is a single employee id held as a non-null long, and every date is a string.
    /// Status, CMFeasibility, CounterMeasureStatus and ReviseDateCount are plain ints that default
    /// to 0.
    /// </summary>
    public class TrafficCounterMeasureModel
    {
        public string CounterMeasure { get; set; }
        public string TargetDate { get; set; }
        public long Responsibility { get; set; }
        public int Status { get; set; }
        public string CompletionDate { get; set; }
        public int CMFeasibility { get; set; }
        public string CMReviseDate { get; set; }
        public int CounterMeasureStatus { get; set; }
        public int ReviseDateCount { get; set; }
        public string Comment { get; set; }
        public string Employee { get; set; }
    }
    public class TrafficVictimDetails
    {
        public string EmployeeType { get; set; }
        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }
        public string VisitorName { get; set; }
        public string CompanyName { get; set; }
        public string SELVEVOPersonName { get; set; }
        public string Age { get; set; }
        public string Gender { get; set; }
    }
    public class TrafficNonSELVEVOVictimDetails
    {
        public string IsRelatedValue { get; set; }

        public string Relation { get; set; }
        public string Details { get; set; }
        public string DisabilityName { get; set; }
        public string IsFatalValue { get; set; }
    }

    public class TrafficNonSelvevoVictimDetail
    {
        public int Id { get; set; }
        public bool IsRelated { get; set; }
        public string Name { get; set; }
        public bool IsFatal { get; set; }
        public string Relation { get; set; }
        public string Details { get; set; }
        public int DisabilityLevelId { get; set; }
        public string DisabilityName { get; set; }
    }
    /// <summary>
    /// Display form of a counter-measure. ViewCounterMeasure further down has exactly the same
    /// properties but is a separate type, so one cannot be assigned to the other.
    /// </summary>
    public class CounterMeasureView
    {
        /// <summary>
        /// CMId is a nullable long here but a string in TrafficAccidentPreventionMeasure, so moving
        /// it between the two needs a conversion.
        /// </summary>
        public long? CMId { get; set; }
        public string CounterMeasure { get; set; }
        public string TargetDate { get; set; }

        public string ResponsibleName { get; set; }
        public string ResponsibleCode { get; set; }
        public string FeasibilityStatus { get; set; }
        public string CompletionDate { get; set; }
        public string CMStatus { get; set; }
        public string RevisedDate { get; set; }
        /// <summary>
        /// Nullable, so an absent count is null rather than 0.
        /// </summary>
        public int? ReviseDateCount { get; set; }
        public string Comment { get; set; }
        public string EvidenceDoc { get; set; }
    }
    /// <summary>
    /// Editable form of a report preparation, keyed by RPId and linked to its report through
    /// ReportId. Its child lists (why-why rows, counter-measures, prevention measures and
    /// documents) are null until assigned, and most of the records they hold carry an RPId of their
    /// own.
    /// </summary>
    public class TrafficReportPreparationDetails
    {
        public long RPId { get; set; }
        public string AccidentName { get; set; }
        public long IncidentCategory { get; set; }
        /// <summary>
        /// Held as long ids, unlike the same-named text fields in TrafficIncidentInformation and
        /// SafetyOccupational.
        /// </summary>
        public long InjuryCauseWise { get; set; }
        public long InjuryPhenomenonWise { get; set; }
        public string InjuryPhenomenonWiseExplain { get; set; }
        public string OcEventWhat { get; set; }
        public string OcEventHow { get; set; }
        public string OcEventWho { get; set; }
        public string? OcEventWhatHappened { get; set; }
        /// <summary>
        /// Each assessment has a nullable bool, a DateOnly? date and an in-charge string. The
        /// in-charge name and code are held separately further down.
        /// </summary>
        public bool? PARiskAssessed { get; set; }
        /// <summary>
        /// DateOnly carries no time of day. ConductedOn, by contrast, is a DateTime?, so the two
        /// kinds of date are not directly assignable.
        /// </summary>
        public DateOnly? PARiskAssessedConductOn { get; set; }
        public string PARiskAssessedIncharge { get; set; }
        public bool? RiskAssessed { get; set; }
        public DateOnly? RiskAssessedConductOn { get; set; }
        public string RiskAssessedIncharge { get; set; }
        public int? ControlNo { get; set; }
        public DateOnly? RevisionDate { get; set; }
        public string OEDetails { get; set; }
        public string RiskDescription { get; set; }
        public string RDRiskLevel { get; set; }
        public string ActionContent { get; set; }
        public string ACRiskLevel { get; set; }
        public DateTime? ConductedOn { get; set; }
        public string InCharge { get; set; }
        public string ConfirmBy { get; set; }
        public bool InDraft { get; set; }
        /// <summary>
        /// The created and updated stamps are non-nullable DateTime, so unset ones read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public long ReportId { get; set; }
        public int RankOfAccident { get; set; }
        public string PARiskAssessedInchargeName { get; set; }
        public string PARiskAssessedInchargeCode { get; set; }
        public string RiskAssessedInchargeName { get; set; }
        public string RiskAssessedInchargeCode { get; set; }
        public string InChargeName { get; set; }
        public string InChargeCode { get; set; }
        public string ConfirmByCode { get; set; }
        public string ConfirmByName { get; set; }
        public bool IsPointImplemented { get; set; }
        public int Status { get; set; }
        public List<TrafficWhyWhyAnalysis> WhyWhyAnalysis { get; set; }
        public List<TrafficCounterMeasure> TrafficCounterMeasure { get; set; }
        public List<TrafficInvestigationDocs> TrafficReportPreparationDocs { get; set; }
        public List<TrafficAccidentPreventionMeasure> AccidentPreventionMeasure { get; set; }
        public List<RiskAssessmentDocs> RiskAssessmentDocs { get; set; }
        public List<TrafficManagementApprovedReportDocs> ManagementApprovedReportDocs { get; set; }
    }

    /// <summary>
    /// Four fixed why steps leading to RootCause. WhyWhyAnalysis below has the identical shape
    /// under another name.
    /// </summary>
    public class TrafficWhyWhyAnalysis
    {
        public long Id { get; set; }
        public long RPId { get; set; }
        public int IssueType { get; set; }
        public int MeasureType { get; set; }
        public string MentionIssue { get; set; }
        public string Step1Why { get; set; }
        public string Step2Why { get; set; }
        public string Step3Why { get; set; }

        public string Step4Why { get; set; }

        public string RootCause { get; set; }
    }

    /// <summary>
    /// Typed counterpart of the counter-measure view. Dates are DateTime? and responsibility ids
    /// are long?, each paired with an employee name and code. Applicable areas have their own
    /// target date and responsible employee.
    /// </summary>
    public class TrafficCounterMeasure
    {
        public long Id { get; set; }
        public long RPId { get; set; }

        public string CounterMeasure { get; set; }

        public DateTime? TargetDate { get; set; }

        public long? Responsibility { get; set; }

        public int? Status { get; set; }
        public DateTime? CompletionDate { get; set; }
        public string ApplicableAreas { get; set; }
        public DateTime? AppAreasTargetDate { get; set; }

        public long? AppAreasResponsibility { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string AppEmployeeName { get; set; }
        public string AppEmployeeCode { get; set; }

        public int? CounterMeasureStatus { get; set; }
    }

    /// <summary>
    /// Unlike the other document types here, this one has no RPId. SourceType is a plain int that
    /// defaults to 0.
    /// </summary>
    public class TrafficInvestigationDocs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public int SourceType { get; set; }
    }

    /// <summary>
    /// Mixes non-null and nullable status ints: CMStatus reads 0 when unset, while
    /// CounterMeasureStatus reads null.
    /// </summary>
    public class TrafficAccidentPreventionMeasure
    {
        public long Id { get; set; }
        public long RPId { get; set; }
        public int CategoryId { get; set; }
        public string MeasuresAgainstRootCause { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
        /// <summary>
        /// A non-null long, so an unassigned measure reads as 0.
        /// </summary>
        public long EmployeeInCharge { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string? Remarks { get; set; }
        public int CMStatus { get; set; }
        public int? CounterMeasureStatus { get; set; }
        public string CMId { get; set; }
        public DateTime? CompletionDate { get; set; }
    }
    /// <summary>
    /// Every field is nullable, Id included, so any of them can be left null.
    /// </summary>
    public class RiskAssessmentDocs
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public long? RPId { get; set; }
        public int? RiskAssessmentType { get; set; }

    }
    /// <summary>
    /// Same four properties as ManagementApprovedReportDocs below, but the two are distinct types.
    /// </summary>
    public class TrafficManagementApprovedReportDocs
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public long? RPId { get; set; }
    }
    /// <summary>
    /// One row per approval stage, identical in shape to GetOccupationalApproverEmployee.
    /// CompletedDate is text here, while GetOccupationalApproverComment keeps it as DateTime?.
    /// </summary>
    public class GetTrafficApproverEmployee
    {
        /// <summary>
        /// Spelt StageID here but StageId in GetOccupationalApproverComment, which matters wherever
        /// names are matched case-sensitively.
        /// </summary>
        public long StageID { get; set; }
        public string StageName { get; set; }
        public int RecordOrder { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string LoginTitle { get; set; }
        public string DepartmentName { get; set; }
        public string Comment { get; set; }
        public string CompletedDate { get; set; }
        public int? Status { get; set; }
    }
    public class GetOccupationalApproverEmployee
    {
        public long StageID { get; set; }
        public string StageName { get; set; }
        public int RecordOrder { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string LoginTitle { get; set; }
        public string DepartmentName { get; set; }
        public string Comment { get; set; }
        public string CompletedDate { get; set; }
        public int? Status { get; set; }
    }
    public class GetOccupationalApproverComment
    {
        public long StageId { get; set; }
        public string Comment { get; set; }
        public DateTime? CompletedDate { get; set; }
        public int? Status { get; set; }
        public string EmployeeName { get; set; }
    }
    public class EmpAuthorityList
    {
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string Department { get; set; }
    }
    public class OccupationalAuthorityViewData
    {
        public long Id { get; set; }
        public string Comment { get; set; }
        public string AcknowledgeBy { get; set; }
        public long PartialViewId { set; get; }
        /// <summary>
        /// A Boolean, not a number as in DeleteFIRByDoctor. Status below is a string.
        /// </summary>
        public Boolean ActionId { set; get; }
        public long RPId { get; set; }
        public long LogId { set; get; }
        /// <summary>
        /// A non-null DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CompleteDate { set; get; }
        public string Status { set; get; }
    }
    /// <summary>
    /// Read form of an occupational report. Nearly every field is a string ready for display,
    /// including yes/no answers such as IsRepeatCase and the date in DateOfSOP.
    /// </summary>
    public class SafetyOccupational
    {
        public long RPId { get; set; }
        public string ReportCode { get; set; }
        public string AccidentName { get; set; }
        public string NatureOfWorkName { get; set; }
        public string NatureofWorkExplain { get; set; }
        public string TypeOfWorkName { get; set; }
        public string TypeofWorkExplain { get; set; }
        public string InjuryCauseWise { get; set; }
        public string InjuryPhenomenonWise { get; set; }

        public string IsProcessFollowedByAssociate { get; set; }
        public string ProcessName { get; set; }
        public string EquipmentName { get; set; }
        public string IsProcessDefineInOPS { get; set; }
        public string DateOfSOP { get; set; }
        public string InjuryDetails { get; set; }
        public string IsRepeatCase { get; set; }

        public string OcEventWhat { get; set; }
        public string OcEventHow { get; set; }
        public string OcEventWho { get; set; }
        public string OcEventWhatHappened { get; set; }
        public string COAManagement { get; set; }
        public string COAPhysicalEquipment { get; set; }
        public string COAOperator { get; set; }
        public string COAEnvironment { get; set; }

        public List<ManagementApprovedReportDocs> ManagementApprovedReportDocs { get; set; }
        /// <summary>
        /// Uses InvestigationDocs rather than TrafficInvestigationDocs.
        /// </summary>
        public List<InvestigationDocs> ReportPreparationDocs { get; set; }
    }
    public class ManagementApprovedReportDocs
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public long? RPId { get; set; }
    }
    /// <summary>
    /// One timeline entry. CompletedDate is non-null, while EmployeeId and IsActiveUser are
    /// nullable, so an entry can exist without a linked user.
    /// </summary>
    public class SafetyLogTimeLine
    {
        public DateTime CompletedDate { get; set; }
        public string Action { get; set; }
        public string StageName { get; set; }
        public string UserName { get; set; }
        public string Suggestion { get; set; }
        public string Comment { get; set; }
        public long? EmployeeId { get; set; }
        public bool? IsActiveUser { get; set; }
    }
    public class WhyWhyAnalysis
    {
        public long Id { get; set; }
        public long RPId { get; set; }
        public int IssueType { get; set; }
        public int MeasureType { get; set; }
        public string MentionIssue { get; set; }
        public string Step1Why { get; set; }
        public string Step2Why { get; set; }
        public string Step3Why { get; set; }
        public string Step4Why { get; set; }
        public string RootCause { get; set; }
    }
    public class ViewCounterMeasure
    {
        public long? CMId { get; set; }
        public string CounterMeasure { get; set; }
        public string TargetDate { get; set; }
        public string ResponsibleName { get; set; }
        public string ResponsibleCode { get; set; }
        public string FeasibilityStatus { get; set; }
        public string CompletionDate { get; set; }
        public string CMStatus { get; set; }
        public string RevisedDate { get; set; }
        public int? ReviseDateCount { get; set; }
        public string Comment { get; set; }
        public string EvidenceDoc { get; set; }
    }
    public class StageDetails
    {
        public string Stage { get; set; }
        public string Responsible { get; set; }
        public string Status { get; set; }
        public string ActionDateTime { get; set; }
    }
    /// <summary>
    /// A card groups pendingTask rows under one header and TypeId, and tasks is null until
    /// assigned.
    /// </summary>
    public class pendingCard
    {
        public int TypeId { get; set; }
        public string HeaderName { get; set; }
        public List<pendingTask> tasks { get; set; }
    }
    public class pendingTask
    {
        /// <summary>
        /// Each task holds a count, a display name, an int type and a link string.
        /// </summary>
        public int Count { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public string Link { get; set; }
    }
    /// <summary>
    /// One field-level change. The field name and old/new values are nullable-annotated strings,
    /// and who and when are plain strings.
    /// </summary>
    public class EditFieldHistory
    {
        public string? FieldName { get; set; }
        public string? OldValue { get; set; }
        public string? NewValue { get; set; }
        public string UpdatedBy { get; set; }
        public string UpdatedDate { get; set; }
    }
    /// <summary>
    /// Row shape of an incident log. Id, IncidentTypeId and PlantId are non-null longs, while the
    /// dates, UpdatedUserId, LocationId, RankOfAccident and ConcernAreaEmployeeId are nullable.
    /// </summary>
    public class SafetyIncidentLogInfo
    {
        public long Id { get; set; }
        public long IncidentTypeId { get; set; }
        public long PlantId { get; set; }
        public DateTime? IncidentDateTime { get; set; }
        public string Location { get; set; }
        public int ShiftId { get; set; }
        public int ClassifyEmployeeTypeId { get; set; }
        public string ProcessName { get; set; }
        public string EquipmentName { get; set; }
        public string InjuryPhenomenaBasicDetails { get; set; }
        public bool InDraft { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public long? UpdatedUserId { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// LocationId is an int? but SubLocationId is a non-null long, so the sub-location reads 0
        /// when unset, even if LocationId is null.
        /// </summary>
        public int? LocationId { get; set; }
        public long SubLocationId { get; set; }
        public string ReportCode { get; set; }
        public long? RankOfAccident { get; set; }
        public string SiteFullPath { get; set; }
        public string IncidentFullPath { get; set; }
        public long? ConcernAreaEmployeeId { get; set; }
    }
    /// <summary>
    /// Carries only a report id, an int ActionId and a free-text comment.
    /// </summary>
    public class DeleteFIRByDoctor
    {
        public long ReportId { get; set; }
        public int ActionId { get; set; }
        public string ApprovalComment { get; set; }
    }
}
