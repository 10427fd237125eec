/*
 * Flat row for one containment step: where the work happens, who is responsible, the target date,
 * how it was carried out and its status, plus ownership and audit fields.
 */
using System;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class ContainmentActionDetail
    {
        public int Id { get; set; }
        /// <summary>
        /// This is the only field here that can point back at a parent ContainmentAction row.
        /// Nothing in this class checks that the two match.
        /// </summary>
        public int ContainmentActionId { get; set; }
        public int LocationId { get; set; }
        public string LocationName { get; set; }
        public long ResponsibleEmployeeId { get; set; }
        public string ResponsibleEmployeeCode { get; set; }
        public string ResponsibleEmployeeName { get; set; }
        public System.DateTime TargetDate { get; set; }
        public string Implementation { get; set; }
        /// <summary>
        /// StatusId and the Status text are set separately, and nothing here keeps them in step.
        /// </summary>
        public int StatusId { get; set; }
        public string Status { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public System.DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public System.DateTime UpdatedDateTime { get; set; }

    }
}
