/*
 * Defines the request that the tracking list is searched with: two text filters and seven numeric
 * ones, with no logic of its own.
 */
namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    /// <summary>
    /// Filters of the annual health check-up tracking list.
    /// </summary>
    public class AHCTrackingRequest
    {
        /// <summary>
        /// Code and ProviderAppointmentNo start as empty text rather than null, so they can be read
        /// without a null check; the numeric ids start at 0.
        /// </summary>
        public string Code { get; set; } = string.Empty;
        public int SetupGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int SetupId { get; set; }
        public long DoctorId { get; set; }
        public int HealthIndicatorId { get; set; }
        public int ProviderId { get; set; }
        public int StatusId { get; set; }
        public string ProviderAppointmentNo { get; set; } = string.Empty;
    }
}
