/*
 * One responsible action tied to an incident log entry: the screen it came from, the action, the
 * responsible remark, the target date, status and assignee.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class ResponsibleAction
    {
        public int Id { get; set; }
        /// <summary>
        /// The incident link here is named IncidentLogId, where other classes in this namespace use
        /// IncidentId.
        /// </summary>
        public int IncidentLogId { get; set; }
        public string IIRNo { get; set; }
        public string DesciplineScreen { get; set; }
        public string ActionDescription { get; set; }
        public string ResponsibleRemark { get; set; }
        public int ActionId { get; set; }
        /// <summary>
        /// MVC shows and edits this date as dd/MM/yyyy, the same as the incident log dates.
        /// </summary>
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime TargetDate { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string ScreenName { get; set; }
        public DateTime CreatedDateTime  { get; set; }
    }
}
