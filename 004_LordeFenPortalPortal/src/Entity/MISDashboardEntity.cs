/*
 * Request and response shapes for MIS dashboard widgets covering examination rounds and OPD
 * activity, holding data only. Most widgets follow an In/Out/List triple: the In type carries
 * filters (UserId, OrgId, StoreLocationId, often SetupGroupId and SetupId, and a FromDate/ToDate
 * range), the Out type is one row per store location, and the List type wraps those rows with
 * StatusCode and StatusMessage. Each List constructor, and the constructors of the grouped Out
 * types, start their collections empty, so a new instance can be added to or enumerated at once.
 * Drop-down outputs are plain Id/Title pairs.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Carries only OrgId; MISOPDDashboardMaster further down has the same single property as a
    /// separate type.
    /// </summary>
    public class MISExaminationDashboardMaster
    {
        public int OrgId { get; set; }
    }

    public class RoundGroupDropDownIn
    {
        public int OrgId { get; set; }
    }

    public class RoundGroupDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Wrapper pattern repeated throughout: the constructor assigns an empty list, so a result with
    /// no rows reports Count 0 instead of throwing on enumeration. The public setter can still
    /// replace the list, including with null, so code that assigns it takes over that guarantee.
    /// </summary>
    public class RoundGroupDropDownList
    {
        public RoundGroupDropDownList()
        {
            RoundGroupDropDownOut = new List<RoundGroupDropDownOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<RoundGroupDropDownOut> RoundGroupDropDownOut { get; set; }
    }

    /// <summary>
    /// Unlike RoundGroupDropDownIn, which filters by OrgId alone, this input also carries a UserId
    /// alongside OrgId.
    /// </summary>
    public class StoreLocationDropDownIn
    {
        public Int64 UserId { get; set; }
        public int OrgId { get; set; }
    }

    public class StoreLocationDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class StoreLocationDropDownList
    {
        public StoreLocationDropDownList()
        {
            StoreLocationDropDownOut = new List<StoreLocationDropDownOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<StoreLocationDropDownOut> StoreLocationDropDownOut { get; set; }

    }

    /// <summary>
    /// Narrows rounds by SetupGroupId and StoreLocationId in addition to OrgId; SetupGroupId is the
    /// same field the detail inputs below carry.
    /// </summary>
    public class RoundDropDownIn
    {
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
    }

    public class RoundDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class RoundDropDownList
    {
        public RoundDropDownList()
        {
            RoundDropDownOut = new List<RoundDropDownOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<RoundDropDownOut> RoundDropDownOut { get; set; }
    }

    /// <summary>
    /// Filter shape repeated field for field by TargetGroupCountDetailIn, HealthIndexDetailIn,
    /// DiagnosisDetailIn, ExaminationStatusIn and ExaminationCounselingIn. They are distinct types
    /// with no shared base, so an instance of one cannot be passed where another is expected.
    /// FromDate and ToDate left unset stay at DateTime.MinValue, and nothing here checks that
    /// FromDate is not after ToDate.
    /// </summary>
    public class PeriodicCountDetailIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// One row per store location with plain integer counts; the type neither computes nor
    /// cross-checks them, so PendingBasedonFreeze holds whatever value was assigned, not a derived
    /// difference.
    /// </summary>
    public class PeriodicCountDetailOut
    {
        public string StoreLocation { get; set; }
        public int LocationEmployee { get; set; }
        public int FreezedEmployee { get; set; }
        public int ExaminedEmployee { get; set; }
        public int PendingBasedonFreeze { get; set; }
    }

    public class PeriodicCountDetailList
    {
        public PeriodicCountDetailList()
        {
            PeriodicCountDetailOut = new List<PeriodicCountDetailOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<PeriodicCountDetailOut> PeriodicCountDetailOut { get; set; }
    }

    public class TargetGroupCountDetailIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Second level of a two-level result: TargetGroupCountDetailList holds one of these per store
    /// location, and each holds its own list of target-group counts. The constructor starts that
    /// inner list empty, so a location with no groups still yields an empty list. For example, two
    /// locations with three groups each give an outer Count of 2 and an inner Count of 3 per row.
    /// </summary>
    public class TargetGroupCountDetailOut
    {
        public TargetGroupCountDetailOut()
        {
            TargetGroupList = new List<TargetGroupListOut>();
        }

        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<TargetGroupListOut> TargetGroupList { get; set; }
    }

    /// <summary>
    /// Leaf entry of the nested result: a target-group label with its count for the enclosing store
    /// location.
    /// </summary>
    public class TargetGroupListOut
    {
        public string TargetGroup { get; set; }
        public int TotalCount { get; set; }
    }

    public class TargetGroupCountDetailList
    {
        public TargetGroupCountDetailList()
        {
            TargetGroupCountDetailOut = new List<TargetGroupCountDetailOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<TargetGroupCountDetailOut> TargetGroupCountDetailOut { get; set; }
    }

    public class HealthIndexDetailIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Health index figures are float, which keeps about seven significant digits, so fractional
    /// values beyond that precision are rounded when stored. TotalEmployee is an int count and
    /// Indicator is free text.
    /// </summary>
    public class HealthIndexDetailOut
    {
        public string StoreLocation { get; set; }
        public int TotalEmployee { get; set; }
        public string Indicator { get; set; }
        public float HealthIndex { get; set; }
        public float VeryHealthy { get; set; }
        public float Healthy { get; set; }
        public float LowRisk { get; set; }
        public float ModerateRisk { get; set; }
        public float HighRisk { get; set; }
    }

    public class HealthIndexDetailList
    {
        public HealthIndexDetailList()
        {
            HealthIndexDetailOut = new List<HealthIndexDetailOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexDetailOut> HealthIndexDetailOut { get; set; }
    }

    public class DiagnosisDetailIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// One integer count per condition column for a store location; each condition is its own
    /// property, so adding a condition to the dashboard means adding a property here and setting it
    /// wherever rows are filled.
    /// </summary>
    public class DiagnosisDetailOut
    {
        public string StoreLocation { get; set; }
        public int Tobacco { get; set; }
        public int Smoker { get; set; }
        public int Alcohol { get; set; }
        public int UnderWeight { get; set; }
        public int OverWeight { get; set; }
        public int Obese { get; set; }
        public int TB { get; set; }
        public int COPD { get; set; }
        public int PreHypertension { get; set; }
        public int Hypertension { get; set; }
        public int PreDiabetic { get; set; }
        public int Diabetic { get; set; }
        public int IHD { get; set; }
        public int NIHLMild { get; set; }
        public int NIHLModerate { get; set; }
        public int NIHLSevere { get; set; }
        public int XrayILO { get; set; }
        public int Hb { get; set; }
        public int Hypercholesterolemia { get; set; }
        public int BorderlineCholesterol { get; set; }
        public int Hypertriglyceridemia { get; set; }
        public int BorderlineTriglyceride { get; set; }
        public int ElevatedLDL { get; set; }
        public int BorderlineLDL { get; set; }
        public int LowHDL { get; set; }
        public int ElevatedSGPT { get; set; }
        public int HighSerumCreatinine { get; set; }
        public int AbnormalECG { get; set; }
        public int AbnormalTMT { get; set; }
        public int AbnormalECHO { get; set; }
        public int AbnormalSonography { get; set; }
        public int ObstructivePFT { get; set; }
        public int RestructivePFT { get; set; }
        public int MixPFT { get; set; }
    }

    public class DiagnosisDetailList
    {
        public DiagnosisDetailList()
        {
            DiagnosisDetailOut = new List<DiagnosisDetailOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DiagnosisDetailOut> DiagnosisDetailOut { get; set; }
    }

    public class ExaminationStatusIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Per-location status counts kept as separate integers; the type does not check that
    /// InProgress, Completed, Closed and NotStarted add up to TotalFreezedEmployee.
    /// </summary>
    public class ExaminationStatusOut
    {
        public string StoreLocation { get; set; }
        public int TotalFreezedEmployee { get; set; }
        public int InProgress { get; set; }
        public int Completed { get; set; }
        public int Closed { get; set; }
        public int NotStarted { get; set; }
    }

    public class ExaminationStatusList
    {
        public ExaminationStatusList()
        {
            ExaminationStatusOut = new List<ExaminationStatusOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExaminationStatusOut> ExaminationStatusOut { get; set; }
    }

    public class ExaminationCounselingIn
    {
        public Int64 UserId { get; set; }
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Total, Done and NotDone are independent fields; no relation between them is computed or
    /// checked in this type.
    /// </summary>
    public class ExaminationCounselingOut
    {
        public string StoreLocation { get; set; }
        public int Total { get; set; }
        public int Done { get; set; }
        public int NotDone { get; set; }
    }

    public class ExaminationCounselingList
    {
        public ExaminationCounselingList()
        {
            ExaminationCounselingOut = new List<ExaminationCounselingOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExaminationCounselingOut> ExaminationCounselingOut { get; set; }
    }

    public class MISOPDDashboardMaster
    {
        public int OrgId { get; set; }
    }

    /// <summary>
    /// Same UserId and OrgId input as StoreLocationDropDownIn, but a separate type that pairs with
    /// its own MISOPDStoreLocationDropDownList result.
    /// </summary>
    public class MISOPDStoreLocationDropDownIn
    {
        public Int64 UserId { get; set; }
        public int OrgId { get; set; }
    }

    public class MISOPDStoreLocationDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class MISOPDStoreLocationDropDownList
    {
        public MISOPDStoreLocationDropDownList()
        {
            MISOPDStoreLocationDropDownOut = new List<MISOPDStoreLocationDropDownOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDStoreLocationDropDownOut> MISOPDStoreLocationDropDownOut { get; set; }
    }

    /// <summary>
    /// OPD filter shape repeated by every OPD input that follows: UserId, StoreLocationId, OrgId
    /// and a FromDate/ToDate range, without the SetupGroupId and SetupId used by the examination
    /// inputs.
    /// </summary>
    public class ExpenseDetailIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Expense amounts are float rather than decimal, so large sums lose whole units: 12345678.9
    /// stored in a float becomes 12345679, because floats of that size are spaced one apart.
    /// </summary>
    public class ExpenseDetailOut
    {
        public string StoreLocation { get; set; }
        public float MedicineExpense { get; set; }
        public float FirstAid { get; set; }
        public float AmbulanceMedicine { get; set; }
        public float OtherStockIssue { get; set; }
        public float BioMedicalExpense { get; set; }
        public float VehicleExpense { get; set; }
        public float AssetMaintenenceExpense { get; set; }
        public float OtherExpense { get; set; }
    }

    public class ExpenseDetailList
    {
        public ExpenseDetailList()
        {
            ExpenseDetailOut = new List<ExpenseDetailOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExpenseDetailOut> ExpenseDetailOut { get; set; }
    }

    public class ExpenseDetailHtmlIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Carries a single Result string with its own StatusCode and StatusMessage, so
    /// ExpenseDetailHtmlList reports status at two levels, once on the wrapper and once per item;
    /// readers must decide which level to check. OPDCountDetailHtmlOut, EmployeeTypeListHtmlOut and
    /// MISOPDVisitPurposeHtmlOut repeat this shape.
    /// </summary>
    public class ExpenseDetailHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class ExpenseDetailHtmlList
    {
        public ExpenseDetailHtmlList()
        {
            ExpenseDetailHtmlOut = new List<ExpenseDetailHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ExpenseDetailHtmlOut> ExpenseDetailHtmlOut { get; set; }
    }

    public class OPDCountDetailIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Visit counts for a store location split across three integer categories; the type keeps no
    /// total.
    /// </summary>
    public class OPDCountDetailOut
    {
        public string StoreLocation { get; set; }
        public int Other { get; set; }
        public int Employee { get; set; }
        public int Dependent { get; set; }
    }
    public class OPDCountDetailList
    {
        public OPDCountDetailList()
        {
            OPDCountDetailOut = new List<OPDCountDetailOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<OPDCountDetailOut> OPDCountDetailOut { get; set; }
    }

    public class OPDCountDetailHtmlIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class OPDCountDetailHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class OPDCountDetailHtmlList
    {
        public OPDCountDetailHtmlList()
        {
            OPDCountDetailHtmlOut = new List<OPDCountDetailHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<OPDCountDetailHtmlOut> OPDCountDetailHtmlOut { get; set; }
    }

    public class MISOPDEmployeeTypeIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Same two-level layout as TargetGroupCountDetailOut: one entry per store location, each with
    /// its own list of employee-type counts, which the constructor starts empty.
    /// </summary>
    public class MISOPDEmployeeTypeOut
    {
        public MISOPDEmployeeTypeOut()
        {
            EmployeeTypeList = new List<EmployeeTypeListOut>();
        }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<EmployeeTypeListOut> EmployeeTypeList { get; set; }
    }

    public class EmployeeTypeListOut
    {
        public string EmployeeType { get; set; }
        public int TotalCount { get; set; }
    }

    public class MISOPDEmployeeTypeList
    {
        public MISOPDEmployeeTypeList()
        {
            MISOPDEmployeeTypeOut = new List<MISOPDEmployeeTypeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDEmployeeTypeOut> MISOPDEmployeeTypeOut { get; set; }
    }

    public class EmployeeTypeListHtmlIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class EmployeeTypeListHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class EmployeeTypeListHtmlList
    {
        public EmployeeTypeListHtmlList()
        {
            EmployeeTypeListHtmlOut = new List<EmployeeTypeListHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeTypeListHtmlOut> EmployeeTypeListHtmlOut { get; set; }
    }

    public class MISOPDVisitPurposeIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    /// <summary>
    /// Same two-level layout again, with visit-purpose labels and counts nested under each store
    /// location and the inner list started empty.
    /// </summary>
    public class MISOPDVisitPurposeOut
    {
        public MISOPDVisitPurposeOut()
        {
            VisitPurposeOPDList = new List<VisitPurposeOPDListOut>();
        }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<VisitPurposeOPDListOut> VisitPurposeOPDList { get; set; }
    }

    public class VisitPurposeOPDListOut
    {
        public string VisitPurpose { get; set; }
        public int TotalCount { get; set; }
    }

    public class MISOPDVisitPurposeList
    {
        public MISOPDVisitPurposeList()
        {
            MISOPDVisitPurposeOut = new List<MISOPDVisitPurposeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDVisitPurposeOut> MISOPDVisitPurposeOut { get; set; }
    }

    public class MISOPDVisitPurposeHtmlIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class MISOPDVisitPurposeHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class MISOPDVisitPurposeHtmlList
    {
        public MISOPDVisitPurposeHtmlList()
        {
            MISOPDVisitPurposeHtmlOut = new List<MISOPDVisitPurposeHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDVisitPurposeHtmlOut> MISOPDVisitPurposeHtmlOut { get; set; }
    }

    public class MISOPDHealthConnectIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

    }

    /// <summary>
    /// Counts here are int? rather than int, so a missing value stays null instead of reading as 0.
    /// Arithmetic on them lifts null: 3 + null yields null, so totals need ?? 0 on each operand to
    /// get a number.
    /// </summary>
    public class MISOPDHealthConnectOut
    {
        public string StoreLocation { get; set; }
        public int? Activities { get; set; }
        public int? Counselling { get; set; }
        public int? FirstAidTraining { get; set; }
        public int? HealthInduction { get; set; }
        public int? HealthTip { get; set; }
    }

    public class MISOPDHealthConnectList
    {
        public MISOPDHealthConnectList()
        {
            MISOPDHealthConnectOut = new List<MISOPDHealthConnectOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDHealthConnectOut> MISOPDHealthConnectOut { get; set; }
    }

    /// <summary>
    /// Filter for the HTML form of the health-connect figures, with the same five fields as
    /// MISOPDHealthConnectIn but a distinct type.
    /// </summary>
    public class MISOPDHealthConnectHtmlIn
    {
        public Int64 UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }



}
