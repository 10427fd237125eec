namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.RootCauseInvestigation
{
    // Audit-log arguments the root cause investigation screens hand on; the ids are not in the
    // repository, so each carries a negative placeholder.
    public enum ResourceNames { Safety_RootCauseInvestigation = -1 }
    public enum ActivityLogActivityTypes { Safety_InitialIncidentReportOthers = -1 }
    public enum ScreenSections { Safety_InitialIncidentReport_OtherMain = -1 }
    public enum SafetyEventDetailHistoryEnum { RootCauseAnalysisId = -1 }
    public enum EntityEnum { Safety = -1 }
    public enum FormCodeEnum { InvestigationRootCauseAnalysis = -1 }
}
