/*
 * Receives a paged, searchable, sortable grid request whose lowercase names match the incoming
 * field names. Column, Search and Order carry per-column and sort details.
 */
using System.Collections.Generic;
namespace LordeFen.Core
{
    public class DataTableAjaxPostModel
    {
        public int? draw { get; set; }
        public int? start { get; set; }
        public int? length { get; set; }
        public List<Column> columns { get; set; }
        public Search search { get; set; }
        public List<Order> order { get; set; }
        /// <summary>
        /// Returns 1 only when the first order entry's dir is exactly "desc", case-sensitive. A
        /// null or empty order list, "asc" or "DESC" all give 0.
        /// </summary>
        public int SortOrderDir => order != null && order.Count > 0 && order[0].dir == "desc" ? 1 : 0;
    }

    public class Column
    {
        public string data { get; set; }
        public string name { get; set; }
        public bool searchable { get; set; }
        public bool orderable { get; set; }
        public Search search { get; set; }
    }

    public class Search
    {
        public string value { get; set; }
        public string regex { get; set; }
    }

    public class Order
    {
        public int column { get; set; }
        public string dir { get; set; }
    }
}
