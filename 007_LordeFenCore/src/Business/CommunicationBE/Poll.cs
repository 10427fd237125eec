/*
 * Flattens a poll and one of its answers into one object: PollId, PollTitle and the poll flags
 * describe the poll, PollAnswerId and PollAnswer name one answer, and the vote totals and
 * percentage arrive already computed. The target is a SourceTypeId and SourceId pair, with
 * ClassDept as text.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class Poll
    {
        public long PollId { get; set; }
        public string PollTitle { get; set; }
        public string PollRemark { get; set; }
        public bool IsOwnAnswer { get; set; }
        public bool IsOpen { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime PollCreatedDateTime { get; set; }
        public int TotalPollAnswerVote { get; set; }
        public int TotalPollVote { get; set; }
        /// <summary>
        /// Decimal, so a share such as 1 vote of 3 can keep its fraction; no member computes it
        /// from the two totals.
        /// </summary>
        public decimal PercentagePollAnswerVote { get; set; }
        public long PollAnswerId { get; set; }
        public string PollAnswer { get; set; }
        public short SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string ClassDept { get; set; }
        public long Id { get; set; }
        public string Remark { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsDeleted { get; set; }
        public int OrgId { get; set; }
        public int Index { get; set; }
        public bool ComesFromPollList { get; set; }
        public bool ComesFromMyPoll { get; set; }
    }
}
