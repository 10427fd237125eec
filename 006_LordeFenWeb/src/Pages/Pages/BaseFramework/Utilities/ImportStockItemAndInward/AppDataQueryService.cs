/*
 * Names the stock item and inward import's texts. GetImportScreenFields reuses the shared
 * ImportFieldQueries.ImportFields, so the two change together.
 */
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportStockItemAndInward
{
    // The stock lists' texts are not in this repository.
    public static class AppDataQueryService
    {
        public const string GetStockItemMainGroup = "";
        public const string GetImportScreenFields = ImportFieldQueries.ImportFields;
        public const string pGetItemDetailsIsExist = "";
        public const string pGetStockListSearchByName = "";
    }

    /// <summary>
    /// Both members are negative, so they differ from each other and from any positive menu id.
    /// </summary>
    public enum BaseframeworkMenuId { StockItemCategoryMasters = -1, UOMMasters = -2 }
}
