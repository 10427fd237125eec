/*
 * Holds the parameter-list EXEC text, filtered by the bound @rName.
 */
namespace LordeFen.Web.Resources
{
    public static class SPQueries
    {
        public static readonly string sGetParameterList = "EXEC [sCommon].[pGetParameterList] @rName = @rName";
    }
}
