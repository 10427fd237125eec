/*
 * Records one feedback submission: its template, category and target, who submitted it, a decimal
 * rating, status, priority, anonymity and assignee. CreatedDatetime is nullable, so it stays null
 * until set.
 */
using System;

namespace LordeFen.Core.Business.FeedbackBE
{
    public class EmployeeFeedback
    {
        public int Id { get; set; }
        public int FeedbackTemplateId { get; set; }
        public int FeedbackCategoryId { get; set; }
        public int FeedbackTargetId { get; set; }
        public long SubmittedByUserId {get; set;}
        public decimal Rating { get; set; }
        public short StatusId { get; set; }
        public short Priority { get; set; }
        public bool IsAnonymous { get; set; }
        public long AssignedTo { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime? CreatedDatetime { get; set; }
    }
}
