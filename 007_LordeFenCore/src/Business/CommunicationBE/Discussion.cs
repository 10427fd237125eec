/*
 * Flattens a discussion thread, its group, its target and one comment into one object.
 * DiscussionId, the Discussion-prefixed fields and DiscussionGroup describe the thread, while Id,
 * Remark and the Comment-prefixed fields describe a comment. The target is a SourceTypeId and
 * SourceId pair with display text in SourceType, SourceCode and SourceName, beside separate
 * ClassId and DepartmentId ints and a combined ClassDept string.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class Discussion
    {
        public long DiscussionId { get; set; }
        public string Batch { get; set; }
        public string Title { get; set; }
        public string DiscussionRemark { get; set; }
        public long CreatedUserId { get; set; }
        public string DiscussionCreatedUserName { get; set; }
        public DateTime DiscussionCreatedDateTime { get; set; }
        public string CommentCreatedUserName { get; set; }
        public DateTime CommentCreatedDateTime { get; set; }
        public long DiscussionCreatedUserId { get; set; }
        public long CommentCreatedUserId { get; set; }
        public int TotalDiscussionComment { get; set; }
        public long Id { get; set; }
        public string Remark { get; set; }
        public int OrgId { get; set; }
        public long DiscussionGroupId { get; set; }
        public string DiscussionGroup { get; set; }
        public short SourceTypeId { get; set; }
        public string SourceType { get; set; }
        public long SourceId { get; set; }
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public int ClassId { get; set; }
        public int DepartmentId { get; set; }
        public string ClassDept { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Four independent flags; the type does not enforce that only one of them is set.
        /// </summary>
        public bool ComesFromDiscList { get; set; }
        public bool ComesFromDiscActivities { get; set; }
        public bool ComesFromDisc { get; set; }
        public bool ComesFromDiscView { get; set; }
    }
}
