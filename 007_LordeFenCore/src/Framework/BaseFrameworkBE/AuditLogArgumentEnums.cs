/*
 * Enums and constants passed as arguments to the audit-log, alert, report and upload calls of
 * several modules. Most hold one negative member. EntityType also carries positive ids.
 * UserDefinedAuditJourney and AuditActivityType hold text rather than numbers, so for them the
 * spelling is the value.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the Hrm, Safety and Canteen screens hand to the audit log and alerts; their ids are not
    // in the repository, so each carries a negative placeholder.
    public enum AuditTrailEvent { Save = -1 }
    /// <summary>
    /// The eight members run from -1 to -8 with no repeats, so an int cast back to ModuleId names
    /// exactly one member.
    /// </summary>
    public enum ModuleId { Canteen = -1, Hrm = -2, Employee = -3, FinancialManagement = -4, Wellness = -5, ClincalInformation = -6, BI = -7, BaseFramework = -8 }
    /// <summary>
    /// Static classes nest the constant, so callers reach it as
    /// ApplicationBE.PortalDockingAttuneApplications.OccuPlusCanteen.
    /// </summary>
    public static class ApplicationBE
    {
        public static class PortalDockingAttuneApplications
        {
            public const int OccuPlusCanteen = -1;
        }
    }
    public enum GlobalActions { Save = -1 }
    public enum CommonMasterScreenId { EmployeeMaster = -1 }
    public static class UserDefinedAuditJourney
    {
        public const string Save = "Save";
    }
    public static class AuditActivityType
    {
        public const string Create = "Create";
        public const string Update = "Update";
        public const string Delete = "Delete";
        /// <summary>
        /// Taken from AuditActivityTypeId.Create (-1) at compile time. Changing that enum member
        /// changes Insert, but assemblies built earlier keep the old number until they are rebuilt.
        /// </summary>
        public const int Insert = (int)AuditActivityTypeId.Create;
    }
    public enum AuditLogClass { Common = -1 }
    public enum IntegrationPointId { HRManagement = -1 }
    public enum AuditFormType { Create = -1 }
    public enum DeviceType { BrowserApp = -1 }
    public enum ActionType { Save = -1, RecordInitiated = -2, Application = -3 }
    public enum ActivityModuleType { Safety = -1 }
    public enum ActionsId { Incident_Setup = -1 }
    public enum FeatureId { GridView = -1 }
    public enum AuditActivityLogActions { View = -1 }
    /// <summary>
    /// Negative members sit beside positive ids (2004 to 2019, plus SubLocation at 1014). Order is
    /// free in an enum. Casting an int that no member holds gives an unnamed value, not an error,
    /// so check with Enum.IsDefined where an unknown id matters.
    /// </summary>
    public enum EntityType
    {
        Safety = -1, tCanteenInspectionDetail = -2,
        // Entity types of the entry screen, with the ids its lists give them (EntryColorCommon,
        // EntryScreenCommon); the ids of SubDepartment, JobPosition and Designation are not in the
        // repository.
        Company = 2010, Business = 2012, Vertical = 2013, Division = 2014, SubLocation = 1014,
        DepartmentMaster = 2004, Grade = 2018, AgeGroup = 2019,
        /// <summary>
        /// The trailing comma after Designation is legal, so a new member can follow it without
        /// editing this line.
        /// </summary>
        SubDepartment = -3, JobPosition = -4, Designation = -5,
    }
    public enum ModuleName { Safety = -1, CanteenInspectionEngineeringDetail = -2, Master = -3, BaseFramework = -4 }
    public enum AlertIds { SaveOneDropdown = -1 }
    public enum SecurityModules { Safety = -1 }
    public enum ModuleEnum { SafetyModule = -1 }
    /// <summary>
    /// AlertConfig.ModuleEnum is a different type from the top-level ModuleEnum above. Both hold
    /// -1, but one cannot be passed where the other is expected without a cast. Code in this
    /// namespace must write AlertConfig.ModuleEnum to reach the nested one.
    /// </summary>
    public static class AlertConfig
    {
        public enum ModuleEnum { InitialIncidentReportTeamFormation = -1 }
    }
    public enum CustomControlId { Delete = -1 }
    public enum SafetyReport { PermitReport = -1 }
    public enum RefFormOperationP4Elements { Safety = -1 }
    public enum OperationType { Save = -1, Export = -2 }
    public enum DataLogging2 { Delete = -1 }
    public enum ReportViewType { PDF = -1, Screen = -2 }
    public enum ApplicationId { HRM = -1 }
    public enum DatabaseId { HRMaster = -1 }
    public static class UnitType
    {
        public const int Hr = -1;
    }
    public enum HrmSubUnitType { EmployeeManagement = -1 }
    public enum AuditTransactionType { Add = -1 }
    public enum ReportComponents { HiraReport = -1 }
    public enum DDActionType { NormalStatus = -1 }
    public enum TransactionCodes { HIRA = -1 }
    public enum UploadType { TrainingActivity = -1 }
    public enum PlugInId { HealthCoreClient = -1 }
}
