/*
 * Models an asset audit as a header, AssetAudit, with a list of AssetAuditDetail lines linked back
 * by AssetAuditId. Header and lines each carry OrgId and StoreLocationId. The lines hold both ids
 * and display titles for location, department, category and status.
 */
using System;
using System.Collections.Generic;


namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetAudit
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int LocationId { get; set; }
        public string AuditedBy { get; set; }
        public string Remark { get; set; }
        public int StatusId { get; set; }
        public long CreatedUserId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        /// <summary>
        /// Left null until assigned, because no constructor creates an empty list.
        /// </summary>
        public List<AssetAuditDetail> AssetAuditDetailList { get; set; }

        public DateTime AuditedDate { get; set; }
    }

    public class AssetAuditDetail
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public int AssetAuditId { get; set; }
        public int AssetId { get; set; }
        /// <summary>
        /// Nullable, so a line can be true, false, or null when no check value has been set.
        /// </summary>
        public bool? AssetCheck { get; set; }
        public int AssetStatus { get; set; }
        public string AssetName { get; set; }
        public string AssetCode { get; set; }
        public string StoreLocation { get; set; }
        public int LocationId { get; set; }
        public int AssetCategoryId { get; set; }
        public int StatusId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string LocationTitle { get; set; }
        public string DepartmentTitle { get; set; }
        public string StatusTitle { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }

        public string Auditedby { get; set; }
        public string ModelNo { get; set; }
    }
}
