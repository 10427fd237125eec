/*
 * Inputs for reading and saving one dashlet type of a user. The save carries the chosen dashlets
 * in order. Dashlets starts null.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class GetUserDashletIn
    {
        public long UserId { get; set; }
        public int DashletTypeMasterId { get; set; }
    }

    public class SaveUserDashletIn
    {
        public long UserId { get; set; }
        public int DashletTypeMasterId { get; set; }
        public List<DashletSaveItem> Dashlets { get; set; }
    }
}
