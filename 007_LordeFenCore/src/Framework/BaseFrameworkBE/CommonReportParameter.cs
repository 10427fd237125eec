/*
 * Filter values for a common report screen: the chosen report, item, main group, sub group, filter
 * and sub-location, each as an id with its title or code, plus a view mode and a date range.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
   public class CommonReportParameter
    {
		public string SelectedReportTitle { get; set; }
		public string Itemlike { get; set; }
		public string FilterName { get; set; }
		public string MainGroupTitle { get; set; }
		public string SubGroupTitle { get; set; }
		public string Itemcode { get; set; }
		public string ItemName { get; set; }

		public int SelectedReportId { get; set; }
		public int ItemId { get; set; }
		public int MainGroupId { get; set; }
		public int SubGroupId { get; set; }
		public int FilterId { get; set; }
		public int SubLocationId { get; set; }  
		public int ViewMode { get; set; } 
		/// <summary>
		/// Unset dates stay at DateTime.MinValue, not null.
		/// </summary>
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		
	}
}
