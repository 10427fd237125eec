using System.Collections.Generic;

namespace LordeFen.Infrastructure.Helper
{
    /// <summary>
    /// SQL texts read by the calling module's and method's names. Their texts are not in this
    /// repository, so each is held with no text.
    /// </summary>
    public static class GenericSqlHelper
    {
        private static readonly Dictionary<string, string> SqlTexts = new Dictionary<string, string>
        {
            ["BindDropDownList"] = ""
        };

        public static string GetSQLString(string moduleName, string methodName)
        {
            return SqlTexts.TryGetValue(methodName, out var sql) ? sql : string.Empty;
        }
    }
}
