/*
 * Names the SQL texts of the stock item detail update as constants. Two sit at the top and the
 * rest in nested static classes that callers reach by path, such as
 * Queries.StockItemMaster.sqlStockItemDetailUpdate.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate
{
    internal static class Queries
    {
        internal const string pharmacyStockItemDetailVendorChanged = "";
        internal const string sqlDrugFormulary = "";

        internal static class UnitOfMeasurement
        {
            internal const string sqlGetUnitOfMeasurementDetailByGridAsync = "";
        }

        internal static class MaterialManagement
        {
            /// <summary>
            /// Two levels deep, so the full reference is
            /// Queries.MaterialManagement.InventoryManagement.sqlGetItemCategoryAOAsync.
            /// </summary>
            internal static class InventoryManagement
            {
                internal const string sqlGetItemCategoryAOAsync = "";
            }
        }

        internal static class StockItemMaster
        {
            internal const string sqlGetStockItemMasterDatas = "";
            internal const string sqlStockItemDetailUpdate = "";
        }
    }
}
