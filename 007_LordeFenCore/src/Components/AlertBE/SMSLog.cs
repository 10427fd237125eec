/*
 * Describes one SMS log entry: contact, message, status, event, creator and organization, along
 * with paired date and id range members. The class only stores values and does no validation of
 * its own.
 */
using System;

namespace LordeFen.Core.Components.AlertBE
{
    public class SMSLog
    {
        public long Id { get; set; }
        public string ContactId { get; set; }
        public string AlertMessage { get; set; }
        public string AlertSubject { get; set; }
        public int StatusId { get; set; }
        public string ResultMessage { get; set; }
        public string SMSType { get; set; }
        public long CreatedUserId { get; set;}
        public string XML { get; set; }
        public int OrgId { get; set; }
        /// <summary>
        /// FromDate/ToDate and FromId/ToId are non-nullable, so when unset they read as
        /// DateTime.MinValue and 0, and a caller cannot tell an unset bound from a real zero.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public long FromId { get; set; }
        public long ToId { get; set; }
        public int EventId { get; set; }
        /// <summary>
        /// AlertModeId is a 16-bit integer, unlike the int ids around it.
        /// </summary>
        public Int16 AlertModeId { get; set; }
        public string SourceEvent { get; set; }
        public string EventName { get; set; }
        public string UserName { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Organization { get; set; }
        public int OrgGroupId { get; set; }
    }
}
