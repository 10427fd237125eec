/*
 * Plain data types for wellness programs: program headers with their locations, coaches, custom
 * fields, parameters, documents and attendance, plus the type, subtype, activity, task and session
 * masters they refer to, and read models for coach dashboards, non-adherence reports and a
 * consultation full view. Entry types wrap a program key and creating user around a list of child
 * rows, so a whole set moves as one object. Some types hold SelectListItem lists from ASP.NET Core
 * MVC, tying this layer to that package. No type holds logic; lists start null unless set, and key
 * widths vary between types.
 */
namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class ProgramLocation
    {
        /// <summary>
        /// AutoId and ProgramId are nullable, so a row can carry no key at all and consumers must
        /// treat null apart from 0; ProgramId is int here but long in ProgramParameter, so copying
        /// from there needs a narrowing cast.
        /// </summary>
        public int? AutoId { get; set; }
        public int? ProgramId { get; set; }
        public long LocationId { get; set; }
    }
    public class ProgramCustomField
    {
        /// <summary>
        /// Id is nullable and stays null until set, while FieldRemark starts as an empty string, so
        /// unlike the other strings here it is never null on a new instance.
        /// </summary>
        public int? Id { get; set; }
        public string FieldTitle { get; set; }
        public short FieldTypeId { get; set; }
        public string FieldList { get; set; }
        public string FieldRemark { get; set; } = "";
        public bool IsMandatory { get; set; }
        public int FieldOrderIndex { get; set; }
    }
    public class ProgramCustomFieldEntry
    {
        /// <summary>
        /// ProgramId, CreatedUserId and the field list can all be null, so a consumer must check
        /// each before use.
        /// </summary>
        public int? ProgramId { get; set; }
        public long? CreatedUserId { get; set; }
        public List<ProgramCustomField> programCustomFields { get; set; }
    }
    public class ProgramDocument
    {
        public int Id { get; set; }
        /// <summary>
        /// The property is spelled ProgramIdId, so code that reads or binds it by name must use
        /// that exact spelling; it is an int, like ProgramMaster.Id.
        /// </summary>
        public int ProgramIdId { get; set; }
        public int TypeId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public short ConfigurationTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public long UserId { get; set; }
    }
    public class ProgramParameterEntry
    {
        public int? ProgramId { get; set; }
        public long? CreatedUserId { get; set; }
        /// <summary>
        /// OrgId here is a nullable short while ProgramParameter.OrgId is an int, so copying from
        /// here into a parameter widens without loss, but copying back needs a cast and a null
        /// check.
        /// </summary>
        public short? OrgId { get; set; }
        public List<ProgramParameter> ProgramParameters { get; set; }
    }
    public class ProgramMaster
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// FromDate and ToDate are nullable but FromTime and ToTime are not, so an unset time reads
        /// as TimeSpan.Zero and cannot be told from a time set to 00:00; nothing here checks that
        /// FromDate comes before ToDate.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public TimeSpan FromTime { get; set; }
        public TimeSpan ToTime { get; set; }
        public short ProgramCategoryId { get; set; }
        public int MHIIndicatorId { get; set; }
        public bool IsSurveyRequired { get; set; }
        public int AssignSurveyId { get; set; }
        public int ProgramTypeId { get; set; }
        public int ProgramSubTypeId { get; set; }
        public bool IsRegistrationRequired { get; set; }
        /// <summary>
        /// RegisterUptoDatetime is nullable and separate from IsRegistrationRequired; nothing here
        /// requires a date when the flag is true.
        /// </summary>
        public DateTime? RegisterUptoDatetime { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// CreatedUserId and UpdatedUserId are int here, while most other types hold user ids as
        /// long, so copying a user id in from those needs a narrowing cast.
        /// </summary>
        public int CreatedUserId { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public int UpdatedUserId { get; set; }
        public DateTime UpdatedDatetime { get; set; }
        public long LocationId { get; set; }
        /// <summary>
        /// ModeId starts at 1 rather than 0, so a new instance carries that value unless the caller
        /// overwrites it; the other shorts start at 0.
        /// </summary>
        public short ModeId { get; set; } = 1;
        public short RegistrationStatus { get; set; }
        public short ScreenFlagId { get; set; }
    }

    public class ProgramMasterEntry
    {
        /// <summary>
        /// Bundles one program header with its location and coach lists; both lists start null, so
        /// an entry built with only programMaster set has neither.
        /// </summary>
        public ProgramMaster programMaster { get; set; }
        public List<ProgramLocation> programLocations { get; set; }
        public List<ProgramCoach> programCoaches { get; set; }
    }
    public class ProgramMasterAllDetail
    {
        public ProgramMaster programMaster { get; set; }
        /// <summary>
        /// SelectListItem holds Text and Value strings for rendering, so locations and coaches
        /// arrive here as display pairs rather than as ProgramLocation rows or typed coach rows.
        /// </summary>
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> programLocationList { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> programCoachList { get; set; }
        public List<ProgramCustomField> programCustomFields { get; set; }
    }
    public class ProgramMasterCustomField
    {
        public long MasterId { get; set; }
        public int CustomFieldMasterId { get; set; }
        public int CustomFieldDataId { get; set; }
        public string? FieldTitle { get; set; }
        public short FieldTypeId { get; set; }
        public string? FieldList { get; set; }
        public bool IsFieldMandatory { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// FieldOrder, OrderIndex and OrderIndexstr are three separate ordering values set
        /// independently; nothing here keeps OrderIndexstr equal to the text of OrderIndex.
        /// </summary>
        public int FieldOrder { get; set; }
        public int OrderIndex { get; set; }
        public string OrderIndexstr { get; set; }
        public long ProgramMasterId { get; set; }
        public long Id { get; set; }
        public short ScreenTypeId { get; set; }
        /// <summary>
        /// FieldData holds the entered value as a string whatever FieldTypeId is; ddlFieldDataList
        /// holds SelectListItem pairs and starts null.
        /// </summary>
        public string? FieldData { get; set; }
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlFieldDataList { get; set; }
    }
    public class ProgramParameter
    {
        public long AutoID { get; set; }
        public int OrgId { get; set; }
        public long ProgramId { get; set; }
        /// <summary>
        /// ParameterTypeId and ParameterType are set independently, so changing one does not update
        /// the other; the source keys also differ in width, with ParameterSourceTypeId a short,
        /// ParameterSourceId a long and StaticParameterSourceId an int.
        /// </summary>
        public short ParameterTypeId { get; set; }
        public string? ParameterType { get; set; }
        public short ParameterSourceTypeId { get; set; }
        public long ParameterSourceId { get; set; }
        public string? ParameterName { get; set; }
        public int StaticParameterSourceId { get; set; }
        public int OrderIndex { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// ParameterName, ParameterType and StaticParameterSourceId redeclare base members and hide
    /// them, so each name has two separate stores: a value set through a ProgramParameter reference
    /// is not seen through a ProgramParameterViewModel reference, and the reverse holds too.
    /// </summary>
    public class ProgramParameterViewModel : ProgramParameter
    {
        public string ParameterName { get; set; }
        public string ParameterType { get; set; }
        public int StaticParameterSourceId { get; set; }
        public string Title{ get; set; }
    }
    public class ProgramSessionAttendance
    {
        public int AutoId { get; set; }
        public int StoreLocationId { get; set; }
        public string? StoreLocationName { get; set; }
        public int ProgramId { get; set; }
        public int AttendedEmployee { get; set; }
        /// <summary>
        /// AttendedDate is nullable and AttendateDateString is a separate string, so the two are
        /// set independently and can disagree.
        /// </summary>
        public DateTime? AttendedDate { get; set; }
        public string AttendateDateString { get; set; }
        public string? Remark { get; set; }
        public string? EmployeeName { get; set; }
        public long UserId { get; set; }
    }
    public class ProgramSubTypeMaster
    {
        public int Id { get; set; }
        public int ProgramTypeMasterId { get; set; }
        /// <summary>
        /// The parent type's Title and Code sit beside ProgramTypeMasterId as plain properties, so
        /// changing the key does not update them.
        /// </summary>
        public string ProgramTypeMasterTitle { get; set; }
        public string ProgramTypeMasterCode { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Defaults to false, like the other masters, so a new subtype counts as active until
        /// IsObsolete is set to true.
        /// </summary>
        public bool IsObsolete { get; set; } = false;
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    public class ProgramTypeMaster
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
    /// <summary>
    /// Survey declares no members of its own; outside code names the two nested types as
    /// Survey.AssignSurveyDetailOutWellness and Survey.AssignSurveyDetailInWellness.
    /// </summary>
    public class Survey
    {
        public class AssignSurveyDetailOutWellness
        {
            public int AssignSurveyId { get; set; }
            public string Title { get; set; }
            public string Status { get; set; }
            public int RemainingDays { get; set; }
            public string Questions { get; set; }
            public bool IsOpen { get; set; }
            public int SurveyResponseId { get; set; }
            public int Timeoutminutes { get; set; }
            /// <summary>
            /// The fill-up window times are not nullable, so when unset both read as
            /// DateTime.MinValue and the window has zero length.
            /// </summary>
            public DateTime FillupStartDateTime { get; set; }
            public DateTime FillupExpireDateTime { get; set; }
        }
        public class AssignSurveyDetailInWellness
        {
            public int AssignSurveyId { get; set; }
            public short OrgId { get; set; }
            public long EmployeeId { get; set; }
        }
    }
    public class WellnessActivityCategoryMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Status is a string held beside IsObsolete; they are set separately and nothing here
        /// derives one from the other.
        /// </summary>
        public string Status { get; set; }
    }
    public class WellnessActivityMaster
    {
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string Description { get; set; }
        public int ActivityCategoryId { get; set; }
        public int DefaultUnitId { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// These display strings are nullable and not tied to ActivityCategoryId or DefaultUnitId,
        /// so updating an id leaves the matching name unchanged.
        /// </summary>
        public string? ActivityCategoryName { get; set; }
        public string? UnitName { get; set; }
        public string? Status { get; set; }
        public string? ActivityCode { get; set; }
    }
    public class ActivityDetailIn
    {
        public short OrgId { get; set; }
        public long EmployeeId { get; set; }
    }
    public class ActivityDetailOut
    {
        public int ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string Status { get; set; }
    }
    /// <summary>
    /// The three display names start as empty strings, so they are never null on a new instance;
    /// the ints default to 0, so a new task has zero target, frequency count and duration until
    /// set. OrgId is int here, but short in most other masters.
    /// </summary>
    public class WellnessActivityTaskMaster
    {
        public int Id { get; set; }
        public int ActivityId { get; set; }
        public int TargetValue { get; set; }
        public int UnitId { get; set; }
        public int FrequencyTypeId { get; set; }
        public int FrequencyCount { get; set; }
        public int DurationDays { get; set; }
        public int OrgId { get; set; }
        public string TaskName { get; set; }
        public string ActivityName { get; set; } = "";
        public string UnitName { get; set; } = "";
        public string FrequencyType { get; set; } = "";
    }
    /// <summary>
    /// Id and Title pair for lists, with Title starting empty, so a row built with only an Id still
    /// has a non-null Title.
    /// </summary>
    public class WellnessActivityTaskDropDown
    {
        public int Id { get; set; }
        public string Title { get; set; } = "";
    }
    /// <summary>
    /// Dates, times, age and week number are held as strings, so sorting on them is textual: week
    /// "10" sorts before week "9".
    /// </summary>
    public class WellnessCoachDashboard
    {
        public long Id { get; set; }
        public string PatientName { get; set; }
        public long DoctorEmployeeId { get; set; }
        public int ScheduleFlag { get; set; }
        public int CauseId { get; set; }
        public int PatientSourceTypeId { get; set; }
        public string AppointmentTime { get; set; }
        public string AppointmentDateFormatted { get; set; }
        public string AppointmentNumber { get; set; }
        public string ProgramName { get; set; }
        public string WeekNo { get; set; }
        public string StartDate { get; set; }
        public string EmployeeCode { get; set; }
        public string Status { get; set; }
        public long ConsultationId { get; set; }
        public string MobileNumber { get; set; }
        public string Age { get; set; }
        public string OtherMonth { get; set; }
        public string OtherAge { get; set; }
        public string OtherGenderId { get; set; }
        public string OtherName { get; set; }
    }
    public class NonAdherenceData
    {
        public string EmployeeName { get; set; }
        public string ProgramName { get; set; }
        public string Status { get; set; }
        public string DepartmentName { get; set; }
        public string EmployeeCode { get; set; }
    }
    public class NonAdherenceTask
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ActivityName { get; set; }
        public string DepartmentName { get; set; }
        public string ProgramName { get; set; }
        public string WeekNo { get; set; }
        public string EndDate { get; set; }
        public string TaskName { get; set; }
        public DateTime AssignedDate { get; set; }
    }
    public class ConsultationRequest
    {
        public long ConsultationId { get; set; }
    }
    /// <summary>
    /// Each section list starts null, so a section that is never set holds null rather than an
    /// empty list and consumers must check each one.
    /// </summary>
    public class FullViewData
    {
        public EmployeeDetails employeeDetails { get; set; }
        public List<VitalDetails> vitalDetails { get; set; }
        public List<TestDetails> testDetails { get; set; }
        public List<TaskDetails> taskDetails { get; set; }
        public List<QNADetails> qnaDetails { get; set; }
        public List<ConsultationNoteDetails> consultationNoteDetails { get; set; }
        public List<SurveyDetails> surveyDetails { get; set; }
    }
    public class EmployeeDetails
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ConsultationNumber { get; set; }
    }
    public class VitalDetails
    {
        public string Parameter { get; set; }
        public string Value { get; set; }
    }
    public class TestDetails
    {
        public string Parameter { get; set; }
        public string Result { get; set; }
        public string Remark { get; set; }
    }
    public class SurveyDetails
    {
        public string Parameter { get; set; }
        public string Value { get; set; }
    }
    public class TaskDetails
    {
        public string WeekNo { get; set; }
        public string Type { get; set; }
        public string WellnessActivityCategory { get; set; }
        public string WellnessActivity { get; set; }
        public string WellnessActivityTask { get; set; }
        /// <summary>
        /// TargetValue and FrequencyCount are strings here but ints in WellnessActivityTaskMaster,
        /// so moving values between the two needs parsing or formatting.
        /// </summary>
        public string TargetValue { get; set; }
        public string UnitNo { get; set; }
        public string Frequency { get; set; }
        public string FrequencyCount { get; set; }
        public string Status { get; set; }
    }
    public class QNADetails
    {
        public string Questions { get; set; }
        public string Answers { get; set; }
    }
    public class ConsultationNoteDetails
    {
        public string ConsultationNotes { get; set; }
        public string ConsultationRemarks { get; set; }
    }
    /// <summary>
    /// Session header, activity, document and doctor fields sit in one flat type; its DateTime
    /// fields are not nullable, so any left unset read as DateTime.MinValue.
    /// </summary>
    public class WellnessSession
    {
        public int Id { get; set; }
        public string Session { get; set; }
        public int SessionId { get; set; }
        public string SessionTitle { get; set; }
        public DateTime SessionDate { get; set; }
        public DateTime SessionActivityDate { get; set; }
        public string Description { get; set; }
        public string SessionDescription { get; set; }
        public bool IsActive { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDatetime { get; set; }
        /// <summary>
        /// WellnessSessionActivityId is int here but long in WellnessSessionDocument, so copying a
        /// document's value into a session needs a narrowing cast.
        /// </summary>
        public int WellnessSessionActivityId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int ConfigurationTypeId { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDatetime { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public int OrgId { get; set; }
        public int WellnessSessionTypeId { get; set; }
        public string WellnessSessionType { get; set; }
        public string WellnessSessionTypeCode { get; set; }
        public string WellnessSessionSubType { get; set; }
        public string WellnessSessionSubTypeCode { get; set; }
        public string EmployeeCount { get; set; }
        public long DoctorEmployeeId { get; set; }
        public DateTime SessionFromDate { get; set; }
        public DateTime SessionToDate { get; set; }
        public int WellnessSessionSubTypeId { get; set; }
        public int WellnessActivityDocumentId { get; set; }
        public int SubLocationId { get; set; }
        public int StoreLocationId { get; set; }
        public string DoctorName { get; set; }
        public short StatusId { get; set; }
    }
    public class WellnessSessionDocument
    {
        public int Id { get; set; }
        public long WellnessSessionActivityId { get; set; }
        public int OrgId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string SessionTempFolderName { get; set; }
        public int ConfigId { get; set; }
        public int ConfigurationTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        /// <summary>
        /// fileSize is a string, so a size must be parsed before it can be compared or summed.
        /// </summary>
        public string fileSize { get; set; }
    }
    public class WellnessSessionSubLocation
    {
        public int StoreLocationId { get; set; }
        public short OrgId { get; set; }
    }
    public class SubLocationDoctor
    {
        public int DoctorId { get; set; }
        public long EmployeeId { get; set; }
        public string DoctorName { get; set; }
        public short StatusId { get; set; }
    }
    /// <summary>
    /// Carries the parent session type's title and code beside WellnessSessionTypeId as plain
    /// properties, so changing the id does not update them.
    /// </summary>
    public class WellnessSessionSybType
    {
        public int Id { get; set; }
        public int WellnessSessionTypeId { get; set; }
        public string WellnessSessionTypeTitle { get; set; }
        public string WellnessSessionTypeCode { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
    }
    public class WellnessSessionType
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        public int OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
    }
    public class WellnessVisitPurposeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Status is a string held beside IsObsolete and set separately, as in
        /// WellnessActivityCategoryMaster.
        /// </summary>
        public string Status { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
