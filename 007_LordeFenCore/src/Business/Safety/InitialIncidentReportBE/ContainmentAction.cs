/*
 * Holds one containment action raised against an incident, with its owner, obsolete flag and audit
 * fields. Its detail rows go in ContainmentActionDetailList. A separate single
 * ContainmentActionDetail property can carry one row on its own.
 */
using System.Collections.Generic;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class ContainmentAction
    {
        public ContainmentAction()
        {
            // Starting with an empty list means a new instance has zero detail rows instead of a
            // null list, so callers can add rows or loop over them at once.
            ContainmentActionDetailList = new List<ContainmentActionDetail>();
        }
        public int Id { get; set; }
        public int IncidentId { get; set; }
        public string IncidentNo { get; set; }
        public string ActionDescription { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public System.DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public System.DateTime UpdatedDateTime { get; set; }

        public List<ContainmentActionDetail> ContainmentActionDetailList { get; set; }

        public ContainmentActionDetail ContainmentActionDetail { get; set; }


    }
}
