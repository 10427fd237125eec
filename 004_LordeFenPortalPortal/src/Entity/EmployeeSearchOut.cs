/*
 * Employee search results: EmployeeSearchOut rows hold code, name, id, and setup, type and store
 * location values; EmployeeSearchList wraps the rows with a status code and message.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeSearchOut
    {
        public string Code { get; set; }
		public string EmployeeName { get; set; }
		public long EmployeeId { get; set; }
		public int SetupId { get; set; }
		public int MainTypeId { get; set; }
		public int SubTypeId { get; set; }
		public int StoreLocationId { get; set; }
		public string SetupName { get; set; }
		public string StoreLocationName { get; set; }
	}

	public class EmployeeSearchList
	{
		/// <summary>
		/// Starts with an empty row list rather than null.
		/// </summary>
		public EmployeeSearchList()
		{ EmployeeSearchOut = new List<EmployeeSearchOut>(); }
		public int StatusCode { get; set; }
		public string StatusMessage { get; set; }

		public List<EmployeeSearchOut> EmployeeSearchOut { get; set; }
	}
}
