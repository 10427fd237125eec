/*
 * Holds one audit record with paired id and text fields for functionality, type, status, reason
 * and questionnaire. It also carries lead and backup auditors by id, code and name, a guest
 * auditor as free text, and an attached file name and document id. Int64 and Int32 are the same
 * types as long and int.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
    public class Audit
    {

        public long Id { get; set; }

        public string Number { get; set; }

        public int FunctionalityId { get; set; }

        public string Functionality { get; set; }

        public int AuditTypeId { get; set; }

        public string AuditType { get; set; }

        public int AuditStatusId { get; set; }

        public string AuditStatus { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// AuditReasonId, LeadAuditorEmployeeId, BackupAuditorEmployeeId and QuestionnairesId are
        /// nullable. Null marks "not set" where 0 would not.
        /// </summary>
        public int? AuditReasonId { get; set; }

        public string AuditReason { get; set; }

        public long? LeadAuditorEmployeeId { get; set; }

        public string LeadAuditorEmployeeCode { get; set; }

        public string BackupAuditorEmployeeCode { get; set; }

        public string GuestAuditor { get; set; }

        public long? BackupAuditorEmployeeId { get; set; }

        public int? QuestionnairesId { get; set; }

        public string Questionnaire { get; set; }

        public string Remark { get; set; }

        public int StoreLocationId { get; set; }

        /// <summary>
        /// IsObsolete and IsChecked default to false.
        /// </summary>
        public bool IsObsolete { get; set; }

        public Int64 CreatedUserId { get; set; }

        public Int32 OrgId { get; set; }

        public string BackupEmployeeName { get; set; }

        public string LeadEmployeeName { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// LocationId is a separate int from StoreLocationId. Neither is derived from the other
        /// here.
        /// </summary>
        public int LocationId { get; set; }

        public string FileName { get; set; }

        public Int64 DocumentId { get; set; }



    }
}
