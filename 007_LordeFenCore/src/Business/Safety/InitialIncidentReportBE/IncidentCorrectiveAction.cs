/*
 * Describes one corrective action on an incident: the employee, the action text, order, status and
 * target date. It is also used as a page model. The class carries a list of its own type, status
 * choices, and an optional from/to range for searching.
 */
using LordeFen.Core.Business.FrontOfficeBE;
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class IncidentCorrectiveAction
    {
        public int Id { get; set; }
        public int IncidentId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string CorrectionAction { get; set; }
        public int OrderIndex { get; set; }
        public int StatusId { get; set; }
        public string ResultStatus { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public bool IsObsolete { get; set; }
        public List<CommonIDTitle<int, string>> StatusList { get; set; }
        public List<IncidentCorrectiveAction> IncidentCorrectiveActionList { get; set; }
        /// <summary>
        /// Nullable, unlike the non-nullable dates on ContainmentActionDetail, so a row may have no
        /// target yet.
        /// </summary>
        public DateTime? TargetDate { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public long EmployeeId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        /// <summary>
        /// Unlike ContainmentAction, this constructor sets nothing. StatusList and
        /// IncidentCorrectiveActionList therefore stay null until a caller assigns them.
        /// </summary>
        public IncidentCorrectiveAction()
        {
        }
    }
}
