/*
 * One audit history row: which schema, table, record and field changed, the action taken, the old
 * and new values as strings, and user and transaction details. AuditFromDate and AuditToDate are
 * separate from AuditDate, so the same object can also carry a date range for a search.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class AuditTrail
    {
        public int AuditHistoryDetailID { get; set; }
        public int Id { get; set; }
        public int SchemaId { get; set; }
        public string SchemaName { get; set; }
        public int TableId { get; set; }
        public string TableName { get; set; }
        public int HistoryId { get; set; }
        public string Title { get; set; }
        public int DataId { get; set; }
        public int FieldId { get; set; }
        public string FieldName { get; set; }
        public int AuditActionId { get; set; }
        public string AuditAction { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime AuditDate { get; set; }
        public DateTime AuditFromDate { get; set; }
        public DateTime AuditToDate { get; set; }
        public bool IsDeleted { get; set; }
        public long UserId { get; set; }
        public string? UserName { get; set; }
        public long CreatedBy { get; set; }
        public long UpdatedBy { get; set; }
        public long TransactionId { get; set; }
        public string? TransactionName { get; set; }


        /// <summary>
        /// An optional per-field list that stays null until a caller assigns it, since it has no
        /// initializer.
        /// </summary>
        public List<FieldCollection> FieldCollectionData { get; set; }
    }
}
