/*
 * Holds one main question group, linked by QuestionnaireId to a questionnaire whose name is
 * carried as text.
 */
namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionMainGroupMaster
    {
        public int Id { get; set; }

        public int QuestionnaireId { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }

        public string QuestionnaireName { get; set; }
    }
}
