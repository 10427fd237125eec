/*
 * Alert notification texts: the name of the notification-get procedure and two drop-down queries.
 * The queries return Value/Text rows scoped by the obsolete flag and the organisation.
 */
namespace LordeFen.Web.Pages.Pages.Components.Alert.AppNotification
{
    /// <summary>
    /// The sAlert schema's procedures that the page names with nameof.
    /// </summary>
    internal static class sAlert
    {
        /// <summary>
        /// nameof makes the value the identifier's own text, so renaming the constant also renames
        /// the procedure it calls.
        /// </summary>
        internal const string pAppNotificationGet = nameof(pAppNotificationGet);
    }

    internal static class AlertQueries
    {
        internal const string EventList = "select Id as Value, Title as Text from sAlert.tEventMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
        internal const string NotificationGroupList = "select Id as Value, Title as Text from sAlert.tNotificationGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
    }
}
