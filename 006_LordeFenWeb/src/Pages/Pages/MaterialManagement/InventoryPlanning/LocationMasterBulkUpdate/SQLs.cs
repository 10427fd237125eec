/*
 * Gives the location main group list and, for one main group, its sub group list. Both come back
 * as Value and Text columns sorted by Title, filtered by the organisation and obsolete flag that
 * the caller binds.
 */
namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.LocationMasterBulkUpdate
{
    internal static class SQLs
    {
        internal static class LocationMasterBulkUpdateSQls
        {
            internal static string PopulateLocationMainGroup()
            {
                return "select Id as Value, Title as Text from sCommon.tLocationMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
            }

            internal static string GetSearchData()
            {
                return "select Id as Value, Title as Text from sCommon.tLocationSubGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and LocationMainGroupId = @rLocationMainGroupId order by Title";
            }
        }
    }
}
