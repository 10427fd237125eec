namespace LordeFen.Web
{
    /// <summary>
    /// SQL holders that the BaseFramework pages (screen help, assign permissions, HR admin) and the
    /// token hand-off start page read; their text is not in the repository, so each holds none.
    /// </summary>
    internal sealed partial class NSql
    {
        internal sealed class aScreenGroupGetList { internal static readonly string s = string.Empty; }
        internal sealed class aScreenGetList { internal static readonly string s = string.Empty; }
    }

    internal sealed partial class queries
    {
        internal sealed class avgp { internal static readonly string s = string.Empty; }
    }

    internal sealed partial class CommonQueries
    {
        internal sealed class DefaultTask { internal static readonly string s = string.Empty; }
    }

    internal static class Mas
    {
        internal static readonly string GetRoundList = string.Empty;
    }

    internal static class SelteVexQueries
    {
        internal static string PickListGetWithMappingByIdStatus() => mr.avbe.s;
    }

    internal static class SqlQuery
    {
        internal static readonly string GetModulesbyRoleIdandOrgId = mr.aunm.s;
        internal static readonly string GetResourceType = mr.avbe.s;
        internal static readonly string GetTasks = string.Empty;
        internal static readonly string GetTask = string.Empty;
    }
}
