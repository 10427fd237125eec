namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    // The export format the audit log records; its id is not in this repository (placeholder below 0).
    public enum ExportFormatTypeEnum { EXCEL = -1 }
}
