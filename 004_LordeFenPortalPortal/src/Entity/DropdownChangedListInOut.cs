/*
 * Defines the request and response for refreshing the round and time-slot dropdowns for a chosen
 * date and doctor. Here StoreLocationId is a long, unlike the int in the initial dropdown request.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class DropdownChangedListIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int ExaminationType { get; set; }
        public long StoreLocationId { get; set; }
        public DateTime AppointmentDate { get; set; }
        public long DoctorId { get; set; }
    }

    public class DropdownChangedListOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DropDownCommon> RoundList { get; set; }
        public List<DropDownCommon> TimeSlotList { get; set; }
    }
}
