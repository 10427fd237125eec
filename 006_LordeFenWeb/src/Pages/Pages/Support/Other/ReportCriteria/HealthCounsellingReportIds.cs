namespace LordeFen.Web.Pages.Pages.Support.Other.ReportCriteria
{
    // The report menu and doctor job-title ids the health counselling report criteria look up by;
    // not in this repository (placeholders below 0).
    public static class ReportMenuItemId
    {
        public enum Support { SupportReport_Other = -1 }
    }

    public enum OrgEntityType { Doctor = -1 }
}
