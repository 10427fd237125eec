/*
 * Holds one answer to a permit question, with the permit, request, site, template and user it
 * belongs to. Several ids are strings here, although sibling classes keep them as numbers.
 */
using System;
using Newtonsoft.Json;

namespace LordeFen.Core.Business.Safety.PermitBE
{
    public class PermitAnswer
    {
        public string PermitNumber { get; set; }

        public long RequestId { get; set; }

        /// <summary>
        /// Newtonsoft.Json reads and writes this array through AnswerMultiIdConverter. It starts
        /// null, so an answer that never sets it stays null rather than empty.
        /// </summary>
        [JsonConverter(typeof(AnswerMultiIdConverter))]
        public int[] AnswerMultiId { get; set; } = null;

        public string AnswerText { get; set; }

        public string Description { get; set; }

        public string MainDescription { get; set; }

        public long DetailId { get; set; }

        public string SiteFullName { get; set; }

        public string WorkProfileId { get; set; }

        public string OrgId { get; set; }

        public  bool IsSavedAsDraft { get; set; }
        public int? StoreLocationId { get; set; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string UserId { get; set; }
        public string PermitTemplateId { get; set; }

        public int? SiteId { get; set; } = null;
        public string ParameterId { get; set; }
        public int? AnswerTypeId { get; set; }
    }

}
