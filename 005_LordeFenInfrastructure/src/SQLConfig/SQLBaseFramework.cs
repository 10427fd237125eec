using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Infrastructure.SQLConfig;

/// <summary>
/// SQL texts of the BaseFramework import screens. The canteen store-location text is not in this repository.
/// </summary>
public sealed class SQLBaseFramework
{
    public static SQLBaseFramework Instance { get; } = new SQLBaseFramework();

    private SQLBaseFramework()
    {
    }

    public string GetSql_Sp_ImportCanteenFunctionality() => ImportFieldQueries.ImportFields;

    public string GetSql_Sp_StoreLocationCanteenDrpData() => "";
}
