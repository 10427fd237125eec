/*
 * Compile-time SQL text constants for the procurement material information lookups, referenced by
 * name as MaterialInformationQueryStore.LoadMainGroup and the like.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement
{
    internal static class MaterialInformationQueryStore
    {
        internal const string LoadMainGroup = "";
        internal const string LoadSubGroup = "";
        internal const string LoadCategory = "";
        internal const string LoadParameter = "";
        internal const string LoadIssueStockUom = "";
        internal const string LoadDrugInstruction = "";
    }
}
