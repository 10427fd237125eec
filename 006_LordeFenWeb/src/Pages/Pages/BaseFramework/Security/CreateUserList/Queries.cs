/*
 * Holds the SQL for the user role and user sub-location drop-downs, both taking the organisation
 * id.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUserList
{
    public static class Queries
    {
        /// <summary>
        /// NOLOCK reads skip shared locks, so uncommitted rows can appear.
        /// </summary>
        public const string BindDropDownUserRole = "SELECT Id AS Value, Title AS Text FROM sSecurity.tRole WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete AND OrgId = @rOrgId ORDER BY Title";
        public const string BindDropDownUserSubLocation = "EXEC [sCommon].[pLoadUserSubLocationLists] @rOrgId = @rOrgId, @rUserId = @rUserId";
    }
}
