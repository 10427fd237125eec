/*
 * Defines the request and response shapes for loading the appointment-booking dropdowns. The
 * request names the employee, organisation, examination type and location, and the response
 * returns four id/title lists plus a status code and message.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class AppointmentDropdownListIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int ExaminationType { get; set; }
        public int StoreLocationId { get; set; }
    }

    public class AppointmentDropdownListOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DropDownCommon> DependentList { get; set; }
        public List<DropDownCommon> DoctorsList { get; set; }
        public List<DropDownCommon> RoundList { get; set; }
        public List<DropDownCommon> TimeSlotList { get; set; }
    }
}
