/*
 * Declares the data shapes used for incident listing and follow-up. These are the wide
 * IncidentListing record, a configurable grid field that carries dropdown choices as ASP.NET Core
 * SelectListItem entries, per-victim rows, doctor rest-advice records with their documents, and
 * root-cause and revisit inputs. InspectionViewDetails bundles an IncidentInformation header with
 * lists of rest-advice summaries, gemba rows, victims and countermeasures into one object for a
 * view. Several types are near-copies of one another, such as EmpList and TrafficEmpList,
 * RestAdvisedByDoc and TrafficRestAdvisedByDoc, and DoctorDocs and FireDoctorDocs, and a change to
 * one is not carried to its twin. No type here has a constructor, so every List property starts as
 * null.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.Safety.IncidentBE
{
    /// <summary>
    /// DataModel to represent the IncidentListing table
    /// </summary>
    public class IncidentListing
    {

        #region Primitive Properties


        /// <summary>
        /// Primary key. Database column: Id.
        /// </summary>
        public System.Int64 Id
        {
            get;
            set;
        }

        
        /// <summary>
        /// Like every Int64 id in this class, it is zero until assigned, so an unassigned key looks
        /// the same as a stored zero.
        /// </summary>
        public System.Int64 ExaminationId
        {
            get;
            set;
        }
        /// <summary>
        /// EmployeeId is a non-nullable Int64 here, while EmpList and RestAdvisedByDoc use long?
        /// for the same name. Copying from those into this class needs a value chosen for null.
        /// </summary>
        public System.Int64 EmployeeId
        {
            get;
            set;
        }
        public System.Int64 SourceId
        {
            get;
            set;
        }

        public System.Int64 IncidentId
        {
            get;
            set;
        }




        /// <summary>
        /// Database column: CreatedUserId, Default: ;(System.Int64)
        /// </summary>
        public System.Int64 CreatedUserId
        {
            get;
            set;
        }



        /// <summary>
        /// Database column: UpdatedUserId, Default: ;(System.Int64)
        /// </summary>
        public System.Int64 UpdatedUserId
        {
            get;
            set;
        }


        /// <summary>
        /// AcidentLogId is held apart from LogId further down, and the class does not link the two.
        /// Each has to be set on its own.
        /// </summary>
        public System.Int64 AcidentLogId { get; set; }


        /// <summary>
        /// UserId is a separate value from CreatedUserId and UpdatedUserId, and nothing here copies
        /// one into another.
        /// </summary>
        public System.Int64 UserId { get; set; }
        /// <summary>
        /// Database column: ReferenceOtherId, Default: ;(System.Int64)
        /// </summary>
        public System.Int64 ReferenceOtherId
        {
            get;
            set;
        }

        /// <summary>
        /// Database column: ReferenceCode, Default: ;(System.String)
        /// </summary>
        public System.String ReferenceCode
        {
            get;
            set;
        }
        /// <summary>
        /// ReferenceName sits beside ReferenceCode and ReferenceOtherId, and this class does not
        /// keep the three in step.
        /// </summary>
        public System.String ReferenceName
        {
            get;
            set;
        }
        /// <summary>
        /// Database column: InjuryConfirmedById, Default: ;(System.Int64)
        /// </summary>
        public System.Int64 InjuryConfirmedById
        {
            get;
            set;
        }

        /// <summary>
        /// The confirmer's name and mail id are set separately from InjuryConfirmedById, so they
        /// hold only what the caller put in.
        /// </summary>
        public System.String InjuryConfirmedByName
        {
            get;
            set;
        }
        public System.String InjuryConfirmedMailId
        {
            get;
            set;
        }


        /// <summary>
        /// Database column: IncidentDate, Default: ;(System.DateTime)
        /// </summary>
        public System.DateTime IncidentDate
        {
            get;
            set;
        }

        /// <summary>
        /// Database column: ReportingDate, Default: ;(System.DateTime)
        /// </summary>
        public System.DateTime ReportingDate
        {
            get;
            set;
        }
        /// <summary>
        /// FromDate and ToDate are non-nullable, so an unset bound reads DateTime.MinValue. Nothing
        /// here checks that FromDate is on or before ToDate.
        /// </summary>
        public System.DateTime FromDate
        {
            get;
            set;
        }

        public System.DateTime ToDate
        {
            get;
            set;
        }

        /// <summary>
        /// Only the date part of the follow-up is a DateTime. Its time lives in the text property
        /// FollowUpTime further down, and the two are not combined here.
        /// </summary>
        public System.DateTime FollowUpDate
        {
            get; set;
        }

        /// <summary>
        /// Database column: CreatedDateTime, Default: ;(System.DateTime)
        /// </summary>
        public System.DateTime CreatedDateTime
        {
            get;
            set;
        }



        /// <summary>
        /// Database column: UpdatedDateTime, Default: ;(System.DateTime)
        /// </summary>
        public System.DateTime UpdatedDateTime
        {
            get;
            set;
        }



        /// <summary>
        /// Database column: IncidentTime, Default: ;(System.String)
        /// </summary>
        public System.String IncidentTime
        {
            get;
            set;
        }
        /// <summary>
        /// Incident and reporting times are strings held apart from IncidentDate and ReportingDate.
        /// The nullable IncidentDateTime further down is a separate value and is not computed from
        /// them.
        /// </summary>
        public System.String ReportingTime
        {
            get;
            set;
        }

        public System.String PlaceofIncident
        {
            get;
            set;
        }

        public System.String IncidentRemark
        {
            get;
            set;
        }
        public System.String NatureAndExtant
        {
            get;set;
        }
        public System.String TreatmentRemark
        {
            get;
            set;
        }

        public System.String InjuredPersonsDepartment
        {
            get;
            set;
        }

        /// <summary>
        /// Database column: OrgId, Default: ;(System.Int32)
        /// </summary>
        public System.Int32 OrgId
        {
            get;
            set;
        }


        /// <summary>
        /// Database column: TransportationToOhcId, Default: ;(System.Int32)
        /// </summary>
        public System.Int32 TransportationToOhcId
        {
            get;
            set;
        }
        /// <summary>
        /// TransportationToOhcId and TransportationFromOhcId are independent Int32 codes, and zero
        /// is their unset value.
        /// </summary>
        public System.Int32 TransportationFromOhcId
        {
            get;
            set;
        }
        /// <summary>
        /// CauseId and CauseTypeId are stored independently, and this class does not check that the
        /// cause belongs to the cause type.
        /// </summary>
        public System.Int32 CauseId
        {

            get;
            set;
        }
        public System.Int32 CauseTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// BodyPartId holds one body part as an int, while BodyPartIds beside it is text. Several
        /// parts can be carried as one string, but the class defines no separator or parsing for
        /// it.
        /// </summary>
        public System.Int32 BodyPartId
        {
            get;
            set;
        }
        public string BodyPartIds
        {
            get;
            set;
        }
        public System.Int32 BodySideId
        {

            get;
            set;
        }
        public System.Int32 IncidentTypeId
        {

            get;
            set;
        }
        public System.Int32 LegalPointId
        {

            get;
            set;
        }
        public System.Int32 ShiftId
        {
            get;
            set;
        }
        public System.Int32 FurtherActionId
        {
            get;
            set;
        }


        public System.Int32 SourceTypeId
        {
            get;
            set;
        }


        /// <summary>
        /// Database column: PatientConditionId, Default: ;(System.Int32)
        /// </summary>
        public System.Int32 PatientConditionId
        {

            get;
            set;
        }

        /// <summary>
        /// Database column: StoreLocationId, Default: ;(System.Int32)
        /// </summary>
        public System.Int32 StoreLocationId
        {

            get;
            set;
        }
        /// <summary>
        /// EmployeeStoreLocationId is stored independently of StoreLocationId, so the two location
        /// ids on one row can differ.
        /// </summary>
        public System.Int32 EmployeeStoreLocationId { get; set; }

        /// <summary>
        /// TreatmentType is an Int32 code, unlike the text members in this class that end in Type,
        /// such as IncidentType and ParticipantType.
        /// </summary>
        public System.Int32 TreatmentType
        {
            get;
            set;
        }

        public System.Int32 ParticipantSourceTypeId
        {

            get;
            set;
        }

        /// <summary>
        /// Database column: IsPPEUsed, Default: false;(System.Boolean)
        /// </summary>
        public System.Boolean IsPPEUsed
        {

            get;
            set;
        }

        /// <summary>
        /// Database column: IsAvoidedByPPE, Default: false;(System.Boolean)
        /// </summary>
        public System.Boolean IsAvoidedByPPE
        {
            get;
            set;
        }

        /// <summary>
        /// Database column: IsRedirect, Default: false;(System.Boolean)
        /// </summary>
        public System.Boolean IsRedirect
        {
            get;
            set;
        }
        /// <summary>
        /// PendingFitness and IsFit further down are separate bools, so a row can carry any
        /// combination of the two.
        /// </summary>
        public bool PendingFitness
        {
            get;
            set;
        }
        /// <summary>
        /// Database column: IsCustomLog, Default: false;(System.Boolean)
        /// </summary>
        public System.Boolean IsCustomLog
        {
            get;
            set;
        }
        
        #endregion Primitive Properties

        #region Code Not Generated - Composite Properties

        /// <summary>
        /// This name sits beside IncidentTypeId. Likewise, FurtherActionTitle, ParticipantType and
        /// LogStatus sit beside their ids, and none of these names is derived from its id in this
        /// class.
        /// </summary>
        public string IncidentType
        {

            get;
            set;
        }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Text counterpart to FollowUpDate, with no format enforced here.
        /// </summary>
        public string FollowUpTime
        {
            get;
            set;
        }
        public string ConsultingDoctor
        {
            get;
            set;
        }
        public string Address
                 {
            get;
            set;
        }
        public string MobileNo
        {
            get;
            set;
        }
        public string PresentFindings
        {
            get;
            set;
        }
        public string LineOfTreatment
        {
            get;
            set;
        }
        /// <summary>
        /// TimeToResume is free text, so it is not a date or duration that code can compare.
        /// </summary>
        public string TimeToResume
        {
            get;
            set;
        }
        public string Remark
        {
            get;
            set;
        }

        public string FurtherActionTitle
        {
            get;
            set;
        }

        public string ActivityWAccident
        {
            get; set;
        }
        public System.Int32 EmployeeCompanyId
        {

            get;
            set;
        }
        /// <summary>
        /// Database column: ParticipantTypeId, Default: ;(System.Int32)
        /// </summary>
        public System.Int32 ParticipantTypeId
        {

            get;
            set;
        }

        public string ParticipantType
        {

            get;
            set;
        }
        /// <summary>
        /// ExaminationNumber is text held apart from the numeric ExaminationId, and the class does
        /// not derive one from the other.
        /// </summary>
        public String ExaminationNumber
        {
            get;
            set;
        }
        public System.Int32 LogStatusId
        {
            get;
            set;
        }

        public string LogStatus
        { get; set; }
        public bool IsFit { get; set; }
        public bool IsFIRCreated { get; set; }
        public string SiteFullPath { get; set; }
        public System.Int64 PlantId { get; set; }
        /// <summary>
        /// IncidentDateTime is nullable, unlike IncidentDate, so null means unset here instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? IncidentDateTime { get; set; }
        public string ReportCode { get; set; }
        public System.Int64 LogId { get; set; }
        public System.Int64 ReportId { get; set; }
        /// <summary>
        /// PartialViewId and PartialViewName are set separately, and nothing here keeps the name
        /// matching the id.
        /// </summary>
        public int PartialViewId { get; set; }
        public int Status { get; set; }
        public string PartialViewName { get; set; }
        public int RoleId { get; set; }
        /// <summary>
        /// EncodedId is a text form of an id held beside the numeric ids. This class neither
        /// encodes nor decodes it.
        /// </summary>
        public string EncodedId { get; set; }
        public string CurrentStageName { get; set; }
        public int RestAdviseStatus { get; set; }
        public int RevisitStatus { get; set; }
        /// <summary>
        /// IsReportPrepDone is an int rather than a bool, so it can hold values other than 0 and 1.
        /// Status, RestAdviseStatus and RevisitStatus are also plain ints with no range checked.
        /// </summary>
        public int IsReportPrepDone { get; set; }
        /// <summary>
        /// This list is null until assigned, and enumerating it before then throws
        /// NullReferenceException.
        /// </summary>
        public List<InjuryListingGridModel> InjuryListingGridModel { get; set; }
        #endregion Code Not Generated - Composite Properties


    }
    /// <summary>
    /// Describes one configurable field in the injury grid: its remark text, type id, group, sort
    /// order, whether it is mandatory, its stored option list and the user's answer. The list of
    /// choices and the user's selection are both kept as text. ddlFieldList holds SelectListItem
    /// entries for rendering, and this class does not build them from FieldList.
    /// </summary>
    public class InjuryListingGridModel
    {
        public int Id { get; set; }
        public string FieldRemark { get; set; }
        public int FieldTypeId { get; set; }
        public string FieldList { get; set; }      // Dropdown values from DB
        public string FieldListText { get; set; }      // Dropdown values from DB
        public bool IsFieldMandatory { get; set; }
        public string FieldGroup { get; set; }
        /// <summary>
        /// FieldOrder is a plain int sort key, and nothing here makes it unique within a FieldGroup
        /// or sorts the fields.
        /// </summary>
        public int FieldOrder { get; set; }
        public string IncidentFieldResponse { get; set; }  // User selected value
        public string FieldListId { get; set; }  // User selected value
        /// <summary>
        /// ddlFieldList is null until assigned. ASP.NET Core rendering reads each entry's Value and
        /// Text, and Selected marks the preselected one.
        /// </summary>
        public List<SelectListItem> ddlFieldList { get; set; }

    }
    /// <summary>
    /// Holds one injured-person row of a report. EmployeeId and SELVEVOContactPersonId are
    /// nullable, unlike VictimDetailId, so a row can lack either while still naming its
    /// victim-detail record. Status is text here, whereas IncidentListing.Status is an int.
    /// </summary>
    public class EmpList
    {
        public Int64 Id { get; set; }
        public long? EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string IncidentType { get; set; }
        public string SiteName { get; set; }
        public string ReportCode { get; set; }
        public string Status { get; set; }
        public bool InDraft { get; set; }
        public int RevisitStatus { get; set; }
        public long VictimDetailId { get; set; }
        public string EmployeeType { get; set; }
        public string VisitorName { get; set; }
        public string CompanyName { get; set; }
        public long? SELVEVOContactPersonId { get; set; }
        public string SELVEVOPersonName { get; set; }
        /// <summary>
        /// The nullable ints from here on tell an unset value, null, apart from a real zero. For
        /// example, NoOfRestDays null differs from NoOfRestDays 0.
        /// </summary>
        public int? HouseManagement { get; set; }
        public int? OutHouseFormStatus { get; set; }
        public int? NoOfRestDays { get; set; }
        public int? RevisitIsLeftOrg { get; set; }
        public int? RevisitFitnessStatus { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemarks { get; set; }
    }
    /// <summary>
    /// Holds a doctor's rest advice for one victim, keyed by VictimDetailId and ReportId. It
    /// includes injury codes, rest days, treatment and comment text, a fatality flag and attached
    /// documents. NoOfRestDays is a non-nullable int here, so a missing value reads zero, while
    /// EmpList keeps it nullable. InvestigationDocs is null until assigned.
    /// </summary>
    public class RestAdvisedByDoc
    {
        public long Id { get; set; }
        public long? EmployeeId { get; set; }
        public long VictimDetailId { get; set; }
        public long ReportId { get; set; }
        public int InjuryManagementId { get; set; }
        public int? OutHouseFormStatus { get; set; }
        public string InjurySummary { get; set; }
        public int InjuryAt { get; set; }
        public int InjuryClassification { get; set; }
        public int NoOfRestDays { get; set; }
        public long RankOfAccident { get; set; }
        public string InjuryDetails { get; set; }
        public string InjuredBodyParts { get; set; }
        public string MedicalTreatmentDetails { get; set; }
        public string CommentByDoctor { get; set; }
        public bool InfoConfirmByCMO { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public bool InDraft { get; set; }
        public string AffectedBodyParts { get; set; }
        public int DisabilityLevelId { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemarks { get; set; }
        public List<DoctorDocs> InvestigationDocs { get; set; }
    }
    /// <summary>
    /// Holds one uploaded file for a victim, with a display Name and FileUrl and tied back through
    /// VictimDetailId. It has the same members as FireDoctorDocs but is a separate type.
    /// </summary>
    public class DoctorDocs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public long VictimDetailId { get; set; }
    }
    /// <summary>
    /// Carries a log and report pair with the updating user and time. ActionId is an int code whose
    /// values are not defined in this class.
    /// </summary>
    public class FinalSubmitDoctor
    {
        public long LogId { get; set; }
        public long ReportId { get; set; }       
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public int ActionId { get; set; }
    }
    /// <summary>
    /// Groups one incident's header with its related lists for a single view. Every member starts
    /// null, so a consumer has to check each list before enumerating it.
    /// </summary>
    public class InspectionViewDetails
    {
        public IncidentInformation IncidentInfo { get; set; }
        public List<RestAdvisedByDoctorSummary> restAdvisedByDoctorSummaries { get; set; }
        public List<GembaDetail> gembaDetails { get; set; }
        public List<VictimDetail> VictimDetails { get; set; }
        public List<ViewCounterMeasure> CounterMeasures { get; set; }
    }
    /// <summary>
    /// Holds the view header, nearly all as text. IncidentDateTime and Day are strings rather than
    /// DateTime, so whatever fills them fixes their format. ShiftId is the only numeric member.
    /// </summary>
    public class IncidentInformation
    {
        public string Type { get; set; }
        public string SiteName { get; set; }
        public string IncidentDateTime { get; set; }
        public string Day { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string ShiftName { get; set; }
        public string ProcessName { get; set; }
        public string EquipmentName { get; set; }
        public string InjuryPhenomenaBasicDetails { get; set; }
        public string ReceivedBackComment { get; set; }
        public int ShiftId { get; set; }
        public string RequestComment {  get; set; }
        public string RequestedBy {  get; set; }
    }
    /// <summary>
    /// Display counterpart to RestAdvisedByDoc, with added experience, joining, age, gender and
    /// fatality columns. Every member, including NoOfRestDays and Age, is a string, so values
    /// cannot be summed or compared as numbers without parsing.
    /// </summary>
    public class RestAdvisedByDoctorSummary
    {
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeType { get; set; }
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
        public string WorkStationExperience { get; set; }
        public string AffectedBodyParts { get; set; }
        public string Age { get; set; }
        public string Gender { get; set; }
        public string Fatal { get; set; }
        public string SELVEVOCode { get; set; }
        public string SELVEVOPersonName { get; set; }
    }
    /// <summary>
    /// Carries only the three text columns of a gemba row. GenbaDetailsList below has the same
    /// three and adds GembaBy and GembaId.
    /// </summary>
    public class GembaDetail
    {
        public string RootCause { get; set; }
        public string Countermeasures { get; set; }
        public string Signature { get; set; }
    }
    public class VictimDetail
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
    /// <summary>
    /// Gathers everything recorded in one report's gemba step: the rows in genbaDetailsList, fields
    /// prefixed RA, government-report fields and injury codes. The list is null until assigned.
    /// ReportedToGovernmet is a non-nullable int here while RootCauseModel.ReportedToGovernment is
    /// int?, so moving that value across needs a choice for null.
    /// </summary>
    public class GenbaAllDetails
    {
        public List<GenbaDetailsList> genbaDetailsList { get; set; }
        public int ReportedToGovernmet { get; set; }
        public bool? ConfirmationOfRepeatAccidentByPlantSafety { get; set; }
        public DateTime? RADate { get; set; }
        public string RAEquipmentProcessNameNo { get; set; }
        public string RAIncidentDepartment { get; set; }
        public string RALocation { get; set; }
        public string RepeatAccidentDescription { get; set; }
        public int? InjuryAt { get; set; }
        public int? InjuryClassfication { get; set; }
        public int? NoOfRestDays { get; set; }
        public string GovermentReportRemarks { get; set; }
        public int? InjuryCauseWise { get; set; }
    }
    public class GenbaDetailsList
    {
        public string RootCause { get; set; }
        public string Countermeasures { get; set; }
        public string Signature { get; set; }
        public long GembaBy { get; set; }
        public long GembaId { get; set; }
    }
    /// <summary>
    /// Pairs the two injury codes as non-nullable ints. The spellings InjuryAt and
    /// InjuryClassfication match GenbaAllDetails but not RootCauseModel, which uses IncidentAt and
    /// InjuryClassification. Mapping by member name therefore will not pair those.
    /// </summary>
    public class InjuryAtAndClassification
    {
        public int InjuryAt { get; set; }
        public int InjuryClassfication { get; set; }
    }
    /// <summary>
    /// Holds the input for a report's root cause and countermeasures. It also carries
    /// repeat-accident fields, government-report fields, authority signature, audit stamps, and the
    /// ActionId, SendBackStage and SendBackComment values. Id is long?, unlike the non-nullable ids
    /// elsewhere in this file. Most codes and dates are nullable, so unset reads as null rather
    /// than zero.
    /// </summary>
    public class RootCauseModel
    {
        public long? Id { get; set; }
        public string RootCause { get; set; }
        public string Countermeasures { get; set; }
        public string Signature { get; set; }
        public long GembaBy { get; set; }
        public long ReportId { get; set; }
        public long LogId { get; set; }
        public int? IncidentAt { get; set; }
        public int? InjuryClassification { get; set; }
        public int? ReportedToGovernment { get; set; }
        public int? InjuryCauseWise { get; set; }
        public long ReportHandlerId { get; set; }
        public bool? ConfirmationOfRepeatAccidentByPlantSafety { get; set; }
        public DateTime? RADate { get; set; }
        public string RAEquipmentProcessNameNo { get; set; }
        public string RAIncidentDepartment { get; set; }
        public string RALocation { get; set; }
        public string RepeatAccidentDescription { get; set; }
        public string GovermentReportRemarks { get; set; }
        public DateTime? CreatedByDateTime { get; set; }
        public DateTime? UpdatedByDateTime { get; set; }
        public string AuthoritySignature { get; set; }
        public long? CreatedByUserId { get; set; }
        public long? UpdatedByUserId { get; set; }
        public int ActionId { get; set; }
        public int SendBackStage { get; set; }
        public string SendBackComment { get; set; }
        public List<InvestigationDocs> InvestigationDocs { get; set; }
    }
    /// <summary>
    /// Unlike DoctorDocs, it has SourceType instead of VictimDetailId, so a document in this shape
    /// is not tied to a victim.
    /// </summary>
    public class InvestigationDocs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public int SourceType { get; set; }
    }
    /// <summary>
    /// Every member is nullable, so an empty entry has null date, rest days and remarks rather than
    /// zeros or DateTime.MinValue.
    /// </summary>
    public class RevisitUnfitLog
    {
        public DateTime? RevisitDateTime { get; set; }
        public int? AdditionalNoOfRestDays { get; set; }
        public string Remarks { get; set; }
    }
    /// <summary>
    /// Holds the revisit result for one person in a report. RevisitIsLeftOrg is a non-nullable int
    /// while RevisitLeftOrgDate is nullable, and nothing here ties the date to the flag.
    /// FatalRemark is singular here but FatalRemarks in EmpList, so mapping by name will not pair
    /// them.
    /// </summary>
    public class RevisitInjuredPerson
    {
        public long? EmployeeId { get; set; }
        public long ReportId { get; set; }
        public DateTime? RevisitResumeDutyDate { get; set; }
        public int RevisitIsLeftOrg { get; set; }
        public DateTime? RevisitLeftOrgDate { get; set; }
        public string RevisitFitnessStatement { get; set; }
        public string RevisitComment { get; set; }
        public int? NoOfRestDays { get; set; }
        public int? RevisitStatus { get; set; }
        public int? RevisitFitnessStatus { get; set; }
        public long? VictimDetailId { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemark { get; set; }
    }
    /// <summary>
    /// Holds one row of a paged report list, with ids, report code, type, stage and view names,
    /// status ints, injured names joined into one string, and organisational location names. It
    /// holds no page index or size itself. IsReportPrepDone and IsRPDone are separate ints set
    /// independently.
    /// </summary>
    public class TrafficMyGembaDetailsPagination
    {

        public long LogId { get; set; }
        public long ReportId { get; set; }
        public string ReportCode { get; set; }
        public int IncidentTypeId { get; set; }
        public string IncidentType { get; set; }
        public DateTime IncidentDateTime { get; set; }
        public int PartialViewId { get; set; }
        public int Status { get; set; }
        public string PartialViewName { get; set; }
        public int RevisitStatus { get; set; }
        public int RoleId { get; set; }
        public string InjuredPersonNames { get; set; }
        public string SiteName { get; set; }
        public string CurrentStageName { get; set; }
        public int IsReportPrepDone { get; set; }
        public string LocationName { get; set; }
        public string OperationName { get; set; }
        public string DivisionName { get; set; }
        public string DeptName { get; set; }
        public string SectionName { get; set; }
        public bool IsActive { get; set; }
        public int IsRPDone { get; set; }
    }
    /// <summary>
    /// Has the same members, names and types as EmpList. The two are distinct types with no
    /// conversion between them here.
    /// </summary>
    public class TrafficEmpList
    {
        public Int64 Id { get; set; }
        public long? EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeCode { get; set; }
        public string IncidentType { get; set; }
        public string SiteName { get; set; }
        public string ReportCode { get; set; }
        public string Status { get; set; }
        public bool InDraft { get; set; }
        public int RevisitStatus { get; set; }
        public long VictimDetailId { get; set; }
        public string EmployeeType { get; set; }
        public string VisitorName { get; set; }
        public string CompanyName { get; set; }
        public long? SELVEVOContactPersonId { get; set; }
        public string SELVEVOPersonName { get; set; }
        public int? HouseManagement { get; set; }
        public int? OutHouseFormStatus { get; set; }
        public int? NoOfRestDays { get; set; }
        public int? RevisitIsLeftOrg { get; set; }
        public int? RevisitFitnessStatus { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemarks { get; set; }
    }
    /// <summary>
    /// Mirrors RestAdvisedByDoc except that it has no InjuryAt or InjuryClassification, and its
    /// InvestigationDocs list holds FireDoctorDocs.
    /// </summary>
    public class TrafficRestAdvisedByDoc
    {
        public long Id { get; set; }
        public long? EmployeeId { get; set; }
        public long VictimDetailId { get; set; }
        public long ReportId { get; set; }
        public int InjuryManagementId { get; set; }
        public int? OutHouseFormStatus { get; set; }
        public string InjurySummary { get; set; }
        public int NoOfRestDays { get; set; }
        public long RankOfAccident { get; set; }
        public string InjuryDetails { get; set; }
        public string InjuredBodyParts { get; set; }
        public string MedicalTreatmentDetails { get; set; }
        public string CommentByDoctor { get; set; }
        public bool InfoConfirmByCMO { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public bool InDraft { get; set; }
        public string AffectedBodyParts { get; set; }
        public int DisabilityLevelId { get; set; }
        public bool IsFatal { get; set; }
        public string FatalRemarks { get; set; }
        public List<FireDoctorDocs> InvestigationDocs { get; set; }
    }
    /// <summary>
    /// Has the same members as DoctorDocs but is a distinct type, so one cannot be assigned where
    /// the other is expected.
    /// </summary>
    public class FireDoctorDocs
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FileUrl { get; set; }
        public long VictimDetailId { get; set; }
    }
}
