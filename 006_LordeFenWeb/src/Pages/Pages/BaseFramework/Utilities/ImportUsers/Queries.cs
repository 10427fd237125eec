using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportUsers
{
    // The role list and the password configuration texts are not in this repository.
    public static class Queries
    {
        public static class CommonSpNameList
        {
            public const string sGetInputTempletFields = ImportFieldQueries.ImportFields;
            public const string RoleDetails = "";
            public const string Getsp_GetConfigurationWithParam = "";
        }
    }
}
