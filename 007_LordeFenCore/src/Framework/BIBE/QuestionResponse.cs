/*
 * Holds one response to a question, together with the questionnaire, group, question and
 * answer-type ids and titles that place it. The answer can be held in three forms: a list choice,
 * a numeric value or free text.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionResponse
    {


        public long Id { get; set; }

        public int QuestionnairesId { get; set; }

        public string Questionnaires { get; set; }


        public int SubgroupId { get; set; }

        public string SubGroup { get; set; }

        public int MainGroupId { get; set; }

        public string MainGroup { get; set; }

        public int QuestionAnswerTypeId { get; set; }

        public string QuestionAnswerType { get; set; }

        public string QuestionAnswer { get; set; }

        public int QuestionId { get; set; }

        public string Question { get; set; }

        public int QuestionAnswerGroupId { get; set; }

        public string QuestionAnswerGroup { get; set; }


        /// <summary>
        /// These two source-type ids are int, unlike the long DocumentSourceTypeId in Action,
        /// Document and Finding. Copying from those classes needs an explicit conversion.
        /// </summary>
        public int DocumentSourceTypeId { get; set; }

        public int ResponseSourceTypeId { get; set; }

        public long DocumentSourceId { get; set; }

        public long ResponseSourceId { get; set; }


        /// <summary>
        /// Both are nullable, so an unused answer form stays null rather than 0.
        /// </summary>
        public int? QuestionAnswerListId { get; set; }

        public decimal? QuestionAnswerNumericValue { get; set; }

        public string QuestionAnswerFreeText { get; set; }

        public Int64 CreatedUserId { get; set; }

        public int StoreLocationId { get; set; }

        public Int32 OrgId { get; set; }
    }
}
