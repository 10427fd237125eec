/*
 * Master row for a survey question or parameter, with ordering, gender, answer type, a mandatory
 * flag, a description, an image reference and formula settings.
 */
using System;

namespace LordeFen.Core.Business.Support.HealthSurveyBE
{
    public class SurveyParameterMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string ShortName { get; set; }
        public int HealthSurveyId { get; set; }
        public int HealthSurveyAnsTypeId { get; set; }
        public int GroupId { get; set; }
        public Int16 OrderIndex { get; set; }
        public int GenderId { get; set; }
        public Int16 OrgId { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsObsolete { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        /// <summary>
        /// The spelling here is UpdatedDatetime, not UpdatedDateTime as in the sibling classes, so
        /// name-based mapping must match this exact spelling.
        /// </summary>
        public DateTime UpdatedDatetime { get; set; }
        public string Description { get;set; }
        /// <summary>
        /// QuestionImageId is Int16, so it cannot hold a value above 32767.
        /// </summary>
        public Int16 QuestionImageId {  get; set; }
        /// <summary>
        /// SelectedFormulaQuestionIds and AppliedFormula are free strings; nothing here parses or
        /// checks them.
        /// </summary>
        public string SelectedFormulaQuestionIds { get; set; }
        public string AppliedFormula { get; set; }
    }
}
