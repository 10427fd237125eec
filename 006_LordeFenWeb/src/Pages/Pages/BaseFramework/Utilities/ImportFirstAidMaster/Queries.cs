/*
 * Supplies the first aid master import's texts: its field list, its location list and a helper
 * that chains several texts into one batch.
 */
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportFirstAidMaster
{
    // The department list's text is not in this repository.
    public static class Queries
    {
        /// <summary>
        /// functionalityName does not affect the result; every name gets the same shared
        /// ImportFieldQueries.ImportFields text.
        /// </summary>
        public static string getFORDAI(string functionalityName) => ImportFieldQueries.ImportFields;

        public static string getSIPLocationMaster() => "";

        /// <summary>
        /// Puts a single space between the parts and adds nothing else, so ("a", "b") gives "a b".
        /// </summary>
        public static string getJoininedQuery(params string[] queries) => string.Join(" ", queries);
    }
}
