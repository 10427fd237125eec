namespace LordeFen.Core.Common
{
    /// <summary>
    /// User configuration keys, named as the pages read them (sHrm.X beside sHrm.DepartmentGroupLocationWise).
    /// </summary>
    public static class ConfigurationConstant
    {
        public const string sHrmDepartmentLocationWise = "sHrm.DepartmentLocationWise";
    }

    public static class GlobalConstant
    {
        public static class Constants
        {
            public const string bracketSpaceStr = ") ";
        }
    }
}
