/*
 * Audit, screen, report and assessment names for the examination pages, plus two SQL texts and the
 * Scripts holder. The file opens several namespace blocks, so each type lands in BaseFrameworkBE,
 * LordeFen.Core or LordeFen.Core.Data as its block says. Most members are negative.
 * UserActivitytype, TaskActionType and EnumActionType set no values and count from 0.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the Examination and ExaminationSetup pages pass to the audit log and their saves.
    // Values below 0 are placeholders: the ids are not in this repository.
    public enum ApIdEnum { OccupationalHealth = -1 }

    public enum AssessmentType { General = -1 }

    public static class APPResources
    {
        public enum Report { GeneralTemplateTest = -1 }

        /// <summary>
        /// -102 and -103 are the same numbers as CreateUpdateStatus.Status.ExistCode and
        /// ExistDescription. A save result can be compared with either enum after an int cast.
        /// </summary>
        public enum TransactionReturn
        {
            CodeAlreadyExist = -102,
            NameAlreadyExist = -103
        }
    }

    public enum BaseScreenId { Examination = -1 }

    /// <summary>
    /// The audit log's activity words.
    /// </summary>
    public static class AuditActions
    {
        /// <summary>
        /// Each string equals its member name, so nameof(AuditActions.View) and AuditActions.View
        /// give the same text.
        /// </summary>
        public const string View = "View";
        public const string Search = "Search";
        public const string Create = "Create";
        public const string Update = "Update";
        public const string Delete = "Delete";
        public const string Save = "Save";
    }

    public enum AuditLogClassType { ModuleWise = -1 }

    public enum ApplicationType { OCCUHEALTHAPP = -1 }

    /// <summary>
    /// With no values given, Create is 0 and Update is 1. Reordering the members changes the
    /// numbers.
    /// </summary>
    public enum UserActivitytype { Create, Update }

    /// <summary>
    /// Here Create is 0, Save 1, Search 2 and Update 3. Update is 3 here but 1 in UserActivitytype
    /// and EnumActionType, so never cast between these enums.
    /// </summary>
    public enum TaskActionType { Create, Save, Search, Update }

    /// <summary>
    /// Search is 2 here, the same as in TaskActionType, while Update is 1.
    /// </summary>
    public enum EnumActionType { Create, Update, Search }

    public enum AuditLoginType { Create = -1 }

    public static class AuditTrailCategory { public const int Administration = -1; }

    public enum Categories { ExaminationSetup = -1 }

    public enum PagePermission { TaskValue = -1 }

    public enum ProjectEnum { LordeFen = -1 }

    public enum LordeFenNavigationEnum { LordeFen = -1 }

    public enum AppplicationId { ClinicalInformation = -1 }

    public enum AuditEventEntityTypeId { Tabular = -1 }

    public enum AuditEventTypeCode { Updated = -1 }

    public enum appScreen { ExaminationSetup = -1 }

    public enum appAction { Examination = -1 }

    public enum AuditScreenID { ExaminationSetup = -1 }
}

namespace LordeFen.Core
{
    /// <summary>
    /// Six distinct members from -1 to -6, declared in LordeFen.Core rather than BaseFrameworkBE,
    /// so callers need that namespace.
    /// </summary>
    public enum ScreenId { Examination = -1, AlertConfiguration = -2, HealthTracker = -3, Utilities = -4, EmployeeManagement = -5, Employee_Selection = -6 }
}

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum ReportId
    {
        ExaminationSetup_SetupGroupStatus_UpdateMHIScore = -1,
        Examination_SummaryReport = -2,
        Examination_SummaryReportIsObsolete = -3,
        BIActionReport = -4,
        Reimbursement = -5,
        FindingDetail = -6
    }
}

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum ActivityLogType { Insert = -1, Update = -2, Administration = -3 }

    public static partial class StoredProcedures
    {
        public const string pSite_BindStoreLocationDdlList = "SELECT SLM.Id AS Value, SLM.Title AS Text FROM sIp.tStoreLocationMaster SLM INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId = @rUserId AND SLM.OrgId = @rOrgId AND SLM.IsObsolete = @rIsObsolete ORDER BY SLM.Title";
    }
}

namespace LordeFen.Core.Data
{
    public class Scripts
    {
        /// <summary>
        /// A get-only property set once per instance. The query returns general templates of one
        /// organisation and obsolete flag as Value/Text, ordered by title.
        /// </summary>
        public string GenericSQL { get; } = "SELECT Id AS Value, Title AS Text FROM sExamination.tGeneralTemplateMaster WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";

        /// <summary>
        /// Despite its name, this returns a fresh Scripts object on every call, not a connection
        /// string. The caller then reads GenericSQL from it.
        /// </summary>
        public static Scripts GetConnectionString() => new Scripts();
    }
}

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum LogSeverity { Information = -1 }
}

namespace LordeFen.Core
{
    public enum LogAction { View = -1 }
}

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum CommonFormName { VIEW = -1 }

    public enum CommonEventId { HealthCardReportCriteria_View_Report = -1 }
}
