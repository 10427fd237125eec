/*
 * Request and response shapes for notifications: reading a user's notification log, deleting
 * entries, filling a dropdown, counting notifications per group and listing a group's summary. Log
 * and summary rows each carry a list of document links that is created empty in the constructor,
 * and every list wrapper adds StatusCode and StatusMessage. Filtering inputs combine an OSTypeId
 * with either a user and notification id or a group id and a date range.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    public class NotificationLogListIn
    {
        public Int64 UserId { get; set; }
        public Int64 NotificationId { get; set; }
        /// <summary>
        /// CreatedDateTime is nullable here, so a request may leave it out, while the matching
        /// field on NotificationLogListOut is a non-nullable DateTime.
        /// </summary>
        public DateTime? CreatedDateTime { get; set; }
        public int OSTypeId { get; set; }
        public int EventFlag { get; set; }
    }
    public class NotificationLogListOut
    {
        public NotificationLogListOut()
        {
            this.DocumentList = new List<DocumentListOut>();
        }

        public Int64 NotificationId { get; set; }
        public int EventId { get; set; }
        public Int64 DocumentId { get; set; }
        public string MessageTitle { get; set; }
        public string Message { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public List<DocumentListOut> DocumentList { get; set; }
        public string NotificationTemplate { get; set; }
        /// <summary>
        /// OrgID is a string here, unlike the int OrgId fields on the inputs in this namespace.
        /// </summary>
        public string OrgID { get; set; }


    }
    /// <summary>
    /// Two URLs per document, one for its icon and one for the document itself.
    /// </summary>
    public class DocumentListOut
    {
        public string DocumentIconUrl { get; set; }
        public string DocumentUrl { get; set; }
    }
    public class NotificationList
    {
        public NotificationList()
        {
            this.NotificationLogListOut = new List<NotificationLogListOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<NotificationLogListOut> NotificationLogListOut { get; set; }
    }
    public class DeleteNotificationLogIn
    {
        public Int64 EmployeeId { get; set; }
        /// <summary>
        /// NotificationId is a string here but Int64 in the log types, so the caller has to convert
        /// between the two.
        /// </summary>
        public string NotificationId { get; set; }
        public int Flag { get; set; }
    }
    /// <summary>
    /// Each delete result is only a message, and the wrapper holds a list of them.
    /// </summary>
    public class DeleteNotificationLogOut
    {
        public string Message { get; set; }
    }
    public class DeleteNotificationList
    {
        public DeleteNotificationList()
        {
            this.DeleteNotificationLogOut = new List<DeleteNotificationLogOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<DeleteNotificationLogOut> DeleteNotificationLogOut { get; set; }
    }
    // use for notification dropdown
    public class NotificationDropDownIn
    {
        public int OrgId { get; set; }
    }
    /// <summary>
    /// A plain id and title pair for dropdown options, requested per OrgId.
    /// </summary>
    public class NotificationDropDownOut
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
    public class NotificationDropDownList
    {
        public NotificationDropDownList()
        {
            this.NotificationDropDownOut = new List<NotificationDropDownOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<NotificationDropDownOut> NotificationDropDownOut { get; set; }
    }

    /// <summary>
    /// Filters by OSTypeId, a date range and NotificationGroupId; each output row pairs a group id
    /// and name with a Count.
    /// </summary>
    public class NotificationGroupMasterIn
    {
        public int OSTypeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int NotificationGroupId { get; set; }
    }
    public class NotificationGroupMasterOut
    {
        public int NotificationGroupId { get; set; }
        public int Count { get; set; }
        public string NotificationGroupName { get; set; }
    }
    public class NotificationGroupMasterList
    {
        public NotificationGroupMasterList()
        {
            this.NotificationGroupMasterOut = new List<NotificationGroupMasterOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<NotificationGroupMasterOut> NotificationGroupMasterOut { get; set; }
    }

    public class NotificationSummaryListIn
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int NotificationGroupId { get; set; }
        public int OSTypeId { get; set; }
    }
    /// <summary>
    /// Has the same document list and message fields as NotificationLogListOut, but no
    /// NotificationId, CreatedDateTime or OrgID.
    /// </summary>
    public class NotificationSummaryListOut
    {
        public NotificationSummaryListOut()
        {
            this.DocumentList = new List<DocumentListOut>();
        }
        public int EventId { get; set; }
        public Int64 DocumentId { get; set; }
        public string MessageTitle { get; set; }
        public string Message { get; set; }
        public List<DocumentListOut> DocumentList { get; set; }
        public string NotificationTemplate { get; set; }
    }
    public class NotificationSummaryList
    {
        public NotificationSummaryList()
        {
            this.NotificationSummaryListOut = new List<NotificationSummaryListOut>();
        }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<NotificationSummaryListOut> NotificationSummaryListOut { get; set; }
    }


}
