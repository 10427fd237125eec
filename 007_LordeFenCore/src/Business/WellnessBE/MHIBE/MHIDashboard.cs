/*
 * Plain data types for an employee health dashboard and for consultation and daily task tracking.
 * Request types carry employee, organisation and consultation keys, and response types pair a
 * StatusCode and StatusMessage with result lists. No type holds logic or validation, so every rule
 * on values rests with whoever fills them. Lists stay null unless the caller sets them, except in
 * ConsultationList, whose constructor starts with an empty list. Key widths differ between types,
 * which matters when values are copied across.
 */
namespace LordeFen.Core.Business.WellnessBE.MHIBE
{
    /// <summary>
    /// Declares no members as it stands.
    /// </summary>
    public class MHIDashboard
    {
    }
    /// <summary>
    /// Most readings are held as strings, and so are their matching date fields, so no numeric
    /// range or date format is enforced here; the four MHI decimal values are nullable and stay
    /// null until set.
    /// </summary>
    public class EmployeeDashboardDetails
    {
        public string Height { get; set; }
        public string Weight { get; set; }
        public string Height1 { get; set; }
        public string Weight1 { get; set; }
        public string BMI { get; set; }
        public string BP { get; set; }
        public string RBS { get; set; }
        public string HBA1C { get; set; }
        public string LDL { get; set; }
        public string OpdCount { get; set; }
        public string HEALTHSCORE { get; set; }
        public string HealthAnalysis { get; set; }
        public string History { get; set; }
        public string FamilyHistory { get; set; }
        public string surgery { get; set; }
        public string LastRecomendation { get; set; }
        public string LastDiagnosis { get; set; }
        public string LastRecomendationHtml { get; set; }
        public string LastDiagnosisHtml { get; set; }
        public string ExistingDisease { get; set; }
        public string PreviousOPDVisit { get; set; }
        public string LastExaminationdate { get; set; }
        public string AbnormalTest { get; set; }
        public string Haemoglobin { get; set; }
        public string BloodSugar { get; set; }
        public string Cholesterol { get; set; }
        public string HealthScoreDate { get; set; }
        public string BMIDate { get; set; }
        public string BPDate { get; set; }
        public string BloodSugarDate { get; set; }
        public string CholesterolDate { get; set; }
        public string HBDate { get; set; }
        /// <summary>
        /// These four flags default to false, so a record that never sets them cannot be told apart
        /// from one set to false.
        /// </summary>
        public bool MetabolicSyndrome { get; set; }
        public bool CVDMajorRisk { get; set; }
        public bool CVDMinorRisk { get; set; }
        public bool NCDsRisk { get; set; }
        public decimal? MHIHBA1C { get; set; }
        public decimal? MHILDL { get; set; }
        public decimal? MHIBMI { get; set; }
        public decimal? MHIBP { get; set; }
        /// <summary>
        /// The category fields start as string.Empty rather than null, so callers can read or
        /// concatenate them without a null check; the other strings in this type start as null.
        /// </summary>
        public string MHIBiometricsCategory { get; set; } = string.Empty;
        public string MHIStressCategory { get; set; } = string.Empty;
        public string MHILifestyleCategory { get; set; } = string.Empty;
        public string MHISurveyCategory { get; set; } = string.Empty;
        public string MHICategory { get; set; } = string.Empty;
        public string AssignedProgram { get; set; } = string.Empty;
    }
    public class EmployeeDashboardDetailsOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeDashboardDetails> EmployeeDashboardDetailOut { get; set; }
    }
    public class HealthParameterModel
    {
        public int Id { get; set; }
        public string ParameterName { get; set; }
        public string Score { get; set; }
        public string MHICategory { get; set; }
        public string ParameterType { get; set; }
        public string SurveyDate { get; set; }
    }
    public class StoreLocationListIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int Flag { get; set; }
    }
    /// <summary>
    /// Same shape as EmployeeDashboardDetailsOut plus HealthParameterListCategory; both lists start
    /// null, so a consumer must check each one before iterating.
    /// </summary>
    public class EmployeeHealthParameterDetailsOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeDashboardDetails> EmployeeDashboardDetailOut { get; set; }
        public List<HealthParameterModel> HealthParameterListCategory { get; set; }
    }
    public class EmployeeDailyTaskDetail
    {
        public int ConsultationId { get; set; }
        public int WellnessActivityTaskId { get; set; }
        public int AssignedActivityId { get; set; }
        public string TaskName { get; set; }
        /// <summary>
        /// TaskDate is not nullable, so a row built without it reads as DateTime.MinValue.
        /// </summary>
        public DateTime TaskDate { get; set; }
        public bool TaskStatus { get; set; }
        
    }
    /// <summary>
    /// TaskDate, EmployeeId and UserId hold one value for the whole request, shared by all items in
    /// TaskList; TaskList starts null, so a missing list must be handled apart from an empty one.
    /// </summary>
    public class SaveEmployeeTaskTrackRequest
    {
        public DateTime TaskDate { get; set; }
        public long EmployeeId { get; set; }
        public long UserId { get; set; }
        public List<EmployeeTaskTrackItem> TaskList { get; set; }
        
    }

    /// <summary>
    /// Unlike EmployeeDailyTaskDetail, each key and the status are nullable here, so an item can
    /// omit any of them and a consumer must tell null from 0 or false.
    /// </summary>
    public class EmployeeTaskTrackItem
    {
        public int? ConsultationId { get; set; }
        public int? WellnessActivityTaskId { get; set; }
        public int? AssignedActivityId { get; set; }
        public bool? Status { get; set; }
    }
    public class EmployeeConsultationDetail
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Result { get; set; }
    }
    public class EmployeeConsultationDetailIn
    {
        public long EmployeeId { get; set; }
        /// <summary>
        /// ConsultationId is long here and in EmployeeConsultationListOut but int in
        /// EmployeeDailyTaskDetail and EmployeeTaskTrackItem, so moving a value into those needs an
        /// explicit cast, which in an unchecked context wraps silently for values above 2147483647.
        /// </summary>
        public long ConsultationId { get; set; }
        public int OrgId { get; set; }
    }
    public class EmployeeConsultationListIn
    {
        public long EmployeeId { get; set; }
    }
    public class EmployeeConsultationListOut
    {
        public string SetupName { get; set; }
        /// <summary>
        /// ConsultationDate is a string, so its format is whatever the producer wrote and sorting
        /// on it is textual.
        /// </summary>
        public string ConsultationDate { get; set; }
        public long SetupId { get; set; }
        public int   StoreLocationId { get; set; }
        public string Code { get; set; }
        public string EmployeeName { get; set; }
        public string ConsultationNumber { get; set; }
        public int SubType { get; set; }
        public long ConsultationId { get; set; }
        public string StoreLocationTitle { get; set; }
    }
    public class ConsultationList
    {
        /// <summary>
        /// Starting with an empty list means a response with no consultations holds an empty list
        /// rather than null, and rows can be added without a null check.
        /// </summary>
        public ConsultationList()
        {
            EmployeeConsultationListOut = new List<EmployeeConsultationListOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<EmployeeConsultationListOut> EmployeeConsultationListOut { get; set; }
    }
}
