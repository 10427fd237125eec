namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemDetailUpdate
{
    /// <summary>
    /// A select text with the search conditions added one by one, joined with AND.
    /// </summary>
    public class QueryBuilderHelper
    {
        private readonly string selectText;

        public QueryBuilderHelper(string selectText)
        {
            this.selectText = selectText;
        }

        public List<string> WhereCondition { get; } = new List<string>();

        public string GetSelect => WhereCondition.Count == 0
            ? selectText
            : selectText + " WHERE " + string.Join(" AND ", WhereCondition);
    }
}
