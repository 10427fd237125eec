/*
 * Defines shapes for an employee's appointment schedule. The request filters by appointment id,
 * employee, organisation, status, visit purpose, employee code and location. Each returned row
 * describes one booking with its doctor, slot, status, meeting values and progress flags.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class AppointmentScheduleListIn
    {
        public long Id { get; set; }
        public long EmployeeId { get; set; }
        public int OrgId { get; set; }
        public int StatusId { get; set; }
        public int VisitPurposeId { get; set; }
        public string EmpCode { get; set; }
        public int StoreLocationId { get; set; }
    }

    public class AppointmentScheduleListOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<AppointmentScheduleList> AppointmentScheduleList { get; set; }
    }

    public class AppointmentScheduleList
    {
        public long Id { get; set; }
        public string AppointmentNumber { get; set; }
        public DateTime AppointmentDate { get; set; }
        public string MainType { get; set; } = "";
        public string RoundType { get; set; } = "";
        public string EmployeeName { get; set; } = "";
        public string Relation { get; set; } = "";
        public string DoctorName { get; set; } = "";
        public string TimeSlot { get; set; } = "";
        public int StatusId { get; set; }
        public string Status { get; set; } = "";
        public string AppointmentType { get; set; } = "";
        /// <summary>
        /// Here meeting id and password start as empty strings, so a row without a meeting
        /// serialises them as empty text rather than null.
        /// </summary>
        public string MeetingId { get; set; } = "";
        public string MeetingPassword { get; set; } = "";
        public string WebAPIKey { get; set; }
        public string WebAPISecret { get; set; }
        public string APIKey { get; set; } = "";
        public string APISecret { get; set; } = "";
        /// <summary>
        /// These three flags default to false, so a row whose values were never set reads as not
        /// created, not started and not completed.
        /// </summary>
        public bool IsCompleted { get; set; }
        public bool IsMeetingStarted { get; set; }
        public bool IsMeetingCreated { get; set; }
        /// <summary>
        /// MeetingProviderId is an int here but a long in the doctor list row.
        /// </summary>
        public int MeetingProviderId { get; set; }
        public string Complaints { get; set; }

        public string StoreLocation { get; set; }
        public string VisitPurpose { get; set; }

        public string AppointmentComplaints { get; set; }

        public int DocumentCount { get; set; }
    }
}
