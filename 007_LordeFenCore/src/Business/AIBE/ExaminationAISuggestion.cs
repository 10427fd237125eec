/*
 * Holds one stored AI suggestion record: the source it concerns, its search context, and the raw
 * request, response and HTML text. String members start empty rather than null, and the search id
 * and type start at zero.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AIBE
{
    public class ExaminationAISuggestion
    {
        public int Id { get; set; }
        public long SourceId { get; set; }
        public short SourceTypeId { get; set; }
        public long SearchBySourceId { get; set; } = 0;
        public short SearchType { get; set; } = 0;
        public string SearchFilter { get; set; } = string.Empty;
        public string Request { get; set; } = string.Empty;
        public string Response { get; set; } = string.Empty;
        public string HtmlSource { get; set; } = string.Empty;
    }
}
