/*
 * Nine integer counters for a provider dashboard. Each defaults to zero, and nothing here computes
 * or cross-checks them.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderDashboardCount
    {
        public int EmployeeCount { get; set; }
        public int AppointmentTakenCount { get; set; }
        public int AppointmentNotTakenCount { get; set; }
        public int AppointmentDone { get; set; }
        public int ReportUploaded { get; set; }
        public int ReportApproved { get; set; }
        public int CouncellingRequest { get; set; }
        public int CouncellingDone { get; set; }
        public int DataUploaded { get; set; }
    }
}
