using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel
    {
        /// <summary>
        /// The calculation needs the execute right of the health index task; the scheduled tips
        /// need read on their own task.
        /// </summary>
        public void GetPermissions()
        {
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.CalculateHealthIndex, PermissionType.Execute);
            AutoScheduleTips = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.AutoScheduleTips, PermissionType.Read);
        }
    }
}
