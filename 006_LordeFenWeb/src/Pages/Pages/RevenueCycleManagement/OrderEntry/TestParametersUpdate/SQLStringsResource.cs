/*
 * Two SQL fragment constants, declared in the LordeFen.Web.Resources namespace.
 */
namespace LordeFen.Web.Resources
{
    internal static class SQLStringsResource
    {
        internal const string IsObsoleteFalse = "";
        internal const string OrgIdCheckWithParam = "";
    }
}
