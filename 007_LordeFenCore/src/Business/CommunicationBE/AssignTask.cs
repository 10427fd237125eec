/*
 * Describes one task handed to an assignee picked by a source type id and source id pair, with
 * assigned and due dates, a completion flag and a short status code; no member checks that DueDate
 * falls after AssignedDate.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class AssignTask
    {
        public long Id { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public DateTime AssignedDate { get; set; }
        public DateTime DueDate { get; set; }
        public short AssignedToSourceTypeId { get; set; }
        public long AssignedToSourceId { get; set; }
        public string Remark { get; set; }
        public bool IsCompleted { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
        public bool IsAssignTaskToMe { get; set; }
        public bool AllowEdit { get; set; }
        public short Status { get; set; }
    }
}
