/*
 * Holds three nested types used by a user dashboard: alert settings, dashlet selections, and a
 * login/session context. The outer class has no members of its own, so it only serves as a
 * container.
 */
namespace LordeFen.Core.Business.Support.MyDashboardBE
{
	public class MyDashboard
	{
		/// <summary>
		/// Per-event alert settings. Channel and frequency are separate booleans, and the
		/// recurrence fields are ints, so nothing stops several frequencies being set at once.
		/// </summary>
		public class GetAlertlist
		{
			public int EventId { get; set; }
			public string EventName { get; set; }
			public bool IsCheck { get; set; }
			public bool IsSMS { get; set; }
			public bool IsEmail { get; set; }
			public bool IsDashlet { get; set; }
			public bool IsMobile { get; set; }
			public bool IsDaily { get; set; }
			public bool IsWeekly { get; set; }
			public bool IsMonthly { get; set; }
			public int MonthlyRecureOn { get; set; }
			public int WeeklyRecurOn { get; set; }
			public int FrequencyId { get; set; }
			public int RecureOn { get; set; }
		}
		/// <summary>
		/// A dashlet entry with user and role ids, display order, and check and obsolete flags.
		/// </summary>
		public class GetDashletlist
		{
			public int UserDashletId { get; set; }
			public int RoleDashletId { get; set; }
			public int OrderIndex { get; set; }
			public string DashletName { get; set; }
			public bool IsCheck { get; set; }
			public bool IsObsolete { get; set; }
		}

		/// <summary>
		/// Session context; OrgId is a string here, while UserId is long.
		/// </summary>
		public class SafetyLoginDetail
		{
			public string OrgId { get; set; }
			public string SessionId { get; set; }
			public long CurrentScreenId { get; set; }
			public int StoreLocationid { get; set; }
			public long UserId { get; set; }
			public string Token { get; set; }
		}
	}
}
