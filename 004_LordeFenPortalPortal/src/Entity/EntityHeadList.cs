/*
 * Response with a status code, a message and EntityHeadOut rows; the list starts empty, not null.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class EntityHeadList
    {
		public EntityHeadList()
		{ EntityHeadOut = new List<EntityHeadOut>(); }
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<EntityHeadOut> EntityHeadOut { get; set; }
	}
}
