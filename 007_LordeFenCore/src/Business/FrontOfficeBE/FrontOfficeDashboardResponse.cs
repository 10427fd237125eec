/*
 * Shapes the front office dashboard's answer: four long totals plus lists of small row types, one
 * list per chart or table. Each row type pairs a label with long counts, most of them an
 * appointment count beside a registration count. The doctor rows carry a single count instead.
 * FrontOfficeDashboardResponse only declares these lists, with no initializers, so each list is
 * null until a caller sets it.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class FrontOfficeDashboardResponse
    {
        public long TotalAppointments { get; set; }
        public long TodayAppointments { get; set; }
        public long TotalPatientRegistrations { get; set; }
        public long TodayRegistrations { get; set; }
        public List<VisitPurposeDashboardRow> VisitPurpose { get; set; }
        public List<VisitedStatusDashboardRow> VisitedStatus { get; set; }
        public List<AppointmentTypeDashboardRow> AppointmentType { get; set; }
        public List<AppointmentStatusDashboardRow> AppointmentStatus { get; set; }
        public List<VisitTypeDashboardRow> VisitType { get; set; }
        /// <summary>
        /// DoctorAppointment and DoctorRegister share one row type, so each entry holds a doctor
        /// name with a single count.
        /// </summary>
        public List<DoctorDashboardRow> DoctorAppointment { get; set; }
        public List<DoctorDashboardRow> DoctorRegister { get; set; }
        public List<VisitAnalyticsDashboardRow> VisitAnalytics { get; set; }
        public List<SubLocationAppointmentDashboardRow> SubLocationAppointment { get; set; }
    }

    public class VisitPurposeDashboardRow
    {
        public string Name { get; set; }
        public long Appointment { get; set; }
        public long Register { get; set; }
    }

    /// <summary>
    /// Unlike the other rows, this pairs a Visited count with a Total, not appointments with
    /// registrations.
    /// </summary>
    public class VisitedStatusDashboardRow
    {
        public string Label { get; set; }
        public long Visited { get; set; }
        public long Total { get; set; }
    }

    public class AppointmentTypeDashboardRow
    {
        public string Title { get; set; }
        public long Appointment { get; set; }
        public long Register { get; set; }
    }

    /// <summary>
    /// Besides its two counts, each status row carries Icon and Tone strings.
    /// </summary>
    public class AppointmentStatusDashboardRow
    {
        public string Title { get; set; }
        public long Appointment { get; set; }
        public long Register { get; set; }
        public string Icon { get; set; }
        public string Tone { get; set; }
    }

    public class VisitTypeDashboardRow
    {
        public string Name { get; set; }
        public long Appointment { get; set; }
        public long Register { get; set; }
    }

    public class DoctorDashboardRow
    {
        public string DoctorName { get; set; }
        public long Count { get; set; }
    }

    /// <summary>
    /// Plural names here: Appointments and Registrations, where the other rows use Appointment and
    /// Register.
    /// </summary>
    public class VisitAnalyticsDashboardRow
    {
        public string Label { get; set; }
        public long Appointments { get; set; }
        public long Registrations { get; set; }
    }

    public class SubLocationAppointmentDashboardRow
    {
        public string SubLocation { get; set; }
        public long Appointment { get; set; }
        public long Register { get; set; }
    }
}
