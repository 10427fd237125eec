namespace LordeFen.Web
{
    /// <summary>
    /// SQL holders that the BaseFramework pages read (screen help, assign permissions, HR admin); their text is
    /// not in the repository, so each holds none.
    /// </summary>
    internal sealed partial class NSql
    {
        internal sealed class aScreenGroupGetList { internal static readonly string s = string.Empty; }
        internal sealed class aScreenGetList { internal static readonly string s = string.Empty; }
    }

    internal sealed partial class CommonQueries
    {
        internal sealed class DefaultTask { internal static readonly string s = string.Empty; }
    }

    internal static class Mas
    {
        internal static readonly string GetRoundList = string.Empty;
    }

    internal static class SqlQuery
    {
        internal static readonly string GetModulesbyRoleIdandOrgId = string.Empty;
        internal static readonly string GetResourceType = string.Empty;
        internal static readonly string GetTasks = string.Empty;
        internal static readonly string GetTask = string.Empty;
    }
}
