using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities
{
    public static class CommonDataTableExtensions
    {
        /// <summary>
        /// Puts the named columns first, in the given order; the others follow.
        /// </summary>
        public static void SetColumnsOrder(this DataTable table, params string[] columnNames)
        {
            for (int i = 0; i < columnNames.Length; i++)
                table.Columns[columnNames[i]].SetOrdinal(i);
        }
    }
}
