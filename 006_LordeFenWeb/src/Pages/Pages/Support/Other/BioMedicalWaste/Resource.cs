/*
 * Holds a query for a report's format group id, where ISNULL turns a missing value into 0.
 */
namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWaste
{
    internal static class Resource
    {
        internal const string spGetReportFormatGroupId = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";
    }
}
