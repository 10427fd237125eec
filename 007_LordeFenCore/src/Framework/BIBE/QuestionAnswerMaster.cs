/*
 * Holds one answer-master entry, linked by QuestionAnswerTypeId to an answer type and carrying
 * that type's title as text.
 */
namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionAnswerMaster
    {
        public int Id { get; set; }

        public int QuestionAnswerTypeId { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }

        public string QuestionAnswerType { get; set; }
    }
}
