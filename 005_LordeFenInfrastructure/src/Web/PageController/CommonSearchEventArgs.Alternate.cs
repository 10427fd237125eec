using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// Common Search Event argument. To capture Search Result List and to Get Search Item by passing FieldName
    /// </summary>
    public class CommonSearchEventArgs : EventArgs
    {
        public IList<SearchResult> SearchResultList { get; set; }

        public string senderClientID { get; set; }
        /// <summary>
        /// Returns the first item whose FieldName matches exactly, or null when none does.
        /// SearchResultList must be set first.
        /// </summary>
        public SearchResult GetSearchResultItemByFieldName(string fieldName)
        {
            SearchResult rItem = default(SearchResult);
            foreach (SearchResult Item in SearchResultList.Where(Item => Item.FieldName == fieldName))
            {
                rItem = Item;
                return rItem;
            }
            return rItem;
        }
    }

}
