/*
 * Same post-and-comment pairing as blogs and discussions, without publish or favourite data:
 * NewsId and the News-prefixed fields describe the item, while Id, Remark and the Comment-prefixed
 * fields describe a comment, and TotalNewsComment carries a count computed elsewhere.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class News
    {
        public long NewsId { get; set; }
        public string Batch { get; set; }
        public string Title { get; set; }
        public string NewsRemark { get; set; }
        public long CreatedUserId { get; set; }
        public string NewsCreatedUserName { get; set; }
        public DateTime NewsCreatedDateTime { get; set; }
        public string CommentCreatedUserName { get; set; }
        public DateTime CommentCreatedDateTime { get; set; }
        public long NewsCreatedUserId { get; set; }
        public long CommentCreatedUserId { get; set; }
        public int TotalNewsComment { get; set; }
        public long Id { get; set; }
        public string Remark { get; set; }
        public int OrgId { get; set; }
    }
}
