/*
 * The event list query of the SMS predefine screen, with the same text as AlertQueries.EventList.
 */
namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public static class Resource
    {
        public const string usp_GetNotificationEvent_S = "select Id as Value, Title as Text from sAlert.tEventMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
