/*
 * Defines the request and response for the store locations of an employee in an organisation. Flag
 * is passed as an int, and results come back as dropdown items.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class StoreLocationListIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int Flag { get; set; }
    }

    public class StoreLocationListOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DropDownCommon> StoreLocationList { get; set; }
    }
}
