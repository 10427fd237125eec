/*
 * One health indicator option, with FromValue and ToValue held as text rather than numbers.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class HealthIndicatorDropDownOut
    {
        public int HealthIndicatorId { get; set; }
        public string HealthIndicatorName { get; set; }
        public string FromValue { get; set; }
        public string ToValue { get; set; }
	}
}
