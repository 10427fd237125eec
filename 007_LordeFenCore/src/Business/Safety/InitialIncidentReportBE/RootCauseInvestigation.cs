/*
 * One root-cause finding for an incident: the probable cause, how it happened, and how it was not
 * identified, with an optional order and audit fields.
 */
using System;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class RootCauseInvestigation
    {
        public int Id { get; set; }
        public int IncidentId { get; set; }
        public string IncidentNo { get; set; }
        public string ProbableCause  { get; set; }
        public string HowOccurred { get; set; }
        public string HowNotIdentified { get; set; }
        /// <summary>
        /// Nullable, so findings may have no set position. Sorting code must handle rows where it
        /// is null.
        /// </summary>
        public int? OrderIndex { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }


}
