/*
 * Defines the request and response for the appointment main types available to an employee at a
 * location and examination type. Each type reports whether it can be booked online or offline, and
 * whether it is approved directly.
 */
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class ApptsSetupMainTypeIn
    {
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int ExaminationType { get; set; }
    }

    public class ApptsSetupMainTypeOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<AppointmentSetupMainType> ApptsSetupMainTypeList { get; set; }
    }
    public class AppointmentSetupMainType
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool IsOnline { get; set; }
        public bool IsOffline { get; set; }
        public bool IsDirectApproved { get; set; }
    }
}
