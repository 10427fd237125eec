/*
 * Carries a query record with its looked-up display text: category and status names beside their
 * ids, the raising employee's name, code and department, the target source, and the incharge
 * employee and role it is routed to.
 */
using System;

namespace LordeFen.Core.Business.CommunicationBE
{
    public class Query
    {
        public long QueryId { get; set; }
        public int QueryCategoryId { get; set; }
        /// <summary>
        /// Id of one comment on the query, carried on the same object as the query itself.
        /// </summary>
        public long QueryCommentId { get; set; }
        public string QueryCategoryMaster { get; set; }
        public string Title { get; set; }
        public string Remark { get; set; }
        public bool IsUserView { get; set; }
        public bool IsAssigneeView { get; set; }
        public int StatusId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int OrgId { get; set; }
        public string StatusMaster { get; set; }
        public string UserName { get; set; }
        public string EmployeeName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string Department { get; set; }
        public long SourceId { get; set; }
        public int SourceTypeId { get; set; }
        public string SourceType { get; set; }
        public string SourceName { get; set; }
        public long UpdatedUserId { get; set; }
        public long InchargeEmployeeId { get; set; }
        public int InchargeRoleId { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Two independent flags; nothing here stops both being true or both false.
        /// </summary>
        public bool IsQueryQueue { get; set; }
        public bool IsQueryList { get; set; }
    }
}
