/*
 * Holds the canteen report criteria's lookup texts: the canteens of a store location, the
 * inspection dates of a canteen and a report's format group.
 */
namespace LordeFen.Web.Pages.Pages.Canteen.ReportCriteria.CanteenReport
{
    public static class StoreProcedureConstants
    {
        public const string SP_GetCanteenDropDownList = "select Id as Value, Title as Text from sCanteen.tCanteenMaster where IsObsolete = @rIsObsolete and StoreLocationId = @rStoreLocationId order by Title";
        /// <summary>
        /// Style 106 renders a date as dd mon yyyy, which is eleven characters and fits
        /// varchar(11); the newest inspection comes first.
        /// </summary>
        public const string SP_GetCanteenInspectionDateDropDownList = "select Id as Value, convert(varchar(11), InspectionDate, 106) as Text from sCanteen.tCanteenInspection where CanteenId = @canteenId order by InspectionDate desc";
        /// <summary>
        /// ISNULL makes a report with no format group give 0 instead of null.
        /// </summary>
        public const string SP_GetReportFormatGroupId = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rReportId";
    }
}
