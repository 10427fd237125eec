/*
 * Gives a module's highest task OrderIndex, or 0 through ISNULL when it has no tasks.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TaskMaster
{
    public static class Queries
    {
        public const string GetOrderIndexByModuleId = "SELECT ISNULL(MAX(OrderIndex), 0) AS OrderIndex FROM sSecurity.tTask WITH (NOLOCK) WHERE ModuleId = @rModuleId";
    }
}
