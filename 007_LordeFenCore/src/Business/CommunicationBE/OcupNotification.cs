/*
 * Groups the data shapes for push notifications: registering a device token for a user, a status
 * code reply, a notification raised for a document, a test message, a send request per
 * organisation group, a log record holding XML text, and a request and response pair for listing
 * notifications. The list response returns every field, ids and date included, as a string, so
 * callers needing numbers or dates must parse them.
 */
namespace LordeFen.Core.Business.CommunicationBE
{
    public class RegisterUser
    {
        /// <summary>
        /// OrgId is a short here, while Notification and NotificationDetail use an int, so a value
        /// must fit a short when copied across.
        /// </summary>
        public short OrgId { get; set; }
        public long UserId { get; set; }
        public long UserSourceId { get; set; }
        public short UserSourceTypeId { get; set; }
        public string DeviceToken { get; set; }
        public short OSTypeId { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public long RowCount { get; set; }
        public string SourceMessage { get; set; }
    }

    public class RegisterUserStatus
    {
        /// <summary>
        /// Only a short code is returned; what each value means is decided by the code that fills
        /// it.
        /// </summary>
        public short StatusCode { get; set; }
    }

    public class Notification
    {
        public string SourceMessage { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public long DocumentId { get; set; }
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public short UserSourceTypeId { get; set; }        

        public enum UserSourceType
        {
            EmployeeSourceType = 95
        }
    }

    public class NotificationTest
    {
        public string MessageTitle { get; set; }
        public string Message { get; set; }
        public short EventId { get; set; }
        public long DocumentId { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public int OrgGroupId { get; set; }
        public long UserId { get; set; }
    }
    public class NotificationDetail
    {
        public int OrgId { get; set; }
        public int OrgGroupId { get; set; }
        public bool IsSendByAPI { get; set; }
        /// <summary>
        /// A string rather than a DateTime, so its format is whatever the caller writes.
        /// </summary>
        public string Date { get; set; }
    }
    public class NotificationLog
    {
        /// <summary>
        /// Holds a whole XML document as text; nothing in this class parses or checks it.
        /// </summary>
        public string XMLString { get; set; }
        public int OrgGroupId { get; set; }
    }

    public class NotificationListIn
    {
        public short OSTypeId { get; set; }
        public long UserId { get; set; }
        public short UserSourceTypeId { get; set; }
        public long UserSourceId { get; set; }
        public long SyncedNotificationId { get; set; }
    }

    public class NotificationListOut
    {
        public string NotificationId { get; set; }
        public string EventId { get; set; }
        public string DocumentId { get; set; }
        public string MessageTitle { get; set; }
        public string Message { get; set; }
        public string CreatedDateTime { get; set; }
    }
}
