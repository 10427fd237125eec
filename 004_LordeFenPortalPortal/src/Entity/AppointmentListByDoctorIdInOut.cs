/*
 * Defines shapes for a doctor's appointment list and for two appointment updates. The list request
 * filters by doctor, organisation, date range, status, visit purpose, employee code and location.
 * Each returned row carries appointment details together with meeting-provider account and API key
 * values. The two update requests carry the appointment and doctor ids with either a new status
 * and cancellation reason, or meeting-started and completed flags.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class AppointmentListByDoctorIdIn
    {
        public long DoctorId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int StatusId { get; set; }
        public int VisitPurposeId { get; set; }
        public string EmpCode { get; set; }
        /// <summary>
        /// Unlike the integer location ids in most of these shapes, this one is a string, so
        /// callers send it as text.
        /// </summary>
        public string StoreLocationId { get; set; }
    }

    public class AppointmentListByDoctorIdOut
    {
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<AppointmentListByDoctorId> AppointmentListByDoctorId { get; set; }
    }

    public class AppointmentListByDoctorId
    {
        public long Id { get; set; }
        public string AppointmentNumber { get; set; }
        public int DocumentCount { get; set; }
        /// <summary>
        /// Text fields initialised to an empty string start non-null. Those without an initialiser,
        /// such as WebAPIKey and JWTToken, start null until filled.
        /// </summary>
        public string EmployeeCode { get; set; } = "";
        public string EmployeeName { get; set; } = "";
        public DateTime AppointmentDate { get; set; }
        public string TimeSlot { get; set; } = "";
        public string MainType { get; set; } = "";
        public string Status { get; set; } = "";
        public int StatusId { get; set; }
        public string AppointmentType { get; set; } = "";
        public string Remark { get; set; } = "";

        /// <summary>
        /// Meeting id and password start null here, unlike the schedule list row, where they start
        /// as empty strings.
        /// </summary>
        public string MeetingId { get; set; }
        public string MeetingPassword { get; set; }
        public long MeetingProviderId { get; set; }
        public string MeetingProviderTitle { get; set; } = "";
        public string AccountName { get; set; } = "";
        public string AccountEmailId { get; set; } = "";
        public string AccountPassword { get; set; } = "";
        public string APIKey { get; set; } = "";
        public string APISecret { get; set; } = "";
        public string WebAPIKey { get; set; }
        public string WebAPISecret { get; set; }
        public string JWTToken { get; set; }
        public string Complaints { get; set; }
        public string StoreLocation { get; set; }
        public string VisitPurpose { get; set; }

        public string AppointmentComplaints { get; set; }
    }

    public class ChangeAppointmentStatusIn
    {
        public long AppointmentId { get; set; }
        public long DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string DependentName { get; set; }
        public int OrgId { get; set; }
        public int StatusId { get; set; }
        public string CancelReason { get; set; }
        /// <summary>
        /// MeetingId and MeetingPassword travel with the status change, so one request can carry
        /// both a new status and the meeting details.
        /// </summary>
        public string MeetingId { get; set; }
        public string MeetingPassword { get; set; }
    }

    public class UpdateAppointmentMeetingStatusIn
    {
        public long AppointmentId { get; set; }
        public long DoctorId { get; set; }
        public int OrgId { get; set; }
        public bool IsMeetingStarted { get; set; }
        public bool IsCompleted { get; set; }
    }
}
