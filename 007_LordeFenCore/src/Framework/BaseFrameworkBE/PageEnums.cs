/*
 * Status codes that the save, delete and update procedures return, and the screens compare
 * against, followed by ids for the audit log, privacy requests and asset lists. The status enums
 * share numbers: 0 is failure and 1 is success in each. -101 means the record is referred to, in
 * CustomStatus and CommonErrorState as in ResultHandler.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Results the master screens read back from their save and delete procedures.
    /// </summary>
    public enum DBStatus
    {
        Fail = 0,
        SuccessTransaction = 1
    }

    /// <summary>
    /// OperationStatus.Success is defined as this Success, so both are 1. Updated (2) matches
    /// CreateUpdateStatus.Status.Update.
    /// </summary>
    public enum DBOperationStatus
    {
        Failed = 0,
        Success = 1,
        Updated = 2
    }

    public enum DBProcedureStatus
    {
        Error = 0,
        Success = 1
    }

    public enum CustomStatus
    {
        RecordReferred = -101,
        Error = 0,
        SuccessfullyDeleted = 1
    }

    /// <summary>
    /// Same numbers as CustomStatus under other names. A result cast to either enum reads the same.
    /// </summary>
    public enum CommonErrorState
    {
        Error_Referred = -101,
        Error_Common = 0,
        Delete = 1
    }

    public static class CreateUpdateStatus
    {
        /// <summary>
        /// No member is 1, so a procedure returning 1 casts to an unnamed Status value.
        /// </summary>
        public enum Status
        {
            ExistDescription = -103,
            ExistCode = -102,
            Update = 2
        }
    }

    // Ids the screens pass to the audit log and the report viewer whose numbers are not in this
    // repository: negative placeholders.
    public enum ProductType
    {
        Wellness = -1,
        Utility = -2
    }

    public enum ProductActivityType
    {
        Program = -1
    }

    public enum Category
    {
        Wellness = -1
    }

    public enum EmployerCodingConfigurationCategory
    {
        Wellness = -1
    }

    public enum FormType
    {
        master = -1
    }

    public enum SubModuleId
    {
        FinancialManagement_AssetManagement = -1
    }

    public enum ModuleList
    {
        Configuration = -1,
        CommonFramework = -2
    }

    public enum CommonModuleId
    {
        Masters = -1
    }

    public enum CommonFunctionalityId
    {
        Masters = -1
    }

    public enum AuditReferenceType
    {
        Wellness = -1
    }

    public enum AuditCategory
    {
        masterdataactivity = -1,
        Others = -2
    }

    public enum CommonAuditScreenIds
    {
        OrganizationDepartmentMaster = -1
    }

    public enum LogPage
    {
        MasterPages = -1
    }

    public enum LogModuleMaster
    {
        SystemAdmin = -1
    }

    public enum AuditActivityTypeId
    {
        Create = -1
    }

    public enum AuditActivityId
    {
        Create = -1
    }

    public enum AuditActivityScenario
    {
        Support = -1
    }

    public enum ReferenceType
    {
        ColleagueSupport = -1
    }

    public enum AuditReportScreenId
    {
        AssetMaintanance = -1
    }

    public enum AssetListType
    {
        Status = -1
    }

    /// <summary>
    /// DataUpdate is an alias of DataRequest, both -1. Once stored, the two cannot be told apart,
    /// and turning -1 into text may give either name.
    /// </summary>
    public enum PrivacyRequestType
    {
        DataRequest = -1,
        DataDeletion = -2,
        Grievance = -3,
        DataUpdate = DataRequest
    }

    /// <summary>
    /// Submitted shares -2 with PENDING and Re_Submitted shares -3 with EDIT. A switch over this
    /// enum cannot have separate cases for an alias and its original.
    /// </summary>
    public enum PrivacyRequestStatus
    {
        All = -1,
        PENDING = -2,
        EDIT = -3,
        RESPONSE_CREATED = -4,
        Submitted = PENDING,
        Re_Submitted = EDIT
    }

    public enum PrivacyLogUserType
    {
        HR = -1,
        Participant = -2
    }

    public enum PrivacyPolicyType
    {
        PrivacyPolicy = -1
    }

    public enum UserActionFlag
    {
        /// <summary>
        /// Update is 3, a positive id unlike the other members of this file.
        /// </summary>
        Update = 3
    }
}

namespace LordeFen.Core.Framework.AuditBE
{
    /// <summary>
    /// This enum sits in LordeFen.Core.Framework.AuditBE, not BaseFrameworkBE.
    /// </summary>
    public enum AuditLogDetail
    {
        detaildescription = -1
    }
}
