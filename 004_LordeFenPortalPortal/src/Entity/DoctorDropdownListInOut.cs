/*
 * Defines the request and response for the doctors available to an organisation at one location,
 * returned as id/title dropdown items with a status.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class DoctorDropdownListIn
    {
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
    }

    public class DoctorDropdownListOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DropDownCommon> DoctorList { get; set; }
    }
}
