/*
 * Response carrying the country, state and affiliated service dropdown lists, together with a
 * status code and message.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class CountryDropDownList
    {
        /// <summary>
        /// Creates all three lists empty, so any list left unfilled serializes as empty rather than
        /// null.
        /// </summary>
        public CountryDropDownList()
		{
            CountryList = new List<CountryDropDownOut>();
            StateList = new List<StateDropDownOut>();
            AffiliatedServiceList = new List<AffiliatedServiceDropDownOut>();
		}
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<CountryDropDownOut> CountryList { get; set; }
        public List<StateDropDownOut> StateList { get; set; }
        public List<AffiliatedServiceDropDownOut> AffiliatedServiceList { get; set; }
    }

   
}
