/*
 * Holds one question sub group, linked by QuestionMainGroupId to a main group whose title is
 * carried as text.
 */
namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionSubGroupMaster
    {
        public int Id { get; set; }

        public int QuestionMainGroupId { get; set; }

        public string MainGroup { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }
    }
}
