/*
 * Enums and one int constant for audit actions, change types, modules and statuses. Every value is
 * negative except clStatus.Success, which is 1. AdditionalOperationAlias.Order is const, so
 * callers compile -1 into their own assemblies and must be rebuilt if it changes.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum AuditActionType
    {
        New = -1,
        View = -2,
        Delete = -3,
        Modify = -4
    }

    public enum AuditChangeType
    {
        Insert = -1,
        ActivityLog = -2
    }

    public enum TaskAudit
    {
        Mis = -1
    }

    public enum MISModuleEnum
    {
        Master = -1
    }

    public enum FormMode
    {
        Edit = -1
    }

    public enum clAppModuleNames
    {
        MIS = -1
    }

    public enum EventMaster
    {
        DiagnosisParameterTips = -1
    }

    public enum clStatus
    {
        Success = 1
    }

    public enum AuditResourceGroup
    {
        Portal = -1
    }

    public enum AuditOperation
    {
        Search = -1
    }

    public static class AdditionalOperationAlias
    {
        public const int Order = -1;
    }
}
