/*
 * Reads an import's sheet fields in column order, together with whether each field must be filled.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportStockItemDynamic
{
    public static class Queries
    {
        public const string query = "select FieldName, IsRequired from [sCommon].[tImportFieldMaster] where FunctionalityName = @rFunctionalityName order by ColumnIndex";
    }
}
