/*
 * Holds the SQL that reads an import screen's expected sheet column names, in column order.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportAsset
{
    public static class SQLQueries
    {
        public const string GetExcelStaticValue = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName = @rFunctionalityName order by ColumnIndex";
    }
}
