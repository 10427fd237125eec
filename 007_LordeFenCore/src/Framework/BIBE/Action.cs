/*
 * Holds one action record: its detail, type, status, assignee and due date, plus finding and audit
 * values carried alongside. Unset DateTime fields default to DateTime.MinValue, not null.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
    public class Action
    {
        public long Id { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// Read together with DocumentSourceId. Both are long here, as in Document and Finding.
        /// </summary>
        public long DocumentSourceTypeId { get; set; }

        public long DocumentSourceId { get; set; }

        public string ActionDetail { get; set; }

        /// <summary>
        /// ActionTypeId, AssignedToEmployeeId and ActionStatusId are nullable, so "not set" stays
        /// distinct from 0.
        /// </summary>
        public int? ActionTypeId { get; set; }

        public long? AssignedToEmployeeId { get; set; }

        public string AssignedToEmployeeCode { get; set; }

        public string AssignedToEmployeeName { get; set; }

        public DateTime ActionDueDate { get; set; }

        public int? ActionStatusId { get; set; }

        public DateTime ActionDate { get; set; }

        public Int64 CreatedUserId { get; set; }

        public int StoreLocationId { get; set; }

        public int OrgId { get; set; }

        public string ActionStatus { get; set; }

        public string ActionType { get; set; }

        public DateTime FindingDate { get; set; }

        public string FindingType { get; set; }

        public string FindingNumber { get; set; }

        public string AuditNumber { get; set; }
    }
    
}
