namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

/// <summary>
/// The column list of an import sheet, as 005's import classes read it from sCommon.tImportFieldMaster.
/// </summary>
public static class ImportFieldQueries
{
    public const string ImportFields = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName = @rFunctionalityName order by ColumnIndex";
}
