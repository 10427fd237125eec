/*
 * Change states 0 to 3, with Unchanged as the default zero.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE;

public enum ListValueMasterStatus
{
    Unchanged,
    Insert,
    Update,
    Delete
}
