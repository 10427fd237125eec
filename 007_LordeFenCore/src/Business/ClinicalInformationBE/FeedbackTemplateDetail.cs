/*
 * Carries one feedback record as settable properties with no logic: links to template, category,
 * target and source, plus rating, status, priority and anonymity.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class FeedbackTemplateDetail
    {
        public int Id { get; set; }
        public int FeedbackTemplateId { get; set; }        
        public int FeedbackCategoryId { get; set; }
        public int FeedbackTargetId { get; set; }        
        /// <summary>
        /// Starts as an empty string, so a new instance never returns null here.
        /// </summary>
        public string SourceDetail { get; set; } = string.Empty;        
        public long SubmittedByUserId { get; set; }       
        public short Rating { get; set; }
        public short StatusId { get; set; }
        public short Priority { get; set; }        
        public bool IsAnonymus { get; set; }
        public short OrgId { get; set; }
        public long AssignTo { get; set; }
        public long UserId { get; set; }
        public long SourceId { get; set; }
        public short SourceTypeId { get; set; }
    }
}
