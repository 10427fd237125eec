namespace LordeFen.Web.Pages.Pages.ExaminationSetup.PeriodicSetup_new
{
    // Audit-log arguments of the periodic setup; their ids are not in this repository (placeholders below 0).
    public enum PageName { Pages = -1 }

    public enum ModuleType { ClinicalInformation = -1 }
}
