/*
 * Shapes both a blog post and one comment on it as one flat object. BlogId and the Blog-prefixed
 * fields describe the post, while Id, Remark and the Comment-prefixed fields describe a comment,
 * and the two totals carry counts already worked out elsewhere. The three ComesFrom flags are
 * independent booleans, so nothing stops more than one from being true at once.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class Blog
    {
        public long BlogId { get; set; }
        public string Batch { get; set; }
        public string Title { get; set; }
        public string BlogRemark { get; set; }
        public bool IsPublish { get; set; }
        public long CreatedUserId { get; set; }
        public string BlogCreatedUserName { get; set; }
        public DateTime BlogCreatedDateTime { get; set; }
        public string CommentCreatedUserName { get; set; }
        public DateTime CommentCreatedDateTime { get; set; }
        public long BlogCreatedUserId { get; set; }
        public long CommentCreatedUserId { get; set; }
        public int TotalBlogFavorite { get; set; }
        public int TotalBlogComment { get; set; }
        public long Id { get; set; }
        public string Remark { get; set; }
        public int OrgId { get; set; }
        public bool ComesFromBlogList { get; set; }
        public bool ComesFromMyBlog { get; set; }
        public bool ComesFromBlogActivities { get; set; }
    }
}
