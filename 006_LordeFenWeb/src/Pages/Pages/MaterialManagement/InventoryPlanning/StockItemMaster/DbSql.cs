/*
 * Compile-time SQL text constants for the stock item master and its drop-down lists, referenced by
 * name, for example DbSql.GetMainGroupDropDownList.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    internal static class DbSql
    {
        internal const string GetMaxCodeItemMaster = "";
        internal const string GetMainGroupDropDownList = "";
        internal const string GetSubGroupDropDownList = "";
        internal const string GetCategoryDropDownList = "";
        internal const string GetIssueUOMDropDownList = "";
        internal const string GetBinNameDropDownList = "";
        internal const string GetAuxiliaryValueDropDownList = "";
    }
}
