/*
 * Added equals Insert at 1 and Modified equals Update at 2, so each pair is interchangeable.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE;

public enum TestParameterStatus
{
    Unchanged,
    Insert,
    Update,
    Delete,
    Added = Insert,
    Modified = Update
}
