namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration
{
    // The configuration screen's lists of valid values and sub-locations; their texts are not in this repository.
    public static class AppSqlHelper
    {
        public const string qCFSqlDrpValid = "";
        public const string q_Compliance_GetAllVideoFileMasterData = "";
    }
}
