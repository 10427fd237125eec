namespace LordeFen.Web.Pages.Pages.MIS.MISDashBoard
{
    /// <summary>
    /// Named SQL texts that the dashboard reads (their text is not in this repository, so each holds none) and the status condition it adds.
    /// </summary>
    public static class Qry
    {
        public static readonly string ssRoundGroupListFromsSetsByOrgID = string.Empty;
        public static readonly string ssSectionsByLocIDFromsSetsByOrgID = string.Empty;
        public static readonly string ssSubLocationListFromsSetupsMasterByOrgId = string.Empty;

        /// <summary>
        /// Condition for rows of one main type that are neither obsolete nor closed, the two flags read from the named parameters.
        /// </summary>
        public static string IsDataNotObsoleteClosedCondition(string obsoleteParameter, string closedParameter, int mainTypeId)
        {
            return "IsObsolete=@" + obsoleteParameter + " AND IsClosed=@" + closedParameter + " AND MainTypeId=" + mainTypeId;
        }
    }
}
