/*
 * Stores one user's dashboard layout for a screen and organisation as a JSON string, empty by
 * default.
 */
namespace LordeFen.Core.Business.Support.OtherBE
{
    public class ManageDashletSettings
    {
        public int OrgId { get; set; }
        public int screenId { get; set; }
        public long UserId { get; set; }
        public string dashboardJson { get; set; } = string.Empty;
    }
}
