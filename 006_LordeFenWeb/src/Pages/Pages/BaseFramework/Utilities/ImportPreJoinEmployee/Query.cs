/*
 * Gives the pre-join employee import the organisation's companies as Id/Title rows.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportPreJoinEmployee
{
    public static class Query
    {
        public static string GetCompanyDetailQueryActive()
        {
            // Each row carries a constant Type of 3, and the caller's @rIsObsolete decides which
            // companies come back.
            return " select CompanyId as Id,CompanyName as Title,3 as Type from com.tCompany where IsObsolete = @rIsObsolete";
        }
    }
}
