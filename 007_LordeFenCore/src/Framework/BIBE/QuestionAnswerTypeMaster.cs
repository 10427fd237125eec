/*
 * Holds one answer type, linked by QuestionAnswerGroupId to a group. IsWildCardSearch is a boolean
 * flag that defaults to false.
 */
namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionAnswerTypeMaster
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }

        public int QuestionAnswerGroupId { get; set; }

        public string QuestionAnswerGroup { get; set; }

        public bool IsWildCardSearch { get; set; }
    }
}
