namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// A dashlet of a user's dashboard, as MyDashboard.GetDashletlist.
    /// </summary>
    public class GetDashletList : LordeFen.Core.Business.Support.MyDashboardBE.MyDashboard.GetDashletlist
    {
    }

    /// <summary>
    /// A dashlet chosen by the user and its position on the dashboard.
    /// </summary>
    public class DashletSaveItem
    {
        public int DashletId { get; set; }
        public int OrderIndex { get; set; }
    }
}
