/*
 * Modify is an alias of Update, so the two compare equal at 2.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE;

public enum TestDetailStatus
{
    Unchanged,
    Insert,
    Update,
    Delete,
    Modify = Update
}
