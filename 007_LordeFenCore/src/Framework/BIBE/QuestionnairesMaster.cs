/*
 * Holds one questionnaire. It is linked to a functionality and a purpose by id, each with its text
 * carried alongside.
 */
namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionnairesMaster
    {
        public int Id { get; set; }

        public int FunctionalityId { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public bool IsObsolete { get; set; }

        public int OrgId { get; set; }

        public long CreatedUserId { get; set; }

        public string FunctionalityName { get; set; }

        public int QuestionnairePurposeId { get; set; }

        public string QuestionnairePurpose { get; set; }
    }
}
