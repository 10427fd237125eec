/*
 * Alert lookup key; GetByModule and GetByEvent are aliases equal to Module and Event.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum GetAllAlertsByType
    {
        Module = 1,
        Event = 2,
        GetByModule = Module,
        GetByEvent = Event
    }
}
