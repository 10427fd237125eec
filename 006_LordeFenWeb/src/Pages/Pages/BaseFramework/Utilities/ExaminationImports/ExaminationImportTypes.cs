using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    // A two-part answer of the import handlers: a message and its workbook (or other value).
    public class Id<TId, TValue>
    {
        public Id(TId id, TValue value)
        {
            this.id = id;
            this.value = value;
        }

        public TId id { get; }

        public TValue value { get; }
    }

    public static class DataTableColumnOrder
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

namespace LordeFen.Web.Properties
{
    // The project resources the examination import reads; their texts are not in this repository.
    internal static class Resources
    {
        internal const string AddDoctor = "";
    }
}
