/*
 * Adds a task control enum whose one member takes its value from
 * CommonScreenId.Master.EntityMaster, so it changes whenever that value does.
 */
namespace LordeFen.Core.Common
{
    public partial class Common
    {
        public enum CommonTaskControlId
        {
            Common_EntryScreen = Framework.BaseFrameworkBE.CommonScreenId.Master.EntityMaster
        }
    }
}
