/*
 * Describes one permit question with its section and template, and AnswerList holds one answer
 * option. Every id and flag in PermitSectionList is kept as a string.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitSectionList
    {
        public string ParameterId { get; set; }
        public string ParameterTemplate { get; set; }
        public string PermitSection { get; set; }
        public string PermitSectionId { get; set; }
        public string Question { get; set; }
        public string IsMandatory { get; set; }
        public string AnswerTypeId { get; set; }
        /// <summary>
        /// Starts as an empty list, so code can add options without a null check.
        /// </summary>
        public List<AnswerList> AnswerList { get; set; } = new();
    }

    public class AnswerList
    {
        public string Value { get; set; }
        public string Text { get; set; }
        public bool? IsDescription { get; set; }
    }
}
