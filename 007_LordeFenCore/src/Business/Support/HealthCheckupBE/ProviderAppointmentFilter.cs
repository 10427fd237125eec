/*
 * Search criteria for provider appointments. They combine numeric keys, optional dates, text
 * matches and string ids.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthCheckupBE
{
    public class ProviderAppointmentFilter
    {
        public Int64 Id { get; set; }
        public Int32 ProviderId { get; set; }
        /// <summary>
        /// FromDate and EndDate are nullable, so leaving either unset is distinct from giving a
        /// real date.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? EndDate { get; set; }
        public Int32 OrgId { get; set; }
        public Int32 StatusId { get; set; }
		public string CodeLike { get; set; }
		public string EmployeeCode { get; set; }
		public string EmployeeName { get; set; }
        public int TimelineId { get; set; }
		public string UserId { get; set; }
		public string StoreLocationId { get; set; }
		public int IsFlag { get; set; }
		public string ExaminationType { get; set; }
		public int RoundGroupId { get; set; }
	}
}
