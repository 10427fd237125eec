/*
 * Holds the location dropdown query of the data entry template.
 */
namespace LordeFen.Web.Pages.Pages.ExaminationSetup.DataEntryTemplate;

public static class BaseCL
{
    public static class sLocations
    {
        public static class SQLs
        {
            /// <summary>
            /// The join keeps only the store locations the user is linked to through
            /// sSecurity.tUserLocation.
            /// </summary>
            public const string FT_GetLocationByOrgIdAndUserIdAndIsObsolete = "SELECT SLM.Id AS Value, SLM.Title AS Text FROM sIp.tStoreLocationMaster SLM INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId = @rUserId AND SLM.OrgId = @rOrgId AND SLM.IsObsolete = @rIsObsolete ORDER BY SLM.Title";
        }
    }
}
