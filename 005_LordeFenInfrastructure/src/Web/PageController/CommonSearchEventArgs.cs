/*
 * Event arguments carrying search results and the sender's client id. The lookup returns the first
 * result with a matching FieldName, or null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeFen.Core;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    public class CommonSearchEventArgs : EventArgs
    {
        public IList<SearchResult>? SearchResultList { get; set; }

        public string? senderClientID { get; set; }

        public SearchResult? GetSearchResultItemByFieldName(string fieldName)
        {
            // Where throws ArgumentNullException if SearchResultList is null.
            foreach (var Item in SearchResultList.Where(Item => Item.FieldName == fieldName))
            {
                return Item;
            }

            return null;
        }
    }
}
