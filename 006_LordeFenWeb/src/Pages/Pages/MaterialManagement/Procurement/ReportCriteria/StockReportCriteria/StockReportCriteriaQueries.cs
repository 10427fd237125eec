/*
 * Holds the report criteria lookups for item category, sub group and main group, plus one
 * procedure name. The three lookup texts share one shape: Id as Value and Title as Text, filtered
 * by @rIsObsolete and @rOrgId and sorted by Title.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    internal static class ItemMasterSqltext
    {
        internal const string qItemCategoryTitleSearch = "select Id as Value, Title as Text from sIp.tStockItemCategoryMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        internal const string qItemSubGroupNameSearch = "select Id as Value, Title as Text from sIp.tItemSubGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        internal const string qItemMainGroupTitleSearch = "select Id as Value, Title as Text from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }

    internal static class MaterialProcurementProcedure
    {
        /// <summary>
        /// The schema and name are each quoted in square brackets, and this holds only a name with
        /// no EXEC or parameters.
        /// </summary>
        internal const string pReportStockWise = "[sProcurement].[pReportStockWise]";
    }
}
