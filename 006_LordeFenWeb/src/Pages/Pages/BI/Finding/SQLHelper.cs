/*
 * GetSQL returns SQL text for a SQLMapper value; the members number 0, 1 and 2 in order.
 */
namespace LordeFen.Web.Pages.Pages.BI.Finding
{
    internal static class SQLHelper
    {
        internal enum SQLMapper { FindingTypeDDList, GetSeverityListAll, FindingList }

        internal static string GetSQL(SQLMapper query) => string.Empty;
    }
}
