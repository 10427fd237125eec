/*
 * Response with a status code, a message and health indicator options; the constructor starts the
 * option list empty, not null.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class HealthIndicatorDropDownList
    {
		public HealthIndicatorDropDownList()
		{
			HealthIndicatorDropDownOut = new List<HealthIndicatorDropDownOut>();
		}
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<HealthIndicatorDropDownOut> HealthIndicatorDropDownOut { get; set; }
	}
}
