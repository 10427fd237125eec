/*
 * EXEC texts for three lookups, each passing @rIsObsolete and @rOrgId by name, so the caller must
 * bind both parameters.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    internal static class StoreProcedureNames
    {
        /// <summary>
        /// The trailing semicolon and space keep statements apart when one text is appended to
        /// another.
        /// </summary>
        internal const string pGetMainGroup = "EXEC pGetMainGroup @rIsObsolete = @rIsObsolete, @rOrgId = @rOrgId; ";
        internal const string pGetItemCategory = "EXEC pGetItemCategory @rIsObsolete = @rIsObsolete, @rOrgId = @rOrgId; ";
        internal const string pGetItemCareer = "EXEC pGetItemCareer @rIsObsolete = @rIsObsolete, @rOrgId = @rOrgId; ";
    }
}
