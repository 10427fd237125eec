/*
 * Holds account and API credential strings for a meeting provider, scoped by organisation, store
 * location and employee.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class EmployeeMeetingDetails
    {
        public int Id { get; set; }
        /// <summary>
        /// OrgId, StoreLocationId and EmployeeId are nullable, so a record can leave any of these
        /// scopes unset instead of using zero.
        /// </summary>
        public int? OrgId { get; set; }
        public int? StoreLocationId { get; set; }
        public int MeetingProviderId { get; set; }
        public Int64? EmployeeId { get; set; }
        public string AccountName { get; set; }
        public string AccountEmailId { get; set; }
        public string AccountPassword { get; set; }
        public string APIKey { get; set; }
        public string APISecret { get; set; }
        public string WebAPIKey { get; set; }
        public string WebAPISecret { get; set; }
        public string JWTToken { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// The update fields are nullable, but the create fields are not, so a record that was
        /// never updated keeps both update fields null.
        /// </summary>
        public Int64? UpdatedUserId { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
