/*
 * Lists provider appointment status codes from 580 to 592, plus alias names and two negative codes
 * outside that range.
 */
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public static class ProviderAppointmentStatusEnums
    {
        public enum ProviderAppointmentStatus
        {
            Requested = 580,
            Confirmed = 581,
            Rescheduled = 582,
            Attended = 583,
            ReportUploaded = 584,
            Approved = 585,
            Canceled = 586,
            Rejected = 587,
            CouncellingRequested = 588,
            CouncellingConfirm = 589,
            CouncellingRescheduled = 590,
            CouncellingDone = 591,
            HrUploaded = 592,
            /// <summary>
            /// Cancelled, New and Booked reuse the values 586, 580 and 581, so ToString on those
            /// values may print either name.
            /// </summary>
            Cancelled = Canceled,
            Completed = -1,
            Incomplete = -2,
            New = Requested,
            Booked = Confirmed,
        }
    }
}
