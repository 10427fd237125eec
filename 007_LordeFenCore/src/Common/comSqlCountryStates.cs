/*
 * Holds the SQL for country and state dropdowns; each query returns Id as Value and Title as Text,
 * filtered by @rIsObsolete and @rOrgId.
 */
namespace LordeFen.Core.Common
{
    public static class comSqlCountry
    {
        public const string strSelectCountryByOrgId = "select Id as Value,Title as Text from sCommon.tCountryMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }

    public static class comSqlStates
    {
        public const string strSelectStatesByOrgId = "select Id as Value,Title as Text from sCommon.tStateMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        /// <summary>
        /// The caller appends the country id after the equals sign; unlike the other two queries,
        /// this one has no ORDER BY.
        /// </summary>
        public const string strSelectStates = "select Id as Value,Title as Text from sCommon.tStateMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId and CountryId = ";
    }
}
