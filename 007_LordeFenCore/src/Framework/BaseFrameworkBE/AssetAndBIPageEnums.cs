namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    // Names the MaterialManagement, FinancialManagement, RevenueCycleManagement and BI screens hand to
    // the audit log, reports and delete results. Ids that the code does not show are negative placeholders.
    public enum DbAuditServiceType { FinancialManagementService = -1 }
    public enum ServiceAuditEvents { webAudit = -1 }
    public enum PayrollModuleId { FinancialManagement = -1 }
    public enum ScreenCategoryId { Task = -1 }
    public enum ScreenIds { AssetManagement = -1 }
    public enum ModuleIds { AssetManagement = -1 }
    public enum ScreenLogs { AssetMasterDocumentDelete = -1 }
    public enum ScreenMenuId { ClinicalInformationScreenMenu = -1 }
    public enum FirstAidInspectionDetails { First_Aid_Inspection_Detail = -1 }

    // Save results: 1 is success (as the asset master's create reads it).
    public enum ErrorCode { Success = 1, SDError = -1, Failure = -2 }

    // Delete results of DeleteRecord: 1 deleted, 0 error, -101 record referred elsewhere.
    public enum DeleteStatus { Success = 1, Error = 0, ReferenceExists = -101 }
    public enum CommonValue { RecordDelete = 1, RecordOnLoadError = 0, RecordUsedDeleteMsg = -101 }

    public enum DocumentTypeId { Finding = -1 }
    public enum TransactionTypeId { Department = -1 }
    public enum MasteTypeId { AuditTypeId = -1 }
    public enum ReportIds { AuditandDocument = -1 }
    public enum RReports { Audit = -1 }
    public enum AuditOperationTypeEnum { DELETE = -1 }
    public enum BIActivity { QuestionMasterRecordDeleted = -1 }
    public enum AuditScreenType { Selection = -1 }
    public enum BIDocumentSourceType { Audit = -1 }
    public enum BIResponseSourceType { Faculty = -1 }
    public enum BIQuestionAnswerGroup { Catagorical = -1, Text = -2 }
    public enum clDocumentSources { Audit = -1 }
}

namespace LordeFen.Core.Framework.FinancialManagement
{
    public enum ReportId { AssetAudit = -1 }
}
