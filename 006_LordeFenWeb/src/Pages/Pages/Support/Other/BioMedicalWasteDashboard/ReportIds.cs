namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWasteDashboard
{
    // The report ids of the bio-medical waste reports, as the bio-medical waste list shows them
    // (20552 and 20677 read pBioMedicalWasteGet, 20610 is its fall-back report, 20628 and 20647
    // read pRptBioMedicalWasteGet).
    public enum ReportId
    {
        BioMedicalWasteDashboard = 20552,
        BioMedicalWasteDashboardSummary = 20677,
        DefaultReport = 20610,
        BioMedicalWasteDashboardNTA = 20628,
        BioMedicalWasteDashboardPDP = 20647
    }

    public static class SqlHelper
    {
        public const string SELECTQUERYReportId = BioMedicalWaste.Resource.spGetReportFormatGroupId;
    }
}
